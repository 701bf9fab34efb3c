/*
 * Tip popup built from a TipOption. The constructor may enlarge the size and insert line breaks to
 * fit the text, sets the option as DataContext, and installs the icon and close button. Callers
 * must use the Show or ShowDialog overloads that take a window or a position. These set Top and
 * Left, start a one-shot close timer when Time is above 0, and then call the base Window method.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace JalleRenControlLibrary.MessageTips
{
    /// <summary>
    /// TipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TipWindow
    {
        private readonly DispatcherTimer _closeDispatcherTimer;
        /// <summary>
        /// Padding around the text used in the auto size: 15 on the left and right, 13 on the top
        /// and bottom.
        /// </summary>
        private readonly Thickness MARGIN = new Thickness(15.0, 13.0, 15.0, 13.0);
        /// <summary>
        /// Width reserved for the icon column when the auto width is computed.
        /// </summary>
        private const double ICONBORDERWIDTH = 31;
        /// <summary>
        /// Characters per row, used both to estimate the text size and to place line breaks.
        /// </summary>
        private const int TEXTLENGTHINONEROW = 15;

        /// <summary>
        /// 提示弹层配置项
        /// </summary>
        public TipOption TipOption { get; set; }

        /// <summary>
        /// Called by the close button. Callers assign it to decide what closing does, and the
        /// default is an empty action.
        /// </summary>
        public Action CloseTip = () => { };

        public TipWindow(TipOption option)
        {
            TipOption = option;

            //宽度自适应
            if (option.IsAutoWidth)
            {
                // For example, 20 characters at font size 14 measure 210 wide (15 per row) and 28
                // high (2 rows). Adding the icon and margins gives at least 271 by 54, and a
                // larger configured size still wins.
                Size size = CalculateSize(option.Text, option.FontSize);
                //作用是使得宽高不能小于最小配置，可能受字体大小和字符长度决定
                double optionWidth = Math.Max(option.Width, size.Width + ICONBORDERWIDTH + MARGIN.Left + MARGIN.Right);
                double optionHeight = Math.Max(option.Height, size.Height + MARGIN.Top + MARGIN.Bottom);
                // This writes back into the passed option object, so the Width and Height later
                // used for centring are the grown values.
                TipOption.Size = new TipSize(optionWidth, optionHeight);
                TipOption.Text = WrapText(option.Text);
            }
            // Set before InitializeComponent, so bindings in the XAML find the option as they are
            // created.
            DataContext = TipOption;
            _closeDispatcherTimer = new DispatcherTimer();
            _closeDispatcherTimer.Tick += CloseDispatcherTimer_Tick;
            InitializeComponent();
            //作用是刷新图标，若不刷新，其内部的child无法变化
            IconBorder.Child = null;
            IconBorder.Child = TipOption.IconElement;
            if (TipOption.IconElement == null)
            {
                IconBorder.Visibility = Visibility.Collapsed;
            }
            //是否显示关闭按钮
            CloseBtn.Visibility = option.IsShowCloseButton ? Visibility.Visible : Visibility.Collapsed;
        }

        [Obsolete("请使用带参数的 Show方法")]
        new public void Show()
        {
            // Hides the parameterless base method so the positioning and the timer cannot be
            // bypassed. The private Show reaches base.Show directly.
            throw new NotSupportedException();
        }
        [Obsolete("请使用带参数的 ShowDialog方法")]
        new public void ShowDialog()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 正中心显示窗口
        /// </summary>
        /// <param name="container">父窗口</param>
        public void Show(Window container)
        {
            // Centres on the container's actual size: Top 100, height 400 and tip height 60 give
            // 270. It uses Height rather than WindowHeight, so the blur padding is not counted.
            double top = container.Top + (container.ActualHeight - this.TipOption.Height) / 2;
            double left = container.Left + (container.ActualWidth - this.TipOption.Width) / 2;
            Show(top, left);
        }
        public void Show(double top, double left)
        {
            Show(top, left, false);
        }

        /// <summary>
        /// 正中心显示窗口
        /// </summary>
        /// <param name="container">父窗口</param>
        public void ShowDialog(Window container)
        {
            double top = container.Top + (container.ActualHeight - this.TipOption.Height) / 2;
            double left = container.Left + (container.ActualWidth - this.TipOption.Width) / 2;
            ShowDialog(top, left);
        }
        public void ShowDialog(double top, double left)
        {
            Show(top, left, true);
        }

        private void Show(double top, double left, bool isModal)
        {
            this.Top = top;
            this.Left = left;
            // A Time of 0 or less leaves the timer stopped, and the tip stays open until it is
            // closed in code.
            if (TipOption.Time > 0)
            {
                _closeDispatcherTimer.Interval = TimeSpan.FromMilliseconds(TipOption.Time); //timer间隔值
                _closeDispatcherTimer.Start();
            }
            // The timer is started above because ShowDialog does not return until the window
            // closes.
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
            // Close is queued on the dispatcher and the timer is stopped, so only one tick closes
            // the window.
            Dispatcher.BeginInvoke(new Action(() => { Close(); }));
            _closeDispatcherTimer.Stop();
        }


        /// <summary>
        /// 计算提示内容的长度
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontSize"></param>
        /// <returns></returns>
        private Size CalculateSize(string text, double fontSize)
        {
            // Treats each character as one font-size square. The width is capped at 15 characters,
            // and the height is one font size for each started row.
            double width = Math.Min(text.Length, TEXTLENGTHINONEROW) * fontSize;
            double height = Math.Ceiling(text.Length * 1.0 / TEXTLENGTHINONEROW) * fontSize;
            return new Size(width, height);
        }

        /// <summary>
        /// 包装内容
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private string WrapText(string text)
        {
            string lineBreak = "\n";
            // The step is 16 because each inserted "\n" shifts the later text by one. For example,
            // 35 characters get breaks at 15 and 31, giving rows of 15, 15 and 5. Text of 15
            // characters or fewer is returned unchanged.
            for (int i = TEXTLENGTHINONEROW; i < text.Length; i += (TEXTLENGTHINONEROW + 1))
            {
                text = text.Insert(i, lineBreak);
            }
            return text;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseTip();
        }
    }
}
