/*
 * Data shapes for a teacher's account details, read with Newtonsoft.Json. A few properties carry
 * JsonProperty names, so JSON keys such as subjectTeachers, teachClass, teaches, textBookId and
 * textBook fill C# properties with different names. TeacherDetail nests lists of subjects,
 * grade-admin entries and taught classes. Each subject holds textbooks and per-class teachings,
 * and each taught class holds checkable subjects. TeachingClassSubject raises change notification
 * for IsChecked so a bound view can track a selection, and TeachingClass exposes a shortened full
 * name for display.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AlneTro.Model.Account
{
    public class TeacherDetail
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string MivevoId { get; set; }
        public string Username { get; set; }
        public string InitPassword { get; set; }
        public string OrganizationName { get; set; }
        public string Phone { get; set; }
        public string AvatarUrl { get; set; }
        public bool Gendor { get; set; }
        /// <summary>
        /// The JSON key subjectTeachers fills this list, so the property can be renamed freely, but
        /// editing the attribute string stops subjects from deserializing.
        /// </summary>
        [JsonProperty("subjectTeachers")]
        public List<TeachingSubject> TeachingSubjects { get; set; }
        public List<GradeAdminInfo> GradeAdminInfos { get; set; }
        [JsonProperty("teachClass")]
        public List<TeachingClass> TeachingClasses { get; set; }
    }

    public class TeachingSubject
    {
        public int SubjectId { get; set; }
        public string SubjectName { get; set; }
        public List<Textbook> TextBooks { get; set; }
        [JsonProperty(PropertyName = "teaches")]
        public List<Teaching> Teachings { get; set; }
    }

    public class Textbook
    {
        [JsonProperty("textBookId")]
        public int TextbookId { get; set; }
        [JsonProperty("textBook")]
        public string TextbookName { get; set; }
    }

    public class Teaching
    {
        public int ClassTeacherId { get; set; }
        public int ClassId { get; set; }
        public string ClassName { get; set; }
        public int LessonId { get; set; }
        public string LessonName { get; set; }
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        public int Code { get; set; }
    }

    public class GradeAdminInfo
    {
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        public List<ClassTeacher> ClassTeachers { get; set; }
    }

    public class TeachingClass
    {
        public string StageId { get; set; }

        public int GradeId { get; set; }

        public string GradeName { get; set; }

        public int ClassId { get; set; }

        public string ClassName { get; set; }

        public string ClassFullName { get; set; }

        public string ClassFullNameCutout
        {
            get
            {
                // Names longer than 35 characters become their first 34 characters plus "...", 37
                // in all; a 40-character name, for example, shows 34 characters and the ellipsis.
                // Names of 35 or fewer, and null or whitespace names, come back unchanged. The
                // value is computed on each read and raises no notification, so a change to
                // ClassFullName shows only when a binding reads it again.
                if (!string.IsNullOrWhiteSpace(ClassFullName) && ClassFullName.Length > 35)
                    return ClassFullName.Substring(0, 34) + "...";
                else
                    return ClassFullName;
            }
        }

        public List<TeachingClassSubject> Subjects { get; set; }

    }

    /// <summary>
    /// Only IsChecked raises PropertyChanged. SubjectId, SubjectName and ClassId are plain
    /// auto-properties, so views bound to them do not see later changes.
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
                this.isChecked = value;
                // The expression form names the property without a string literal. There is no
                // equality check, so the notification fires even when the value is unchanged.
                RaisePropertyChanged(() => IsChecked);
            }
        }
    }
}
