/*
 * Shows a loading view bound to the shared MainUCViewModel, which also serves as the DataContext.
 * Its button calls InsertQuestion on that view model.
 */
using PowerPointAddIn.Model;
using PowerPointAddIn.ViewModel;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// QuestionLoadingUC.xaml 的交互逻辑
    /// </summary>
    public partial class QuestionLoadingUC : UserControl
    {
        private QuestionLoadingForm questionLoadingForm;
        public MainUCViewModel ViewModel { get; set; }
        public QuestionLoadingUC(QuestionLoadingForm loadingForm, MainUCViewModel viewModel)
        {
            this.questionLoadingForm = loadingForm;
            this.DataContext = viewModel;
            this.ViewModel = viewModel;
            InitializeComponent();
        }

        /// <summary>
        /// The click calls InsertQuestion only; the hosting form is not closed here.
        /// </summary>
        private void BtnClose_Click(object sender, MouseButtonEventArgs e)
        {
            this.ViewModel.InsertQuestion();
        }
    }
}
