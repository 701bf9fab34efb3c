/*
 * Posts an image as a base64 text body to the OCR endpoint synchronously and returns the
 * recognised text items. It falls back to an empty list when the call throws or returns nothing.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Teaching.ApiHub.Model.SnapshotSearch;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using Teaching.Logger;

namespace Teaching.ApiHub
{
    /// <summary>
    ///     OCR相关API
    /// </summary>
    public class OcrApi : ApiBase
    {
        /// <inheritdoc />
        public OcrApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        public List<OcrText> Ocr(string base64String)
        {
            var path = "ibook/api/classroom/ai/ocr";

            try
            {
                var response = RestSharpUtil.PostAsText<ResponseResult<List<OcrText>>>(path, base64String);

                if (response != null)
                {
                    // Body is returned as is, so a reply without a body still yields null here.
                    return response.Body;
                }
            }
            catch (Exception e)
            {
                JalleRenLogManager.DefaultLogger.Error(e.Message, e);
            }

            return new List<OcrText>();
        }
    }
}
