/*
 * Holds the payment and download replies: the charge reply with its order number, amount and QR
 * text, an order's payment status, a download Url, and the document to fetch.
 */
using PowerPointAddIn.Model.Enum;

namespace PowerPointAddIn.Model
{
    /// <summary>
    /// 扣费（下单）的返回：已购买时带 LectureId，否则带支付二维码
    /// </summary>
    public class LecturePayResponseDto
    {
        public long LectureId { get; set; }

        public string OrderNo { get; set; }

        /// <summary>
        /// 金额，单位分
        /// </summary>
        public long Amount { get; set; }

        public string QrCodeText { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// 订单支付状态
    /// </summary>
    public class PaymentStatusResponseDto
    {
        public EnumPaymentStatus Status { get; set; }
    }

    /// <summary>
    /// 下载地址
    /// </summary>
    public class DownloadDto
    {
        public string Url { get; set; }
    }

    /// <summary>
    /// 要下载的平台文档
    /// </summary>
    public class DocumentDto
    {
        public long documentId { get; set; }

        public string name { get; set; }

        public string provider { get; set; }
    }
}
