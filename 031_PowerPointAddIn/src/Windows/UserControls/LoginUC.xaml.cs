/*
 * Runs a WPF login panel hosted in a WinForms LoginForm, with two modes held in loginType: 1 for
 * account plus password and 2 for phone plus a texted code. The login button starts a
 * BackgroundWorker. Its DoWork copies the inputs into fields through the dispatcher, calls
 * LoginImpl to check them and call HttpClientHelper, then updates the shared ThreadCache and
 * ribbon state. RunWorkerCompleted closes the form when isClose was set. An image captcha (ticket,
 * type, len) comes from RefreshVerificationCode or from a failed password login. In phone mode it
 * must be validated in VerificationCodeTxt_TextChanged before the send-code button is enabled, and
 * that button then runs a countdown gated by isSend.
 */
using log4net;
using JalleRen.Core.Configuration;
using PowerPointAddIn.Core.Helper;
using PowerPointAddIn.Model;
using PowerPointAddIn.Model.Enum;
using PowerPointAddIn.Model.Result;
using PowerPointAddIn.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// LoginUC.xaml 的交互逻辑
    /// </summary>
    public partial class LoginUC : UserControl
    {
        public bool ShowImageVerification = false;
        private LoginForm loginForm;
        private string userName = string.Empty;
        private string password = string.Empty;
        /// <summary>
        /// Whether credentials are remembered. It is loaded from ValvoroUtil.GetLoginSave and
        /// changed by the checkbox, and it is checked before saving user name and password after a
        /// successful mode 1 login.
        /// </summary>
        private bool recodPassword = false;
        /// <summary>
        /// Set to true only after a successful login and data init in DoWork; RunWorkerCompleted
        /// reads it to decide whether to close the form.
        /// </summary>
        private bool isClose = false;
        /// <summary>
        /// 1 is password mode and 2 is phone-code mode; any other value only reaches the fallback
        /// messages in LoginImpl.
        /// </summary>
        private int loginType = 1;
        /// <summary>
        /// Whether password mode currently needs the image captcha. SetImageVerificationCode sets
        /// it whenever a captcha arrives in mode 1, and a successful mode 1 login clears it.
        /// </summary>
        private bool showImageVerification = false;
        private string verificationCode = string.Empty;
        /// <summary>
        /// Ticket and type from the last captcha response, stored as empty strings when the
        /// response lacks them; they are sent back with both the login and the captcha validation.
        /// </summary>
        private string ticket = string.Empty;
        private string type = string.Empty;
        /// <summary>
        /// Expected captcha length, set from the response or 5 when the response gives zero or
        /// less; it also becomes the captcha box MaxLength.
        /// </summary>
        private int len = 0;
        /// <summary>
        /// A new worker is created on every login click.
        /// </summary>
        private BackgroundWorker bgMeet;

        public LoginUC(LoginForm loginForm)
        {
            this.InitializeComponent();

            this.loginForm = loginForm;

            // Starts in password mode with the captcha hidden and the phone section collapsed.
            this.isClose = false;
            this.loginType = 1;
            this.BtnVerificationCode.IsEnabled = true;
            this.PassWordTypeButtom.IsDefault = true;
            this.PassWordStackPanel.Visibility = Visibility.Visible;
            this.DynamicCodeStackPanel.Visibility = Visibility.Collapsed;
            this.ImageVerificationCode.Visibility = Visibility.Collapsed;
            this.RecodPasswordSP.Visibility = Visibility.Visible;
            this.PhoneVerificationCodeSP.Visibility = Visibility.Collapsed;
            this.showImageVerification = false;

            // At this point isSend is true but verificationPassed is false, so this disables the
            // send-code button even though it was enabled just above.
            this.SetBtnVerificationCodeEnable();
            recodPassword = ValvoroUtil.GetLoginSave();
            this.RecodPassword.IsChecked = recodPassword;
            this.UserNameTextBox.Text = JalleRenConfiguration.AddIn.GetStringValue("userName");
            // The user name is always restored, but the password only when remembering is on.
            if (recodPassword)
            {
                this.PasswordTextBox.Password = JalleRenConfiguration.AddIn.GetStringValue("password");
            }

            this.Loaded += LoginUC_Loaded;
            this.Unloaded += LoginUC_Unloaded;
        }

        private void LoginUC_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both handlers are detached after the first unload, so a later reload of the same
            // control does not show the tip again.
            this.Loaded -= LoginUC_Loaded;
            this.Unloaded -= LoginUC_Unloaded;
        }

        private void LoginUC_Loaded(object sender, RoutedEventArgs e)
        {
            // BeginInvoke queues the tip behind the pending load work instead of running it inside
            // the Loaded handler.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CheckHelper.ShowTipInformation(this.loginForm);
            }));
        }

        private void BtnMin_Click(object sender, RoutedEventArgs e)
        {
            if (loginForm.WindowState != System.Windows.Forms.FormWindowState.Minimized)
            {
                loginForm.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            loginForm.Close();
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            bgMeet = new BackgroundWorker() { WorkerReportsProgress = true };
            bgMeet.DoWork += BgMeet_DoWork;
            bgMeet.RunWorkerCompleted += BgMeet_RunWorkerCompleted;
            bgMeet.RunWorkerAsync();
        }

        private void BgMeet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Hides the loading mask and closes the form only when DoWork marked the login
            // complete.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.loadMask.Visibility = Visibility.Collapsed;
                if (this.isClose)
                {
                    this.loginForm.Close();
                }
            }));
        }

        private void BgMeet_DoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a pool thread, so every control access below goes through
            // Dispatcher.Invoke. isClose and verificationCode are reset so a previous attempt
            // cannot leak into this one.
            this.isClose = false;
            string strText = string.Empty;
            this.verificationCode = string.Empty;
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.loadMask.Visibility = Visibility.Visible;
                this.userName = this.UserNameTextBox.Text;
                this.password = this.PasswordTextBox.Password;
                this.verificationCode = this.VerificationCodeTxt.Text;
                // In phone mode the phone number stands in for the user name and the texted code
                // for the password, so LoginImpl can check them the same way.
                if (this.loginType == 2)
                {
                    this.userName = this.PhoneTextBox.Text;
                    this.password = this.VerificationCode.Text;
                }
                // The original button caption is saved so each outcome can restore it.
                strText = this.BtnLogin.Text;
                this.BtnLogin.Text = "登录中...";
                this.BtnLogin.IsEnabled = false;
                this.ClearErrorMessage();
            }));

            // Blocks this worker thread on the HTTP calls inside LoginImpl.
            ResultWrapper<CaptchaVerifyResult> res = this.LoginImpl();
            if (!res.Success)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The message about more than three wrong passwords is not written to the
                    // error box, while the rest of the reset still runs.
                    if (!res.Message.Equals("您的密码输入错误已经超过3次"))
                    {
                        this.ShowErrorMessage(res.Message);
                    }
                    this.loadMask.Visibility = Visibility.Collapsed;
                    this.BtnLogin.IsEnabled = true;
                    this.BtnLogin.Text = strText;
                    this.VerificationCode.Text = string.Empty;
                    this.VerificationCodeTxt.Text = string.Empty;
                }));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ThreadCache.LogInfo.Info("登录成功");
                    this.BtnLogin.IsEnabled = true;
                    this.BtnLogin.Text = strText;
                    this.VerificationCode.Text = string.Empty;
                    // A successful password login hides the captcha so the next attempt starts
                    // without one.
                    if (this.loginType == 1)
                    {
                        this.showImageVerification = false;
                        this.ImageVerificationCode.Visibility = Visibility.Collapsed;
                    }
                    // Credentials are saved only for password mode with remembering on, so phone
                    // codes are never stored.
                    if (this.recodPassword && this.loginType == 1)
                    {
                        JalleRenConfiguration.AddIn.SetValue("userName", this.userName);
                        JalleRenConfiguration.AddIn.SetValue("password", this.password);
                    }
                    // If init fails, the error is only logged and isClose stays false. The form
                    // stays open with the button re-enabled, and RunWorkerCompleted removes the
                    // mask.
                    ResultWrapper initResult = ThreadCache.CurrRunTime.MainUC?.mainUC_Wpf.Init();
                    if (!initResult.Success)
                    {
                        ThreadCache.LogInfo.Error("初始化数据失败：" + initResult.Message);
                    }
                    else
                    {
                        ThreadCache.ActiveRunTimeInfo(ThreadCache.CurActiveWindowHwnd);
                        ThreadCache.Ribbon1.loginToggleButton.Image = Properties.Resources.login;
                        // The ribbon label shows the user's display name, falling back to the
                        // account name when that is empty.
                        ThreadCache.Ribbon1.loginToggleButton.Label = !string.IsNullOrEmpty(ThreadCache.CurrUser.Name) ? ThreadCache.CurrUser.Name : ThreadCache.CurrUser.UserName;
                        ThreadCache.Ribbon1.saveButton.Visible = true;
                        ThreadCache.Ribbon1.button1.Visible = true;
                        ThreadCache.LoginTime = DateTime.Now;
                        // Set before the tab refresh, so RunWorkerCompleted still closes the form
                        // even if the catch below runs.
                        this.isClose = true;
                        ThreadCache.RefreshRunTimeViewModel();
                        try
                        {
                            ThreadCache.CurrRunTime.MainUC?.mainUC_Wpf.ViewModel.RefreshTabVisibility();
                        }
                        catch (Exception)
                        {
                            this.ShowErrorMessage("登录失败");
                            ThreadCache.LogInfo.Error("登录失败：" + initResult.Message);
                            this.loadMask.Visibility = Visibility.Collapsed;
                            this.BtnLogin.IsEnabled = true;
                            this.BtnLogin.Text = strText;
                            this.VerificationCode.Text = string.Empty;
                            this.VerificationCodeTxt.Text = string.Empty;
                        }
                    }
                }));
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink link = sender as Hyperlink;
            // Opens the link target through the shell's default handler for that URI.
            Process.Start(new ProcessStartInfo(link.NavigateUri.AbsoluteUri));
        }

        /// <summary>
        /// Checks inputs in a fixed order and returns on the first failure: user name, then captcha
        /// (always in mode 2, in mode 1 only once a captcha is shown), then password or code. For
        /// example, mode 2 with an empty phone box returns the phone-number prompt before any other
        /// check.
        /// </summary>
        private ResultWrapper<CaptchaVerifyResult> LoginImpl()
        {
            string msg = string.Empty;
            if (string.IsNullOrEmpty(userName))
            {
                msg = loginType == 2 ? "请填写手机号" : "请填写手机号/邮箱/用户名";
                return new ResultWrapper<CaptchaVerifyResult>(false, "抱歉,处理您的请求时出错。") { Success = false, Message = msg };
            }

            if (string.IsNullOrEmpty(verificationCode))
            {
                if (loginType == 2 || (loginType == 1 && showImageVerification))
                {
                    return new ResultWrapper<CaptchaVerifyResult>(false, "抱歉,处理您的请求时出错。") { Success = false, Message = "请输入图形验证码" };
                }
            }

            if (string.IsNullOrEmpty(password))
            {
                msg = loginType == 1 ? "请输入密码" : loginType == 2 ? "请输入验证码" : "不能为空";
                return new ResultWrapper<CaptchaVerifyResult>(false, "抱歉,处理您的请求时出错。") { Success = false, Message = msg };
            }
            try
            {
                ResultWrapper<CaptchaVerifyResult> loginResult = new ResultWrapper<CaptchaVerifyResult>(false, "抱歉,处理您的请求时出错。");
                if (loginType == 1)
                {
                    // Mode 1 first sends the credentials with the captcha data. On failure its
                    // body goes to SetImageVerificationCode, which shows a new captcha when the
                    // body is not null.
                    loginResult = HttpClientHelper.Login_Verification(userName, password, ticket, type, verificationCode).Result;
                    if (!loginResult.Success)
                    {
                        this.SetImageVerificationCode(loginResult.Body);
                        return loginResult;
                    }
                }
                if (loginType == 2)
                {
                    // Mode 2 packs the captcha data into the user name. For phone P, ticket T,
                    // type Y and code C the name becomes "P,captcha,T,Y,C", and empty parts are
                    // skipped.
                    userName += ",captcha";
                    if (!string.IsNullOrEmpty(ticket))
                    {
                        userName = userName + "," + ticket;
                    }
                    if (!string.IsNullOrEmpty(type))
                    {
                        userName = userName + "," + type;
                    }
                    if (!string.IsNullOrEmpty(verificationCode))
                    {
                        userName = userName + "," + verificationCode;
                    }
                }
                // Both modes end with this call. When it fails without a message, a default
                // message for the mode is used.
                loginResult = HttpClientHelper.Login(userName, password);
                if (!loginResult.Success)
                {
                    if (string.IsNullOrEmpty(loginResult.Message))
                    {
                        msg = loginType == 1 ? "用户名或密码错误" : loginType == 2 ? "手机号或验证错误" : "登录失败";
                    }
                    else
                    {
                        msg = loginResult.Message;
                    }

                    return new ResultWrapper<CaptchaVerifyResult>(false, "抱歉,处理您的请求时出错。") { Success = false, Message = msg };
                }
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error("登录出现错误", ex);
                return new ResultWrapper<CaptchaVerifyResult>(false, "抱歉,处理您的请求时出错。") { Success = false, Message = "登录失败" };
            }

            // Success carries only the flag and message, with no body.
            return new ResultWrapper<CaptchaVerifyResult>(false, "抱歉,处理您的请求时出错。") { Success = true, Message = "成功" };
        }

        private void ShowErrorMessage(string msg)
        {
            this.ErrorMessageBox.Text = msg;
        }

        private void ClearErrorMessage()
        {
            this.ErrorMessageBox.Text = string.Empty;
        }

        private void RecodPassword_Click(object sender, RoutedEventArgs e)
        {
            if (RecodPassword.IsChecked.GetValueOrDefault())
            {
                recodPassword = true;
            }
            else
            {
                recodPassword = false;
            }
            // Stored as "True" or "False". Unticking does not remove a password that was already
            // saved.
            JalleRenConfiguration.AddIn.SetValue("loginSave", recodPassword.ToString());
        }

        /// <summary>
        /// Disables the send-code button and greys its text for the countdown.
        /// </summary>
        private void VerificationCodeState()
        {
            this.BtnVerificationCode.IsEnabled = false;
            this.BtnVerificationCode.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D4D8DC"));
            this.BtnVerificationCode.Background = Brushes.Transparent;
            this.BtnVerificationCode.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666"));
        }

        private void SendVerificationCode(string phone)
        {
            // Runs on a pool thread and blocks on the send. Only a failure is reported, through
            // the dispatcher.
            Task<ResultWrapper> task = HttpClientHelper.SendVerificationCode(phone);
            ResultWrapper result = task.Result;
            this.Dispatcher.Invoke(() =>
            {
                if (!result.Success)
                {
                    this.ErrorMessageBox.Text = result.Message;
                }
            });
        }

        /// <summary>
        /// True when no countdown is running. The first countdown tick clears it and
        /// VerificationCodeEnd sets it again, and SetBtnVerificationCodeEnable also reads it.
        /// </summary>
        bool isSend = true;
        private void VerificationCodeEnd()
        {
            isSend = true;
            // Re-enables the button after the countdown without checking verificationPassed.
            this.BtnVerificationCode.IsEnabled = true;
            this.BtnVerificationCode.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2695FF"));
            this.BtnVerificationCode.Background = Brushes.Transparent;
            this.BtnVerificationCode.Foreground = Brushes.White;
            this.BtnVerificationCode.Content = "获取验证码";
        }

        private void ChangeLoginType_Click(object sender, MouseButtonEventArgs e)
        {
            // The sender is the Border inside the button template, so the mode comes from the
            // templated Button's Tag.
            Border border = sender as Border;
            Button btn = border.TemplatedParent as Button;
            this.ClearErrorMessage();
            if (btn.Tag.ToString().Trim() == "PassWord")
            {
                if (this.loginType == 1)
                {
                    // Clicking the current mode returns early, after only clearing the error text.
                    return;
                }
                this.loginType = 1;
                this.PassWordTypeButtom.IsDefault = true;
                this.DynamicCodeTypeButtom.IsDefault = false;
                this.PassWordStackPanel.Visibility = Visibility.Visible;
                this.DynamicCodeStackPanel.Visibility = Visibility.Collapsed;
                this.PhoneVerificationCodeSP.Visibility = Visibility.Collapsed;
                this.RecodPasswordSP.Visibility = Visibility.Visible;
                // Returning to password mode restores whether that mode needed a captcha and
                // fetches a fresh image if so.
                this.ImageVerificationCode.Visibility = this.showImageVerification ? Visibility.Visible : Visibility.Collapsed;
                if (this.showImageVerification)
                {
                    this.RefreshVerificationCode();
                }
            }
            if (btn.Tag.ToString().Trim() == "DynamicCode")
            {
                if (this.loginType == 2)
                {
                    return;
                }
                // Before entering phone mode, remembers whether password mode was showing a
                // captcha so switching back can restore it.
                this.showImageVerification = this.ImageVerificationCode.Visibility == Visibility.Visible;
                this.loginType = 2;
                this.PassWordTypeButtom.IsDefault = false;
                this.DynamicCodeTypeButtom.IsDefault = true;
                this.PassWordStackPanel.Visibility = Visibility.Collapsed;
                this.DynamicCodeStackPanel.Visibility = Visibility.Visible;
                this.PhoneVerificationCodeSP.Visibility = Visibility.Visible;
                this.RecodPasswordSP.Visibility = Visibility.Collapsed;
                // Phone mode always shows the captcha and fetches a new one, because it must be
                // validated before a code can be sent.
                this.ImageVerificationCode.Visibility = Visibility.Visible;
                this.RefreshVerificationCode();
            }
            // Any typed captcha is cleared on a mode change, since the image may have been
            // replaced.
            this.VerificationCodeTxt.Text = string.Empty;
        }

        private async void BtnVerificationCode_Click(object sender, MouseButtonEventArgs e)
        {
            this.ClearErrorMessage();
            string phone = this.PhoneTextBox.Text;
            if (string.IsNullOrEmpty(phone))
            {
                this.ErrorMessageBox.Text = "手机号码不能为空";
                return;
            }
            // Accepts exactly 11 digits starting with 1, for example "1" followed by ten digits.
            Regex regex = new Regex("^1[0-9]{10}$");
            Match match = regex.Match(phone);
            if (!match.Success)
            {
                this.ErrorMessageBox.Text = "请输入正确的手机号码";
                return;
            }

            this.VerificationCodeState();
            // Counts from 59 down to 1, one second per step. The label reads "59s..." through
            // "1s...", and awaiting Task.Delay keeps the UI responsive.
            for (int num = 59; num > 0; num--)
            {
                // Only the first pass queues the send, because isSend is cleared right after.
                if (isSend)
                {
                    WaitCallback callback = delegate /*这是使用匿名委托的回调函数*/
                    {
                        SendVerificationCode(phone);
                    };
                    ThreadPool.QueueUserWorkItem(callback);
                    isSend = false;
                }

                this.BtnVerificationCode.Content = $"{num}s后再次尝试";
                await Task.Delay(TimeSpan.FromSeconds(1));
            }
            this.VerificationCodeEnd();
        }

        private void VerificationCodeTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Validation runs only in phone mode. Once the text reaches len characters (MaxLength
            // keeps it at len), it posts the text with type and ticket.
            if (this.loginType == 2)
            {
                string failureMsg = "验证图形验证码失败!";
                TextBox tb = sender as TextBox;
                if (tb.Text.Length >= this.len)
                {
                    var model = new { KaptchaText = tb.Text, Type = this.type, Ticket = this.ticket };
                    ResultWrapper<CaptchaVerifyResult> wrapper = HttpClientHelper.GetResultAsync("/ibook/user/captcha/validate", model).Result;
                    if (!wrapper.Success)
                    {
                        failureMsg = string.IsNullOrEmpty(wrapper.Message) ? "验证图形验证码失败!" : wrapper.Message;
                        // The result sets verificationPassed, and the send-code button is
                        // re-evaluated from it and isSend.
                        this.verificationPassed = false;
                        SetBtnVerificationCodeEnable();
                        this.ShowErrorMessage(failureMsg);
                    }
                    else
                    {
                        this.ClearErrorMessage();
                        this.verificationPassed = true;
                        SetBtnVerificationCodeEnable();
                    }
                }
            }
        }

        private void RefreshVerificationCode()
        {
            this.ClearErrorMessage();
            string errorMsg = string.Empty;
            // Asks for a new captcha with no request body. On success the image and state are
            // replaced, and on failure the message is shown, with a default text when the reply
            // has none.
            ResultWrapper<CaptchaVerifyResult> wrapper = HttpClientHelper.GetResultAsync("/ibook/user/captcha/refresh", null).Result;
            if (!wrapper.Success)
            {
                errorMsg = string.IsNullOrEmpty(wrapper.Message) ? "刷新图形验证码失败" : wrapper.Message;
                this.ShowErrorMessage(errorMsg);
            }
            else
            {
                this.SetImageVerificationCode(wrapper.Body);
            }
        }
        private void SetImageVerificationCode(CaptchaVerifyResult result)
        {
            // A null result is ignored. This happens when a failed login returns no captcha.
            if (result != null)
            {
                // Uses Invoke because LoginImpl calls this from the worker thread.
                this.Dispatcher.Invoke(() =>
                {
                    if (this.loginType == 1)
                    {
                        // Only password mode records that it needs a captcha, because phone mode
                        // always shows one.
                        this.showImageVerification = true;
                    }
                    this.ImageVerificationCode.Visibility = Visibility.Visible;
                    this.Image.Source = this.GetVerificationBitmap(result.Picture);
                    this.type = string.IsNullOrEmpty(result.Type) ? string.Empty : result.Type;
                    this.ticket = string.IsNullOrEmpty(result.Ticket) ? string.Empty : result.Ticket;
                    this.len = result.Len > 0 ? result.Len : 5;
                    this.VerificationCodeTxt.MaxLength = this.len;
                    if (this.loginType == 1)
                    {
                        // Password mode sets both input borders to a height of 40 while the
                        // captcha row is visible.
                        this.userNameBorder.Height = 40;
                        this.passwordBorder.Height = 40;
                    }
                });
            }
        }

        bool verificationPassed = false;
        private void SetBtnVerificationCodeEnable()
        {
            // Enabled only when no countdown is running and the current captcha has been
            // validated.
            if (isSend && verificationPassed)
            {
                this.BtnVerificationCode.IsEnabled = true;
            }
            else
            {
                this.BtnVerificationCode.IsEnabled = false;
            }
        }

        private void RefreshVerificationCode(object sender, MouseButtonEventArgs e)
        {
            // Clicking the image fetches a new captcha and clears the text typed for the old one.
            this.RefreshVerificationCode();

            this.VerificationCodeTxt.Text = string.Empty;
        }

        private BitmapImage GetVerificationBitmap(string base64string)
        {
            // Drops everything up to the first comma, such as a data-URI header. If there is no
            // comma, IndexOf returns -1 and Substring(0) keeps the whole string.
            string temp = base64string.Substring(base64string.IndexOf(',') + 1);
            byte[] data = Convert.FromBase64String(temp);
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = new MemoryStream(data);
            bitmapImage.EndInit();
            return bitmapImage;
        }
    }
}
