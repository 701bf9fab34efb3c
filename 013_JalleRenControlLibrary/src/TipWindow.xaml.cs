/*
 * A tip window that shows TipOption text with an optional icon and close button. When auto width
 * is set, the constructor estimates the size from the character count and font size and inserts
 * line breaks. The Show and ShowDialog overloads place it centred over a container or at given
 * coordinates, open it modeless or modal, and start a one-shot timer that closes it when
 * TipOption.Time is positive. The close button only calls the CloseTip delegate.
 */
using BaseCore.Core.Windows.MessageTips;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace JalleRenControlLibrary
{
    /// <summary>
    /// TipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TipWindow : Window
    {
        public TipOption TipOption { get; set; }
        readonly DispatcherTimer _closeDispatcherTimer;

        private readonly Thickness MARGIN = new Thickness(15, 13, 15, 13);  //容器Margin的设置
        private const double ICONBORDERWIDTH = 31;  // 图标的宽度
        private const int TEXTLENGTHINONEROW = 15; //容器一行能显示的文本个数

        /// <summary>
        /// Does nothing by default, so the close button has no effect until a caller assigns an
        /// action.
        /// </summary>
        public Action CloseTip = () => { };
        public TipWindow(TipOption option)
        {
            TipOption = option;
            // Example: 20 characters at font size 14 estimate 210×28, so the width is max(Width,
            // 210+31+30=271) and the height is max(Height, 28+26=54).
            if (option.IsAutoWidth)  // 自动调整宽度
            {
                // 计算宽高
                Size size = CalculateSize(option.Text, option.FontSize);
                double width = Math.Max(option.Width, size.Width + ICONBORDERWIDTH + MARGIN.Left + MARGIN.Right);
                double height = Math.Max(option.Height, size.Height + MARGIN.Top + MARGIN.Bottom);
                TipOption.Size = new TipSize(width, height);
                // TipOption is the same object as option, so the caller's option is changed as
                // well.
                TipOption.Text = WrapText(option.Text); // 长文本
            }
            DataContext = TipOption;

            _closeDispatcherTimer = new DispatcherTimer();
            _closeDispatcherTimer.Tick += CloseDispatcherTimer_Tick;

            InitializeComponent();

            IconBorder.Child = null;
            IconBorder.Child = TipOption.IconElement;
            if (TipOption.IconElement == null)
            {
                IconBorder.Visibility = Visibility.Collapsed;
            }

            CloseBtn.Visibility = option.IsShowCloseButton ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public void Show(Window container)
        {
            // Centres using TipOption's Width and Height and the container's actual size and
            // screen position.
            var top = container.Top + (container.ActualHeight - TipOption.Height) / 2;
            var left = container.Left + (container.ActualWidth - TipOption.Width) / 2;
            Show(top, left);
        }

        public void Show(double top, double left)
        {
            Show(top, left, false);
        }

        public void ShowDialog(Window container)
        {
            var top = container.Top + (container.ActualHeight - TipOption.Height) / 2;
            var left = container.Left + (container.ActualWidth - TipOption.Width) / 2;
            ShowDialog(top, left);
        }

        public void ShowDialog(double top, double left)
        {
            Show(top, left, true);
        }

        /// <summary>
        /// 在指定的位置展示
        /// </summary>
        /// <param name="top"></param>
        /// <param name="left"></param>
        private void Show(double top, double left, bool isModal)
        {
            Top = top;
            Left = left;
            // Time is in milliseconds; zero or less means no auto-close. The timer starts before
            // ShowDialog because ShowDialog blocks until the window closes.
            if (TipOption.Time > 0)
            {
                _closeDispatcherTimer.Interval = TimeSpan.FromMilliseconds(TipOption.Time);
                _closeDispatcherTimer.Start();
            }
            if (isModal)
            {
                base.ShowDialog();
            }
            else
            {
                base.Show();
            }
        }

        private void CloseDispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Close is queued rather than run inline, and the timer is stopped so it fires only
            // once.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Close();
            }));
            _closeDispatcherTimer.Stop();
        }

        private Size CalculateSize(string text, double fontSize)
        {
            // Treats each character as a fontSize square with at most 15 per row; for example, 35
            // characters at size 14 give 210 wide and 3 rows, which is 42 high.
            double width = Math.Min(text.Length, TEXTLENGTHINONEROW) * fontSize;
            double height = Math.Ceiling(text.Length * 1.0 / TEXTLENGTHINONEROW) * fontSize;
            return new Size(width, height);
        }

        /// <summary>
        ///  强制消息换行
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private string WrapText(string text)
        {
            // 强制换行符
            string strInsert = "\n";
            // The step is 16 so that each inserted newline is skipped. For 35 characters, breaks
            // go in at 15 and 31, which gives rows of 15, 15 and 5. A 30-character text gets only
            // one break and no trailing newline.
            for (int i = TEXTLENGTHINONEROW; i < text.Length; i += (TEXTLENGTHINONEROW + 1))
            {
                text = text.Insert(i, strInsert);
            }
            return text;
        }


        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseTip();
        }
    }
}
