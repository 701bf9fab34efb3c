/*
 * Offers two ways to log in and hands the resulting Token to AccessTokenHandle subscribers. One is
 * a CefSharp web page whose "ticket-login" script event the view model turns into a token. The
 * other is a native name, password and captcha form that calls Core.Account.Inst.LoginAsync. Saved
 * accounts map a name to a refresh token and live in the AlneTro sub-configuration. When
 * "remember" is on, choosing an account fills the password box with a placeholder that LoginImpl
 * replaces with the stored refresh token. Errors and tips go out only through ReturnTipMessage.
 */
using log4net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using JalleRen.Controls.CustomWebBrowser;
using CefSharp;
using System;
using JalleRen.Core.Util;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Diagnostics;
using JalleRen.Core.Model.Account;
using JalleRen.Core.Helpers;
using JalleRen.Core.Configuration;
using JalleRen.Core.Manager;
using System.Collections.Generic;

namespace JalleRen.Controls
{
    /// <summary>
    /// LoginWebControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWebControl : UserControl
    {
        /// <summary>
        /// Mirrors the "remember" checkbox and the persisted "loginSave" value. It decides whether
        /// a refresh token is stored after login and whether selecting an account fills the
        /// placeholder.
        /// </summary>
        private bool _RecodPassword = false;
        /// <summary>
        /// 用于切换账号，使用账号或刷新Token
        /// </summary>
        private Core.LoginType _LoginType;

        /// <summary>
        /// Passed to viewModel.Login for the web-ticket path.
        /// </summary>
        public static ILog Log = LogManager.GetLogger("ixroria");

        public static readonly DependencyProperty ApiUrlStringProperty =
            DependencyProperty.Register("ApiUrlString", typeof(string), typeof(LoginWebControl));
        public static readonly DependencyProperty LectureProperty =
            DependencyProperty.Register("IsLecture", typeof(bool), typeof(LoginWebControl));
        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(LoginWebControl));

        #region 配置信息保存的部分
        /// <summary>
        /// One configuration section holds both the saved account list and the "loginSave" flag.
        /// </summary>
        private static SubConfigurationType AlneTroConfigure = SubConfigurationType.AlneTro;
        #endregion

        public static readonly DependencyProperty WebLoginUrlProperty =
    DependencyProperty.Register("WebLoginUrl", typeof(string),
    typeof(LoginWebControl), new PropertyMetadata(string.Empty));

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
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            // Bindings and XAML set the dependency property directly without calling this wrapper,
            // so the view model is only updated when code assigns ErrorMessage.
            set { SetValue(ErrorMessageProperty, value); viewModel.ErrorMessage = value; }
        }

        /// <summary>
        /// 登录的网页地址
        /// </summary>
        public string WebLoginUrl
        {
            get { return (string)GetValue(WebLoginUrlProperty); }
            set { SetValue(WebLoginUrlProperty, value); }
        }
        /// <summary>
        /// Created first in the constructor, because the ErrorMessage setter dereferences it.
        /// </summary>
        private ViewModel.WebLoginViewModel viewModel = null;

        public delegate void ReturnAccessTokenHandle(Token token);
        public event ReturnAccessTokenHandle AccessTokenHandle;
        public delegate void ReturnTipMessageHandle(string tipMessage);
        public event ReturnTipMessageHandle ReturnTipMessage;

        /// <summary>
        /// These public fields are overwritten from the inputs at the start of each LoginImpl call.
        /// Password may then be swapped for the stored refresh token.
        /// </summary>
        public string TeacherName = "";
        public string Password = "";
        public string CaptchaText = "";

        /// <summary>
        /// Filled by SetCaptcha from the last captcha challenge and sent with the next LoginAsync
        /// call. They stay empty until a challenge appears.
        /// </summary>
        private string _ticket = "";
        private string _captchaType = "";

        public LoginWebControl()
        {
            viewModel = new ViewModel.WebLoginViewModel();
            InitializeComponent();
            // InitData fills CBName and the checkbox, so it must run after InitializeComponent has
            // created them. The web page itself is not loaded here.
            InitData();
            DataContext = viewModel;
            viewModel.Reset(string.Empty);
            LoginWebBrowser.ITSJS.OnITSJSGeneralEvent += OnITSJSGeneralEvent;
            LoginWebBrowser.LifeSpanHandler = new OpenPageSelf();
            LoginWebBrowser.LoadError += LoginWebBrowser_LoadError;
            Loaded += UserControl_Loaded;
        }

        /// <summary>
        /// Nothing is due on load: the account list and saved choice are read in InitData, and the
        /// web login page is loaded by BtnReload (as in the 013 copy, whose Loaded handler is empty).
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }


        private void InitData()
        {
            // Each entry is inserted at index 0, so the list shows accounts in reverse enumeration
            // order. For entries a then b, the list shows b, then a.
            Dictionary<string, string> list = LoginManager.LoadLoginAccount(AlneTroConfigure);
            foreach (KeyValuePair<string, string> item in list)
            {
                TextBlock textBlock = new TextBlock();
                textBlock.Text = item.Key;
                textBlock.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
                textBlock.FontSize = 20;
                textBlock.Margin = new Thickness(0, 5, 0, 5);
                textBlock.VerticalAlignment = VerticalAlignment.Center;

                CBName.Items.Insert(0, textBlock);
            }
            // A missing value falls back to "False", and text that does not parse also leaves the
            // flag false.
            bool.TryParse((new JalleRen.Core.Configuration.JalleRenConfiguration(AlneTroConfigure)).GetStringValue("loginSave")?.ToString() ?? "False", out _RecodPassword);
            RecodPassword.IsChecked = _RecodPassword;

            // This only sets a default. LoginImpl decides the login type again from the password
            // actually typed.
            if (_RecodPassword)
            {
                _LoginType = Core.LoginType.RefreshToken;
            }

        }

        private void LoginWebBrowser_LoadError(object sender, LoadErrorEventArgs e)
        {
            if (e.ErrorCode == CefErrorCode.Aborted)
            {
                // 忽略中断操作
                return;
            }

            ShowErrorMessage("请求失败，请检查您的网络连接");
        }

        private void ShowErrorMessage(string message)
        {
            // With no subscriber, or a null message, the message is dropped silently.
            if (ReturnTipMessage != null && message != null)
            {
                ReturnTipMessage(message);
            }
        }

        private void OnITSJSGeneralEvent(string eventName, string eventArgs)
        {
            // Only "ticket-login" is handled. A failed result is not reported from here.
            if (eventName == "ticket-login")
            {
                var result = viewModel.Login(Log, eventArgs);
                if (result.BizSuccess)
                {
                    AccessTokenHandle?.Invoke(result.Body);
                }
            }
        }

        private void LoadLoginPage()
        {
            // The exception is not caught in BtnReload_Click, so an empty URL surfaces from the
            // click handler.
            if (string.IsNullOrWhiteSpace(WebLoginUrl))
            {
                throw new ArgumentException("WebLoginUrl 不能为空");
            }

            LoginWebBrowser.Load(WebLoginUrl);
        }

        private void CBName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the name is typed rather than picked, so typed names never
            // get the placeholder.
            if (_RecodPassword && IsLecture && CBName.SelectedIndex >= 0)
            {
                // The cast succeeds because InitData adds only TextBlock items.
                string SelectName = (CBName.SelectedItem as TextBlock).Text;
                TBPassword.Password = GetFakePassword(SelectName);

            }
        }

        /// <summary>
        /// 获取密码掩码
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        private string GetFakePassword(string userName)
        {
            // Re-reads the saved accounts on each call. It returns the placeholder only when a
            // non-empty refresh token is stored. For user t1 that is
            // "RefreshToken#t1#RefreshToken", and otherwise "". The real token never enters the
            // password box.
            Dictionary<string, string> list = LoginManager.LoadLoginAccount(AlneTroConfigure);

            if (list.ContainsKey(userName) && !string.IsNullOrEmpty(list[userName]))
            {
                return $"RefreshToken#{userName}#RefreshToken";
            }
            return "";
        }
        private void CBName_TextChanged(object sender, TextChangedEventArgs e)
        {
            ChangeUserNameIconFlag();
        }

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

        private bool UserNameIsFocused = false;
        private void ChangeUserNameIconFlag()
        {
            // The "select" icon shows while the box has text or focus. Tag caches the last state
            // so visibility changes only on a transition. An unset Tag converts to false.
            var flag = !string.IsNullOrWhiteSpace(CBName.Text) || UserNameIsFocused;
            var tag = Convert.ToBoolean(CBName.Tag);
            if (flag != tag)
            {
                UserNameIcon.Visibility = flag ? Visibility.Collapsed : Visibility.Visible;
                UserNameSelectIcon.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
                CBName.Tag = flag;
            }
        }

        private void TBPassword_TextChanged(object sender, RoutedEventArgs e)
        {
            ChangePasswordIconFlag();
        }

        private void ChangePasswordIconFlag()
        {
            // Same scheme as the name box, but it reads IsFocused directly instead of a tracked
            // flag.
            var flag = !string.IsNullOrWhiteSpace(TBPassword.Password) || TBPassword.IsFocused;
            var tag = Convert.ToBoolean(TBPassword.Tag);
            if (flag != tag)
            {
                PasswordIcon.Visibility = flag ? Visibility.Collapsed : Visibility.Visible;
                PasswordSelectIcon.Visibility = flag ? Visibility.Visible : Visibility.Collapsed;
                TBPassword.Tag = flag;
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


        /// <summary>
        /// This is an async void method, so every exception must be caught inside. The try/catch
        /// below reports them through ShowErrorMessage.
        /// </summary>
        private async void LoginImpl()
        {
            TeacherName = this.CBName.Text;
            Password = this.TBPassword.Password;
            CaptchaText = this.VerificationCodeTxt.Text;
            // Only an empty name is rejected here. Whitespace names and empty passwords still go
            // on to LoginAsync.
            if (this.TeacherName == "")
            {
                ShowErrorMessage("请输入用户名");
                return;
            }
            // The button text is saved for the finally block. Disabling the button also blocks the
            // Enter key path in UserControl_KeyUp while an attempt runs.
            var strText = this.BtnLogin.Text;
            this.BtnLogin.Text = "登录中...";
            this.BtnLogin.IsEnabled = false;
            try
            {
                // A password equal to the placeholder means "log in with the stored refresh
                // token". Anything else typed is treated as a real password.
                if (!string.IsNullOrEmpty(Password) && GetFakePassword(TeacherName).Equals(Password))
                {
                    _LoginType = Core.LoginType.RefreshToken;
                    Dictionary<string, string> list = LoginManager.LoadLoginAccount(AlneTroConfigure);
                    if (list.ContainsKey(TeacherName))
                    {
                        Password = list[TeacherName];
                        if (string.IsNullOrEmpty(Password))
                        {
                            _LoginType = Core.LoginType.Password;

                        }
                    }
                }
                else
                    _LoginType = Core.LoginType.Password;


                // ConfigureAwait(true) resumes on the UI thread, which the rest of the method
                // needs to touch BtnLogin and TBPassword.
                var ret = await Core.Account.Inst
                .LoginAsync(this.TeacherName, this.Password, _LoginType, CaptchaText, _ticket, _captchaType)
                .ConfigureAwait(true);

                if (!ret.BizSuccess)
                {
                    // A non-null Body on failure means a captcha is required. SetCaptcha shows the
                    // image and stores the ticket and type for the retry.
                    if (ret.Body != null)
                    {
                        //需要验证码登录
                        //设置登录信息
                        SetCaptcha();
                    }

                    var msg = ret.Message;
                    if (string.IsNullOrEmpty(msg))
                    {
                        // After a refresh-token failure with no message, the stored token is
                        // replaced by "". GetFakePassword then returns "", so the next attempt
                        // must use the real password.
                        if (_LoginType == Core.LoginType.RefreshToken)
                        {
                            msg = "检验到账户异常，尝试使用密码进行登录。";
                            LoginManager.AddLoginAccount(AlneTroConfigure, TeacherName, "");
                        }
                        else
                            msg = "登录失败";
                    }

                    ShowErrorMessage(msg);
                    return;
                }
                // The name is always saved, but with an empty token unless "remember" is on. The
                // account stays listed without allowing token login.
                if (!string.IsNullOrEmpty(ret.Body.RefreshToken))
                {
                    string refreshToken = _RecodPassword ? ret.Body.RefreshToken : "";
                    LoginManager.AddLoginAccount(AlneTroConfigure, TeacherName, refreshToken);
                }
                Core.Account.Inst.Log.Info("获取到Token");
                // At this point the refresh token may already be stored even though this login is
                // reported as failed.
                if (string.IsNullOrEmpty(ret.Body.AccessToken) || string.IsNullOrEmpty(ret.Body.TokenType))
                {
                    ShowErrorMessage("登录失败，请稍后尝试！");
                    return;
                }

                // Fire-and-forget on the thread pool. _LoginType is read when the task runs, not
                // when it is queued.
                Task.Run(() =>
                {
                    // （如果是RefreshToken登录），那么异步保存用户登录信息的操作，如果失败也不报错。
                    if (_LoginType == Core.LoginType.RefreshToken)
                    {
                        Core.Account.Inst.AddLoginRecordAsync(ret.Body.AccessToken);
                    }
                });
                // Subscribers receive the token on a thread-pool thread, so any UI work they do
                // must go through the dispatcher.
                Task.Run(() =>
                {
                    AccessTokenHandle?.Invoke(ret.Body);
                });


            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
            }
            finally
            {
                this.BtnLogin.IsEnabled = true;
                this.BtnLogin.Text = strText;

                // The box is cleared after every attempt, so the placeholder must be selected
                // again for another token login.
                this.TBPassword.Password = string.Empty;
            }
        }

        private void SetCaptcha()
        {
            // Invoke lets callers on any thread use this method. It blocks the caller until the UI
            // thread has run the update.
            this.Dispatcher.Invoke(() =>
            {
                var result = Core.Account.Inst.CaptchaVerifyResult;
                if (result != null && !string.IsNullOrEmpty(result.Picture))
                {
                    viewModel.IsShowImageVerificationCode = true;
                    _ticket = string.IsNullOrEmpty(result.Ticket) ? string.Empty : result.Ticket;
                    _captchaType = string.IsNullOrEmpty(result.Type) ? string.Empty : result.Type;
                    VerificationCodeTxt.Text = string.Empty;
                    CaptchaImage.Source = result.Picture.GetVerificationBitmap();
                }
                else
                {
                    // Only the image is hidden here. _ticket and _captchaType keep their previous
                    // values.
                    viewModel.IsShowImageVerificationCode = false;
                }
            });
        }

        // 登录超时从新加载
        private void BtnReload_Click(object sender, RoutedEventArgs e)
        {
            // The view model is reset before reloading. LoadLoginPage throws if WebLoginUrl is
            // empty.
            viewModel.Reset(string.Empty);
            LoadLoginPage();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The link's absolute URI is passed to Process.Start.
            Process.Start(new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
        }

        private void RecodPassword_Click(object sender, RoutedEventArgs e)
        {
            if (RecodPassword.IsChecked == true)
            {
                _RecodPassword = true;
            }
            else
            {
                _RecodPassword = false;
            }
            (new JalleRen.Core.Configuration.JalleRenConfiguration(AlneTroConfigure)).SetValue("loginSave", _RecodPassword.ToString());
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            // The IsEnabled check prevents a second LoginImpl from starting while one is in
            // flight.
            if (e.Key == Key.Return && this.BtnLogin.IsEnabled)
            {
                LoginImpl();
                e.Handled = true;
            }
        }

    }
}
