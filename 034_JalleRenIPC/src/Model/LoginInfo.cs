namespace JalleRen.IPC.Model
{
    /// <summary>
    /// Unlike the other models, this class has no DataContract attribute.
    /// </summary>
    public class LoginInfo
    {
        /// <summary>
        /// 访问令牌
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// 刷新令牌
        /// </summary>
        public string RefreshToken { get; set; }

        /// <summary>
        /// 失效时间
        /// </summary>
        public int Expires { get; set; }

        /// <summary>
        /// 是否无班级
        /// </summary>
        public bool NoClass { get; set; }

        /// <summary>
        /// 学段ID
        /// </summary>
        public string StageId { get; set; }

        /// <summary>
        /// 课程id
        /// </summary>
        public int CourseId { get; set; }
    }
}
