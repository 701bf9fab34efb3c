/*
 * Sends an image, as a base64 string in a text body, to the OCR endpoint and returns the
 * recognized text pieces with their language.
 */
using JalleRen.ApiHub.Model.Result;
using JalleRen.ApiHub.Model.SnapshotSearch;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using System.Collections.Generic;

namespace JalleRen.ApiHub
{
    /// <summary>
    /// 图片文字识别
    /// </summary>
    public class OcrApi : ApiBase
    {
        public OcrApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {

        }

        /// <summary>
        /// Ocr识别
        /// </summary>
        public List<OcrText> Ocr(string base64String)
        {
            string url = "ibook/api/classroom/ai/ocr";

            try
            {
                // This is a blocking call. A null response or any logged exception ends in an
                // empty list, but a response whose Body is null makes the method return null.
                var finalResult = this.RestSharpUtil.PostAsText<ResponseResult<List<OcrText>>>(url, base64String);
                if (finalResult != null)
                {
                    return finalResult.Body;
                }
            }
            catch (System.Exception exception)
            {

                Logger.JalleRenLogManager.DefaultLogger.Error(exception.Message, exception);
            }

            return new List<OcrText>();
        }
    }
}
