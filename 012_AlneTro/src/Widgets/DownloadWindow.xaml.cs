/*
 * Downloads a URL to a file on a background thread started in the constructor, copying 8 KB chunks
 * while keepRunning stays true. downOk is set only if the loop finished with keepRunning still
 * true. Otherwise the partial file is deleted, and in every case the window closes through its
 * dispatcher. Errors show a "网络异常" tip unless showTips was false. The close button clears
 * keepRunning, closes the window and aborts the thread.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace AlneTro.Widgets
{
    /// <summary>
    /// DownloadWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadWindow : Window
    {
        public DownloadWindow(string url, string filePath, bool showTips = true)
        {
            InitializeComponent();
            this.url = url;
            this.filePath = filePath;
            _ShowTips = showTips;
            startClock = AlneTro.Core.Helpers.ValvoroUtil.gettime();
            // The thread receives this window as its argument, so url and filePath must already be
            // assigned, as they are above.
            thread = new Thread(DownloadFile);
            thread.Start(this);
        }

        private bool keepRunning = true;
        private bool _ShowTips = true;
        /// <summary>
        /// The tip text is the same for every status code; it is an ERROR tip shown for 2500 ms,
        /// and only when _ShowTips is set.
        /// </summary>
        private void ShowErrorTips(int httpStatusCode)
        {
            string msg = "网络异常";
            if (_ShowTips)
            {
                new JalleRen.Controls.MessageTips.TipWindow(JalleRen.Controls.MessageTips.TipOptions.GetTipOption(JalleRen.Controls.MessageTips.TipType.ERROR, msg, JalleRen.Controls.MessageTips.Theme.LIGHT, 2500, false, true)).Show(this);

            }
        }
        private void DownloadFile(object o)
        {
            DownloadWindow w = (DownloadWindow)o;
            FileStream fs = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(w.url);
                request.Method = "GET";
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.3; WOW64; Trident/7.0; rv:11.0) like Gecko";
                // A timeout of -1 makes GetResponse wait without limit.
                request.Timeout = -1;

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // FileMode.Create overwrites any existing file at this path.
                fs = new FileStream(w.filePath, FileMode.Create);
                using (Stream stream = response.GetResponseStream())
                {
                    byte[] bytes = new byte[1024 * 8];
                    // keepRunning is checked once per chunk, so a cancel takes effect at the next
                    // chunk boundary; a read that returns 0 marks the end of the stream.
                    while (w.keepRunning)
                    {
                        int size = stream.Read(bytes, 0, 1024 * 8);
                        if (size.Equals(0))
                            break;
                        fs.Write(bytes, 0, size);
                    }
                }
                // If the loop stopped because keepRunning was cleared, downOk stays false and the
                // finally block deletes the file.
                if (w.keepRunning)
                    w.downOk = true;
            }
            catch (WebException wex)
            {
                App.Log.Error("download file", wex);
                Console.WriteLine("download file >> " + wex?.ToString());
                // Runs on the worker thread, so UI work is posted to the window's dispatcher; the
                // status is 0 when no response came back.
                w.Dispatcher.BeginInvoke(new Action(() =>
                {
                    int httpStatusCode = 0;
                    if (wex.Response != null)
                        httpStatusCode = (int)((HttpWebResponse)wex.Response).StatusCode;
                    ShowErrorTips(httpStatusCode);
                }));
            }
            catch (ThreadAbortException)
            {
                //任务取消
                App.Log.Error("initiative abort this thread");
                // Only logs here; no tip is shown, and the finally block still removes the partial
                // file.
                Console.WriteLine("initiative abort this thread");
            }
            catch (Exception ex)
            {
                App.Log.Error("download file", ex);
                Console.WriteLine("download file >> " + ex?.ToString());
                w.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //如果网络正常，下载失败
                    ShowErrorTips(0);
                }));
            }
            finally
            {
                // The stream is disposed before the delete, because an open FileStream would block
                // File.Delete.
                if (fs != null)
                    fs.Dispose();
                //如果文件下载没有成功删除文件
                if (!w.downOk)
                {
                    try
                    {
                        // Any failure to delete is swallowed.
                        File.Delete(w.filePath);
                    }
                    catch
                    {
                        // ignored
                    }
                }
                w.finished = true;
                w.Dispatcher.BeginInvoke(new Action(() =>
                {
                    w.Close();
                }));
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseCurrentThread();
        }

        private void CloseCurrentThread()
        {
            // 结束加载更新的线程
            this.keepRunning = false;
            // The window is closed before the abort, and the finally block closes it again whether
            // or not the abort throws.
            try
            {
                this.Close();
                this.thread.Abort();
            }
            catch (Exception ex)
            {
                App.Log.Error(ex);
                Console.WriteLine("abort this thread");
            }
            finally
            {
                this.Close();
            }
        }

        private Thread thread;
        private string url;
        private string filePath;
        private DispatcherTimer timer = null;
        private double startClock;
        private bool finished = false;
        /// <summary>
        /// Public so that code holding the window can read the result after it closes.
        /// </summary>
        public bool downOk;
    }
}
