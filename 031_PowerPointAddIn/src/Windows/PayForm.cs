/*
 * Scan-to-pay dialog: a 360 by 400 borderless form hosting PayUCNew, which receives both the form
 * and the MainUCViewModel.
 */
using System.Windows.Forms;
using PowerPointAddIn.ViewModel;
using PowerPointAddIn.Windows.UserControls;

namespace PowerPointAddIn.Windows
{
    /// <summary>
    /// 扫码支付
    /// </summary>
    public class PayForm : Form
    {
        public PayForm(MainUCViewModel viewModel)
        {
            var payUC = new PayUCNew(this, viewModel);
            FormHost.Init(this, payUC, 360, 400);
        }
    }
}
