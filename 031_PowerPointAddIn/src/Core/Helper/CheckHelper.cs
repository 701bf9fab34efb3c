/*
 * Probes whether the documents folder is writable and warns the user once if it is not.
 * CheckWorkDirectory creates a Test subfolder and writes a text file there, and clears
 * IsFileDirectoryAvailable on any exception. ShowTipInformation then reads that flag, so the probe
 * must run first; otherwise the flag keeps its default of true and no warning appears. InitShowTip
 * is static, so the dialog is shown at most once per process, whichever form asks.
 */
using PowerPointAddIn.Model.Enum;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using PowerPointAddIn.Windows;

namespace PowerPointAddIn.Core.Helper
{
	public static class CheckHelper
	{
        public static bool IsFileDirectoryAvailable = true;
        public static bool InitShowTip = true;

        public static void CheckWorkDirectory()
        {
            var workDir = AppParameters.GetDocDirectory();
            try
            {
                // The file is overwritten on each run, so repeated probes leave a single file
                // behind.
                DirectoryInfo dir = System.IO.Directory.CreateDirectory(workDir + "\\Test");
                File.WriteAllText(dir.FullName + "\\Test.txt", @"检查文件目录是否可用");
            }
            catch (System.Exception ex)
            {
                IsFileDirectoryAvailable = false;
                ThreadCache.LogInfo.Error(ex.Message, ex);
            }
        }

        public static void ShowTipInformation(Form window)
        {
            if (!IsFileDirectoryAvailable && InitShowTip) {
                InitShowTip = false;
                // Invoke runs the dialog on the thread that owns the form's handle and blocks the
                // caller until the modal dialog closes.
                window.Invoke(new Action(() =>
                {
                    var wlg = new WarningForm();
                    wlg.Owner = window;
                    string content = "插件无法获取访问权限，部分功能将无法正常使用，\n请检查是否已经打开相关权限";
                    string title = @"提示";
                    wlg.IsConfirm = true;
                    wlg.Content = content;
                    wlg.Title = title;
                    wlg.IsShowIcon = false;
                    wlg.warningUC.ensureButton.Content = "前往帮助中心";
                    wlg.warningUC.ensureButton.Width = 120;
                    wlg.warningUC.tbContent.Text = content;
                    wlg.warningUC.tbTitle.Text = title;
                    wlg.warningUC.warningImg.Visibility = Visibility.Collapsed;
                    wlg.warningUC.confirmButton.Visibility = Visibility.Collapsed;
                    wlg.warningUC.warningButton.Visibility = Visibility.Visible;
                    wlg.ShowDialog();
                    // Only the ensure button acts, opening the help page under the lecture URL
                    // with the system's default handler; closing and cancelling just dismiss the
                    // dialog.
                    switch (wlg.RetCode)
                    {
                        case ConfirmWindowRetCode.ENSURE:
                            {
                                string editUrl = AppSetting.Lecture + "/index.html#/help";
                                Process.Start(new ProcessStartInfo(editUrl));
                            }
                            break;
                        case ConfirmWindowRetCode.CLOSE: break;
                        case ConfirmWindowRetCode.CANCEL: break;
                    }
                }));
            }
        }
	}
}
