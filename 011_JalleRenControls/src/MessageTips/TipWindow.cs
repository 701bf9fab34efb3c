/*
 * Borderless tip window driven by a TipOption that serves as its data context. The constructor can
 * grow the option's size to fit the text and insert line breaks, then wires a DispatcherTimer. The
 * public Show and ShowDialog overloads compute a position and funnel into one private Show, which
 * starts the timer when Time is positive and then shows the window modelessly or modally. When the
 * timer fires, it queues Close and stops. The close button calls CloseTip, which does nothing
 * until a caller assigns it.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using JalleRen.Controls.Properties;

namespace JalleRen.Controls.MessageTips
{
    public partial class TipWindow : Window
    {
        private readonly DispatcherTimer _closeDispatcherTimer;
        public TipOption TipOption { get; set; }

        readonly Thickness MARGIN = new Thickness(15, 13, 15, 13);
        private const double ICONBORDERWIDTH = 31;
        private const int TEXTLENGTHINONEROW = 15;
        public Action CloseTip = () => { };
        public TipWindow(TipOption option) : base()
        {
            this.TipOption = option;

            if (option.IsAutoWidth)
            {
                // Size is measured on the unwrapped text, taking each character as one font size
                // wide and 15 per row. For 20 characters at size 14 this gives width 210 and
                // height 28, so the tip is at least 271 by 54 once the 31-wide icon area and the
                // margins are added.
                var textSize = CalculateSize(option.Text, option.FontSize);
                var tipWidth = Math.Max(option.Width, textSize.Width + ICONBORDERWIDTH + MARGIN.Left + MARGIN.Right);
                var tipHeight = Math.Max(option.Height, textSize.Height + MARGIN.Top + MARGIN.Bottom);
                this.TipOption.Size = new TipSize(tipWidth, tipHeight);
                this.TipOption.Text = WrapText(option.Text);
            }

            this.DataContext = this.TipOption;

            _closeDispatcherTimer = new DispatcherTimer();
            _closeDispatcherTimer.Tick += CloseDispatcherTimer_Tick;

            InitializeComponent();
            IconBorder.Child = null;
            IconBorder.Child = this.TipOption.IconElement;
            if (this.TipOption.IconElement == null)
            {
                IconBorder.Visibility = Visibility.Collapsed;
            }
            CloseBtn.Visibility = option.IsShowCloseButton ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 显示在指定窗口的中央
        /// </summary>
        /// <param name="container"></param>
        public void Show(Window container)
        {
            // Centres on the inner size, not the shadowed window size: a container at top 100 with
            // height 600 and a tip 54 high gives a top of 373.
            var top = container.Top + (container.ActualHeight - this.TipOption.Height) / 2;
            var left = container.Left + (container.ActualWidth - this.TipOption.Width) / 2;
            Show(top, left);
        }

        /// <summary>
        /// 显示在指定坐标
        /// </summary>
        /// <param name="top"></param>
        /// <param name="left"></param>
        public void Show(double top, double left)
        {
            Show(top, left, false);
        }

        /// <summary>
        /// 模态显示在指定窗口中央
        /// </summary>
        /// <param name="container"></param>
        public void ShowDialog(Window container)
        {
            var top = container.Top + (container.ActualHeight - this.TipOption.Height) / 2;
            var left = container.Left + (container.ActualWidth - this.TipOption.Width) / 2;
            ShowDialog(top, left);
        }

        /// <summary>
        /// 模态显示在指定坐标
        /// </summary>
        /// <param name="top"></param>
        /// <param name="left"></param>
        public void ShowDialog(double top, double left)
        {
            Show(top, left, true);
        }
        private void Show(double top, double left, bool isModal)
        {
            this.Top = top;
            this.Left = left;
            // A time of 0 or less never starts the timer, so such a tip stays open until it is
            // closed by code.
            if (this.TipOption.Time > 0)
            {
                _closeDispatcherTimer.Interval = TimeSpan.FromMilliseconds(this.TipOption.Time);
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
            // Close is queued on the dispatcher rather than run inside the tick, and the timer is
            // stopped so it fires only once.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
            }));
            _closeDispatcherTimer.Stop();
        }

        private Size CalculateSize(string text, double fontSize)
        {

            var width = Math.Min(text.Length, TEXTLENGTHINONEROW) * fontSize;
            var height = Math.Ceiling(text.Length * 1.0 / TEXTLENGTHINONEROW) * fontSize;

            return new Size(width, height);
        }

        private string WrapText(string text)
        {
            var newLineChar = "\n";
            // Each insertion shifts the rest of the string by one, so the step is 16. For 20
            // characters a break goes in at index 15, the loop stops at 31, and the result is rows
            // of 15 and 5.
            for (int i = TEXTLENGTHINONEROW; i < text.Length; i += TEXTLENGTHINONEROW + 1)
            {
                text = text.Insert(i, newLineChar);
            }

            return text;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            CloseTip();
        }

        public static void ShowCenter(TipType tipType, String msg)
        {
            TipOption tipoption = TipOptions.GetTipOption(tipType, msg, Theme.LIGHT, 2500);
            double Left = (SystemParameters.WorkArea.Size.Width - tipoption.Width) / 2.0;
            double Top = (SystemParameters.WorkArea.Size.Height - tipoption.Height) / 2.0;
            new TipWindow(tipoption).Show(Top, Left);
        }
    }
}
