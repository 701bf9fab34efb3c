/*
 * The content of WarningForm. The ensure, cancel and close buttons each store their
 * ConfirmWindowRetCode on the form and close it, so whoever showed the form reads the choice from
 * RetCode afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using PowerPointAddIn.Model.Enum;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// 提示框的内容：确定、取消、关闭都记入窗体的 RetCode 后关闭窗体
    /// </summary>
    public partial class WarningUC : UserControl
    {
        private readonly WarningForm warningForm;

        public WarningUC(WarningForm warningForm)
        {
            // The form is stored before InitializeComponent, so it is set before any button
            // handler can run.
            this.warningForm = warningForm;
            InitializeComponent();
        }

        private void EnsureButton_Click(object sender, RoutedEventArgs e)
        {
            Close(ConfirmWindowRetCode.ENSURE);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close(ConfirmWindowRetCode.CANCEL);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close(ConfirmWindowRetCode.CLOSE);
        }

        /// <summary>
        /// RetCode is written before Close so it is in place when ShowDialog returns.
        /// </summary>
        private void Close(ConfirmWindowRetCode retCode)
        {
            warningForm.RetCode = retCode;
            warningForm.Close();
        }
    }
}
