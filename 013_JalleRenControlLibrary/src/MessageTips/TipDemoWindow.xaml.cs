/*
 * Demo window that opens a TipWindow for each tip type in both the LIGHT and DRAK themes, centred
 * over this window. Most tips close themselves after 2500 ms. The manual pair opens tips with time
 * 0, which never start the close timer, keeps them in a queue and closes the oldest first. The
 * last handler shows a tip modally, blocking this window until the tip closes.
 */
using JalleRenControlLibrary.MessageTips;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace JalleRenControlLibrary.MessageTips
{
    /// <summary>
    /// TipDemoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TipDemoWindow : Window
    {
        public TipDemoWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds only the tips opened by Manual_Open_Click. They have no close timer, so this queue
        /// is the demo's only way to close them.
        /// </summary>
        Queue<TipWindow> tips = new Queue<TipWindow>();
        private void InfoLight_Click(object sender, RoutedEventArgs e)
        {
            //创建提示window
            TipWindow infoTip = new TipWindow(TipOptions.GetTipOption(TipType.INFO, "我是提示弹层", Theme.LIGHT, time: 2500));
            // Show(this) centres the tip using this window's position and actual size.
            infoTip.Show(this);
        }

        private void InfoDark_Click(object sender, RoutedEventArgs e)
        {
            TipWindow infoTip = new TipWindow(TipOptions.GetTipOption(TipType.INFO, "我是提示弹层", Theme.DRAK, time: 2500));
            infoTip.Show(this);

        }

        private void SuccessLight_Click(object sender, RoutedEventArgs e)
        {

            TipWindow successTip = new TipWindow(TipOptions.GetTipOption(TipType.SUCCESS, "我是确定提示", Theme.LIGHT, time: 2500));
            successTip.Show(this);

        }

        private void SuccessDark_Click(object sender, RoutedEventArgs e)
        {
            TipWindow successTip = new TipWindow(TipOptions.GetTipOption(TipType.SUCCESS, "我是确定提示", Theme.DRAK, time: 2500));
            successTip.Show(this);

        }

        private void QuestionLight_Click(object sender, RoutedEventArgs e)
        {
            TipWindow questionTip = new TipWindow(TipOptions.GetTipOption(TipType.QUESTION, "我是疑问提示", Theme.LIGHT, time: 2500));
            questionTip.Show(this);
        }

        private void QuestionDark_Click(object sender, RoutedEventArgs e)
        {
            TipWindow questionTip = new TipWindow(TipOptions.GetTipOption(TipType.QUESTION, "我是疑问提示", Theme.DRAK, time: 2500));
            questionTip.Show(this);
        }

        private void ErrorLight_Click(object sender, RoutedEventArgs e)
        {

            TipWindow errorTip = new TipWindow(TipOptions.GetTipOption(TipType.ERROR, "我是错误提示", Theme.LIGHT, time: 2500));
            errorTip.Show(this);
        }

        private void ErrorDark_Click(object sender, RoutedEventArgs e)
        {

            TipWindow errorTip = new TipWindow(TipOptions.GetTipOption(TipType.ERROR, "我是错误提示", Theme.DRAK, time: 2500));
            errorTip.Show(this);
        }

        private void WarningLight_Click(object sender, RoutedEventArgs e)
        {

            // This overload also passes Sizes.Medium. With auto width left on, that size is only a
            // minimum that longer text can grow past. The float 2500f converts to the double time
            // parameter.
            TipWindow warningTip = new TipWindow(TipOptions.GetTipOption(TipType.WARNING, "警告弹层", Sizes.Medium, Theme.LIGHT, time: 2500f));
            warningTip.Show(this);
        }

        private void WarningDark_Click(object sender, RoutedEventArgs e)
        {

            TipWindow warningTip = new TipWindow(TipOptions.GetTipOption(TipType.WARNING, "警告弹层", Sizes.Medium, Theme.DRAK, time: 2500f));
            warningTip.Show(this);
        }

        private void LoadingLight_Click(object sender, RoutedEventArgs e)
        {

            TipWindow loadingTip = new TipWindow(TipOptions.GetTipOption(TipType.LOADING, "正在加载", Sizes.Medium, Theme.LIGHT, time: 2500f));
            loadingTip.Show(this);
        }

        private void LoadingDark_Click(object sender, RoutedEventArgs e)
        {

            TipWindow loadingTip = new TipWindow(TipOptions.GetTipOption(TipType.LOADING, "正在加载", Sizes.Medium, Theme.DRAK, time: 2500f));
            loadingTip.Show(this);
        }

        private void Manual_Open_Click(object sender, RoutedEventArgs e)
        {
            // A time of 0 keeps TipWindow from starting its auto-close timer, so this tip stays
            // open until it is dequeued and closed.
            TipWindow infoTip = new TipWindow(TipOptions.GetTipOption(TipType.INFO, "我是提示弹层", Theme.LIGHT, time: 0));
            infoTip.Show(this);
            tips.Enqueue(infoTip);
        }

        private void Manual_Close_Click(object sender, RoutedEventArgs e)
        {
            // An empty queue does nothing; otherwise the earliest opened tip is closed first.
            if (tips.Count() > 0)
            {
                TipWindow tw = tips.Dequeue();
                tw.Close();
            }

        }

        private void Dialog_Model_Click(object sender, RoutedEventArgs e)
        {
            TipWindow infoTip = new TipWindow(TipOptions.GetTipOption(TipType.INFO, "Dialog Model", Theme.LIGHT, time: 2500));
            // ShowDialog returns only when the tip closes. The 2500 ms timer is started before the
            // modal loop, so it still fires and closes the tip.
            infoTip.ShowDialog(this);
        }

    }
}
