using System.Windows;
using System.Windows.Controls;
using AlneTro.ViewModel.CreateCurriculumViewModels;
using GalaSoft.MvvmLight.Messaging;

namespace AlneTro.View.CreateCurriculumWindows
{
    /// <summary>
    /// 选班级开课（CreateCurriculumViewModel）；视图模型发 "CloseCurriculum" 时关闭
    /// </summary>
    public partial class CreateCurriculumWindow : Window
    {
        public CreateCurriculumWindow()
        {
            InitializeComponent();
            Messenger.Default.Register<string>(this, "CloseCurriculum", _ => Close());
            // Without this, a later "CloseCurriculum" message would still reach this closed
            // window.
            Closed += (s, e) => Messenger.Default.Unregister(this);
        }

        /// <summary>
        /// Any selection change runs the command with a null parameter. Nothing happens when
        /// DataContext is not a CreateCurriculumViewModel.
        /// </summary>
        private void ClassList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as CreateCurriculumViewModel)?.SelectedGradeCommand.Execute(null);
        }
    }
}
