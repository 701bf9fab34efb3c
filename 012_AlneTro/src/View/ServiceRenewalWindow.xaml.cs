using System.Windows;
using JalleRen.Core.Helpers;

namespace AlneTro.View
{
    /// <summary>
    /// 服务即将到期的提醒（ViewModelLocator.ServiceRenewalViewModel）
    /// </summary>
    public partial class ServiceRenewalWindow : Window
    {
        public ServiceRenewalWindow()
        {
            InitializeComponent();
        }

        private void BtnRenew_Click(object sender, RoutedEventArgs e)
        {
            // The page comes from the application settings; the reminder closes once the browser
            // has been asked to open.
            WebBrowserHelper.OpenWebBrowser(Properties.Settings.Default.CustomerServiceUrl);
            Close();
        }
    }
}
