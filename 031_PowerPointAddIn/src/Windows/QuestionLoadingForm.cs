/*
 * A small 160 by 48 borderless bar hosting QuestionLoadingUC, which receives the form and the view
 * model.
 */
using System.Windows.Forms;
using PowerPointAddIn.ViewModel;
using PowerPointAddIn.Windows.UserControls;

namespace PowerPointAddIn.Windows
{
    /// <summary>
    /// 试题插入条，显示在试题库窗体上
    /// </summary>
    public class QuestionLoadingForm : Form
    {
        public QuestionLoadingForm(MainUCViewModel viewModel)
        {
            var questionLoadingUC = new QuestionLoadingUC(this, viewModel);
            FormHost.Init(this, questionLoadingUC, 160, 48);
            // This is set after FormHost.Init so it overrides the centring; the caller places the
            // bar by setting Location before showing it.
            this.StartPosition = FormStartPosition.Manual;
        }
    }
}
