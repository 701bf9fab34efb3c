using AlneTro.Model.Account;

using GalaSoft.MvvmLight;

using System.Collections.Generic;

namespace AlneTro.ViewModel
{
    public class TeachingViewModel : ViewModelBase
    {
        private List<TeachingClass> teachingGrades;
        private TeachingClass selectedClass;
        private List<TeachingClassSubject> teachingSubjects;

        public List<TeachingClass> TeachingGrades
        {
            get => teachingGrades;

            set
            {
                teachingGrades = value;
                RaisePropertyChanged(() => TeachingGrades);
            }
        }

        public TeachingClass SelectedClass
        {
            get => selectedClass;

            set
            {
                selectedClass = value;
                RaisePropertyChanged(() => SelectedClass);
            }
        }

        public List<TeachingClassSubject> TeachingSubjects
        {
            get => teachingSubjects;

            set
            {
                teachingSubjects = value;
                RaisePropertyChanged(() => TeachingSubjects);
            }
        }
    }
}
