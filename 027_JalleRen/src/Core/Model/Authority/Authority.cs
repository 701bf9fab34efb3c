namespace JalleRen.Core.Model.Authority
{
    /// <summary>
    /// EKT is 0, so an unset value counts as EKT.
    /// </summary>
    public enum AuthoritySource
    {
        EKT = 0,
        BK = 1
    }

    /// <summary>
    /// TRAIL is 0, so an uninitialised value reads as a trial.
    /// </summary>
    public enum Trail
    {
        TRAIL = 0,
        USE = 1
    }

    /// <summary>
    /// This type differs from JalleRen.Core.Enums.AuthorityType despite the shared name, and the
    /// two have different members and values.
    /// </summary>
    public enum AuthorityType
    {
        /// <summary>
        /// 终身版
        /// </summary>
        BK_COMMON = 0,
        /// <summary>
        /// 个人版
        /// </summary>
        BK_PERSONAL = 1,
        /// <summary>
        /// 校园版
        /// </summary>
        BK_ENTERPRISE = 2,
        /// <summary>
        /// 儿童版
        /// </summary>
        EKT_CXB_CHILD = 3,
        /// <summary>
        /// 畅享版
        /// </summary>
        EKT_CXB = 4,
        /// <summary>
        /// 互动版
        /// </summary>
        EKT_HDB = 5 
    }

    

    /// <summary>
    /// Stored as a byte, so there can be no more than 256 features.
    /// </summary>
    public enum UserControlEnum : byte
    {
        /// <summary>
        /// 授课文件
        /// </summary>
        [FilterPermissions]
        LectureFile,
        /// <summary>
        /// 随堂作业
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        Homework,
        /// <summary>
        /// 课堂训练
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        Training,
        /// <summary>
        /// 教学辅导
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        Tutorial,
        /// <summary>
        /// 个人中心
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        UserCenter,
        /// <summary>
        /// 云·平台
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        CloudPlatform,
        /// <summary>
        /// 云·资源
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        CloudResource,
        /// <summary>
        /// 云·题库
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        CloudQuestion,
        /// <summary>
        /// 选择
        /// </summary>
        [FilterPermissions()]
        Select,
        /// <summary>
        /// 画笔
        /// </summary>
        [FilterPermissions()]
        Pen,
        /// <summary>
        /// 橡皮
        /// </summary>
        [FilterPermissions()]
        Eraser,
        /// <summary>
        /// 撤销
        /// </summary>
        [FilterPermissions()]
        Undo,
        /// <summary>
        /// 录制
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        Rec,
        /// <summary>
        /// 形状
        /// </summary>
        [FilterPermissions()]
        Shape,
        /// <summary>
        /// 放大镜
        /// </summary>
        [FilterPermissions()]
        Magnifier,
        /// <summary>
        /// 聚光灯
        /// </summary>
        [FilterPermissions()]
        Light,
        /// <summary>
        /// 截图
        /// </summary>
        [FilterPermissions()]
        Screenshot,
        /// <summary>
        /// 计时器
        /// </summary>
        [FilterPermissions()]
        Timer,
        /// <summary>
        /// 白板
        /// </summary>
        [FilterPermissions()]
        WhiteBorder,
        /// <summary>
        /// 撤回
        /// </summary>
        [FilterPermissions()]
        Recover,
        /// <summary>
        /// 英语词典
        /// </summary>
        [FilterPermissions()]
        EnglishDictionary,
        /// <summary>
        /// 古诗词
        /// </summary>
        [FilterPermissions()]
        AncientPoetry,
        /// <summary>
        /// 几何画板
        /// </summary>
        [FilterPermissions()]
        Geometry,
        /// <summary>
        /// 尺规工具
        /// </summary>
        [FilterPermissions()]
        Ruler,
        /// <summary>
        /// 函数作图
        /// </summary>
        [FilterPermissions()]
        Function,
        /// <summary>
        /// 数学画板
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE, AuthorityType.EKT_CXB)]
        MathematicalSketchpad,

        /// <summary>
        /// 题图搜索
        /// </summary>
        [FilterPermissions()]
        SnapshotSearch,

         /// <summary>
        /// 互动工具
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE, AuthorityType.EKT_CXB)]
        InteractionTools,

        /// <summary>
        /// 发送资源
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE, AuthorityType.EKT_CXB)]
        SendResource,

        /// <summary>
        /// 随堂检测
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE, AuthorityType.EKT_CXB)]
        ClassroomTesting,

        /// <summary>
        /// 随堂练习
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE, AuthorityType.EKT_CXB)]
        AnswerSheet,

        /// <summary>
        /// 投票统计
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE, AuthorityType.EKT_CXB)]
        Vote,

        /// <summary>
        /// 帮助中心
        /// </summary>
        [FilterPermissions()]
        HelperCenter,

        /// <summary>
        /// 常用网站
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        FavoriteWebsite,

        /// <summary>
        /// 学生列表
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        StudentList,

         /// <summary>
        /// 学生列表(互动播放)
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE, AuthorityType.EKT_CXB)]
        StudentListInteraction,

          /// <summary>
        /// 学生列表(互动播放)
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE, AuthorityType.EKT_HDB)]
        StudentColorHead,

        /// <summary>
        /// 无限黑板
        /// </summary>
        [FilterPermissions()]
        InfiniteBlackboard,

        /// <summary>
        /// 自定义工具
        /// </summary>
        [FilterPermissions()]
        CustomTools,

        /// <summary>
        /// 移动教学
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        MobileTeaching,

        /// <summary>
        /// 共享主屏
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        ShareStudent,

        /// <summary>
        /// 版本更新
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        VersionUpdate,

        /// <summary>
        /// 关于软件
        /// </summary>
        [FilterPermissions(AuthorityType.BK_PERSONAL, AuthorityType.BK_ENTERPRISE)]
        AboutSoftware
    }

    /// <summary>
    /// The values 1 and 2 match the order of WPF Visibility Hidden and Collapsed; DISABLE is 3.
    /// </summary>
    public enum AuthVisibility : byte
    {
        NONE = 0x00,
        Hidden = 0x01,
        Collapsed = 0x02,
        DISABLE = 0x03
    }
}
