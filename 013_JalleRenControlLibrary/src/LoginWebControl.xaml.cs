/*
 * Code-behind for a login control with two sign-in paths: a hosted CefSharp page can raise a
 * "ticket-login" script event that the view model handles, or the native name, password and
 * captcha fields drive LoginImpl through Core.Account.Inst.LoginAsync. Saved accounts come from
 * LoginManager under ApplicationName. The remember-password flag in _RecodPassword is read from
 * and written back to the registry. SetCaptcha stores the ticket and type that the next LoginImpl
 * sends. Successful logins leave through GetAccessToken, and errors leave through
 * ReturnTipMessage.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using log4net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using BaseCore.Helpers;
using BaseCore.Manager;
using BaseCore.Model.Account;
using BaseCore.Model.Common;
using BaseCore.Model.Result;
using BaseCore.Util;
using CefSharp;
using JalleRenControlLibrary.Controls;
using JalleRenControlLibrary.CustomWebBrowser;
using JalleRenControlLibrary.Strategy;
using JalleRenControlLibrary.Strategy.Inst;
using JalleRenControlLibrary.ViewModel;
using Newtonsoft.Json;

namespace JalleRenControlLibrary
{
    /// <summary>
    /// Interaction logic for LoginWebControl.xaml
    /// </summary>
    public partial class LoginWebControl
    {
        static string WebLoginUrl;

        public static ILog Log = log4net.LogManager.GetLogger("ixroria");

        public static string ApplicationName = "AlneTro";
        public static DependencyProperty ApiUrlStringProperty =
            DependencyProperty.Register("ApiUrlString", typeof(string), typeof(LoginWebControl));

        public static DependencyProperty LectureProperty =
            DependencyProperty.Register("IsLecture", typeof(bool), typeof(LoginWebControl));

        public static DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(LoginWebControl));

        private bool _ForceClose;
        private bool _RecodPassword;
        private ViewModel.WebLoginViewModel viewModel = null;

        public delegate void ReturnAccessTokenHandle(Token token);

        public delegate void ReturnTipMessageHandle(string tipMessage);

        public event ReturnAccessTokenHandle GetAccessToken;

        public event ReturnTipMessageHandle ReturnTipMessage;

        public string ApiUrlString
        {
            get { return (string)GetValue(ApiUrlStringProperty); }
            set { SetValue(ApiUrlStringProperty, value); }
        }

        public bool IsLecture
        {
            get { return (bool)GetValue(LectureProperty); }
            set { SetValue(LectureProperty, value); }
        }

        /// <summary>
        /// Only this CLR setter copies the message into the view model; a binding or a direct
        /// SetValue on ErrorMessageProperty skips that copy.
        /// </summary>
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set
            {
                SetValue(ErrorMessageProperty, value);
                this.viewModel.ErrorMessage = value;
            }
        }

        public string TeacherName = "";
        public string Password = "";
        public string CaptchaText = "";
        /// <summary>
        /// Filled by SetCaptcha and sent unchanged with the next LoginAsync call; both fields stay
        /// empty until a captcha picture has been shown.
        /// </summary>
        private string _ticket = "";
        private string _captchaType = "";

        public LoginWebControl()
        {
            this.viewModel = new WebLoginViewModel();
            InitializeComponent();

            // InitData must follow InitializeComponent because it fills CBName and RecodPassword,
            // which exist only after the XAML is loaded.
            InitData();

            this.DataContext = this.viewModel;
            this.viewModel.Reset(string.Empty);

            LoginWebBrowser.ITSJS.OnITSJSGeneralEvent += OnITSJSGeneralEvent;

            LoginWebBrowser.LifeSpanHandler = new OpenPageSelf();
            LoginWebBrowser.LoadError += LoginWebBrowser_LoadError;

            this.Loaded += (o, e) =>
            {
            };
            
        }


        private void InitData()
        {
            foreach (var account in LoginManager.LoadLoginAccount(ApplicationName))
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = account.Key;
                textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
                textBlock.FontSize = 20;
                textBlock.Margin = new Thickness(0, 8, 0, 8);
                textBlock.VerticalAlignment = VerticalAlignment.Center;
                CBName.Items.Insert(0, textBlock);

            }
            object regValue = RegistryUtil.GetRegStringValue(RegistryUtil.GetRegeditLoginPath(ApplicationName), "loginSave");

            // A missing registry value parses as "False", and any text TryParse rejects also
            // leaves the flag false.
            bool.TryParse(regValue == null ? "False" : regValue.ToString(), out _RecodPassword);

            RecodPassword.IsChecked = _RecodPassword;
        }

        private void LoginWebBrowser_LoadError(object sender, LoadErrorEventArgs e)
        {
            if (e.ErrorCode == CefErrorCode.Aborted)
            {
                return;
            }
            ShowErrorMessage("请求失败，请检查您的网络连接");
        }

        private void ShowErrorMessage(string message)
        {
            // Messages are dropped when ReturnTipMessage has no subscriber or the message is null;
            // the control displays nothing itself.
            if (this.ReturnTipMessage != null && message != null)
            {
                this.ReturnTipMessage(message);
                return;
            }
        }

        private void OnITSJSGeneralEvent(string eventName, string eventArgs)
        {
            // Only the "ticket-login" event is handled. Its argument string goes to the view
            // model's Login, and a failed result produces no message.
            if (eventName == "ticket-login")
            {
                var result = this.viewModel.Login(Log, eventArgs);
                if (result.BizSuccess)
                {
                    if (GetAccessToken != null)
                    {
                        GetAccessToken(result.Body);
                    }
                }
            }
        }

        private void LoadLoginPage()
        {
            LoginWebBrowser.Load(WebLoginUrl);
        }

        private void CBName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When remember-password and IsLecture are both set, picking a saved account puts a
            // marker in the password box instead of a real password.
            if (_RecodPassword && IsLecture)
            {
                if (CBName.SelectedIndex >= 0)
                {
                    var userName = (CBName.SelectedItem as TextBlock).Text;
                    TBPassword.Password = GetFakePassword(userName);
                }
            }
        }

        /// <summary>
        /// Returns a marker built from the user name when a non-empty stored value exists, e.g.
        /// "RefreshToken#u1#RefreshToken" for u1; otherwise it returns empty. LoginImpl compares
        /// the password box to this marker to detect a saved login.
        /// </summary>
        private string GetFakePassword(string userName)
        {
            var accounts = LoginManager.LoadLoginAccount(ApplicationName);
            if (accounts.ContainsKey(userName) && !string.IsNullOrEmpty(accounts[userName]))
            {
                return $"RefreshToken#{userName}#RefreshToken";
            }
            return "";

        }
        private void CBName_TextChanged(object sender, TextChangedEventArgs e)
        {
            ChangeUserNameIconFlag();
        }

        private bool UserNameIsFocused = false;

        private void CBName_GotFocus(object sender, RoutedEventArgs e)
        {
            UserNameIsFocused = true;
            ChangeUserNameIconFlag();
        }

        private void CBName_LostFocus(object sender, RoutedEventArgs e)
        {
            UserNameIsFocused = false;
            ChangeUserNameIconFlag();
        }

        private void ChangeUserNameIconFlag()
        {
            // The selected icon shows while the box has text or focus. Tag caches the last state
            // so that visibility changes only on a transition, and a null Tag reads as false.
            var toggle = !string.IsNullOrWhiteSpace(CBName.Text) || UserNameIsFocused;
            var currentValue = Convert.ToBoolean(CBName.Tag);
            if (toggle != currentValue)
            {
                UserNameIcon.Visibility = toggle ? Visibility.Collapsed : Visibility.Visible;
                UserNameSelectIcon.Visibility = toggle ? Visibility.Visible : Visibility.Collapsed;
                CBName.Tag = toggle;
            }
        }

        private void TBPassword_TextChanged(object sender, RoutedEventArgs e)
        {
            ChangePasswordIconFlag();
        }

        private void ChangePasswordIconFlag()
        {
            // Same scheme as the user name icon, but focus is read directly from the password box.
            var toggle = !string.IsNullOrWhiteSpace(TBPassword.Password) || TBPassword.IsFocused;
            var currentValue = Convert.ToBoolean(TBPassword.Tag);
            if (toggle != currentValue)
            {
                PasswordIcon.Visibility = toggle ? Visibility.Collapsed : Visibility.Visible;
                PasswordSelectIcon.Visibility = toggle ? Visibility.Visible : Visibility.Collapsed;
                TBPassword.Tag = toggle;
            }
        }

        private void RefreshVerificationCode(object sender, MouseButtonEventArgs e)
        {
            Core.Account.Inst.RefreshVerificationCode();
            SetCaptcha();
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            LoginImpl();
        }

        private async void LoginImpl()
        {
            this.TeacherName = CBName.Text;
            this.Password = TBPassword.Password;
            this.CaptchaText = VerificationCodeTxt.Text;

            ResponseResult<Token> ret = null;

            if (this.TeacherName == "")
            {

                ShowErrorMessage("请输入用户名");
                return;
            }
            var strText = this.BtnLogin.Text;
            // Disabling the button blocks a second login while one is pending; the Enter key
            // handler checks the same flag.
            this.BtnLogin.Text = "登录中...";
            this.BtnLogin.IsEnabled = false;
            try
            {
                Core.LoginType loginType = Core.LoginType.Password;

                // If the password box still holds this user's marker, the stored refresh token
                // replaces it and the login switches to the RefreshToken type.
                if (_RecodPassword && GetFakePassword(TeacherName).Equals(Password))
                {
                    var accounts = LoginManager.LoadLoginAccount(ApplicationName);
                    if (accounts.ContainsKey(TeacherName))
                    {
                        Password = accounts[TeacherName];
                        if (!string.IsNullOrEmpty(Password)) loginType = Core.LoginType.RefreshToken;
                    }
                }

                // ConfigureAwait(true) resumes on the UI thread, which the button and password box
                // updates below and in finally require.
                ret = await Core.Account.Inst.LoginAsync(TeacherName, Password, loginType, CaptchaText, _ticket, _captchaType).ConfigureAwait(true);

                if (!ret.BizSuccess)
                {
                    if (ret.Body != null)
                    {
                        SetCaptcha();
                    }
                    var loginMessage = ret.Message;
                    if (string.IsNullOrEmpty(loginMessage))
                    {
                        // When the server sends no message, a failed refresh-token login clears
                        // the stored token, so the next attempt needs a typed password.
                        if (loginType == Core.LoginType.RefreshToken)
                        {
                            loginMessage = "检验到账户异常，尝试使用密码进行登录。";
                            LoginManager.AddLoginAccount(ApplicationName, TeacherName, "");
                        }
                        else
                        {
                            loginMessage = "登录失败";
                        }

                    }
                    ShowErrorMessage(loginMessage);
                    return;
                }

                // The user is saved whenever a refresh token comes back, but the token itself is
                // kept only when remember-password is on. Otherwise an empty value keeps the name
                // listed while GetFakePassword returns empty.
                if (!string.IsNullOrEmpty(ret.Body.RefreshToken))
                {
                    var pass = _RecodPassword ? ret.Body.RefreshToken : "";
                    LoginManager.AddLoginAccount(ApplicationName, TeacherName, pass);
                }
                // GetAccessToken is raised from a separate Task, so subscribers may run off the UI
                // thread.
                Task task = new Task(() =>
                {
                    if (GetAccessToken != null)
                    {
                        GetAccessToken(ret.Body);
                    }
                });
                task.Start();

            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
                return;
            }
            finally
            {
                // Runs on every path, including the early returns and the catch, so each attempt
                // ends with the button restored and the password box cleared.
                this.BtnLogin.IsEnabled = true;
                this.BtnLogin.Text = strText;
                this.TBPassword.Password = string.Empty;
            }
            _ForceClose = true;
            return;
        }

        private void SetCaptcha()
        {
            // Invoke lets callers on any thread use this, and blocks them until the UI has been
            // updated.
            this.Dispatcher.Invoke(() =>
            {
                var captchaInfo = Core.Account.Inst.CaptchaVerifyResult;
                if (captchaInfo != null && !string.IsNullOrEmpty(captchaInfo.Picture))
                {
                    viewModel.IsShowImageVerificationCode = true;
                    _ticket = string.IsNullOrEmpty(captchaInfo.Ticket) ? string.Empty : captchaInfo.Ticket;
                    _captchaType = string.IsNullOrEmpty(captchaInfo.Type) ? string.Empty : captchaInfo.Type;
                    // The typed captcha answer is cleared, so an old answer is not sent with the
                    // new picture.
                    VerificationCodeTxt.Text = string.Empty;
                    CaptchaImage.Source = captchaInfo.Picture.GetVerificationBitmap();
                }
                else
                {
                    viewModel.IsShowImageVerificationCode = false;
                }
            });
        }


        private void BtnReload_Click(object sender, RoutedEventArgs e)
        {
            this.viewModel.Reset(string.Empty);
            LoadLoginPage();
        }



        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
        }

        private void RecodPassword_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) state counts as unchecked. The flag is stored as "True" or
            // "False", which is the form InitData parses.
            if (RecodPassword.IsChecked.GetValueOrDefault())
            {
                _RecodPassword = true;
            }
            else
            {
                _RecodPassword = false;
            }
            RegistryUtil.SetRegStringValue(RegistryUtil.GetRegeditLoginPath(ApplicationName), "loginSave", _RecodPassword.ToString());
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter starts a login only while the button is enabled, that is, when no attempt is
            // pending.
            if (e.Key == Key.Enter && this.BtnLogin.IsEnabled)
            {
                LoginImpl();
                e.Handled = true;
            }
        }
    }
}
