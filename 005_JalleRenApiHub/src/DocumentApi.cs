/*
 * Wraps the document resource endpoints: download URLs, preview information, saving metadata for
 * uploaded files, and lookup by hash. Each preview method builds a URL and calls the private
 * GetResourcePreviewInfoAsync(string), which throws when no response arrives. Two of these methods
 * then rewrite each preview unit's FileUrl to a path under JalleRenUrl.LocalPageHost, so the files
 * are loaded through the local proxy. The Web Office 365 variant replaces one fixed cache address.
 * The word/pdf variant maps the three host constants through TranslateToProxyUrl. When the
 * provider equals IFLYTEK_ANHUI, the download and word/pdf preview requests use separate routes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalleRen.Core;
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using JalleRen.Logger;
using JalleRen.Model.Document;
using JalleRen.Model.Document.Enum;

namespace JalleRen.ApiHub
{
    public class DocumentApi : ApiBase
    {
        /// <summary>
        /// These are the host prefixes that TranslateToProxyUrl recognises. A FileUrl must start
        /// with one of them exactly, scheme included, to be redirected.
        /// </summary>
        public static readonly string ZxxkHost = "https://img.zxxk.com";
        public static readonly string RbmHost = "http://rbm.mivevo.com";
        public static readonly string PreviewHost = "https://preview.mivevo.com";

     
        public DocumentApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// 根据资源来源ID获取下载URL
        /// </summary>
        /// <param name="provider">来源</param>
        /// <param name="sourceId">来源ID</param>
        /// <returns>DocumentDownloadException</returns>
        public async Task<ResponseResult<DocumentDownloadInfo>> GetDocumetDownUrlAsync(String provider, String sourceId, string serviceType)
        {
            // This fixed value is sent as userId on the IFLYTEK_ANHUI route.
            const string userId = "123"; 
            // The default route combines the service type and the source id. Example: serviceType
            // "doc" and sourceId "42" give ibook/resource/doc-42/download-url.
            var url = "ibook/resource/" + serviceType + "-" + sourceId + "/download-url";
            // The provider string is compared with the enum name, so its spelling and case must
            // match exactly.
            if (provider == ResourceProvider.IFLYTEK_ANHUI.ToString())
            {
                url = "/ibook/download/iflytek?userId=" + userId + "&resId=" + sourceId;
            }
            // These parameters are sent on both routes, the IFLYTEK_ANHUI one included.
            var param = new
            {
                provider = provider,
                owner_type = "OAUTH_USER"
            };
            return await RestSharpUtil.GetAsync<ResponseResult<DocumentDownloadInfo>>(url, param).ConfigureAwait(false);
        }

        /// <summary>
        /// 获取资源预览信息（强制使用Web Office 365服务）
        /// </summary>
        /// <param name="id"></param>
        /// <param name="service"></param>
        /// <param name="provider"></param>
        /// <param name="full"></param>
        /// <returns></returns>
        public async Task<ResponseResult<ResourcePreviewInfo>> GetResourcePreviewInfoUseWebOffice365Async(string id, string service,
            string provider, bool full = true)
        {
            // This is the same resource URL as the public GetResourcePreviewInfoAsync, plus flags
            // that ask for cloud-first conversion with the OFFICE_WEB_365_IMG provider.
            var url =
                $"/ibook/resources/{service}-{id}/?provider={provider}&full={full}&is_cloud_first=true&document_cloud_provider=OFFICE_WEB_365_IMG";
            // The request starts here. It is awaited first through the continuation, which edits
            // the result in place, and then directly, which returns that same edited object.
            var resultTask = GetResourcePreviewInfoAsync(url);
            // 修改WebOffice365预览URL
            await resultTask.ContinueWith(t =>
            {
                // If the fetch failed, nothing is edited, and the final await rethrows the
                // exception.
                if (resultTask.Status == TaskStatus.RanToCompletion)
                {
                    var origin = resultTask.Result;
                    if (origin.Success && origin.Body != null && origin.Body.Document != null
                        && origin.Body.Document.PreviewInfo != null
                        && origin.Body.Document.PreviewInfo.PreviewFileInfos != null
                        && origin.Body.Document.PreviewInfo.PreviewFileInfos.Count > 0)
                    {
                        foreach (var previewFileInfo in resultTask.Result.Body.Document.PreviewInfo.PreviewFileInfos)
                        {
                            // Files without PreviewUnitList and units without FileUrl are left as
                            // they are.
                            if (previewFileInfo.PreviewUnitList == null) continue;
                            foreach (var previewUnit in previewFileInfo.PreviewUnitList)
                            {
                                if (previewUnit.FileUrl == null) continue;
                                // Replace swaps every occurrence of the fixed cache address.
                                // Example: that address followed by /a.png becomes LocalPageHost +
                                // /cache-365/a.png.
                                previewUnit.FileUrl = previewUnit.FileUrl.Replace(@"http://vip.ow365.cn/cache",
                                    JalleRenUrl.LocalPageHost + @"/cache-365");
                                JalleRenLogManager.DefaultLogger.Debug(previewUnit.FileUrl);
                            }
                        }
                    }
                }
                // Returning t only completes the continuation. The result itself is read from
                // resultTask below.
                return t;
            });
            return await resultTask.ConfigureAwait(false);
        }

        /// <summary>
        /// 获取资源预览信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="service"></param>
        /// <param name="provider"></param>
        /// <param name="full"></param>
        /// <returns></returns>
        public async Task<ResponseResult<ResourcePreviewInfo>> GetResourcePreviewInfoAsync(string id, string service, string provider, bool full = true)
        {
            // full is formatted with bool.ToString, so the query carries True or False.
            var url = $"/ibook/resources/{service}-{id}/?provider={provider}&full={full}";

            return await GetResourcePreviewInfoAsync(url).ConfigureAwait(false);
        }

        /// <summary>
        /// word/pdf 获取资源预览信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="service"></param>
        /// <param name="provider"></param>
        /// <param name="full"></param>
        /// <returns></returns>
        public async Task<ResponseResult<ResourcePreviewInfo>> GetWordPdfPreviewInfoAsync(string id, string service, string provider, bool full = true)
        {
            const string userId = "123";
            // svg=true is added on both routes. The IFLYTEK_ANHUI route uses its own preview path
            // with the fixed userId.
            var url = $"/ibook/resources/{service}-{id}/?provider={provider}&full={full}&svg=true";
            if (provider == ResourceProvider.IFLYTEK_ANHUI.ToString())
            {
                url = "/ibook/preview/iflytek?userId=" + userId + "&resId=" + id + "&provider=" + provider + "&svg=true";
            }
            // Throws if the shared helper gets no response. Otherwise each unit's FileUrl under a
            // non-null PreviewUnitList is passed through TranslateToProxyUrl.
            var info = await GetResourcePreviewInfoAsync(url).ConfigureAwait(false);
            if (info.Success && info.Body != null && info.Body.Document != null
                && info.Body.Document.PreviewInfo != null && info.Body.Document.PreviewInfo.PreviewFileInfos != null
                && info.Body.Document.PreviewInfo.PreviewFileInfos.Count > 0)
            {
                foreach (var previewFileInfo in info.Body.Document.PreviewInfo.PreviewFileInfos)
                {
                    if (previewFileInfo.PreviewUnitList != null)
                    {
                        foreach (var previewUnit in previewFileInfo.PreviewUnitList)
                        {
                            // Each URL is rewritten in place on the returned object, so the caller
                            // receives the proxied URLs.
                            previewUnit.FileUrl = TranslateToProxyUrl(previewUnit.FileUrl);
                            JalleRenLogManager.DefaultLogger.Debug(previewUnit.FileUrl);
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// 将资源提供方的URL更改为本地代理URL
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <returns></returns>
        private static string TranslateToProxyUrl(string fileUrl)
        {
            // The checks run in order and the first matching prefix wins. Replace then swaps every
            // occurrence of that host. Example: PreviewHost + /x.svg becomes LocalPageHost plus
            // the preview cache path plus /x.svg. Other URLs come back unchanged.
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
        /// A null response is thrown as a failed request. A non-null reply is returned even when
        /// Success is false, which is why the callers check Success.
        /// </summary>
        private async Task<ResponseResult<ResourcePreviewInfo>> GetResourcePreviewInfoAsync(string url)
        {
            var resourcePreviewInfo = await RestSharpUtil.GetAsync<ResponseResult<ResourcePreviewInfo>>(url).ConfigureAwait(false);
            if (resourcePreviewInfo != null)
            {
                return resourcePreviewInfo;
            }

            throw new Exception("请求资源预览接口失败");
        }

        /// <summary>
        /// 保存文档文件信息
        /// </summary>
        /// <returns></returns>
        public async Task<Document> SaveDocumentAsync(string extension, string fileName, long fileSize, string hash, string path, string title)
        {
            try
            {
                // The document is registered with owner type CLASS_ROOM and posted as JSON. Any
                // exception raised in this block is logged and becomes null.
                var postDocument = new
                {
                    owner_type = "CLASS_ROOM",
                    extension = extension,
                    file_name = fileName,
                    file_size = fileSize,
                    hash = hash,
                    path = path,
                    title = title
                };

                var url = $"/ibook/resource/OAUTH_USER/document";

                var responseResult = await RestSharpUtil.PostAsJsonAsync<ResponseResult<Document>>(url, postDocument).ConfigureAwait(false);
                // Null is returned both for a business failure and for a missing reply, so callers
                // cannot tell the two apart.
                if (responseResult != null && responseResult.BizSuccess)
                {
                    return responseResult.Body;
                }

                return null;
            }
            catch (Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// 根据hash获取文档文件信息
        /// </summary>
        /// <returns></returns>
        public async Task<List<Document>> GetDocumentsByHashAsync(string hash)
        {
            // The hash goes directly into the path, and the body is returned without a BizSuccess
            // check.
            var url = $"ibook/resource/{hash}/document";
            var responseResult = await RestSharpUtil.GetAsync<ResponseResult<List<Document>>>(url).ConfigureAwait(false);
            return responseResult.Body;
        }
    }
}
