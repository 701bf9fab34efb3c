/*
 * Runs the update check. It asks UpdateViewModel whether an upgrade applies and then shows
 * UpdateForm. If a POWERPNT process is running, it first shows a confirmation in a WarningForm,
 * and it opens UpdateForm only when the user confirms. The same view model instance goes to both
 * forms.
 */
using JalleRen.Core.Helpers;
using PowerPointAddIn.Model.Enum;
using PowerPointAddIn.ViewModel;
using PowerPointAddIn.Windows;
using System.Diagnostics;
using System.Windows;

namespace PowerPointAddIn.Core.Helper
{
    /// <summary>
    /// 更新帮助类
    /// </summary>
    public class UpdateUtil
    {
        /// <summary>
        /// 初始化
        /// </summary>
        static UpdateUtil()
        {
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        public static void CheckUpdate()
        {
            var updateVM = new UpdateViewModel();

            // 先判断是否应用更新
            if (!updateVM.CheckSoftUpgrade())
            {
                // When no upgrade applies, the method returns before any window is created.
                return;
            }

            // 是否打开Power开着
            bool bOpen = Process.GetProcessesByName("POWERPNT").Length > 0;

            // Only a POWERPNT process triggers the warning. ThreadCache.IsOffice changes just the
            // wording of the message.
            if (bOpen)
            {
                var warningForm = ThreadCache.CurrRunTime?.MainUC?.mainUC_Wpf?.WarningForm;
                if (warningForm == null)
                {
                    warningForm = new WarningForm();
                }

                // Dispatcher.Invoke is synchronous, so CheckUpdate does not return until the
                // warning dialog, and the update dialog if one follows, are closed.
                warningForm.warningUC.Dispatcher.Invoke(() =>
                {
                    string fileType = ThreadCache.IsOffice ? "ppt" : "wps";
                    string content = "发现新版本，更新前会关闭所有的" + fileType + "文件，请确保文件已保存，避免数据丢失！确定要更新版本吗？";
                    string title = "提示";
                    warningForm.IsConfirm = true;
                    warningForm.Content = content;
                    warningForm.Title = title;
                    warningForm.IsShowIcon = false;
                    warningForm.Parameter = updateVM;

                    warningForm.warningUC.tbContent.Text = content;
                    warningForm.warningUC.tbTitle.Text = title;
                    warningForm.warningUC.warningImg.Visibility = Visibility.Collapsed;
                    warningForm.warningUC.confirmButton.Visibility = Visibility.Collapsed;
                    warningForm.warningUC.warningButton.Visibility = Visibility.Visible;

                    // Each value is written twice: once to the form's properties and once straight
                    // onto the controls of warningUC.
                    warningForm.ShowDialog();

                    // Only ENSURE leads to the update window. CANCEL and CLOSE end the check
                    // without doing anything.
                    switch (warningForm.RetCode)
                    {
                        case ConfirmWindowRetCode.ENSURE:
                            //这个要优先级高于退出，因为不优先返回会报错
                            var form = new UpdateForm(updateVM);
                            form.ShowDialog();
                            break;
                        case ConfirmWindowRetCode.CANCEL:
                            break;
                        case ConfirmWindowRetCode.CLOSE:
                            break;
                    }
                }); ;
            }
            else
            {
                // With no POWERPNT process running, the update window opens straight away, with no
                // confirmation.
                var form = new UpdateForm(updateVM);
                form.ShowDialog();
            }
        }
    }
}
