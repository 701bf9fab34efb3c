using System;

namespace PowerPointAddIn.Model.Enum
{
    /// <summary>
    /// Values are fixed numeric codes, with an older code and a V4 code for each kind.
    /// </summary>
    public enum EnumResourceType
    {
        /// <summary>
        /// 课件
        /// </summary>
        COURSE_WARE = 3101, // 旧版课件
        /// <summary>
        /// 课件V4
        /// </summary>
        COURSE_WARE_V4 = 4101, // 课件V4
        /// <summary>
        /// 试卷
        /// </summary>
        PAPER = 3103, // 旧版试卷
        /// <summary>
        /// 试卷V4
        /// </summary>
        PAPER_V4 = 4105, // 试卷V4
    }
}
