namespace Teaching.Model
{
    /// <summary>
    /// Student with online state and display extras added to the basic id and name.
    /// </summary>
    public class StudentDto : StudentSimpleDto
    {
        public bool Online { get; set; }

        /// <summary>
        /// 首字母
        /// </summary>
        public string CapitalizeInitial { get; set; }
        public string PhotoUrl { get; set; }           // 照片Url
    }

    /// <summary>
    /// 学生实体简单类型
    /// </summary>
    public class StudentSimpleDto
    {
        /// <summary>
        /// 学生Id
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 学生姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 学生Id
        /// </summary>
        public string StudentId { get { return Id; } }

        /// <summary>
        /// 学生姓名
        /// </summary>
        public string StudentName { get { return Name; } }
    }
}
