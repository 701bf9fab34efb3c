namespace Teaching.Testing.Service.SubmitService
{
    /// <summary>
    /// 课堂提问结束
    /// </summary>
    interface IEndTestingService
    {
        /// <summary>
        /// 结束习题单
        /// </summary>
        /// <param name="testingId"></param>
        void EndTesting(string testingId);
    }
}
