/*
 * A save tips dialog that offers three choices: download the client, open the web lecture page, or
 * launch a locally installed client found in the current user's Run registry key. Every choice
 * that finishes raises CloseFormEvent so the host can close itself, and dragging the grid raises
 * MoveFormEvent. NotClient is bound through a DataContext set to the control itself and becomes
 * true when no client path is found.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using PowerPointAddIn.Core.Helper;
using PowerPointAddIn.Model.Enum;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// SaveTipsUC.xaml 的交互逻辑
    /// </summary>
    public partial class SaveTipsUC : INotifyPropertyChanged
    {
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is the same, so the XAML can
        /// react when the client lookup fails.
        /// </summary>
        public bool NotClient
        {
            get => notClient;
            set
            {
                notClient = value;
                OnPropertyChanged(nameof(NotClient));
            }
        }

        public SaveTipsUC()
        {

            this.InitializeComponent();
            this.Loaded += SaveTipsUC_Loaded;
        }

        /// <summary>
        /// The control becomes its own DataContext so bindings to NotClient resolve, and the flag
        /// is reset each time the control loads.
        /// </summary>
        private void SaveTipsUC_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = this;
            NotClient = false;
        }
        public delegate void MoveFormHandler();
        /// <summary>
        /// Raised on every mouse move with the left button held; the host is expected to move its
        /// window in response.
        /// </summary>
        public event MoveFormHandler MoveFormEvent;
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is UIElement target)
            {
                target.CaptureMouse();
            }
        }
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                MoveFormEvent?.Invoke();
            }
        }
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is UIElement target)
            {
                target.ReleaseMouseCapture();
            }
        }
        /// <summary>
        /// Opens the download page and then asks the host to close.
        /// </summary>
        private void DownloadClient_Click(object sender, MouseButtonEventArgs e)
        {
            SSOHelper.JumpDownload();
            CloseFormEvent?.Invoke();
        }

        public delegate void CloseFormHandler();
        public event CloseFormHandler CloseFormEvent;
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseFormEvent?.Invoke();
        }
        private void Web_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SSOHelper.JumpLecture();
            CloseFormEvent?.Invoke();
        }
        /// <summary>
        /// Kept across clicks, so a path found earlier is still used if the registry value
        /// disappears later.
        /// </summary>
        private string clentAddress;
        private void Client_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a string value named "JalleRen" under the current user's Run key is accepted.
            RegistryKey path = Registry.CurrentUser.OpenSubKey($@"Software\Microsoft\Windows\CurrentVersion\Run");
            if (path != null)
            {
                if (path.GetValue("JalleRen") is string temp)
                {
                    clentAddress = temp;
                }
            }

            if (!string.IsNullOrEmpty(clentAddress))
            {
                // The stored command line is split at the first ".exe". For example, "C:\a\c.exe
                // -m" starts "C:\a\c.exe" with the argument "-m", trimmed and wrapped in quotes.
                var exeIndex = clentAddress.IndexOf(".exe");
                var exeAddress = clentAddress;
                if (exeIndex > 0)
                {
                    exeAddress = clentAddress.Substring(0, exeIndex + 4);
                }

                try
                {
                    Process m_Process = new Process();
                    m_Process.StartInfo.FileName = exeAddress;
                    ThreadCache.LogInfo.Info("打开客户端地址:" + exeAddress);
                    var argument = clentAddress.Substring(exeIndex + 4);
                    if (argument != null)
                    {
                        ThreadCache.LogInfo.Info("打开客户端参数:" + argument.Trim());
                        m_Process.StartInfo.Arguments = $"\"{argument.Trim()}\"";
                    }

                    // EnableRaisingEvents is needed for Exited to fire, and that handler then
                    // releases the Process object.
                    m_Process.StartInfo.UseShellExecute = false;
                    m_Process.StartInfo.RedirectStandardOutput = false;
                    m_Process.StartInfo.RedirectStandardInput = true;
                    m_Process.StartInfo.CreateNoWindow = false;
                    m_Process.EnableRaisingEvents = true;
                    m_Process.Exited += Process_Exited;
                    m_Process.Start();
                }
                catch (System.Exception ex)
                {
                    // A failed start is logged and shown as a warning, and the host is still asked
                    // to close afterwards.
                    ThreadCache.LogInfo.Error("打开客户端失败！" + ex.Message, ex);
                    ThreadCache.WarningMessage("打开客户端失败！");
                }

                CloseFormEvent?.Invoke();
            }
            else
                NotClient = true;
        }

        /// <summary>
        /// Runs when the launched client exits and frees the Process object's resources; errors are
        /// only logged.
        /// </summary>
        void Process_Exited(object sender, System.EventArgs e)
        {
            try
            {
                if (!(sender is Process process))
                {
                    return;
                }
                process.Close();
            }
            catch (System.Exception ex)
            {
                ThreadCache.LogInfo.Error(ex.Message, ex);
            }
        }
        /// <summary>
        /// Starts with an empty handler, so the event is never null when raised.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        private bool notClient = false;
    }
}
