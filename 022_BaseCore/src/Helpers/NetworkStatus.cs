/*
 * Grades network quality in three steps from Bad to Good, with Description texts.
 */
using System.ComponentModel;

namespace BaseCore.Helpers
{
    public enum NetworkStatus
    {
        [Description("差")]
        Bad,
        [Description("一般")]
        General,
        [Description("好")]
        Good
    }
}
