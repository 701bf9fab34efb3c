/*
 * Backs a web login view. It exposes the error-message state, a switch between QR-code and
 * account/password login, and an IsLecture flag that chooses the background image, caption and
 * logo. Login takes the ticket as a JSON string and turns it into a ResponseResult<LoginTicket>.
 * It rejects a ticket that is missing, malformed, unsuccessful or without a body. Otherwise it
 * runs Account.Inst.LoginAsync synchronously with the ticket's username and ticket. Every failure
 * path sets ErrorMessage and returns a new result with Success = false.
 */
using log4net;
using Newtonsoft.Json;
using JalleRen.Core;
using JalleRen.Core.Model.Account;
using JalleRen.Core.Model.Result;
using JalleRen.Controls;
using JalleRen.Controls.Core;
using System;
using System.Windows.Input;

namespace JalleRen.Controls.ViewModel
{
    public class WebLoginViewModel : ViewModelBase
    {
        private string errorMessage;

        public string ErrorMessage
        {
            get { return errorMessage; }
            // The setter keeps IsShowErrorMessage in step: a null or empty message hides the
            // error, and any other text shows it.
            set
            {
                errorMessage = value;
                if (string.IsNullOrEmpty(errorMessage))
                {
                    IsShowErrorMessage = false;
                }
                else
                {
                    IsShowErrorMessage = true;
                }
                this.RaisePropertyChanged("ErrorMessage");
            }
        }
        
        private bool isShowErrorMessage;

        public bool IsShowErrorMessage
        {
            get { return isShowErrorMessage; }
            set 
            { 
                isShowErrorMessage = value;
                this.RaisePropertyChanged("IsShowErrorMessage");
            }
        }

        private bool isShowImageVerificationCode;

        public bool IsShowImageVerificationCode
        {
            get { return isShowImageVerificationCode; }
            set { isShowImageVerificationCode = value; 
                this.RaisePropertyChanged("IsShowImageVerificationCode"); }
        }

        private LoginMode loginMode;

        public LoginMode LoginMode
        {
            get { return loginMode; }
            set 
            { loginMode = value;
                this.RaisePropertyChanged("loginMode");
                // IsQRCode and IsAccountPassword have no setters and are computed from LoginMode,
                // so their bindings are refreshed only by these notifications.
                this.RaisePropertyChanged("IsQRCode");
                this.RaisePropertyChanged("IsAccountPassword");
            }
        }

        public bool IsQRCode
        {
            get { return LoginMode == LoginMode.QRCode; }
        }

        public bool IsAccountPassword
        {
            get { return LoginMode == LoginMode.AccountPassword; }
        }

        private bool isLecture;

        public bool IsLecture
        {
            get { return isLecture; }
            set {
                isLecture = value;
                this.RaisePropertyChanged("IsLecture");
                // BackgroundImage, BackgroundText and LogoImage are all computed from IsLecture,
                // so each needs its own notification here.
                this.RaisePropertyChanged("BackgroundImage");
                this.RaisePropertyChanged("BackgroundText");
                this.RaisePropertyChanged("LogoImage");
            }
        }


        private DeletgateCommand toggleLoginModeCommand;

        public ICommand ToggleLoginModeCommand
        {
            get
            {
                // The command is created on first read and reused afterwards. CanToggleLoginMode
                // always returns true, so the command is always enabled.
                if(toggleLoginModeCommand == null)
                {
                    toggleLoginModeCommand = new DeletgateCommand(ToggleLoginMode, CanToggleLoginMode);
                }

                return toggleLoginModeCommand;
            }
        }

        public void ToggleLoginMode()
        {
            // AccountPassword becomes QRCode, and any other value, QRCode included, becomes
            // AccountPassword.
            this.LoginMode = LoginMode == LoginMode.AccountPassword ? LoginMode.QRCode : LoginMode.AccountPassword;
        }

        private bool CanToggleLoginMode()
        {
            return true;
        }

        private void ShowErrorMessage(string message)
        {
            this.ErrorMessage = message;
            // Setting the flag after ErrorMessage forces it true even for an empty message, which
            // the ErrorMessage setter alone would turn off.
            IsShowErrorMessage = true;
        }

        public ResponseResult<Token> Login(ILog log, string loginTicketStr)
        {
            // Returns null for blank or unparsable input, so both cases take the fallback
            // ticket-data error below.
            var loginTicket = DeserializeTicke(loginTicketStr);
            string errMsgText = "登录失败，请稍后重试，\nticket数据错误";

            if (loginTicket == null)
            {
                ShowErrorMessage(errMsgText);
                return new ResponseResult<Token>() { Success = false };
            }

            // Covers a ticket that parsed but reports business failure or carries no body. The
            // server's Message is shown when it is not blank; otherwise the fallback text is
            // shown.
            if(!loginTicket.BizSuccess || loginTicket.Body == null)
            {
                string msg = string.IsNullOrWhiteSpace(loginTicket.Message) ? errMsgText : loginTicket.Message;
                ShowErrorMessage(msg);
                return new ResponseResult<Token>() { Success = false };
            }

            LoginTicket ticket = loginTicket.Body;
            try
            {
                // GetAwaiter().GetResult() blocks the calling thread until the login task
                // completes. It rethrows a failure as the original exception, not an
                // AggregateException, so the catch below receives it directly.
                ResponseResult<Token> result = Account.Inst.LoginAsync(ticket.Username, ticket.Ticket, LoginType.Ticket, "", "", "").ConfigureAwait(false).GetAwaiter().GetResult();

                // Only BizSuccess is checked. On failure the server's result is discarded and a
                // fresh result with Success = false is returned.
                if (!result.BizSuccess)
                {
                    ShowErrorMessage("登录失败");
                    return new ResponseResult<Token>() { Success = false };
                }
                else
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
                // The exception's message is both shown to the user and logged through
                // Account.Inst.Log.
                Account.Inst.Log.Error(ex.Message, ex);
                return new ResponseResult<Token>() { Success = false };
            }
        }

        private ResponseResult<LoginTicket> DeserializeTicke(string ticketStr)
        {
            // Json.NET exceptions are swallowed, so any malformed JSON ends as null, just like
            // blank input.
            if (string.IsNullOrWhiteSpace(ticketStr)) return null;
            try
            {
                ResponseResult<LoginTicket> tmp = JsonConvert.DeserializeObject<ResponseResult<LoginTicket>>(ticketStr);
                return tmp;
            }
            catch (Exception)
            {
            }
            return null;
        }

        public void Reset(string str)
        {
            // Clearing ErrorMessage already hides the error through its setter. The next line sets
            // the same flag explicitly.
            this.ErrorMessage = string.Empty;
            this.IsShowErrorMessage = false;
            this.IsShowImageVerificationCode = false;
        }

        private void ShowCaptchaImage(bool isShow)
        {
            this.IsShowImageVerificationCode = isShow;
        }

        /// <summary>
        /// The caption and logo below follow the same rule: the lecture variant when IsLecture is
        /// true, otherwise the default. The paths are resource URIs into the JalleRen.Controls
        /// assembly.
        /// </summary>
        public string BackgroundImage
        {
            get 
            {
                if (IsLecture)
                {
                    return "/JalleRen.Controls;component/Resources/Images/login/background-lecture.png";
                }
                return "/JalleRen.Controls;component/Resources/Images/login/background.png";
            }
        }

        public string BackgroundText
        {
            get
            {
                if (IsLecture)
                {
                    return "学科网e备课";
                }
                return "学科网e课堂";
            }
        }

        public string LogoImage
        {
            get 
            {
                if (IsLecture)
                {
                    return "/JalleRen.Controls;component/Resources/Images/login/logo-lecture.png";
                }
                return "/JalleRen.Controls;component/Resources/Images/login/logo.png";
            }
        }
    }

    /// <summary>
    /// The shape of the ticket's Body. Json.NET fills Ticket and Username by matching property
    /// names, and by default that matching ignores case.
    /// </summary>
    class LoginTicket
    {
        public string Ticket { get; set; }
        public string Username { get; set; }
    }
}
