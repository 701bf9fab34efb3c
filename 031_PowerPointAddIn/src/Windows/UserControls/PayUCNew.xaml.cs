/*
 * Shows a payment QR code for one order and polls the payment status once a second, switching
 * overlay panels on PayUCViewModel to match. The constructor copies the order from
 * MainUCViewModel.LecturePayResponse into PayUCViewModel and sets it as DataContext before the
 * XAML loads, and polling starts only when the control is Loaded. A finished payment stops
 * polling, closes the form and then inserts a question or downloads a resource depending on
 * IsQuestion. A failed or closed order, a failed status request, or more than 360000 ms of polling
 * shows the failure panel and stops the timer. Refreshing the QR code requests pay info again and
 * restarts the same timer.
 */
using log4net;
using PowerPointAddIn.Model;
using PowerPointAddIn.Model.Enum;
using PowerPointAddIn.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using t = System.Timers;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// PayUCNew.xaml 的交互逻辑
    /// </summary>
    public partial class PayUCNew : UserControl
    { 
        private PayForm payForm;
        public MainUCViewModel ViewModel { get; set; }
        public PayUCViewModel PayUCViewModel { get; set; }
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so the Tick handler can set bound
        /// view model properties directly, and each status request blocks that thread while it
        /// runs.
        /// </summary>
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Overtime, CurrentTime and Per are in milliseconds and are reset together by InitTime.
        /// </summary>
        private int Overtime { get; set; }
        private int CurrentTime { get; set; }
        private int Per { get; set; }

        public PayUCNew(PayForm payForm,MainUCViewModel viewModel)
        {
            this.payForm = payForm;
            this.ViewModel = viewModel;
            PayUCViewModel = new PayUCViewModel();
            InitPayUCViewModel();
            InitTime();
            // DataContext is set before InitializeComponent so the XAML bindings resolve against
            // the filled PayUCViewModel.
            this.DataContext = this.PayUCViewModel;
            InitializeComponent();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing restores the loading state on the shared view model: question flows use
            // HideQuestionLoading, resource flows collapse ShowLoadingVisibility.
            if (!ViewModel.IsQuestion)
            {
                ViewModel.ShowLoadingVisibility = Visibility.Collapsed;
            }
            else
            {
                ViewModel.HideQuestionLoading();
            }


            // The timer is stopped before the form closes so that no further status polls run for
            // a closed form.
            StopTimer();
            payForm.Close();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            StartTimer(Per);
        }

        private void StartTimer(int milliseconds)
        {
            timer.Interval = milliseconds;
            // The handler is attached once, here; the QR refresh restarts the timer with
            // timer.Start and does not call StartTimer again.
            timer.Tick += (a, b) =>
             {
                 // CurrentTime is advanced before the timeout check, so with Per 1000 and Overtime
                 // 360000 the 360th tick reaches 360000 (not over) and the 361st tick, at 361000,
                 // times out.
                 CurrentTime += Per;
                 ResultWrapper<PaymentStatusResponseDto> responses = PayUCViewModel.GetPaymentStatus(PayUCViewModel.OrderNo,ViewModel.IsQuestion);
                 if (responses.Success)
                 {
                     switch (responses.Body.Status)
                     {
                         case EnumPaymentStatus.QR_SUCCESS://手机已扫码
                             PayUCViewModel.ShadeVisibility = Visibility.Visible;
                             PayUCViewModel.PaySuccessVisibility = Visibility.Collapsed;
                             PayUCViewModel.PaymentFailureVisibility = Visibility.Collapsed;
                             PayUCViewModel.PaymentVisibility = Visibility.Visible;
                             break;
                         case EnumPaymentStatus.SUCCEEDED://支付成功
                             PayUCViewModel.ShadeVisibility = Visibility.Visible;
                             PayUCViewModel.PaymentFailureVisibility = Visibility.Collapsed;
                             PayUCViewModel.PaymentVisibility = Visibility.Collapsed;
                             PayUCViewModel.PaySuccessVisibility = Visibility.Visible;
                             break;
                         case EnumPaymentStatus.FINISHED://支付完成
                             PayUCViewModel.ShadeVisibility = Visibility.Visible;
                             PayUCViewModel.PaymentFailureVisibility = Visibility.Collapsed;
                             PayUCViewModel.PaymentVisibility = Visibility.Collapsed;
                             PayUCViewModel.PaySuccessVisibility = Visibility.Visible;
                             // DownLoad stops the timer and resets CurrentTime to 0, so the
                             // timeout check below does not fire after a completed payment.
                             DownLoad();
                             break;
                         case EnumPaymentStatus.FAILED://支付失败
                         case EnumPaymentStatus.CLOSED://订单关闭
                             OvertimeOrfail();
                             break;
                         case EnumPaymentStatus.ORDER_CREATED://订单创建
                         // ORDER_CREATED and any unlisted status hide every overlay, leaving the
                         // bare QR code visible.
                         default:
                             PayUCViewModel.ShadeVisibility = Visibility.Collapsed;
                             PayUCViewModel.PaymentVisibility = Visibility.Collapsed;
                             PayUCViewModel.PaySuccessVisibility = Visibility.Collapsed;
                             PayUCViewModel.PaymentFailureVisibility = Visibility.Collapsed;
                             break;
                     }

                     if (CurrentTime > Overtime)
                     {
                         OvertimeOrfail();
                     }
                 }
                 else
                 {
                     // A failed status request is treated like a failed payment and ends polling
                     // at once.
                     OvertimeOrfail();
                 }
             };
            timer.Start();

        }
        private void StopTimer()
        {
            timer.Stop();
        }

        private void OvertimeOrfail()
        {
            PayUCViewModel.ShadeVisibility = Visibility.Visible;
            PayUCViewModel.PaymentVisibility = Visibility.Collapsed;
            PayUCViewModel.PaySuccessVisibility = Visibility.Collapsed;
            PayUCViewModel.PaymentFailureVisibility = Visibility.Visible;
            // Clearing QrCodeImageSource removes the stale code; a new one comes only through the
            // refresh click, which refills QrCodeText.
            PayUCViewModel.QrCodeImageSource = null;
            StopTimer();
        }

        private void RefreshQRCode_Click(object sender, MouseButtonEventArgs e)
        {
            // If GetPayInfo fails, LecturePayResponse keeps the previous order, so the next call
            // resets the panels for that order and polling resumes on the old OrderNo.
            GetPayInfo();
            InitTime();
            InitPayUCViewModel();
            timer.Start();
        }
        private void InitTime()
        {
            Per = 1000;
            Overtime = 360000;
            CurrentTime = 0;
        }

        private void DownLoad()
        {
            StopTimer();
            // Resetting the counters here keeps the timeout check in the Tick handler from firing
            // on the tick that completed the payment.
            InitTime();
            payForm.Close();
            if (ViewModel.IsQuestion)
            {
                ViewModel.InsertQuestionToPPT();
            }
            else
            {
                ViewModel.Download();
            }
        }

        private void GetPayInfo()
        {
            ResultWrapper<LecturePayResponseDto> results;
            if (ViewModel.IsQuestion)
            {
                results = ViewModel.GetQuestionPayInfo(ViewModel.QuestionId, ViewModel.LecturePayResponse.Title);
            }
            else
            {
                results = ViewModel.GetPayInfo(ViewModel.PreviewInfo.IsDownLoad, ViewModel.PreviewInfo.Id, ViewModel.PreviewInfo.Title);
            }
            // On failure the user is warned and the previous LecturePayResponse is left in place.
            if (!results.Success || results.Body == null)
            {
                ThreadCache.WarningMessage(results.Message, ThreadCache.CurrRunTime.MainUC.mainUC_Wpf);
                ThreadCache.LogInfo.Error($"刷新二维码：{results.Message}");
                return;
            }
            ViewModel.LecturePayResponse = results.Body;
            InitPayUCViewModel();
        }

        #region viewmodel
        private void InitPayUCViewModel()
        {
            string resType = ViewModel.IsQuestion ? "试题" : "资源";
            var responseDto = ViewModel.LecturePayResponse;
            PayUCViewModel.OrderNo = responseDto.OrderNo;
            PayUCViewModel.PaymentFailureVisibility = Visibility.Collapsed;
            PayUCViewModel.PaymentVisibility = Visibility.Collapsed;
            PayUCViewModel.PaySuccessVisibility = Visibility.Collapsed;
            // Amount is divided by 100.0, so an Amount of 1999 gives a Price of 19.99.
            PayUCViewModel.Price = responseDto.Amount / 100.0;
            PayUCViewModel.QrCodeText = responseDto.QrCodeText;
            // The label is the type word for a question or a resource, followed by the title.
            PayUCViewModel.ResourcesName = $"{resType}：{responseDto.Title}";
            PayUCViewModel.ShadeVisibility = Visibility.Collapsed;
        }
        #endregion
        /// <summary>
        /// Capturing the mouse keeps move events arriving at this grid while the cursor leaves it
        /// during a drag.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = sender as UIElement;
            element?.CaptureMouse();
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // While the left button is held, each mouse move asks ThreadCache.MoveWindow to
                // move the hosting form by its handle.
                ThreadCache.MoveWindow(payForm.Handle);
            }
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var element = sender as UIElement;
            element?.ReleaseMouseCapture();
        }
    }
}
