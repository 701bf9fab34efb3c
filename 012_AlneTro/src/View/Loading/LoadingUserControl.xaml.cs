using System.Windows.Controls;

namespace AlneTro.View.Loading
{
    /// <summary>
    /// 加载遮罩，盖在页面上，由所在窗口切换 Visibility
    /// </summary>
    public partial class LoadingUserControl : UserControl
    {
        public LoadingUserControl()
        {
            InitializeComponent();
        }
    }
}
