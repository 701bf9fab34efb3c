namespace Teaching.Testing.Service.SubmitService
{
    /// <summary>
    /// 提交做题
    /// </summary>
    interface ISubmitTestingService
    {
        /// <summary>
        /// 学生提交做题
        /// </summary>
        void StudentSubmitTesting(string testingId, string studentId);
    }
}
