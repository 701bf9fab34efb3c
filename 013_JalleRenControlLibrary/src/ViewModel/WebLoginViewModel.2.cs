using BaseCore.Model;
using BaseCore.Model.Account;
using BaseCore.Model.Result;
using log4net;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JalleRenControlLibrary.ViewModel
{
    /// <summary>
    /// Login screen state. Setting ErrorMessage also sets IsShowErrorMessage, and IsLecture
    /// switches the background, text and logo together.
    /// </summary>
    public class WebLoginViewModel : ViewModelBase
    {
        private string errorMessage;
        private bool isShowErrorMessage;

        private bool isShowImageVerificationCode;

        private LoginMode loginMode;

        private bool isLecture = false;

        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;

                // Null or empty hides the message and any other text shows it, so clearing
                // ErrorMessage is enough to hide it.
                if (string.IsNullOrEmpty(errorMessage))
                {
                    IsShowErrorMessage = false;
                }
                else
                {
                    IsShowErrorMessage = true;
                }

                RaisePropertyChanged("ErrorMessage");
            }
        }

        public bool IsShowErrorMessage
        {
            get { return isShowErrorMessage; }
            set
            {
                isShowErrorMessage = value;
                RaisePropertyChanged("IsShowErrorMessage");
            }
        }

        public bool IsShowImageVerificationCode
        {
            get { return isShowImageVerificationCode; }
            set
            {
                isShowImageVerificationCode = value;
                RaisePropertyChanged("IsShowImageVerificationCode");
            }
        }

        public LoginMode LoginMode
        {
            get { return loginMode; }
            set
            {
                loginMode = value;
                RaisePropertyChanged("loginMode");

                // IsQRCode and IsAccountPassword are computed from LoginMode and have no setters,
                // so they must be raised here.
                RaisePropertyChanged("IsQRCode");
                RaisePropertyChanged("IsAccountPassword");
            }
        }

        public bool IsQRCode { get => this.LoginMode == LoginMode.QRCode; }

        public bool IsAccountPassword { get => this.LoginMode == LoginMode.AccountPassword; }

        public bool IsLecture
        {
            get { return isLecture; }
            set
            {
                isLecture = value;
                RaisePropertyChanged("IsLecture");
                // These three properties depend only on IsLecture; this is their only change
                // notification.
                RaisePropertyChanged("BackgroundImage");
                RaisePropertyChanged("BackgroundText");
                RaisePropertyChanged("LogoImage");
            }
        }

        private DeletgateCommand toggleLoginModeCommand;
        public ICommand ToggleLoginModeCommand
        {
            get
            {
                if (toggleLoginModeCommand == null)
                {
                    toggleLoginModeCommand = new DeletgateCommand(ToggleLoginMode, CanToggleLoginMode);
                }

                return toggleLoginModeCommand;
            }
        }

        public void ToggleLoginMode()
        {
            // Any mode other than QRCode switches to QRCode.
            LoginMode = this.LoginMode == LoginMode.QRCode ? LoginMode.AccountPassword : LoginMode.QRCode;
        }

        private bool CanToggleLoginMode()
        {
            return true;
        }

        private void ShowErrorMessage(string message)
        {
            ErrorMessage = message;
            IsShowErrorMessage = true;
        }

        /// <summary>
        /// Parses a JSON ticket response and logs in with it synchronously. Every failure sets
        /// ErrorMessage and returns Success = false instead of throwing.
        /// </summary>
        public ResponseResult<Token> Login(ILog log, string loginTicketStr)
        {
            ResponseResult<LoginTicket> loginTicket = DeserializeTicke(loginTicketStr);
            string defaultError = "登录失败，请稍后重试，\nticket数据错误";
            // Blank or unparseable ticket text.
            if (loginTicket == null)
            {
                ShowErrorMessage(defaultError);
                return new ResponseResult<Token>() { Success = false };
            }
            // Server-side failure: its own message is shown when present, otherwise the default
            // text.
            if (!loginTicket.BizSuccess || loginTicket.Body == null)
            {
                var msg = string.IsNullOrWhiteSpace(loginTicket.Message) ?
                    defaultError :
                    loginTicket.Message;
                ShowErrorMessage(msg);
                return new ResponseResult<Token>() { Success = false };
            }
            var ticket = loginTicket.Body;

            try
            {
                // Blocks the caller until login finishes. GetResult rethrows the original
                // exception, which the catch below turns into a message.
                var token = Core.Account.Inst.LoginAsync(ticket.Username, ticket.Ticket, Core.LoginType.Ticket, "", "", "")
                    .ConfigureAwait(false).GetAwaiter().GetResult();

                if (!token.BizSuccess)
                {
                    ShowErrorMessage("登录失败");
                    return new ResponseResult<Token>() { Success = false };
                }

                return token;
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
                Core.Account.Inst.Log.Error(ex.Message, ex);
                return new ResponseResult<Token>() { Success = false };
            }
        }

        /// <summary>
        /// Returns null for blank input, malformed JSON or the JSON literal null; the caller treats
        /// all three alike.
        /// </summary>
        private ResponseResult<LoginTicket> DeserializeTicke(string ticketStr)
        {
            if (string.IsNullOrWhiteSpace(ticketStr))
                return null;
            try
            {
                var ret = JsonConvert.DeserializeObject<ResponseResult<LoginTicket>>(ticketStr);
                return ret;
            }
            catch (Exception)
            {

            }
            return null;
        }

        public void Reset(string str)
        {
            ErrorMessage = string.Empty;
            IsShowErrorMessage = false;
            IsShowImageVerificationCode = false;
        }

        private void ShowCaptchaImage(bool isShow)
        {
            IsShowImageVerificationCode = isShow;
        }

        public string BackgroundImage
        {
            get
            {
                if (IsLecture)
                {
                    return "/JalleRenControlLibrary;component/Resources/Images/login/background-lecture.png";
                }
                else
                {
                    return "/JalleRenControlLibrary;component/Resources/Images/login/background.png";
                }
            }
        }

        public string BackgroundText
        {
            get
            {
                if (IsLecture)
                {
                    return "星云e备课";
                }
                else
                {
                    return "星云e课堂";
                }
            }
        }

        public string LogoImage
        {
            get
            {
                if (IsLecture)
                {
                    return "/JalleRenControlLibrary;component/Resources/Images/login/logo-lecture.png";
                }
                else
                {
                    return "/JalleRenControlLibrary;component/Resources/Images/login/logo.png";
                }
            }
        }
    }

    class LoginTicket
    {
        public string Ticket { get; set; }
        public string Username { get; set; }
    }
}
