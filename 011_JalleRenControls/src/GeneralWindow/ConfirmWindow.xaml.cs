/*
 * Shows a confirmation message with up to two buttons and reports how it was dismissed through
 * RetCode, which callers read after ShowDialog returns. The constructor sets the text and captions
 * and can hide either button, and the Set methods adjust layout afterwards. Every close passes
 * through OnClosed, which writes CLOSE, and the button handlers overwrite that value afterwards,
 * so RetCode is only final once the window has closed.
 */
using System;
using JalleRen.Controls.Properties;
using System.Windows;
using System.Windows.Controls;

namespace JalleRen.Controls.GeneralWindow
{
    /// <summary>
    /// ConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmWindow : Window
    {
        /// <summary>
        /// 返回的结果，关闭窗口才能获取该值
        /// </summary>
        public ConfirmWindowRetCode RetCode { get; set; }
        public readonly double ContainerBorderMargin = Settings.Default.GeneralWindowDropShadowBlurRadius;

        public ConfirmWindow(string message, string title = "提示", string ensureBtnText = "确定", string cancelBtnText = "取消", bool isShowEnsureBtn = true, bool isShowCancelBtn = true)
        {
            InitializeComponent();

            MessageBlock.Text = message;
            this.Title = title;
            this.EnsureBtn.Content = ensureBtnText;
            this.CancelBtn.Content = cancelBtnText;
            EnsureBtn.Visibility = isShowEnsureBtn ? Visibility.Visible : Visibility.Collapsed;
            CancelBtn.Visibility = isShowCancelBtn ? Visibility.Visible : Visibility.Collapsed;
        }

        public void SetTextAlignment(TextAlignment textAlignment)
        {
            MessageBlock.TextAlignment = textAlignment;
        }

        /// <summary>
        /// Codes other than ENSURE and CANCEL leave btn null, so the call does nothing. A width or
        /// height of 0 or less keeps that dimension as it is.
        /// </summary>
        public void SetButtonWidth(ConfirmWindowRetCode windowRetCode, double width, double height)
        {
            Button btn = null;
            switch (windowRetCode)
            {
                case ConfirmWindowRetCode.ENSURE:
                    btn = this.EnsureBtn;
                    break;
                case ConfirmWindowRetCode.CANCEL:
                    btn = this.CancelBtn;
                    break;
            }

            if (btn != null)
            {
                //为0保持原状
                if (width > 0)
                {            
                    btn.Width = width;
                }

                if (height > 0)
                {
                    btn.Height = height;
                }
            }
        }

        public void SetSize(double width, double height)
        {
            this.SizeToContent = SizeToContent.Manual;
            // The shadow margin is added on both sides: with a blur radius of 10, SetSize(300,
            // 150) yields a 320 by 170 window.
            double margin = 2 * Settings.Default.GeneralWindowDropShadowBlurRadius;
            this.Width = width + margin;
            this.Height= height + margin;
        }

        protected override void OnClosed(EventArgs e)
        {
            RetCode = ConfirmWindowRetCode.CLOSE;
            base.OnClosed(e);
        }

        private void EnsureBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // This must follow Close, because Close runs OnClosed, which sets CLOSE; reversing the
            // two lines would report CLOSE.
            RetCode = ConfirmWindowRetCode.ENSURE;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            RetCode = ConfirmWindowRetCode.CANCEL;
        }
    }
}
