/*
 * A lazily created single-instance overlay window placed over an owner window. It holds ToolPane,
 * which starts at the right edge, vertically centered, and can be dragged up and down by its
 * bottom part. A press and release with less than 10 units of vertical travel counts as a click
 * and sends "MarkerWindow_ChangeMarkerDetail" instead of moving the pane. Ending the curriculum
 * asks the user to confirm, then either ends teaching over IPC or closes this window. Close clears
 * the singleton, so the next Inst access builds a new window.
 */
using JalleRen.Controls.Core.Helpers;
using JalleRen.Controls.GeneralWindow;
using JalleRen.IPC;
using JalleRen.IPC.Model;
using AlneTro.Core;
using AlneTro.Core.Helpers;
using AlneTro.IPC;
using AlneTro.Managers;
using AlneTro.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlneTro.View
{
    /// <summary>
    /// Interaction logic for MarkerWindow.xaml
    /// </summary>
    public partial class MarkerWindow : Window
    {
        #region Singleton
        static MarkerWindow inst = null;
        public static MarkerWindow Inst
        {
            get
            {
                if (inst == null)
                    inst = new MarkerWindow();
                return inst;
            }
        }

        /// <summary>
        /// Lets callers check whether a window exists without creating one through Inst.
        /// </summary>
        public static bool IsExistInst
        {
            get { 
                return inst != null;
            }
        }
        #endregion Singleton

        /// <summary>
        /// Copies the owner's size and position once; later moves or resizes of the owner are not
        /// followed here.
        /// </summary>
        public void InitAndShow(Window owner)
        {
            this.Owner = owner;
            Width = owner.ActualWidth;
            Height = owner.ActualHeight;
            Left = owner.Left;
            Top = owner.Top;
            this.Show();
        }

        public MarkerWindow()
        {
            InitializeComponent();
            // "RefreshData" is sent with true every time a new window is constructed, which
            // happens when Inst finds none.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(true, "RefreshData");
            this.Unloaded += (sender, e) =>
            {
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
            };
        }
        /// <summary>
        /// Inside this class this private method hides Window.Show, so InitAndShow queues base.Show
        /// on the dispatcher instead of showing synchronously.
        /// </summary>
        private void Show()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                base.Show();
            }));
        }
        /// <summary>
        /// Because this hides Close with new, only calls made through a MarkerWindow reference
        /// clear inst; a call through a Window reference reaches base.Close directly.
        /// </summary>
        new public void Close()
        {
            inst = null;
            base.Close();
        }

        public double InteractiveToolbarLeftInCanvas
        {
            get
            {
                return Canvas.GetLeft(ToolPane);
            }
        }

        public double InteractiveToolbarTopInCanvas
        {
            get
            {
                return Canvas.GetTop(ToolPane);
            }
        }
        /// <summary>
        /// 窗体宽度减去交互栏宽度
        /// </summary>
        public double LeftWhenAtRightmost
        {
            get
            {
                return Width - ToolPane.ActualWidth;
            }
        }

        /// <summary>
        /// dragDown is true between press and release, dragPoint holds the last mouse position, and
        /// moveRange sums the absolute vertical travel since the press.
        /// </summary>
        bool dragDown = false;
        Point dragPoint;
        double moveRange = 0;

        private void BottomPart_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (dragDown)
            {
                dragDown = false;
                // Less than 10 units of total vertical travel is treated as a click rather than a
                // drag.
                if (moveRange < 10)
                {
                    Messenger.Default.Send(string.Empty, "MarkerWindow_ChangeMarkerDetail");
                }
            }
            BottomPart.ReleaseMouseCapture();
        }

        private void BottomPart_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && dragDown)
            {
                Point currentPoint = e.GetPosition(this);
                Vector dif = Point.Subtract(currentPoint, dragPoint);
                double topCurrent = Canvas.GetTop(ToolPane);
                var top = topCurrent + dif.Y;
                moveRange += Math.Abs(dif.Y);
                // The top is clamped to the range from 0 to ActualHeight minus 1.5 times
                // BottomPart.Height: a height of 800 and a part height of 40 cap it at 740.
                // Horizontal movement is ignored.
                var maxBottom = ActualHeight - (BottomPart.Height) - ((BottomPart.Height) / 2);
                var toptemp = top > maxBottom ? maxBottom : top;
                Canvas.SetTop(ToolPane, toptemp> 0?toptemp:0);
                // Each move applies only the delta since the previous event.
                dragPoint = currentPoint;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SetInteractiveToolbarPosition();
        }
        private void SetInteractiveToolbarPosition()
        {
            // Sets the pane 10 units in from the right edge and centers it vertically using
            // Height.
            Canvas.SetLeft(ToolPane, LeftWhenAtRightmost - 10);
            Canvas.SetTop(ToolPane, (Height - ToolPane.ActualHeight) / 2);
        }

        private void BottomPart_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragDown = true;
            moveRange = 0;
            dragPoint = e.GetPosition(this);
            BottomPart.CaptureMouse();
        }

        private void ToolPane_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Re-pins the pane to the right edge whenever its size changes; its top is left
            // unchanged.
            var left = this.Width - ToolPane.ActualWidth;
            var adjust = left - 10;
            Canvas.SetLeft(ToolPane, adjust);
        }

        private void EndCurriculum_Click(object sender, MouseButtonEventArgs e)
        {
            var vmainWin = ApplicationHelper.GetCurrMainWindow();
            var win = new ConfirmWindow("退出客户端，授课中的课程也会跟着结束，确定退出吗？", "提示", "确定", "取消", true, true);
            win.Owner = vmainWin;
            win.ShowDialog();
            if (win.RetCode == ConfirmWindowRetCode.ENSURE)
            {
                if (!IPCHelper.TeachingIsRuning())
                {
                    // The end request is started without awaiting, and only when teaching is not
                    // running.
                    CurriculumApi.Inst.EndCurriculumAsync().ConfigureAwait(false);
                }

                if (Teaching2PrepareLessonChannel.TeachingStatus == IPCChannelStatus.Ready)
                {
                    // Waits synchronously for the teaching info. A non-null result ends teaching
                    // over IPC and leaves this window open; a null result closes it.
                    var data = MessageTeachingUtil.GetTeachingInfo().ConfigureAwait(false).GetAwaiter().GetResult();
                    if (data != null)
                    {
                        IPCHelper.EndTeaching();
                    }
                    else
                    {
                        this.Close();
                    }
                }
                else
                {
                    this.Close();
                }
            }
        }
    }
}
