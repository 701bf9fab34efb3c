using System;
using System.Windows;
using System.Windows.Threading;

namespace JalleRenControlLibrary.MessageTips
{
    /// <summary>
    /// VerticalTipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VerticalTipWindow : Window
    {
        private DispatcherTimer timer;
        /// <summary>
        /// Closes itself one second after being constructed. The timer starts here, not when the
        /// window is shown.
        /// </summary>
        public VerticalTipWindow()
        {
            InitializeComponent();
            timer = new DispatcherTimer();
            timer.Tick += Timer_Tick;
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Start();
        }
        /// <summary>
        /// Stops the timer and closes the window on the first tick.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            Close();
        }
    }
}
