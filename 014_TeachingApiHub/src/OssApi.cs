/*
 * Uploads a local file to object storage in order: fetch a signed upload policy from the server,
 * stream the file as a hand-built multipart POST to the storage host, then optionally ask the
 * server to open the object's URL. UploadFileToOSSAsync drives that order, feeding the policy's
 * host, key id, signature, policy and directory into UploadFile and passing the resulting key to
 * PostUrlVisibilityAsync.
 */
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Teaching.Core.Model.Result;
using Teaching.Core.Util;
using Teaching.Logger;

namespace Teaching.ApiHub {
    /// <summary>
    ///     OSS文件上传相关API
    /// </summary>
    public class OssApi : ApiBase
    {
        private static OssApi ossApi;

        /// <inheritdoc />
        public OssApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {
        }

        /// <summary>
        /// Creates the shared instance on the first call only, and later calls return it and ignore
        /// their argument.
        /// </summary>
        public static OssApi GetInstance(Teaching.Core.Util.RestSharpUtil restSharpUtil)
        {
            if (ossApi == null)
            {
                ossApi = new OssApi(restSharpUtil);
            }
            return ossApi;
        }

        /// <summary>
        /// The argument is sent as the type parameter of the request. Any exception is logged and
        /// turns into null, as does an empty reply.
        /// </summary>
        public Teaching.Model.OSSTokenResult GetUploadSign(string path= "CLASSROOM")
        {
            var model = new { type = path }; 

            try
            {
                var response = RestSharpUtil.Get<Teaching.Model.OSSTokenResult>("/ibook/api/alicallback/get", model);
                if (response != null)
                {
                    return response;
                }
            }
            catch (Exception e)
            {
                JalleRenLogManager.DefaultLogger.Error(e.Message, e);
            }

            return null;
        }

        /// <summary>
        /// Builds the body by hand so its exact length is known up front, because with write
        /// buffering off HttpWebRequest needs ContentLength set before the request stream opens.
        /// Returns true only for a 200 reply. dir always receives the object key, and err is set
        /// only when an exception occurs.
        /// </summary>
        public bool UploadFile(FileStream stream, string host, string ossAccessKeyId, string signature, string policy, string objectName, Action<double> progress, out string dir, out string err)
        {
            err = null;
            var url = host;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            var boundary = DateTime.Now.Ticks.ToString("x");
            var beginBoundary = "\r\n" + "--" + boundary + "\r\n";
            var endBoundary = "\r\n" + "--" + boundary + "--\r\n";
            Stream reqStream;
            byte[] endBoundaryBytes = Encoding.UTF8.GetBytes(endBoundary);

            request.Method = "POST";
            request.AllowWriteStreamBuffering = false;
            request.ContentType = "multipart/form-data;boundary=" + boundary;
            request.Timeout = 1000000;

            StringBuilder sb = new StringBuilder();

            var fi = new FileInfo(stream.Name);

            // The key keeps the local file's extension: objectName "up/abc" with file "x.png"
            // gives "up/abc.png".
            dir = objectName + fi.Extension;

            // The first part opens with a bare boundary line because it starts the body. Each
            // later part uses beginBoundary, whose leading CRLF also ends the previous value.
            sb.Append("--" + boundary + "\r\n")
                    .Append("Content-Disposition: form-data; name=\"OSSAccessKeyId\"")
                    .Append("\r\n\r\n")
                    .Append(ossAccessKeyId);

            sb.Append(beginBoundary)
                    .Append("Content-Disposition: form-data; name=\"Content-Disposition\"")
                    .Append("\r\n\r\n")
                    .Append("content_disposition");

            sb.Append(beginBoundary)
                    .Append("Content-Disposition: form-data; name=\"name\"")
                    .Append("\r\n\r\n")
                    .Append(fi.Name);

            sb.Append(beginBoundary)
                    .Append("Content-Disposition: form-data; name=\"policy\"")
                    .Append("\r\n\r\n")
                    .Append(policy);

            sb.Append(beginBoundary)
                    .Append("Content-Disposition: form-data; name=\"Signature\"")
                    .Append("\r\n\r\n")
                    .Append(signature);

            sb.Append(beginBoundary)
                    .Append("Content-Disposition: form-data; name=\"success_action_status\"")
                    .Append("\r\n\r\n")
                    .Append("200");

            sb.Append(beginBoundary)
                    .Append("Content-Disposition: form-data; name=\"key\"")
                    .Append("\r\n\r\n")
                    .Append(dir);

            // The file part must stay last: its headers end with a blank line, the raw file bytes
            // follow directly, and endBoundary closes the body.
            sb.Append(beginBoundary)
                    .Append("Content-Disposition: form-data; name=\"file\"; " +
                        "filename=\"" + fi.Name + "\"")
                    .Append("\r\n")
                    .Append("Content-Type: application/octet-stream\r\n\r\n");

            byte[] paramBytes = Encoding.UTF8.GetBytes(sb.ToString());

            // The length is the UTF-8 header bytes plus the file bytes plus the closing boundary,
            // and it must match exactly what is written below.
            long length = paramBytes.Length + stream.Length + endBoundaryBytes.Length;
            request.ContentLength = length;

            //分割块数
            var blockCount = (int)Math.Ceiling(stream.Length * 1.0 / (200 * 1024)); //按块来发送（一块200k）
            //分块
            try
            {
            using (reqStream = request.GetRequestStream())
            {
                //将参数传入请求流
                reqStream.Write(paramBytes, 0, paramBytes.Length);   //传入“OSSAccessKeyId”、“key”、“policy”……

                // Example: a 512000-byte file gives ceil(512000/204800) = 3 blocks of 204800,
                // 204800 and 102400 bytes, with the last block sized to what remains.
                for (int i = 1; i <= blockCount; i++)
                {
                    byte[] block;
                    if ((stream.Length - stream.Position) >= (200 * 1024))
                    {
                        block = new byte[200 * 1024];
                    }
                    else
                    {
                        block = new byte[stream.Length - stream.Position];
                    }

                    // Progress is reported before each read, so for that file it runs 0, 0.4 and
                    // 0.8, and it reaches 1 only after a 200 reply.
                    progress((double)stream.Position / stream.Length);

                    var cnt = stream.Read(block, 0, block.Length);
                    reqStream.Write(block, 0, block.Length);
                }

                //写入结尾
                reqStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
            }

            //获取响应
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        progress(1);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                (ex as WebException)?.Response?.Close();
                err = ex.Message ?? "";
            }
            return false;
        }

        /// <summary>
        /// Asks the server to open visibility for an uploaded object, with urlPath appended to the
        /// query as given. Returns the reply's Message on business success and null otherwise, and
        /// exceptions are logged and swallowed.
        /// </summary>
        public async Task<string> PostUrlVisibilityAsync(string urlPath)
        {
            try
            {
                var path = "/ibook/api/classroom/behavior/url/visibility/open?url=" + urlPath;
                var reqParam = new { };
                var response = await RestSharpUtil.PostAsJsonAsync<ResponseResult<JObject>>(path, reqParam).ConfigureAwait(false);
                if (response != null && response.BizSuccess)
                {
                    return response.Message;
                }

                return null;
            }
            catch (Exception ex)
            {
                JalleRenLogManager.DefaultLogger.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the object key on success and an empty string when the file is missing, no
        /// policy is obtained, or the upload fails. The stream is closed once UploadFile returns.
        /// </summary>
        public async Task<string> UploadFileToOSSAsync(string path,Action<double> progress,bool authorize = false)
        {
            if (!File.Exists(path))
            {
                return string.Empty;
            }
            var signature = GetUploadSign();
            if (signature != null)
            {
                var result = signature;
                
                using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    if (UploadFile(fs, result.Host, result.Accessid, result.Signature, result.Policy, result.Dir, progress, out var objectName, out var err))
                    {
                        if (authorize)
                        {
                            // The visibility reply is discarded, so a failure there still returns
                            // the key.
                            _ = await PostUrlVisibilityAsync(objectName);
                        }
                        return objectName;
                    }
                }
            }
            return string.Empty;
        }
    }
}
