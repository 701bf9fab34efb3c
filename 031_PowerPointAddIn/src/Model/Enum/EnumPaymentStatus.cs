/*
 * Payment and order states with Chinese display text in Description attributes; ORDER_CREATED is 0
 * and each later member counts up by one, so FAILED is 5 and CLOSED is 6.
 */
using System;

namespace PowerPointAddIn.Model.Enum
{
    public enum EnumPaymentStatus
    {
        [System.ComponentModel.Description("订单已创建")]
        ORDER_CREATED = 0,
        [System.ComponentModel.Description("扫码成功")]
        QR_SUCCESS,
        [System.ComponentModel.Description("支付完成")]
        SUCCEEDED,
        [System.ComponentModel.Description("交易结束")]
        FINISHED,
        [System.ComponentModel.Description("待支付")]
        PENDING,
        [System.ComponentModel.Description("支付失败")]
        FAILED,
        [System.ComponentModel.Description("交易关闭")]
        CLOSED,
    }
}
