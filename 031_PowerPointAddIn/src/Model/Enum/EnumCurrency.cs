/*
 * Currency kinds for interface charges, each carrying Chinese display text in a Description
 * attribute; values run 0 to 3 in declaration order.
 */
using System;

namespace PowerPointAddIn.Model.Enum
{
    /// <summary>
    /// 接口币值类型
    /// 
    /// 0 储值
    /// 1 高级点
    /// 2 普通点
    /// 3 免费
    /// </summary>
    public enum EnumCurrency
    {
        [System.ComponentModel.Description("储值")]
        STORED = 0,
        [System.ComponentModel.Description("高级点")]
        VIP_POINT,
        [System.ComponentModel.Description("普通点")]
        NORMAL_POINT,
        [System.ComponentModel.Description("免费")]
        FREE
    }
}
