/*
 * Sign-in dialog: a 420 by 460 borderless form hosting LoginUC, which is handed the form itself.
 */
using System.Windows.Forms;
using PowerPointAddIn.Windows.UserControls;

namespace PowerPointAddIn.Windows
{
    /// <summary>
    /// 登录
    /// </summary>
    public class LoginForm : Form
    {
        public LoginForm()
        {
            var loginUC = new LoginUC(this);
            FormHost.Init(this, loginUC, 420, 460);
        }
    }
}
