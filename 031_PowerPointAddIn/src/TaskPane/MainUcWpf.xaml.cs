/*
 * Shows the task pane's WPF view. Init, called after construction, builds the view model and the
 * forms that share it.
 */
using System;
using System.Windows.Controls;
using PowerPointAddIn.Model;
using PowerPointAddIn.ViewModel;
using PowerPointAddIn.Windows;

namespace PowerPointAddIn.TaskPane
{
    /// <summary>
    /// 任务窗格的 WPF 界面；登录后 Init 建立视图模型和它用到的窗体
    /// </summary>
    public partial class MainUcWpf : UserControl
    {
        public MainUcWpf()
        {
            InitializeComponent();
        }

        public MainUCViewModel ViewModel { get; private set; }

        /// <summary>
        /// Created together with the control, so it is ready before Init runs.
        /// </summary>
        public FormTop FormTop { get; } = new FormTop();

        public WarningForm WarningForm { get; set; }

        public PreviewForm PreviewForm { get; set; }

        public QuestionBankForm QuestionForm { get; set; }

        public QuestionLoadingForm QuestionLoadingForm { get; set; }

        public SavePrepareLessonForm SavePrepareLessonForm { get; set; }

        /// <summary>
        /// Creates the view model first, because DataContext, PreviewForm and the save form's inner
        /// control all take it. Any exception is logged and returned as a failed result with its
        /// message, and forms made before the failure stay assigned. QuestionForm and
        /// QuestionLoadingForm are not set here.
        /// </summary>
        public ResultWrapper Init()
        {
            try
            {
                this.WarningForm = new WarningForm();
                this.ViewModel = new MainUCViewModel(this);
                this.DataContext = this.ViewModel;
                this.PreviewForm = new PreviewForm(this.ViewModel);
                this.SavePrepareLessonForm = new SavePrepareLessonForm();
                this.SavePrepareLessonForm.savePrepareLessonUC1.DataContext = this.ViewModel;
                return new ResultWrapper(true, "初始化成功");
            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error("初始化任务窗格出错", ex);
                return new ResultWrapper(false, ex.Message);
            }
        }
    }
}
