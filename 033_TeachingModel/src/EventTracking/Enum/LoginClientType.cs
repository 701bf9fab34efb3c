namespace Teaching.Model.EventTracking.Enum
{
    /// <summary>
    /// Sent by name through StringEnumConverter, so renaming a member changes the payload.
    /// </summary>
    public enum LoginClientType
    {
        /// <summary>
        /// 其他客户端
        /// </summary>
        OTHER_CLIENT = 0,
        /// <summary>
        /// 网页端
        /// </summary>
        WEB_CLIENT = 1,
        /// <summary>
        /// e课表客户端
        /// </summary>
        E_CLASS_CLIENT = 2,
        /// <summary>
        /// 备课客户端
        /// </summary>
        LECTURE_CLIENT = 3,
        /// <summary>
        /// 教师客户端
        /// </summary>
        TEACHER_APP_CLIENT = 4,
        /// <summary>
        /// 学生客户端
        /// </summary>
        STUDENT_APP_CLIENT = 5,
    }
}
