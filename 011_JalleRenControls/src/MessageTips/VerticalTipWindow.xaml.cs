/*
 * Tip window that closes itself one second after construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;

namespace JalleRen.Controls.MessageTips
{
    /// <summary>
    /// VerticalTipWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VerticalTipWindow : Window
    {
        private DispatcherTimer timer;
        public VerticalTipWindow()
        {
            InitializeComponent();
            timer = new DispatcherTimer();
            timer.Tick += Timer_Tick;
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            // The countdown starts here in the constructor, not when the window is shown, so a
            // delayed Show shortens the visible time.
            timer.Start();
        }

        /// <summary>
        /// The timer is stopped here before the window closes.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            timer.Stop();
            this.Close();
        }
    }
}
