/*
 * Thin wrappers over HttpClientHelper for the lecture payment endpoints. They deduct a fee, query
 * an order's payment status and request download info. Each call returns the helper's
 * ResultWrapper for its response type. The download request is filled in from the current user and
 * IP held in ThreadCache.
 */
using PowerPointAddIn.Model;
using System.Collections.Generic;

namespace PowerPointAddIn.Core.Helper
{
    /// <summary>
    /// 扣费API帮助类：提供扣费API帮助方法
    /// </summary>
    public static class PayApiHelper
    {
        /// <summary>
        /// 获取扣费信息
        /// </summary>
        /// <param name="payParameter">扣费参数</param>
        /// <returns>返回扣费响应对象</returns>
        public static ResultWrapper<LecturePayResponseDto> GetPayInfo(object payParameter)
        {
            // The parameter object is sent as JSON to the deduct endpoint. Its shape is not
            // checked here.
            return HttpClientHelper.Post<LecturePayResponseDto>("/ibook/bk/api/lecture-pay-client/ppt/deduct", payParameter, RestSharp.DataFormat.Json, true, true);
        }

        /// <summary>
        /// 查询订单的支付状态
        /// </summary>
        /// <param name="orderNo">订单号</param>
        /// <param name="isQuestion">是否试题订单</param>
        public static ResultWrapper<PaymentStatusResponseDto> GetPaymentStatus(string orderNo, bool isQuestion)
        {
            // The anonymous object supplies orderNo and isQuestion as the request parameters.
            return HttpClientHelper.Get<PaymentStatusResponseDto>("/ibook/bk/api/lecture-pay-client/ppt/payment-status", new
            {
                orderNo = orderNo,
                isQuestion = isQuestion
            });
        }

        /// <summary>
        /// 获取下载信息
        /// </summary>
        /// <param name="preview">资源预览对象</param>
        /// <returns>返回</returns>
        [System.Obsolete("Obsolete")]
        public static ResultWrapper<DownloadDto> GetDownloadInfo(PreviewViewDto preview)
        {
            // Category must convert to a number. Values above 100 mark the download as charged, so
            // "101" gives true and "100" gives false.
            var charged = System.Convert.ToInt64(preview.Category) > 100;
            // ThreadCache.CurrUser must be set, because its Id and UserName are read without a
            // null check. The download list always holds one entry, for this preview.
            var param = new
            {
                userId = ThreadCache.CurrUser.Id,
                userName = ThreadCache.CurrUser.UserName,
                customerClientIp = ThreadCache.IP,
                customerUserAgent = "ua",
                charged = charged,
                download = new List<DocumentDto>()
                   {
                       new DocumentDto ()
                       {
                           documentId=preview.Id,
                           name=preview.Title,
                           provider="MIVIREN"
                       }
                   }
            };
            return HttpClientHelper.Post<DownloadDto>("/ibook/bk/api/lecture/mivevo-resource-download-isfree", param, RestSharp.DataFormat.Json, true, true);
        }
    }
}
