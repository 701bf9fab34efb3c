using JalleRen.Model.Curriculum;

namespace JalleRen.Model.EventTracking.Enum
{
    /// <summary>
    /// The numeric values are the tracking codes sent out, so never renumber them.
    /// </summary>
    public enum EventTrackingType
    {
        /// <summary>
        /// 课堂提问-终止投票
        /// </summary>
        VOTE_END = 602,

        /// <summary>
        /// 课堂提问-重新投票
        /// </summary>
        VOTE_CLICK = 603,

        /// <summary>
        /// 课堂提问-重新发起投票
        /// </summary>
        VOTE_PUSH = 604,

        /// <summary>
        /// 课堂提问-抢答-对个人
        /// </summary>
        PUBLISH_COMPETE_ANSWER_FOR_STUDENT = 801,

        /// <summary>
        /// 课堂提问-抢答-对分组
        /// </summary>
        PUBLISH_COMPETE_ANSWER_FOR_GROUP = 802,

        /// <summary>
        /// 课堂提问-随机点人-对个人
        /// </summary>
        PUBLISH_RANDOM_ANSWER_FOR_STUDENT = 803,

        /// <summary>
        /// 课堂提问-随机点人-对群组
        /// </summary>
        PUBLISH_RANDOM_ANSWER_FOR_GROUP = 804,

        /// <summary>
        /// 课堂提问-发布课堂提问选择题
        /// </summary>
        PUBLISH_CLASS_CHOICE_QUESTION = 805,

        /// <summary>
        /// 课堂提问-发布课堂提问判断题
        /// </summary>
        PUBLISH_CLASS_JUDGMENT_QUESTION = 806,

        /// <summary>
        /// 课堂提问-发布课堂提问主观题-对个人
        /// </summary>
        PUBLISH_CLASS_SUBJECTIVE_QUESTION_FOR_STUDENT = 807,

        /// <summary>
        /// 课堂提问-发布课堂提问主观题-对群组
        /// </summary>
        PUBLISH_CLASS_SUBJECTIVE_QUESTION_FOR_GROUP = 808,

        /// <summary>
        /// 课堂提问-分组上台
        /// </summary>
        PUBLISH_BASE_BROADCAST = 809,

        /// <summary>
        /// 课堂提问-解锁学生平板
        /// </summary>
        PUBLISH_UNLOCK_SCREEN = 810,

        /// <summary>
        /// 推送本地文件
        /// </summary>
        PUBLISH_RESOURCE_PUSH = 811,

        /// <summary>
        /// 发布考试
        /// </summary>
        PUBLISH_NORMAL_TESTING = 812,

        /// <summary>
        /// 发布口语大考-单词跟读
        /// </summary>
        PUBLISH_ENGLISH_SPEAKING_WORD_TESTING = 813,

        /// <summary>
        /// 发布口语大考-课内短文跟读
        /// </summary>
        PUBLISH_ENGLISH_SPEAKING_PASSAGES_TESTING = 814,

        /// <summary>
        /// 发布口语大考-课内对话跟读
        /// </summary>
        PUBLISH_ENGLISH_SPEAKING_DIALOG_TESTING = 815,

        /// <summary>
        /// 发布英语作文大考-AI批改
        /// </summary>
        PUBLISH_ENGLISH_AI_COMPOSITION_TESTING = 816,

        /// <summary>
        /// 发布英语作文大考-普通批改
        /// </summary>
        PUBLISH_ENGLISH_NORMAL_COMPOSITION_TESTING = 817,

        /// <summary>
        /// 发布答题卡考试
        /// </summary>
        PUBLISH_ANSWER_CARD_TESTING = 818,

        /// <summary>
        /// 使用古诗文工具
        /// </summary>
        USE_POETRY_TOOL = 819,

        /// <summary>
        /// 使用英汉词典工具
        /// </summary>
        USE_ENGLISH_DICTIONARY_TOOL = 820,

        /// <summary>
        /// 使用立体几何工具
        /// </summary>
        USE_SOLID_GEOMETRY_TOOL = 821,

        /// <summary>
        /// 使用标尺工具
        /// </summary>
        USE_RULER_TOOL = 822,

        /// <summary>
        /// 使用函数工具
        /// </summary>
        USE_FUNCTION_TOOL = 823,

        /// <summary>
        /// 使用网络搜索工具
        /// </summary>
        USE_NET_PAD_TOOL = 824,

        /// <summary>
        /// 使用分区查词工具
        /// </summary>
        USE_ZONED_WORD_SEARCH_TOOL = 825,

        /// <summary>
        /// 使用录屏工具
        /// </summary>
        USE_RECORDING_SCREEN_TOOL = 826,

        /// <summary>
        /// 使用板中板工具
        /// </summary>
        USE_BOARD_IN_BOARD_TOOL = 827,

        /// <summary>
        /// 讲义夹
        /// </summary>
        USE_LECTURE_FILE = 828,

        /// <summary>
        /// 本地资源
        /// </summary>
        USE_LOCAL_FILE = 829,

        /// <summary>
        /// 安装任务
        /// </summary>
        INSTALL_CLIENT = 830,

        /// <summary>
        /// 注音符号
        /// </summary>
        USE_PhoneticSymbols_TOOL = 831
    }

    /// <summary>
    /// Serialized by name through StringEnumConverter on EventTrackingDto.ClientType.
    /// </summary>
    public enum LoginClientType
    {
        OTHER_CLIENT,
        WEB_CLIENT,
        E_CLASS_CLIENT,
        LECTURE_CLIENT,
        TEACHER_APP_CLIENT,
        STUDENT_APP_CLIENT
    }

    /// <summary>
    /// The codes are explicit and not contiguous. EventTrackingDto stores this value as a string.
    /// </summary>
    public enum EventTrackingResourceType
    {
        /// <summary>
        ///     课件
        /// </summary>
        COURSE_WARE = 3101,

        /// <summary>
        ///     剧本
        /// </summary>
        SCRIPT = 3102,

        /// <summary>
        ///     练习卷
        /// </summary>
        PAPER = 3103,

        /// <summary>
        ///     假期作业
        /// </summary>
        HOLIDAY = 3104,

        /// <summary>
        ///     案例
        /// </summary>
        CASE = 3105,

        /// <summary>
        ///     素材
        /// </summary>
        MATERIAL = 3106,

        /// <summary>
        ///     视频
        /// </summary>
        VIDEO = 3107,

        /// <summary>
        ///     综合资源
        /// </summary>
        INTEGRATED = 3108,

        /// <summary>
        ///     其他资源
        /// </summary>
        OTHER = 3109,

        /// <summary>
        ///     截图
        /// </summary>
        ALBUM = 42,

        /// <summary>
        ///     网络纸
        /// </summary>
        NETPAD = 206,

        /// <summary>
        ///     思维导图
        /// </summary>
        XMIND = 207,

        /// <summary>
        ///     单词跟读
        /// </summary>
        SPEAKING_WORD = 209,

        /// <summary>
        ///     课内对话跟读
        /// </summary>
        CLASS_SPEAKING_DIALOG = 210,

        /// <summary>
        ///     课内短文跟读
        /// </summary>
        CLASS_SPEAKING_PASSAGES = 211,

        /// <summary>
        ///     连线题
        /// </summary>
        LINK_PAIR = 212,

        /// <summary>
        ///     配对题
        /// </summary>
        MATCH_PAIR = 214,

        /// <summary>
        ///     投票
        /// </summary>
        SELF_VOTES = 216,

        /// <summary>
        ///     答题卡
        /// </summary>
        ANSWER_SHEET = 217,

        /// <summary>
        ///     分类题
        /// </summary>
        SUPER_CLASSIFY = 218,

        /// <summary>
        ///     普通练习
        /// </summary>
        NORMAL_PAPER = 219,

        ///<summary>
        /// 本地资源
        ///</summary>
        LOCAL_RESOURCE = 220
    }
}
