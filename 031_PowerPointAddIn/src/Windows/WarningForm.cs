/*
 * A borderless 400 by 200 dialog hosting WarningUC. Callers set its properties and the control's
 * elements, show it modally, and then read RetCode.
 */
using System.Windows.Forms;
using PowerPointAddIn.Model.Enum;
using PowerPointAddIn.Windows.UserControls;

namespace PowerPointAddIn.Windows
{
    /// <summary>
    /// 提示框和确认框；关闭后 RetCode 为用户的选择
    /// </summary>
    public class WarningForm : Form
    {
        public WarningUC warningUC;

        public WarningForm()
        {
            this.warningUC = new WarningUC(this);
            FormHost.Init(this, this.warningUC, 400, 200);
        }

        /// <summary>
        /// 确认框（确定、取消）或提示框
        /// </summary>
        public bool IsConfirm { get; set; }

        public string Content { get; set; }

        public string Title { get; set; }

        public bool IsShowIcon { get; set; }

        /// <summary>
        /// 调用方随提示带上的数据
        /// </summary>
        public object Parameter { get; set; }

        /// <summary>
        /// Starts as CLOSE, so a form closed without pressing a button reports CLOSE.
        /// </summary>
        public ConfirmWindowRetCode RetCode { get; set; } = ConfirmWindowRetCode.CLOSE;
    }
}
