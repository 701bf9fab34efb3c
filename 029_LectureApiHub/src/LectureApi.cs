/*
 * Loads a lecture's information and its document download details by lecture id, using GETs that
 * return the ResponseResult envelope unchanged. A null response is replaced by an error
 * ResponseResult, so callers check the envelope rather than null. Exceptions from GetAsync are not
 * caught and reach the caller.
 */
using JalleRen.Core.Model.Result;
using Lecture.Model.Document;
using Lecture.Model.Lecture;
using JalleRen.Logger;
using System;
using System.Threading.Tasks;

namespace Lecture.ApiHub {
    /// <summary>
    /// 课件API
    /// </summary>
    public class LectureApi : ApiBase {

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="restSharpUtil"></param>
        public LectureApi(JalleRen.Core.Util.RestSharpUtil restSharpUtil) : base(restSharpUtil) {

        }

        /// <summary>
        /// 获取备课信息
        /// </summary>
        /// <param name="lectureId"></param>
        /// <returns>备课信息</returns>
        public async Task<ResponseResult<LectureInfo>> GetLectureAsync(long lectureId) {
            var url = $"/ibook/bk/api/lecture/info?lectureId={lectureId}";
            // lectureId goes into the query string and is also passed as the second argument of
            // GetAsync.
            var response = await RestSharpUtil.GetAsync<ResponseResult<LectureInfo>>(url, lectureId).ConfigureAwait(false);
            // Only a null response is replaced; a response that arrives with BizSuccess false is
            // returned as is for the caller to inspect.
            if (response == null) {
                return ResponseResult.CreateErrorResponseResult<LectureInfo>("获取备课资源失败");
            }
            return response;
        }

        /// <summary>
        /// 获取文档下载信息
        /// </summary>
        /// <param name="lectureId"></param>
        /// <returns></returns>
        public async Task<ResponseResult<DocumentDownloadInfo>> GetDocumentDownloadInfo(long lectureId) {
            var url = $"/ibook/bk/api/lecture/download-resource?lectureId={lectureId}";
            var response = await RestSharpUtil.GetAsync<ResponseResult<DocumentDownloadInfo>>(url, lectureId).ConfigureAwait(false);
            if (response == null) {
                return ResponseResult.CreateErrorResponseResult<DocumentDownloadInfo>("获取备课下载资源失败");
            }
            return response;
        }
    }
}
