using System.Windows;

namespace AlneTro.View
{
    /// <summary>
    /// 个人资料：当前用户的资产信息（MainWindowViewModel.UserAsset）
    /// </summary>
    public partial class PersonalDataWindow : Window
    {
        public PersonalDataWindow()
        {
            InitializeComponent();
        }
    }
}
