/*
 * Provides a modal confirmation dialog: after ShowDialog the caller reads RetCode to learn whether
 * the user pressed the ensure button, pressed the cancel button, or closed the window another way.
 * The constructor fills in the message and button captions and can collapse either button. The Set
 * methods let a caller resize buttons, align the text or fix the window size before showing.
 * OnClosed resets RetCode to CLOSE on every close, so each button handler assigns its own code
 * only after calling Close.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Lecture.Update.View
{
    /// <summary>
    /// CLOSE is the first member, so it is also the default value of RetCode.
    /// </summary>
    public enum ConfirmWindowRetCode
    {
        /// <summary>
        /// 窗口关闭
        /// </summary>
        CLOSE,

        /// <summary>
        /// 确定 
        /// </summary>
        ENSURE,

        /// <summary>
        /// 取消
        /// </summary>
        CANCEL
    }

    /// <summary>
    /// ConfirmWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ConfirmWindow : Window
    {
        public ConfirmWindowRetCode RetCode { get; set; }
        /// <summary>
        /// Applied to ContainerBorder in the constructor, 12 units on every side.
        /// </summary>
        public readonly Thickness ContainerBorderMargin = new Thickness(12);

        public ConfirmWindow(string message,
            string title = "提示",
            string ensureBtnText = "确定",
            string cancelBtnText = "取消",
            bool isShowEnsureBtn = true,
            bool isShowCancelBtn = true)
        {
            InitializeComponent();
            ContainerBorder.Margin = ContainerBorderMargin;
            MessageTextBlock.Text = message;
            EnsureButton.Content = ensureBtnText;
            CancelButton.Content = cancelBtnText;
            // Collapsed rather than Hidden, so a hidden button takes no layout space.
            EnsureButton.Visibility = isShowEnsureBtn ? Visibility.Visible : Visibility.Collapsed;
            CancelButton.Visibility = isShowCancelBtn ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 设置消息文本的对齐方式
        /// </summary>
        public void SetTextAlignment(TextAlignment textAlignment)
        {
            MessageTextBlock.TextAlignment = textAlignment;
        }

        /// <summary>
        /// 设置按钮的长宽
        /// </summary>
        public void SetButtonWidth(ConfirmWindowRetCode windowRetCode, double width, double height)
        {
            System.Windows.Controls.Button btn = null;
            // Only ENSURE and CANCEL map to a button; CLOSE leaves btn null and the call does
            // nothing.
            switch (windowRetCode)
            {
                case ConfirmWindowRetCode.ENSURE:
                    btn = EnsureButton;
                    break;
                case ConfirmWindowRetCode.CANCEL:
                    btn = CancelButton;
                    break;
            }

            if (btn != null)
            {
                // A non-positive size keeps that dimension unchanged; for example, (ENSURE, 0, 40)
                // sets only the height to 40.
                if (width > 0)
                    btn.Width = width;
                if (height > 0)
                    btn.Height = height;
            }
        }

        /// <summary>
        /// 设置窗口大小
        /// </summary>
        public void SetSize(double width, double height)
        {
            // Manual is set first so the explicit width and height are not replaced by
            // content-based sizing.
            SizeToContent = SizeToContent.Manual;
            Width = width;
            Height = height;
        }

        protected override void OnClosed(EventArgs e)
        {
            RetCode = ConfirmWindowRetCode.CLOSE;
            base.OnClosed(e);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Assigned after Close because OnClosed sets CLOSE during Close; this later assignment
            // leaves CANCEL as the result.
            RetCode = ConfirmWindowRetCode.CANCEL;
        }

        private void EnsureButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Same ordering as the cancel handler, which leaves ENSURE as the result.
            RetCode = ConfirmWindowRetCode.ENSURE;
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //窗口拖动
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
    }
}
