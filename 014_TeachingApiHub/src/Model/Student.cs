namespace Teaching.ApiHub.Model {
    /// <summary>
    /// A student record from the server. StageId is a string while GradeId and ClassId are ints, so
    /// they need different handling when compared. The comment says Status means hidden, so true
    /// marks a hidden student. The record carries a phone number and an initial password, so a copy
    /// of it holds both.
    /// </summary>
    public class Student {
        /// <summary>
        ///     学生 ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        ///     用户 ID
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        ///     学号
        /// </summary>
        public string StudentNum { get; set; }
        /// <summary>
        ///     姓名
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        ///     昵称
        /// </summary>
        public string Alias { get; set; }
        /// <summary>
        ///     手机号码
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        ///     性别
        /// </summary>
        public string Sex { get; set; }
        /// <summary>
        ///     姓名首字母
        /// </summary>
        public string Initial { get; set; }
        /// <summary>
        ///     头像
        /// </summary>
        public string Face { get; set; }
        /// <summary>
        ///     学段 ID
        /// </summary>
        public string StageId { get; set; }
        /// <summary>
        ///     学段名称
        /// </summary>
        public string StageName { get; set; }
        /// <summary>
        ///     年级 ID
        /// </summary>
        public int GradeId { get; set; }
        /// <summary>
        ///     年级名称
        /// </summary>
        public string GradeName { get; set; }
        /// <summary>
        ///     班级 ID
        /// </summary>
        public int ClassId { get; set; }
        /// <summary>
        ///     班级名称
        /// </summary>
        public string ClassName { get; set; }
        /// <summary>
        ///     学校名称
        /// </summary>
        public string SchoolName { get; set; }
        /// <summary>
        ///     是否隐藏
        /// </summary>
        public bool Status { get; set; }
        /// <summary>
        ///     系统默认登录密码
        /// </summary>
        public string InitPassword { get; set; }
        /// <summary>
        ///     是否通学生
        /// </summary>
        public bool DayStudent { get; set; }
    }
}
