/*
 * Demo window that opens one tip per type and theme, centred on itself. Most buttons create tips
 * that close themselves after 2500 ms. The manual pair opens tips with a time of 0, which never
 * start the close timer, and keeps them in a queue so each Close click dismisses the oldest one
 * still open. The last button shows a tip modally.
 */
using System.Linq;
using System.Windows;

namespace JalleRen.Controls.MessageTips
{
    /// <summary>
    /// TipDemoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TipDemoWindow : Window
    {
        /// <summary>
        /// Holds only the manually opened tips, first in first out; tips that close themselves are
        /// not tracked here.
        /// </summary>
        System.Collections.Generic.Queue<TipWindow> tips = new System.Collections.Generic.Queue<TipWindow>();

        public TipDemoWindow()
        {
            InitializeComponent();
        }

        private void InfoLight_Click(object sender, RoutedEventArgs e)
        {
            new TipWindow(TipOptions.GetTipOption(TipType.INFO, "我是提示弹层", Theme.LIGHT, 2500)).Show(this);
        }
        private void InfoDark_Click(object sender, RoutedEventArgs e)
        {

            new TipWindow(TipOptions.GetTipOption(TipType.INFO, "我是提示弹层", Theme.DRAK, 2500)).Show(this);
        }

        private void SuccessLight_Click(object sender, RoutedEventArgs e)
        {

            new TipWindow(TipOptions.GetTipOption(TipType.SUCCESS, "我是确定提示", Theme.LIGHT, 2500)).Show(this);
        }

        private void SuccessDark_Click(object sender, RoutedEventArgs e)
        {
            new TipWindow(TipOptions.GetTipOption(TipType.SUCCESS, "我是确定提示", Theme.DRAK, 2500)).Show(this);
        }

        private void QuestionLight_Click(object sender, RoutedEventArgs e)
        {
            new TipWindow(TipOptions.GetTipOption(TipType.QUESTION, "我是疑问提示", Theme.LIGHT,2500)).Show(this);
        }

        private void QuestionDark_Click(object sender, RoutedEventArgs e)
        {
            new TipWindow(TipOptions.GetTipOption(TipType.QUESTION, "我是疑问提示", Theme.DRAK, 2500)).Show(this);
        
        }

        private void ErrorLight_Click(object sender, RoutedEventArgs e)
        {
            new TipWindow(TipOptions.GetTipOption(TipType.ERROR, "我是错误提示", Theme.LIGHT, 2500)).Show(this);
        }
        private void ErrorDark_Click(object sender, RoutedEventArgs e)
        {
            new TipWindow(TipOptions.GetTipOption(TipType.ERROR, "我是错误提示", Theme.DRAK,2500)).Show(this);
        }

        private void WarningLight_Click(object sender, RoutedEventArgs e)
        {
            // Uses the overload that takes a TipSize, passing Sizes.Medium, with the default time
            // of 2500 ms.
            new TipWindow(TipOptions.GetTipOption(TipType.WARNING, "警告弹层", Sizes.Medium, Theme.LIGHT)).Show(this);
        }

        private void WarningDark_Click(object sender, RoutedEventArgs e)
        {
            new TipWindow(TipOptions.GetTipOption(TipType.WARNING, "警告弹层", Sizes.Medium, Theme.DRAK)).Show(this);
        }

        private void LoadingLight_Click(object sender, RoutedEventArgs e)
        {
            new TipWindow(TipOptions.GetTipOption(TipType.LOADING, "正在加载", Sizes.Medium, Theme.LIGHT)).Show(this);
        }

        private void LoadingDark_Click(object sender, RoutedEventArgs e)
        {
            new TipWindow(TipOptions.GetTipOption(TipType.LOADING, "正在加载", Sizes.Medium, Theme.DRAK)).Show(this);
        }

        private void Manual_Open_Click(object sender, RoutedEventArgs e)
        {
            // A time of 0 makes Show skip starting the timer, so this tip stays open until it is
            // dequeued below.
            TipWindow ptw = new TipWindow(TipOptions.GetTipOption(TipType.INFO, "我是提示弹层", Theme.LIGHT,0));
            ptw.Show(this);
            tips.Enqueue(ptw);
        }

        private void Manual_Close_Click(object sender, RoutedEventArgs e)
        {
            // Dequeue throws on an empty queue, so extra Close clicks with nothing open are
            // ignored here.
            if (tips.Count() > 0)
            {
                tips.Dequeue().Close();
            }
        }

        private void Dialog_Model_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks this handler until the tip closes. The timer is started before the
            // modal call, so the tip still ends after 2500 ms.
            new TipWindow(TipOptions.GetTipOption(TipType.INFO, "Dialog Model", Theme.LIGHT, 2500)).ShowDialog(this);
        }
    }
}
