/*
 * Holds the class and subject state that teaching dialogs share: the classes the user teaches, the
 * selected class and that class's subjects. Each setter stores the value and raises a property
 * change so bound views refresh. The properties do not update one another, so a derived view model
 * such as CreateCurriculumViewModel has to copy the selected class's subjects itself.
 */
using AlneTro.Model.Account;
using GalaSoft.MvvmLight;
using System.Collections.Generic;

namespace AlneTro.ViewModel
{
    public class TeachingViewModel : ViewModelBase
    {
        private List<TeachingClass> teachingGrades;
        public List<TeachingClass> TeachingGrades
        {
            get { return this.teachingGrades; }
            set
            {
                this.teachingGrades = value;
                this.RaisePropertyChanged(() => this.TeachingGrades);
            }
        }

        private TeachingClass selectedClass;
        public TeachingClass SelectedClass
        {
            get { return this.selectedClass; }
            set
            {
                this.selectedClass = value;
                this.RaisePropertyChanged(() => this.SelectedClass);
            }
        }

        private List<TeachingClassSubject> teachingSubjects;
        public List<TeachingClassSubject> TeachingSubjects
        {
            get { return this.teachingSubjects; }
            set
            {
                this.teachingSubjects = value;
                this.RaisePropertyChanged(() => this.TeachingSubjects);
            }
        }
    }
}
