/*
 * Preview dialog: an 800 by 600 borderless form whose PreviewUC binds to the given
 * MainUCViewModel, with the control reachable through a public field.
 */
using System.Windows.Forms;
using PowerPointAddIn.ViewModel;
using PowerPointAddIn.Windows.UserControls;

namespace PowerPointAddIn.Windows
{
    /// <summary>
    /// 文档预览
    /// </summary>
    public class PreviewForm : Form
    {
        public PreviewUC previewUC;

        public PreviewForm(MainUCViewModel viewModel)
        {
            this.previewUC = new PreviewUC { DataContext = viewModel };
            FormHost.Init(this, this.previewUC, 800, 600);
        }
    }
}
