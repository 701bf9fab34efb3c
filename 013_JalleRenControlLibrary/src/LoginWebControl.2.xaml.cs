/*
 * A login control that signs a user in either through a page in an embedded CefSharp browser or
 * through its own name, password and captcha fields, and raises GetAccessToken with the resulting
 * Token. On the page path, the browser's ITSJS object raises a "ticket-login" event and the view
 * model turns its argument into a login result. On the field path, LoginImpl reads the fields and
 * swaps a placeholder password for a stored refresh token when password remembering is on. It then
 * calls Account.Inst.LoginAsync and saves the returned refresh token through LoginManager. Saved
 * account names fill the CBName combo box, and the remember flag is kept through RegistryUtil
 * under "loginSave". Errors go out through ReturnTipMessage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using BaseCore.Core;
using BaseCore.Core.Util;
using BaseCore.Helpers;
using BaseCore.Manager;
using BaseCore.Model.Account;
using BaseCore.Model.Result;
using BaseCore.Util;
using BaseCore.Util.HttpUtil;
using JalleRenControlLibrary.Core;
using JalleRenControlLibrary.CustomWebBrowser;
using log4net;
using Newtonsoft.Json.Linq;

using Microsoft.Win32;
using System.Security;

using BaseCore.Exceptions;
using JalleRenControlLibrary.ViewModel;
using System.Windows.Threading;
using System.Web.UI;
using JalleRenControlLibrary.Controls;

namespace JalleRenControlLibrary
{
    /// <summary>
    /// LoginWebControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWebControl : UserControl
    {
        public LoginWebControl()
        {
            // Created first because the ErrorMessage setter, the DataContext assignment and the
            // Reset call below all dereference it.
            viewModel = new WebLoginViewModel();
            this.InitializeComponent();
            // Runs after InitializeComponent because it fills CBName and sets RecodPassword, which
            // exist only once the XAML is loaded.
            InitData();

            this.DataContext = viewModel;
            viewModel.Reset(string.Empty);
            // Only the "ticket-login" event name is acted on; see OnITSJSGeneralEvent.
            LoginWebBrowser.ITSJS.OnITSJSGeneralEvent += new ITSJS.ITSJSGeneralEventDelegate(OnITSJSGeneralEvent);
            LoginWebBrowser.LifeSpanHandler = new OpenPageSelf();
            // Page load failures are turned into a tip message, except aborted loads.
            LoginWebBrowser.LoadError += LoginWebBrowser_LoadError;

            Loaded += UserControlLoaded;
        }

        public static ILog Log = LogManager.GetLogger("ixroria");

        #region Public Properties

        public delegate void ReturnAccessTokenHandle(Token token);

        /// <summary>
        /// Raised synchronously from the ticket-login handler, but from a separate task by
        /// LoginImpl, so handlers may run off the UI thread and must use a Dispatcher for any UI
        /// work.
        /// </summary>
        public event ReturnAccessTokenHandle GetAccessToken;

        public delegate void ReturnTipMessageHandle(string tipMessage);

        public event ReturnTipMessageHandle ReturnTipMessage;

        public static DependencyProperty ApiUrlStringProperty =
            DependencyProperty.Register("ApiUrlString", typeof(string), typeof(LoginWebControl));

        public string ApiUrlString
        {
            get { return (string)GetValue(ApiUrlStringProperty); }
            set { SetValue(ApiUrlStringProperty, value); }
        }

        public static DependencyProperty LectureProperty =
            DependencyProperty.Register("IsLecture", typeof(bool), typeof(LoginWebControl));

        /// <summary>
        /// Together with the remember flag, decides whether picking a saved name fills the password
        /// box with the refresh-token placeholder.
        /// </summary>
        public bool IsLecture
        {
            get { return (bool)GetValue(LectureProperty); }
            set { SetValue(LectureProperty, value); }
        }

        public static DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register("ErrorMessage", typeof(string), typeof(LoginWebControl));

        /// <summary>
        /// Only assignments through this CLR property are copied to the view model; values set by a
        /// binding or by SetValue go straight to the dependency property and skip the setter.
        /// </summary>
        public string ErrorMessage
        {
            get { return (string)GetValue(ErrorMessageProperty); }
            set
            {
                SetValue(ErrorMessageProperty, value);
                viewModel.ErrorMessage = value;
            }
        }

        public string TeacherName = "";
        public string Password = "";
        public string CaptchaText = "";
        /// <summary>
        /// Filled by SetCaptcha once a captcha picture is shown and sent with every LoginAsync
        /// call; empty until then.
        /// </summary>
        private string _ticket = ""; //验证码验证的票据
        private string _captchaType = ""; //验证的类型
        /// <summary>
        /// Keys both the saved-account store and the registry path, so changing it hides accounts
        /// and settings saved under the old name.
        /// </summary>
        public static string ApplicationName = "AlneTro";
        #endregion

        #region private

        private WebLoginViewModel viewModel;

        private bool _ForceClose = false;
        /// <summary>
        /// Mirrors the RecodPassword check box: it is loaded in InitData and updated in
        /// RecodPassword_Click.
        /// </summary>
        private bool _RecodPassword;

        private static string WebLoginUrl;

        /// <summary>
        /// Tracked from the GotFocus and LostFocus handlers and combined with the box text to
        /// choose which user-name icon shows.
        /// </summary>
        bool UserNameIsFocused;

        /// <summary>
        /// Inserting each name at index 0 reverses the enumeration order: accounts enumerated as A,
        /// B, C are listed as C, B, A.
        /// </summary>
        private void InitData()
        {
            foreach (var item in BaseCore.Manager.LoginManager.LoadLoginAccount(ApplicationName))
            {
                TextBlock name = new TextBlock();
                name.Text = item.Key;
                name.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
                name.FontSize = 20;
                name.Margin = new Thickness(0, 8, 0, 8);
                name.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                CBName.Items.Insert(0, name);
            }
            var s = RegistryUtil.GetRegStringValue(RegistryUtil.GetRegeditLoginPath(ApplicationName), "loginSave");
            // A missing value becomes "False", and text that does not parse leaves _RecodPassword
            // false, so remembering stays off unless "True" was stored.
            bool.TryParse(s == null ? "False" : s.ToString(), out _RecodPassword); RecodPassword.IsChecked = _RecodPassword;
        }

        private void LoginWebBrowser_LoadError(object sender, CefSharp.LoadErrorEventArgs e)
        {
            if (e.ErrorCode == CefSharp.CefErrorCode.Aborted)
            { return; }
            ShowErrorMessage("请求失败，请检查您的网络连接");
        }

        /// <summary>
        /// Messages are dropped silently when nobody subscribes or the message is null.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            if (ReturnTipMessage != null)
            {
                if (message != null)
                {
                    ReturnTipMessage(message);
                }
            }
        }


        /// <summary>
        /// Any other event name is ignored, and a failed ticket login raises nothing and shows no
        /// message.
        /// </summary>
        private void OnITSJSGeneralEvent(string eventName, string eventArgs)
        {
            if (eventName == "ticket-login")
            {
                var ret = viewModel.Login(Log, eventArgs);

                if (ret.BizSuccess)
                {
                    GetAccessToken?.Invoke(ret.Body);
                }
            }
        }

        private void LoadLoginPage()
        {
            LoginWebBrowser.Load(WebLoginUrl);
        }

        private void CBName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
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
        /// Returns a placeholder such as "RefreshToken#li#RefreshToken" for user "li" only when a
        /// non-empty refresh token is stored for that name, otherwise "". LoginImpl compares the
        /// password box to this value to tell whether the placeholder was left unchanged.
        /// </summary>
        private string GetFakePassword(string userName)
        {
            var logins = BaseCore.Manager.LoginManager.LoadLoginAccount(ApplicationName);
            if (logins.ContainsKey(userName) && !string.IsNullOrEmpty(logins[userName]))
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

        private void ChangeUserNameIconFlag()
        {
            // The highlighted icon shows while the box has non-blank text or has focus.
            bool iconFlag = !string.IsNullOrWhiteSpace(CBName.Text) || UserNameIsFocused;
            // The Tag caches the last state; a null Tag converts to false, so the first call with
            // a blank, unfocused box changes nothing.
            bool tag = Convert.ToBoolean(CBName.Tag);
            if (iconFlag != tag)
            {         // 比较图标是否需要改变
                UserNameIcon.Visibility = iconFlag ? Visibility.Collapsed : Visibility.Visible;
                UserNameSelectIcon.Visibility = iconFlag ? Visibility.Visible : Visibility.Collapsed;
                CBName.Tag = iconFlag;
            }
        }

        private void TBPassword_TextChanged(object sender, RoutedEventArgs e)
        {
            ChangePasswordIconFlag();                       // 切换密码图标
        }

        private void ChangePasswordIconFlag()
        {
            // Unlike the user-name box, this reads IsFocused directly, and in this file it is only
            // re-evaluated when the password changes.
            bool iconFlag = !string.IsNullOrWhiteSpace(TBPassword.Password) || TBPassword.IsFocused;
            bool tag = Convert.ToBoolean(TBPassword.Tag);
            if (iconFlag != tag)
            {
                PasswordIcon.Visibility = iconFlag ? Visibility.Collapsed : Visibility.Visible;
                PasswordSelectIcon.Visibility = iconFlag ? Visibility.Visible : Visibility.Collapsed;
                TBPassword.Tag = iconFlag;
            }
        }

        private void RefreshVerificationCode(object sender, MouseButtonEventArgs e)
        {
            // The refresh must finish first, because SetCaptcha reads the new
            // Account.Inst.CaptchaVerifyResult.
            Account.Inst.RefreshVerificationCode();
            SetCaptcha();
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            LoginImpl();
        }

        /// <summary>
        /// Because this is async void, every exception must be caught inside. The button is
        /// disabled for the whole call, and the Enter-key handler checks that, so a second attempt
        /// cannot start while one is running.
        /// </summary>
        private async void LoginImpl()
        {
            ResponseResult<Token> ret;

            TeacherName = CBName.Text;
            Password = TBPassword.Password;
            CaptchaText = VerificationCodeTxt.Text;

            // Only an exactly empty name is rejected; a name made of spaces goes on to LoginAsync.
            if (TeacherName == "")
            {
                ShowErrorMessage("请输入用户名");
                return;
            }

            string strText = BtnLogin.Text;
            BtnLogin.Text = "登录中...";
            BtnLogin.IsEnabled = false;

            try
            {
                LoginType loginType = LoginType.Password;
                // If the password box still holds the placeholder for this name, the stored
                // refresh token is sent in its place. For example, "li" with the placeholder
                // "RefreshToken#li#RefreshToken" logs in as LoginType.RefreshToken using the saved
                // token.
                if (_RecodPassword && GetFakePassword(TeacherName).Equals(Password))
                {
                    Dictionary<string, string> logins = BaseCore.Manager.LoginManager.LoadLoginAccount(ApplicationName);
                    //验证是否存在了刷新票据，并且是否可以用来登录
                    if (logins.ContainsKey(TeacherName))
                    {
                        Password = logins[TeacherName];
                        if (!string.IsNullOrEmpty(Password))
                        {
                            loginType = LoginType.RefreshToken;
                        }
                    }
                }
                // ConfigureAwait(true) resumes on the UI thread, so the button, password box and
                // captcha updates after the await are made on the dispatcher thread.
                ret = await Account.Inst.LoginAsync(TeacherName, Password, loginType, this.CaptchaText, this._ticket, this._captchaType).ConfigureAwait(true); //保证异常的时候也会恢复按钮状态
                if (!ret.BizSuccess)
                {
                    //如果账户异常，则刷新验证码
                    if (ret.Body != null)
                    {
                        // A body on a failed result is taken as a sign that a new captcha is
                        // needed, so the captcha picture and ticket are reloaded.
                        SetCaptcha();
                    }
                    
                    string msg = ret.Message;
                    if (string.IsNullOrEmpty(msg))
                    {
                        if (loginType == LoginType.RefreshToken)
                        {
                            //刷新票据登录失败,是账户异常引起的
                            msg = "检验到账户异常，尝试使用密码进行登录。";
                            // The stored token is replaced with an empty one, so GetFakePassword
                            // stops returning a placeholder and the next attempt must use a typed
                            // password.
                            BaseCore.Manager.LoginManager.AddLoginAccount(ApplicationName, TeacherName, string.Empty);
                        }
                        else
                        {
                            msg = "登录失败";
                        }
                    }
                    ShowErrorMessage(msg);
                    return;
                }

                if (!string.IsNullOrEmpty(ret.Body.RefreshToken))
                {
                    // With remembering off, the name is still saved but with an empty token, so a
                    // later placeholder fill will not happen for it.
                    var refreshToken = _RecodPassword ? ret.Body.RefreshToken : string.Empty;
                    BaseCore.Manager.LoginManager.AddLoginAccount(ApplicationName, TeacherName, refreshToken);
                }
                // Started without being awaited, so handler exceptions never reach the catch below
                // and the button is restored before handlers finish.
                var ts = new Task(() =>
                {
                    GetAccessToken?.Invoke(ret.Body);
                });
                ts.Start();
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
                return;
            }
            finally
            {
                // Runs on every path, including the early returns, so the password box is cleared
                // after each attempt, the placeholder included.
                BtnLogin.IsEnabled = true;
                BtnLogin.Text = strText;

                TBPassword.Password = string.Empty;
            }
            // Reached only on success, since both the failure branch and the catch return early.
            _ForceClose = true;
        }

        private void SetCaptcha()
        {
            // Invoke marshals to the UI thread synchronously, so callers on any thread see the
            // captcha state updated when it returns.
            Dispatcher.Invoke(new Action(() =>
            {
                CaptchaVerifyResult result = Account.Inst.CaptchaVerifyResult;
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
                    // With no picture, only the input is hidden; _ticket and _captchaType keep
                    // their previous values.
                    viewModel.IsShowImageVerificationCode = false;
                }
            }));
        }

        private void BtnReload_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Reset(string.Empty);
            LoadLoginPage();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Hands the link's absolute URI to the operating system to open.
            ProcessStartInfo psi = new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri);
            Process.Start(psi);
        }

        private void RecodPassword_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate (null) check state counts as unchecked.
            if (RecodPassword.IsChecked.GetValueOrDefault())
            {
                _RecodPassword = true;
            }
            else
            {
                _RecodPassword = false;
            }
            // Saved so InitData restores the same choice the next time the control is created.
            RegistryUtil.SetRegStringValue(RegistryUtil.GetRegeditLoginPath(ApplicationName), "loginSave", _RecodPassword.ToString());
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && BtnLogin.IsEnabled)
            {
                LoginImpl();
                e.Handled = true;
            }
        }

        #endregion
    }
}
