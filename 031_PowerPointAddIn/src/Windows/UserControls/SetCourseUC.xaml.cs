/*
 * Code-behind for a course-picking control that passes clicks to the MainUCViewModel in its
 * DataContext. Adding a course goes to SSOHelper.JumpLecture, syncing asks the view model to
 * reload courses, and clicking a list item switches the current subject.
 */
using PowerPointAddIn.Core.Helper;
using PowerPointAddIn.Model;
using PowerPointAddIn.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PowerPointAddIn.Windows.UserControls
{
    /// <summary>
    /// SetCourseUC.xaml 的交互逻辑
    /// </summary>
    public partial class SetCourseUC : UserControl
    {
        public SetCourseUC()
        {
            InitializeComponent();
        }

        private void AddCourse_Click(object sender, RoutedEventArgs e)
        {
            SSOHelper.JumpLecture();
        }

        private void SynchroCourse_Click(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not a MainUCViewModel, the click does nothing.
            if (DataContext is MainUCViewModel mainVm)
            {
                mainVm.GetCourse();
            }
        }

        private void Course_Click(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListViewItem item && item.DataContext is SubjectDto subject)
            {
                if (DataContext is MainUCViewModel mainVm)
                {
                    // Clicking the subject that already equals CurrSubject returns early, so
                    // ChangeCourse runs only on an actual switch.
                    if (subject.Equals(mainVm.CurrSubject)) { return; }
                    mainVm.ChangeCourse(subject);
                }
            }
        }
    }
}
