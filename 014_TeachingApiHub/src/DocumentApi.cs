/*
 * Looks up download and preview information for resources, and saves uploaded documents or finds
 * them by hash. The preview calls share one private fetch that throws on a null response. Some of
 * them then rewrite the returned file URLs so the files load through the local page host. One
 * method maps a fixed cache address to /cache-365, and TranslateToProxyUrl maps three known hosts
 * to their own /cache-mivevo-* paths. Saving returns null on failure, while the other calls let
 * exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Teaching.Core;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using Teaching.Logger;
using Teaching.Model.Document;
using Teaching.Model.Document.Enum;

namespace Teaching.ApiHub
{
    public class DocumentApi : ApiBase
    {
        /// <summary>
        /// These are the prefixes TranslateToProxyUrl checks, in this order, when it maps preview
        /// file URLs onto local proxy paths.
        /// </summary>
        public static readonly string ZxxkHost = "https://img.zxxk.com";
        public static readonly string RbmHost = "http://rbm.mivevo.com";
        public static readonly string PreviewHost = "https://preview.mivevo.com";

        public DocumentApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        public async Task<ResponseResult<DocumentDownloadInfo>> GetDocumetDownUrlAsync(string provider,
            string sourceId, string serviceType)
        {
            var userId = "123";
            string url;
            // The IFLYTEK provider uses its own download route, with user and resource IDs in the
            // query. Every other provider uses a route built from serviceType and sourceId. For
            // example, TEACHING_RESOURCE and 42 give
            // ibook/resource/TEACHING_RESOURCE-42/download-url.
            if (provider == ResourceProvider.IFLYTEK.ToString())
            {
                url = "/ibook/download/iflytek" + "?userId=" + userId + "&resId=" +
                      sourceId;
            }
            else
            {
                url = "ibook/resource/" + serviceType + "-" + sourceId + "/download-url";
            }

            // The provider and the fixed category OAUTH_USER are sent as request parameters on
            // both routes.
            var body = new
            {
                provider = provider,
                category = "OAUTH_USER"
            };
            return await RestSharpUtil
                .GetAsync<ResponseResult<DocumentDownloadInfo>>(url, body)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// 获取资源预览信息
        /// 利用Web Office365预览txt excel word
        /// 其他文件类型（jpg、ppt、mp3、mp4、pdf）需要转换到文档云，不建议使用
        /// </summary>
        /// <param name="id"></param>
        /// <param name="service">TEACHING_RESOURCE:教学资源，OAUTH_USER：其他 </param>
        /// <param name="provider"></param>
        /// <param name="full"></param>
        /// <returns></returns>
        public async Task<ResponseResult<ResourcePreviewInfo>> GetResourcePreviewInfoUseWebOffice365Async(string id,
            string service,
            string provider, bool full = true)
        {
            // This is the plain preview route with is_cloud_first and document_cloud_provider
            // query flags added. The single-argument call below resolves to the private overload
            // that takes a ready URL.
            var url =
                $"/ibook/resources/{service}-{id}/?provider={provider}&full={full}&is_cloud_first=true&document_cloud_provider=OFFICE_WEB_365_IMG";
            var task = GetResourcePreviewInfoAsync(url);

            // The continuation edits the unit URLs inside the result object before the method
            // returns, because the method awaits the continuation before awaiting the task again.
            // If the fetch faulted, the continuation skips the edits and the final await rethrows
            // the fetch's exception.
            await task.ContinueWith(t =>
            {
                if (task.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                {
                    var result = task.Result;
                    // Every nested level must be non-null, and at least one file info must be
                    // present, before any URL is touched.
                    if (result.Success && result.Body != null && result.Body.Document != null &&
                        result.Body.Document.PreviewInfo != null && result.Body.Document.PreviewInfo.PreviewFileInfos != null &&
                        result.Body.Document.PreviewInfo.PreviewFileInfos.Count > 0)
                    {
                        foreach (var previewFileInfo in task.Result.Body.Document.PreviewInfo.PreviewFileInfos)
                        {
                            if (previewFileInfo.PreviewUnitList == null) continue;
                            foreach (var previewUnit in previewFileInfo.PreviewUnitList)
                            {
                                // This points Office Web 365 cache URLs at the local page host's
                                // "/cache-365" path. Files without PreviewUnitList and units
                                // without FileUrl are left as they are.
                                if (previewUnit.FileUrl == null) continue;
                                previewUnit.FileUrl = previewUnit.FileUrl.Replace("http://vip.ow365.cn/cache", JalleRenUrl.LocalPageHost + "/cache-365");
                                JalleRenLogManager.DefaultLogger.Debug(previewUnit.FileUrl);
                            }
                        }
                    }
                }
                return t;
            });
            return await task.ConfigureAwait(false);
        }

        /// <summary>
        /// 获取资化资源预览信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="service">TEACHING_RESOURCE:教学资源，OAUTH_USER：其他 </param>
        /// <param name="provider"></param>
        /// <param name="full"></param>
        /// <returns></returns>
        public async Task<ResponseResult<ResourcePreviewInfo>> GetResourcePreviewInfoAsync(string id, string service,
            string provider, bool full = true)
        {
            // Plain preview with no URL rewriting. The call passes a built URL, so it reaches the
            // private overload, not this method.
            string url =
                $"/ibook/resources/{service}-{id}/?provider={provider}&full={full}";
            return await GetResourcePreviewInfoAsync(url).ConfigureAwait(false);
        }

        /// <summary>
        /// 获取Word、Pdf的preview
        /// </summary>
        /// <param name="id"></param>
        /// <param name="service"></param>
        /// <param name="provider"></param>
        /// <param name="full"></param>
        /// <returns></returns>
        public async Task<ResponseResult<ResourcePreviewInfo>> GetWordPdfPreviewInfoAsync(string id, string service,
            string provider, bool full = true)
        {
            var userId = "123";
            string url;
            // IFLYTEK resources use their own preview route and all others use the resources
            // route. Both routes ask for svg=true.
            if (provider == ResourceProvider.IFLYTEK.ToString())
            {
                url = "/ibook/preview/iflytek" + "?userId=" + userId + "&resId=" +
                      id + "&provider=" + provider + "&svg=true";
            }
            else
            {
                url = $"/ibook/resources/{service}-{id}/?provider={provider}&full={full}&svg=true";
            }
            var responseResult = await GetResourcePreviewInfoAsync(url).ConfigureAwait(false);
            if (responseResult.Success && responseResult.Body != null && responseResult.Body.Document != null &&
                responseResult.Body.Document.PreviewInfo != null && responseResult.Body.Document.PreviewInfo.PreviewFileInfos != null &&
                responseResult.Body.Document.PreviewInfo.PreviewFileInfos.Count > 0)
            {
                foreach (var previewFileInfo in responseResult.Body.Document.PreviewInfo.PreviewFileInfos)
                {
                    if (previewFileInfo.PreviewUnitList != null)
                    {
                        foreach (var previewUnit in previewFileInfo.PreviewUnitList)
                        {
                            // Each unit URL is mapped through TranslateToProxyUrl. A URL that
                            // matches no known host is kept as it is.
                            previewUnit.FileUrl = TranslateToProxyUrl(previewUnit.FileUrl);
                            JalleRenLogManager.DefaultLogger.Debug(previewUnit.FileUrl);
                        }
                    }
                }
            }
            return responseResult;
        }

        /// <summary>
        /// Checks the hosts in order and swaps the first match for a local cache path. For example,
        /// ZxxkHost followed by /a/b.png becomes LocalPageHost plus /cache-mivevo-zxxk/a/b.png.
        /// Other URLs are returned unchanged.
        /// </summary>
        private static string TranslateToProxyUrl(string fileUrl)
        {
            if (fileUrl.StartsWith(ZxxkHost))
            {
                return fileUrl.Replace(ZxxkHost, JalleRenUrl.LocalPageHost + "/cache-mivevo-zxxk");
            }
            if (fileUrl.StartsWith(RbmHost))
            {
                return fileUrl.Replace(RbmHost, JalleRenUrl.LocalPageHost + "/cache-mivevo-rbm");
            }
            if (fileUrl.StartsWith(PreviewHost))
            {
                return fileUrl.Replace(PreviewHost, JalleRenUrl.LocalPageHost + "/cache-mivevo-preview");
            }

            return fileUrl;
        }

        /// <summary>
        /// The public preview methods rely on this throwing for a null response, so they never hand
        /// back null. A result that is not a success is still returned.
        /// </summary>
        private async Task<ResponseResult<ResourcePreviewInfo>> GetResourcePreviewInfoAsync(string url)
        {
            var responseResult =
                await RestSharpUtil.GetAsync<ResponseResult<ResourcePreviewInfo>>(url).ConfigureAwait(false);
            if (responseResult != null)
            {
                return responseResult;
            }
            else
            {
                throw new Exception("请求资源预览接口失败");
            }
        }

        /// <summary>
        /// 保存文档
        /// </summary>
        /// <param name="extension"></param>
        /// <param name="fileName"></param>
        /// <param name="fileSize"></param>
        /// <param name="hash"></param>
        /// <param name="path"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public async Task<Document> SaveDocumentAsync(string extension, string fileName, long fileSize, string hash,
            string path,
            string title)
        {
            // Posts the file's metadata as JSON under the fixed CLASS_ROOM category. The saved
            // Document is returned only on BizSuccess. Otherwise, or when an exception is thrown
            // and logged, the result is null.
            try
            {
                var requestBody = new
                {
                    category = "CLASS_ROOM",
                    extension,
                    fileName,
                    fileSize,
                    hash,
                    path,
                    title
                };
                var url = "/ibook/resource/OAUTH_USER/document";

                var responseResult =
                    await RestSharpUtil.PostAsJsonAsync<ResponseResult<Document>>(url, requestBody)
                                                              .ConfigureAwait(false);
                if (responseResult != null && responseResult.BizSuccess)
                {
                    return responseResult.Body;
                }
            }
            catch (Exception e)
            {
                JalleRenLogManager.DefaultLogger.Error(e);
            }
            return null;
        }

        public async Task<List<Document>> GetDocumentsByHashAsync(string hash)
        {
            // The hash goes in the path and no extra parameters are sent. Body is read without a
            // null check on the response.
            var uri = "ibook/resource/" + hash + "/document";
            ResponseResult<List<Document>> d;
            d = await RestSharpUtil.GetAsync<ResponseResult<List<Document>>>(uri, null)
                                   .ConfigureAwait(false);

            return d.Body;
        }
    }
}
