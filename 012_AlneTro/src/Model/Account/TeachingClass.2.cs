using System.Collections.Generic;

namespace AlneTro.Model.Account
{
    public class TeachingClass
    {
        public string StageId { get; set; }

        public int GradeId { get; set; }

        public string GradeName { get; set; }

        public int ClassId { get; set; }

        public string ClassName { get; set; }

        public string ClassFullName { get; set; }

        /// <summary>
        /// Names longer than 35 characters are cut to the first 34 plus "...", so a 40-character
        /// name shows as 37 characters; names of 35 or fewer, and null or blank names, are returned
        /// unchanged.
        /// </summary>
        public string ClassFullNameCutout
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(ClassFullName) && ClassFullName.Length > 35)
                    return ClassFullName.Substring(0, 34) + "...";
                else
                    return ClassFullName;
            }
        }

        public List<TeachingClassSubject> Subjects { get; set; }

    }

    /// <summary>
    /// Observable so that a bound check box can follow IsChecked.
    /// </summary>
    public class TeachingClassSubject : GalaSoft.MvvmLight.ObservableObject
    {
        private bool isChecked;

        public int SubjectId
        {
            get;
            set;
        }
        public string SubjectName
        {
            get;
            set;
        }
        public int ClassId { set; get; }
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // The change is raised on every assignment, even when the value is the same, so
                // bound check boxes refresh each time.
                this.isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }
    }
}
