/*
 * Question bank dialog: a 900 by 640 borderless form hosting QuestionBankUC, which gets the form
 * and binds to the MainUCViewModel; the control is exposed through a public field.
 */
using System.Windows.Forms;
using PowerPointAddIn.ViewModel;
using PowerPointAddIn.Windows.UserControls;

namespace PowerPointAddIn.Windows
{
    /// <summary>
    /// 试题库
    /// </summary>
    public class QuestionBankForm : Form
    {
        public QuestionBankUC questionBankUC;

        public QuestionBankForm(MainUCViewModel viewModel)
        {
            this.questionBankUC = new QuestionBankUC(this) { DataContext = viewModel };
            FormHost.Init(this, this.questionBankUC, 900, 640);
        }
    }
}
