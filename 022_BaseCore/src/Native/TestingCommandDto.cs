namespace BaseCore.Native
{
    /// <summary>
    /// 测试请求DTO
    /// </summary>
    public class TestingCommandDto
    {
        /// <summary>
        /// Each argument is stored unchanged with no null check. StartTesting copies every field
        /// into the message, so a null here becomes a JSON null.
        /// </summary>
        public TestingCommandDto(string ip, string port, string homeworkId, string testingReportUrl, string testingType, string mobilePaperType, string testingMode, string interactionStatus)
        {
            Ip = ip;
            Port = port;
            HomeworkId = homeworkId;
            TestingReportUrl = testingReportUrl;
            TestingType = testingType;
            MobilePaperType = mobilePaperType;
            TestingMode = testingMode;
            InteractionStatus = interactionStatus;
        }

        /// <summary>
        /// Gets or sets the 考试服务器ip
        /// </summary>
        public string Ip { get; set; }
        /// <summary>
        /// Gets or sets the 考试服务器port
        /// </summary>
        public string Port { get; set; }
        /// <summary>
        /// Gets or sets the 作业id
        /// </summary>
        public string HomeworkId { get; set; }
        /// <summary>
        /// Gets or sets the 考试完成同步url
        /// </summary>
        public string TestingReportUrl { get; set; }
        /// <summary>
        /// Gets or sets the 考试类型
        /// </summary>
        public string TestingType { get; set; }
        /// <summary>
        /// Gets or sets the 考试文档类型
        /// </summary>
        public string MobilePaperType { get; set; }
        /// <summary>
        /// Gets or sets the 考试模式
        /// </summary>
        public string TestingMode { get; set; }
        /// <summary>
        /// Unlike the other fields, this one is sent with every testing command (start, end and
        /// close), through TestingBaseJObject.
        /// </summary>
        public string InteractionStatus
        {
            get; set;
        }
    }
}
