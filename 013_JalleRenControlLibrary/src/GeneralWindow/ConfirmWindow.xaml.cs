/*
 * Shows a message with up to two buttons and records in RetCode how the window was dismissed; the
 * caller reads it after ShowDialog returns. Any close first sets CLOSE in OnClosed. The button
 * handlers call Close and then overwrite that value, so the Close-then-assign order is what lets
 * ENSURE or CANCEL survive. Optional setters adjust text alignment, button sizes and window size
 * before the window is shown.
 */
using JalleRenControlLibrary.Properties;
using System;
using System.Windows;

namespace JalleRenControlLibrary.GeneralWindow
{
    /// <summary>
    /// ConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmWindow : Window
    {
        public ConfirmWindowRetCode RetCode { get; set; }
        public ConfirmWindow(string message, string title = "提示",
            string ensureBtnText = "确定", string cancelBtnText = "取消",bool isShowEnsureBtn=true,bool isShowCancelBtn=true)
        {
            InitializeComponent();
            MessageBlock.Text = message;
            Title = title;
            EnsureBtn.Content = ensureBtnText;
            CancelBtn.Content = cancelBtnText;

            // Collapsed rather than Hidden, so a hidden button takes no layout space.
            EnsureBtn.Visibility = isShowEnsureBtn ? Visibility.Visible : Visibility.Collapsed;
            CancelBtn.Visibility = isShowCancelBtn ? Visibility.Visible : Visibility.Collapsed;
        }



        public void SetTextAlignment(TextAlignment textAlignment)
        {
            MessageBlock.TextAlignment = textAlignment;
        }


        /// <summary>
        /// 设置按钮的宽度
        /// </summary>
        /// <param name="windowRetCode">按钮枚举</param>
        /// <param name="width">按钮的宽度</param>
        public void SetButtonWidth(ConfirmWindowRetCode windowRetCode,double width,double height)
        {
            System.Windows.Controls.Button button = null;
            // Any code other than ENSURE or CANCEL, such as CLOSE, leaves button null, and the
            // method changes nothing.
            switch (windowRetCode)
            {
                case ConfirmWindowRetCode.ENSURE:
                    button = EnsureBtn;
                    break;
                case ConfirmWindowRetCode.CANCEL:
                    button = CancelBtn;
                    break;
            }
            if (button!=null)
            {
                // A width or height of zero or less keeps the current value, so one dimension can
                // be set alone.
                if (width>0)
                {
                    button.Width = width;
                }
                if (height>0)
                {
                    button.Height = height;
                }
            }
        }


        /// <summary>
        /// 设置窗体大小
        /// </summary>
        /// <param name="width">窗体宽度</param>
        /// <param name="height">窗体高度</param>
        public void SetSize(double width,double height)
        {
            // Manual sizing lets the explicit Width and Height take effect. The shadow blur radius
            // is added once per side, so a width of 300 with radius 10 gives 320.
            this.SizeToContent = SizeToContent.Manual;
            double extWidth = 2 * Settings.Default.GeneralWindowDropShadowBlurRadius;
            this.Width = width + extWidth;
            this.Height = height + extWidth;
        }

        /// <summary>
        /// 窗体关闭时调用
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            RetCode =  ConfirmWindowRetCode.CLOSE;
            base.OnClosed(e);
        }

        private void EnsureBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
            // Close runs OnClosed synchronously and sets CLOSE there. This assignment must come
            // after it for ENSURE to remain.
            RetCode = ConfirmWindowRetCode.ENSURE;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
            RetCode = ConfirmWindowRetCode.CANCEL;
        }
    }
}
