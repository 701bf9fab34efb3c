/*
 * Code-behind for a loading overlay; it only loads its XAML.
 */
using System.Windows.Controls;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// 加载中的遮罩
    /// </summary>
    public partial class LoadingUC : UserControl
    {
        public LoadingUC()
        {
            InitializeComponent();
        }
    }
}
