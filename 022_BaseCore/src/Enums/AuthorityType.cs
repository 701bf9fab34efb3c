/*
 * Lists permission tiers, each with a Description text and a fixed integer value.
 */
using System.ComponentModel;

namespace BaseCore.Enums
{
    public enum AuthorityType
    {
        [Description("无权限")]
        NoPermission = 0,
        [Description("畅享版")]
        Normal = 1,
        [Description("互动版")]
        Senior = 2,
    }
}
