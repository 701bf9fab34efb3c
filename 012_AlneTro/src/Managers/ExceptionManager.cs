/*
 * Runs a registered delegate and turns its failures into user-facing messages. The caller
 * configures the shared Inst with SetConfirmInfo, which clears every registered delegate. It then
 * assigns VoidMethod or FuncMethod and any callbacks, and calls ExecuteVoidMethod or
 * ExecuteFuncMethod. CheckWebException sorts a WebException into network, timeout or server
 * errors, and any other exception counts as a server error. HandleException calls CallbackMethod
 * and then shows either a modal confirm with OK and Cancel actions or a short error tip. All of
 * this state lives in fields of one object, so configuration must come before execution, and
 * overlapping uses share and overwrite those fields.
 */
using JalleRen.Controls;
using JalleRen.Controls.GeneralWindow;
using JalleRen.Controls.MessageTips;
using AlneTro.Core.Helpers;
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;

namespace AlneTro.Managers
{
    public class ExceptionManager
    {
        /// <summary>
        /// The connection code that IsNetworkAlive reports for a LAN connection; only that case
        /// gets the second check.
        /// </summary>
        private const int LanNetworkConnectedFlag = 1;

        private ExceptionType _exceptionType;

        private HandleExceptionType _handleExceptionType;

        private string _confirmTitle;

        private string _confirmOkName;

        private string _confirmCancelName;

        public string DescriptionSuffix;

        public Action VoidMethod;

        public Func<object> FuncMethod;

        public Action<ExceptionType, string> CallbackMethod;

        public Action OkMethod;

        public Action CancelMethod;

        public TipWindow tip;

        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(ref IntPtr dwFlag, int reservedValue);

        [DllImport("sensapi.dll", SetLastError = true)]
        private static extern bool IsNetworkAlive(out int connectionDescription);

        public static bool IsInternetConnected
        {
            get
            {
                // When the network is alive on a LAN, the result is refined by
                // InternetGetConnectedState; any other alive result stands as it is, and a false
                // result is returned directly.
                bool connDesc = IsNetworkAlive(out int LanNetworkCode);

                // An error code is only written to the console; it does not change the result.
                if (Marshal.GetLastWin32Error() != 0)
                    Console.WriteLine("通过IsNetworkAlive非托管DLL函数，获取网络状态时，遇到异常！");

                if (connDesc && LanNetworkCode == LanNetworkConnectedFlag)
                {
                    IntPtr flag = default;
                    connDesc = InternetGetConnectedState(ref flag, 0);

                    if (Marshal.GetLastWin32Error() != 0)
                        Console.WriteLine("通过InternetGetConnectedState非托管DLL函数，获取网络状态时，遇到异常！");
                }

                return connDesc;
            }
        }

        #region 私有属性

        private string ExceptionDescription
        {
            get
            {
                // NetworkError joins the settings text and the suffix with a full-width comma,
                // while the other types append the suffix directly; unknown types give an empty
                // description.
                switch (_exceptionType)
                {
                    case ExceptionType.NetworkError:
                        return Properties.Settings.Default.NetErrorTip + "，" + DescriptionSuffix;

                    case ExceptionType.RequestTimeout:
                        return "请求超时" + DescriptionSuffix;

                    case ExceptionType.ServerError:
                        return "服务器异常" + DescriptionSuffix;

                    default:
                        return string.Empty;
                }
            }
        }

        #endregion

        /// <summary>
        /// Public and created lazily by Inst without locking.
        /// </summary>
        public static ExceptionManager _inst;

        public static ExceptionManager Inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new ExceptionManager();
                }
                return _inst;
            }
        }

        public ExceptionManager()
        {
        }

        #region  特定场景时配置

        /// <summary>
        /// 配置统一异常处理窗口格式
        /// </summary>
        public void SetConfirmInfo(HandleExceptionType handleExceptionType, string confirmTitle = "提示", string confirmOkName = "确认",
            string confirmCancelName = "取消", string descriptionSuffix = "")
        {
            _handleExceptionType = handleExceptionType;

            // DescriptionSuffix changes only in Confirm mode; in Tips mode it keeps the value from
            // an earlier call.
            if (handleExceptionType == HandleExceptionType.Confirm)
            {
                _confirmTitle = confirmTitle;
                _confirmOkName = confirmOkName;
                _confirmCancelName = confirmCancelName;
                // A suffix "x" becomes ",x", so a timeout reads "请求超时,x"; a blank suffix becomes
                // an empty string.
                DescriptionSuffix = string.IsNullOrWhiteSpace(descriptionSuffix) ? "" : "," + descriptionSuffix;
            }

            // Clears every delegate, so callers must register their methods after this call and
            // not before.
            ResetRegisterFunction();
        }

        #endregion

        #region  处理网络请求过程中出现的异常

        /// <summary>
        /// 处理网络请求抛出的异常
        /// </summary>
        public void CheckWebException(WebException ex)
        {
            App.Log.Error(ex);

            // No connectivity comes first. Then an HTTP 408 response means a timeout and any other
            // response a server error. With no response at all, WebExceptionStatus.Timeout means a
            // timeout and anything else a server error.
            if (!IsInternetConnected)
                _exceptionType = ExceptionType.NetworkError;
            else if (ex.Response != null)
            {
                // The cast assumes an HTTP response; any other WebResponse type would throw here.
                var response = (HttpWebResponse)ex.Response;

                _exceptionType = response.StatusCode == HttpStatusCode.RequestTimeout ?
                        ExceptionType.RequestTimeout : ExceptionType.ServerError;
            }
            else
                _exceptionType = ex.Status == WebExceptionStatus.Timeout ?
                        ExceptionType.RequestTimeout : ExceptionType.ServerError;
        }

        private void HandleException()
        {
           var mainWindow = ApplicationHelper.GetCurrMainWindow();
            // The callback runs before any window opens and gets the error type and its
            // description.
            CallbackMethod?.Invoke(_exceptionType, ExceptionDescription);

            if (_handleExceptionType == HandleExceptionType.Confirm)
            {
                // Closes the loading tip left by an earlier retry before the new confirm appears.
                tip?.Close();

                var confirm = new ConfirmWindow(ExceptionDescription, _confirmTitle,
                _confirmOkName, _confirmCancelName)
                {
                    Owner = mainWindow
                };

                // Blocks until the user closes the dialog.
                confirm.ShowDialog();

                if (confirm.RetCode == ConfirmWindowRetCode.ENSURE)
                {
                    // On OK a loading tip is shown before OkMethod runs; a later successful
                    // ExecuteVoidMethod or the next HandleException closes it.
                    tip = new TipWindow(TipOptions.GetTipOption(TipType.LOADING, "请求中", Sizes.Medium, Theme.DRAK, 0));
                    tip.Show(mainWindow);
                    OkMethod?.Invoke();
                }
                else
                    CancelMethod?.Invoke();
            }
            else if (_handleExceptionType == HandleExceptionType.Tips)
            {
                new TipWindow(TipOptions.GetTipOption(TipType.ERROR, ExceptionDescription, Sizes.Medium, Theme.DRAK, 2500)).Show(mainWindow);
            }
        }

        /// <summary>
        /// 程序执行无返回值方法
        /// </summary>
        public void ExecuteVoidMethod()
        {
            try
            {
                VoidMethod?.Invoke();
                // The tip is closed only on success; after a failure it stays open until
                // HandleException closes it.
                tip?.Close();
            }
            catch (WebException webException)
            {
                CheckWebException(webException);
                HandleException();
            }
            catch (Exception ex)           // 其他异常
            {
                App.Log.Error(ex);
                _exceptionType = ExceptionType.ServerError;
                HandleException();
            }
        }

        /// <summary>
        /// 程序执行有返回值方法,捕获异常
        /// </summary>
        public object ExecuteFuncMethod()
        {
            try
            {
                // Returns null when no FuncMethod is registered.
                return FuncMethod?.Invoke();
            }
            catch (WebException webException)
            {
                CheckWebException(webException);
                HandleException();
                return null;
            }
            catch (Exception ex)       // 其他异常
            {
                App.Log.Error(ex);
                _exceptionType = ExceptionType.ServerError;
                HandleException();
                return null;
            }
        }

        private void ResetRegisterFunction()
        {
            FuncMethod = null;
            VoidMethod = null;
            OkMethod = null;
            CancelMethod = null;
            CallbackMethod = null;
        }

        /// <summary>
        /// 调用程序方法,统一以弹出提示框的方式处理异常
        /// </summary>
        public void ExecuteActionShowTips(Action action, string tipMsg = "")
        {
            SetConfirmInfo(HandleExceptionType.Tips, "提示", "确认",
             "取消", tipMsg);

            // The reset inside SetConfirmInfo leaves VoidMethod null, so after += it holds only
            // this action.
            VoidMethod += action;
            ExecuteVoidMethod();
        }

        /// <summary>
        /// 调用程序方法,统一以弹出提示框的方式处理异常
        /// </summary>
        public object ExecuteFuncShowTips(Func<object> func, string tipMsg = "")
        {
            SetConfirmInfo(HandleExceptionType.Tips, "提示", "确认",
             "取消", tipMsg);

            // After the reset, FuncMethod holds only this func.
            FuncMethod += func;

            return ExecuteFuncMethod();
        }

        #endregion
    }
}
