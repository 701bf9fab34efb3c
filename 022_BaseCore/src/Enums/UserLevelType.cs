/*
 * Lists user levels numbered from 1, each with a Description text.
 */
using System.ComponentModel;

namespace BaseCore.Enums
{
    public enum UserLevelType
    {
        [Description("普通用户")]
        Common=1,

        [Description("个人高级版")]
        Personal=2,

        [Description("校园版")]
        Enterprise=3
    }
}
