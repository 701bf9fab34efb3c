using System.Windows;
using JalleRen.Core.Model.UserService;

namespace AlneTro.View
{
    /// <summary>
    /// 用户所开通服务（畅享版/互动版）的介绍
    /// </summary>
    public partial class ServiceIntroduceWindow : Window
    {
        public ServiceIntroduceWindow(EKTServiceType serviceType)
        {
            InitializeComponent();
            // Any type other than EKT_CXB shows the interactive-edition text.
            TbIntroduce.Text = serviceType == EKTServiceType.EKT_CXB
                ? "您已开通畅享版服务，欢迎使用。"
                : "您已开通互动版服务，欢迎使用。";
        }
    }
}
