/*
 * Uploads a local file to OSS and returns the object key it was stored under, or an empty string
 * on failure. It first gets a signed upload policy from the backend, then builds a
 * multipart/form-data POST to the OSS host by hand and streams the file in 204800-byte chunks,
 * reporting progress as a fraction. When authorize is set, the key is then reported to the backend
 * as visible. As with FeedBackApi, one instance is cached statically and keeps the RestSharpUtil
 * of the first GetInstance call.
 */
using JalleRen.Core.Model.Result;
using JalleRen.Logger;
using JalleRen.Model;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Lecture.ApiHub {
    /// <summary>
    /// Oss API
    /// </summary>
    public class OssApi : ApiBase {
        private static OssApi ossApi;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="restSharpUtil"></param>
        public OssApi(JalleRen.Core.Util.RestSharpUtil restSharpUtil) : base(restSharpUtil) {

        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <param name="restSharpUtil"></param>
        /// <returns></returns>
        public static OssApi GetInstance(JalleRen.Core.Util.RestSharpUtil restSharpUtil) {
            if (ossApi == null) {
                ossApi = new OssApi(restSharpUtil);
            }
            return ossApi;
        }

        /// <summary>
        /// oss请求参数
        /// OSSAccessKeyId
        /// ossAccessKeyId
        /// policy
        /// signature
        /// success_action_status
        /// key
        /// </summary>
        /// <returns></returns>
        public async Task<string> UploadFileToOSSAsync(string path, Action<double> progress, bool authorize = false) {
            // A missing file, a missing token and a failed upload all return an empty string, so
            // callers cannot tell these cases apart.
            if (!File.Exists(path)) {
                return string.Empty;
            }

            // GetUploadSign is synchronous, so this method blocks on the token request before its
            // first await.
            var authResult = GetUploadSign();
            if (authResult != null) {
                var data = authResult;
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                    // Dir from the token becomes the object name, and path1 comes back as Dir plus
                    // the file extension. progress must be non-null: a null delegate throws inside
                    // UploadFile's try, and the upload then returns false.
                    var result = UploadFile(fs, data.Host, data.Accessid, data.Signature, data.Policy, data.Dir,
                        progress, out string path1, out string err);
                    if (result) {
                        if (authorize) {
                            // The result of the visibility call is ignored, and path1 is returned
                            // whether or not reporting succeeded.
                            await PostUrlVisibilityAsync(path1);
                        }
                        return path1;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取Oss上传令牌
        /// </summary>
        /// <param name="path">上传路径</param>
        /// <returns>OSSTokenResult</returns>
        private OSSTokenResult GetUploadSign(string path = "CLASSROOM") {
            var body = new {
                path,
            };
            try {
                var url = "/ibook/api/alicallback/get";
                // The token is read directly as OSSTokenResult, and the anonymous object that
                // carries path is passed as Get's second argument.
                var response = RestSharpUtil.Get<OSSTokenResult>(url, body);
                if (response != null) {
                    return response;
                }
            } catch (Exception e) {
                JalleRenLogManager.DefaultLogger.Error(e.Message, e);
            }

            return null;
        }

        /// <summary>
        /// 以multipart表单分块上传文件到OSS
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="host"></param>
        /// <param name="ossAccessKeyId"></param>
        /// <param name="signature"></param>
        /// <param name="policy"></param>
        /// <param name="objectName"></param>
        /// <param name="progress"></param>
        /// <param name="dir"></param>
        /// <param name="err"></param>
        /// <returns></returns>
        private bool UploadFile(FileStream stream, string host, string ossAccessKeyId, string signature, string policy,
            string objectName, Action<double> progress, out string dir, out string err) {
            err = null;
            var curHttp = (HttpWebRequest)WebRequest.Create(host);
            // The boundary is the current tick count in hex; left opens each later part and right
            // closes the whole body.
            string boundary = DateTime.Now.Ticks.ToString("x");
            var left = "\r\n--" + boundary + "\r\n";
            var right = "\r\n--" + boundary + "--\r\n";

            var rightBytes = Encoding.UTF8.GetBytes(right);
            curHttp.Method = "POST";
            // With write buffering off, ContentLength must be set before GetRequestStream, so the
            // total size of preamble, file and closing boundary is computed before any write.
            curHttp.AllowWriteStreamBuffering = false;
            curHttp.ContentType = "multipart/form-data;boundary=" + boundary;
            // The timeout is in milliseconds, so 1000000 is about 16.7 minutes.
            curHttp.Timeout = 1000000;
            var sb = new StringBuilder();
            var fileInfo = new FileInfo(stream.Name);
            // This is the object key: for objectName "a/b" and file "x.png" it is "a/b.png", and
            // it is also the value returned to the caller.
            dir = objectName + fileInfo.Extension;
            // The first part opens with --boundary and no leading CRLF; each later part starts
            // with left, whose CRLF ends the previous value.
            sb.Append("--" + boundary + "\r\n").Append(
                "Content-Disposition: form-data; name=\"OSSAccessKeyId\"")
                .Append("\r\n\r\n")
                .Append(ossAccessKeyId);
            sb.Append(left).Append("Content-Disposition: form-data; name=\"Content-Disposition\"")
                .Append("\r\n\r\n")
                .Append("content_disposition");
            sb.Append(left).Append("Content-Disposition: form-data; name=\"name\"")
                .Append("\r\n\r\n")
                .Append(fileInfo.Name);
            sb.Append(left).Append("Content-Disposition: form-data; name=\"policy\"")
                .Append("\r\n\r\n")
                .Append(policy);
            sb.Append(left).Append("Content-Disposition: form-data; name=\"Signature\"")
                .Append("\r\n\r\n")
                .Append(signature);
            // Asks for a 200 reply, the only status accepted when the response is checked.
            sb.Append(left).Append("Content-Disposition: form-data; name=\"success_action_status\"")
                .Append("\r\n\r\n")
                .Append("200");
            sb.Append(left).Append("Content-Disposition: form-data; name=\"key\"")
                .Append("\r\n\r\n")
                .Append(dir);
            // The file part comes last, and its header ends in a blank line, so the raw file bytes
            // written below follow it directly.
            sb.Append(left).Append(
                "Content-Disposition: form-data; name=\"file\"; filename=\"" + fileInfo.Name + "\"")
                .Append("\r\n")
                .Append(
                    "Content-Type: application/octet-stream\r\n\r\n");

            //前传字符转为字节数组
            byte[] bytes = Encoding.UTF8.GetBytes(sb.ToString());

            //计算出请求内容所需的字节总数，并赋给HTTP标头里的Content-Length  
            curHttp.ContentLength = bytes.Length + stream.Length +
                                    rightBytes.Length;

            // Chunk count: a 500000-byte file gives ceil(2.44) = 3 chunks of 204800, 204800 and
            // 90400 bytes; an empty file gives 0, so no progress is reported before the final 1.
            var cnt = (int)Math.Ceiling(stream.Length * 1.0d / 204800);
            try {
            using (var reqStream = curHttp.GetRequestStream()) {
                //先发送前置数据
                reqStream.Write(bytes, 0, bytes.Length);

                for (var i = 1; i <= cnt; i++) {
                    byte[] chunk;
                    if ((stream.Length - stream.Position) >= 204800) {
                        chunk = new byte[204800];
                    } else {
                        chunk = new byte[stream.Length - stream.Position];
                    }

                    // Progress is reported before each chunk is read, so the 3-chunk example
                    // reports 0, 0.4096 and 0.8192, then 1 on success.
                    progress.Invoke((double)stream.Position / stream.Length);
                    stream.Read(chunk, 0, chunk.Length);
                    reqStream.Write(chunk, 0, chunk.Length);
                }
                //结尾边界
                reqStream.Write(rightBytes, 0, rightBytes.Length);

            }
                // The request stream is closed by its using block before the response is read; a
                // non-200 status returns false, and error statuses that make GetResponse throw end
                // up in the catch.
                using (var response = (HttpWebResponse)curHttp.GetResponse()) {
                    if (response.StatusCode == HttpStatusCode.OK) {
                        progress.Invoke(1);
                        return true;
                    }
                }
            } catch (Exception e) {
                err = e.Message ?? "";
            }

            return false;
        }

        /// <summary>
        /// 上报文件可视行为
        /// </summary>
        /// <param name="urlPath"></param>
        /// <returns></returns>
        private async Task<string> PostUrlVisibilityAsync(string urlPath) {
            try {
                // urlPath is carried in the query string, so the JSON body is an empty object.
                var url = "/ibook/api/classroom/behavior/url/visibility/open?url=" + urlPath;
                var body = new {
                };
                var response = await RestSharpUtil.PostAsJsonAsync<ResponseResult<JObject>>(url, body).ConfigureAwait(false);
                // Returns the server Message on BizSuccess and null otherwise, including after a
                // logged exception.
                if (response != null && response.BizSuccess) {
                    return response.Message;
                }
            } catch (Exception e) {
                JalleRenLogManager.DefaultLogger.Error(e.Message, e);
            }

            return null;
        }
    }
}
