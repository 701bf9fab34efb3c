namespace Teaching.Model.EventTracking.Enum
{
    /// <summary>
    /// Codes are sent as numbers, so changing an existing value breaks matching with earlier
    /// events.
    /// </summary>
    public enum EventTrackingType
    {
        #region 班级互动

        /// <summary>
        /// 投票结束
        /// </summary>
        VOTE_END = 602,

        /// <summary>
        /// 点击投票
        /// </summary>
        VOTE_CLICK = 603,

        /// <summary>
        /// 投票推送
        /// </summary>
        VOTE_PUSH = 604,

        /// <summary>
        /// 发布抢答(学生)
        /// </summary>
        PUBLISH_COMPETE_ANSWER_FOR_STUDENT = 801,

        /// <summary>
        /// 发布抢答(小组)
        /// </summary>
        PUBLISH_COMPETE_ANSWER_FOR_GROUP = 802,

        /// <summary>
        /// 发布随机答题(学生)
        /// </summary>
        PUBLISH_RANDOM_ANSWER_FOR_STUDENT = 803,

        /// <summary>
        /// 发布随机答题(小组)
        /// </summary>
        PUBLISH_RANDOM_ANSWER_FOR_GROUP = 804,

        /// <summary>
        /// 发布选择题
        /// </summary>
        PUBLISH_CLASS_CHOICE_QUESTION = 805,

        /// <summary>
        /// 发布判断题
        /// </summary>
        PUBLISH_CLASS_JUDGMENT_QUESTION = 806,
        /// <summary>
        /// 课堂提问(学生)
        /// </summary>
        PUBLISH_CLASS_SUBJECTIVE_QUESTION_FOR_STUDENT = 807,

        /// <summary>
        /// 课堂提问(小组)
        /// </summary>
        PUBLISH_CLASS_SUBJECTIVE_QUESTION_FOR_GROUP = 808,

        /// <summary>
        /// 开始广播
        /// </summary>
        PUBLISH_BASE_BROADCAST = 809,

        /// <summary>
        /// 解锁
        /// </summary>
        PUBLISH_UNLOCK_SCREEN = 810,

        /// <summary>
        /// 推送
        /// </summary>
        PUBLISH_RESOURCE_PUSH = 811,

        #endregion 班级互动

        #region 练习测试

        /// <summary>
        /// 发布常规测试
        /// </summary>
        PUBLISH_NORMAL_TESTING = 812,

        /// <summary>
        /// 发布英语口语跟读测试-单词
        /// </summary>
        PUBLISH_ENGLISH_SPEAKING_WORD_TESTING = 813,

        /// <summary>
        /// 发布英语口语跟读测试-课内短文
        /// </summary>
        PUBLISH_ENGLISH_SPEAKING_PASSAGES_TESTING = 814,

        /// <summary>
        /// 发布英语口语跟读测试-课内对话
        /// </summary>
        PUBLISH_ENGLISH_SPEAKING_DIALOG_TESTING = 815,

        /// <summary>
        /// 发布英语写作测试-AI
        /// </summary>
        PUBLISH_ENGLISH_AI_COMPOSITION_TESTING = 816,

        /// <summary>
        /// 发布英语写作测试
        /// </summary>
        PUBLISH_ENGLISH_NORMAL_COMPOSITION_TESTING = 817,

        /// <summary>
        /// 发布自定义答题卡测试
        /// </summary>
        PUBLISH_ANSWER_CARD_TESTING = 818,

        #endregion 练习测试

        #region 工具类

        /// <summary>
        /// 古诗文模板
        /// </summary>
        USE_POETRY_TOOL = 819,
        /// <summary>
        /// 英语词典
        /// </summary>
        USE_ENGLISH_DICTIONARY_TOOL = 820,
        /// <summary>
        /// 立体几何
        /// </summary>
        USE_SOLID_GEOMETRY_TOOL = 821,
        /// <summary>
        /// 量角器
        /// </summary>
        USE_RULER_TOOL = 822,
        /// <summary>
        /// 函数模板
        /// </summary>
        USE_FUNCTION_TOOL = 823,

        /// <summary>
        /// 画板
        /// </summary>
        USE_NET_PAD_TOOL = 824,

        /// <summary>
        /// 划区查词
        /// </summary>
        USE_ZONED_WORD_SEARCH_TOOL = 825,

        /// <summary>
        /// 录屏
        /// </summary>
        USE_RECORDING_SCREEN_TOOL = 826,

        /// <summary>
        /// 版中板
        /// </summary>
        USE_BOARD_IN_BOARD_TOOL = 827,

        /// <summary>
        /// 素材库
        /// </summary>
        USE_LECTURE_FILE = 828,

        /// <summary>
        /// 本地资源
        /// </summary>
        USE_LOCAL_FILE = 829,

        /// <summary>
        /// 安装客户端
        /// </summary>
        INSTALL_CLIENT = 830,

        /// <summary>
        /// 音标
        /// </summary>
        USE_PhoneticSymbols_TOOL = 831
        #endregion 工具类
    }
}
