/*
 * StudentSimpleDto carries a student's id and name, and StudentDto adds online state, initial and
 * photo on top of them.
 */
namespace JalleRen.Model
{
    /// <summary>
    /// 用于传输已登录的学生对象
    /// </summary>
    public class StudentDto : StudentSimpleDto
    {
        /// <summary>
        /// 该学生当前是否在线
        /// </summary>
        public bool Online { get; set; }

        /// <summary>
        /// 首字
        /// </summary>
        public string CapitalizeInitial { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string PhotoUrl { get; set; }
    }

    public class StudentSimpleDto
    {
       
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// StudentId and StudentName have no setters and only read back Id and Name, so setting Id
        /// or Name changes both views.
        /// </summary>
        public string StudentId { get { return Id; } }

        public string StudentName { get { return Name; } }

    }
}
