namespace Teaching.Model.EventTracking.Enum
{
    /// <summary>
    /// Explicit codes cover two ranges; the gaps must not be refilled with new meanings.
    /// </summary>
    public enum EventTrackingResourceType
    {
        /// <summary>
        /// Members marked as retired keep their codes so old records still map.
        /// </summary>
        ALBUM = 42, //专辑
        COURSE_WARE = 3101, //教学课件
        SCRIPT = 3102, //教案(已废)
        PAPER = 3103, //试卷
        NETPAD = 206, //画板
        HOLIDAY = 3104, //假期作业
        CASE = 3105, //活动设计
        XMIND = 207, //思维导图
        MATERIAL = 3106, //素材
        SPEAKING_WORD = 209, //跟读评测 单词
        CLASS_SPEAKING_DIALOG = 210,//课内对话跟读
        CLASS_SPEAKING_PASSAGES = 211, //课内短文跟读
        VIDEO = 3107, //教学视频
        LINK_PAIR = 212, //连线题
        MATCH_PAIR = 214,//连连看
        SELF_VOTES = 216,//投票
        ANSWER_SHEET = 217,//答题卡
        SUPER_CLASSIFY = 218, //分类题
        INTEGRATED = 3108, //资源整合
        OTHER = 3109, //其他已购买资源(已废)
        NORMAL_PAPER = 219, //普通试卷
        LOCAL_RESOURCE = 220 //本地资源包
    }
}
