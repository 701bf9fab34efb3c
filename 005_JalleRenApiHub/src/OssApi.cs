/*
 * Uploads local files to object storage in up to three steps. GetUploadSign fetches a signed
 * upload policy from the server, UploadFile streams the file to the storage host as a hand-built
 * multipart/form-data POST, and PostUrlVisibilityAsync can then ask the server to open access to
 * the stored key. UploadFileToOSSAsync chains these steps and returns the object key or an empty
 * string. GetInstance offers a lazily created shared instance.
 */
using JalleRen.Core.Model.Result;
using JalleRen.Core.Util;
using JalleRen.Model;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace JalleRen.ApiHub
{
    /// <summary>
    /// 阿里云，OSS操作Api
    /// </summary>
    public class OssApi : ApiBase
    {

        private static OssApi ossApi;

        public OssApi(RestSharpUtil restSharpUtil) : base(restSharpUtil)
        {

        }


        /// <summary>
        /// The first call creates the instance with its RestSharpUtil; later calls return that same
        /// instance and ignore their argument.
        /// </summary>
        public static OssApi GetInstance(RestSharpUtil restSharpUtil)
        {
            if (ossApi == null)
            {
                ossApi = new OssApi(restSharpUtil);
            }

            return ossApi;
        }


        /// <summary>
        /// 获取上传签名
        /// </summary>
        /// <returns></returns>
        public OSSTokenResult GetUploadSign(string path = "CLASSROOM")
        {
            // The path argument is sent as bucketType; UploadFileToOSSAsync passes CLASSROOM, the
            // same value as the default.
            var data = new
            {
                bucketType = path
            };

            try
            {
                var resultToken = RestSharpUtil.Get<OSSTokenResult>("/ibook/api/alicallback/get", data);
                if (resultToken != null)
                {
                    return resultToken;
                }
            }
            catch (Exception exception)
            {
                // Failures are logged and reported as null, the same value returned when the
                // server gives no token.
                Logger.JalleRenLogManager.DefaultLogger.Error(exception.Message, exception);
            }

            return null;
        }

        /// <summary>
        /// Returns true only when the server answers 200 OK. dir is set to the object key before
        /// anything is sent, so it holds a value even on failure; err holds the exception message
        /// on failure and stays null otherwise.
        /// </summary>
        public bool UploadFile(FileStream stream, string host, string ossAccessKeyId, string signature, string policy, string objectName, Action<double> progress, out string dir, out string err)
        {
            err = null;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(host);

            // range boundary
            string boundary = DateTime.Now.Ticks.ToString("x");
            // Every field after the first starts with CRLF, which also ends the previous field's
            // value; the closing boundary's leading CRLF ends the file bytes.
            string start_boundary = "\r\n--" + boundary + "\r\n";
            string end_boundary = "\r\n--" + boundary + "--\r\n";
            byte[] endbdarry = Encoding.UTF8.GetBytes(end_boundary);
            request.Method = "POST";
            // With write buffering off, HttpWebRequest needs ContentLength before
            // GetRequestStream, which is why the exact total is computed below.
            request.AllowWriteStreamBuffering = false;
            request.ContentType = "multipart/form-data;boundary=" + boundary;
            // Timeout is in milliseconds, so this allows about 16.7 minutes.
            request.Timeout = 1000000;

            byte[] buff_part;

            StringBuilder part = new StringBuilder();
            FileInfo fileInfo = new FileInfo(stream.Name);
            // The key is objectName plus the file's extension, e.g. objectName abc/123 and file
            // photo.png give abc/123.png; it is sent as the key field and returned through dir.
            dir = objectName + fileInfo.Extension;

            part.Append("--" + boundary + "\r\n")
                .Append("Content-Disposition: form-data; name=\"OSSAccessKeyId\"")
                .Append("\r\n\r\n")
                .Append(ossAccessKeyId);

            part.Append(start_boundary)
                .Append("Content-Disposition: form-data; name=\"Content-Disposition\"")
                .Append("\r\n\r\n")
                .Append("content_disposition");

            part.Append(start_boundary)
                .Append("Content-Disposition: form-data; name=\"name\"")
                .Append("\r\n\r\n")
                .Append(fileInfo.Name);

            part.Append(start_boundary)
                .Append("Content-Disposition: form-data; name=\"policy\"")
                .Append("\r\n\r\n")
                .Append(policy);

            part.Append(start_boundary)
                .Append("Content-Disposition: form-data; name=\"Signature\"")
                .Append("\r\n\r\n")
                .Append(signature);

            part.Append(start_boundary)
                .Append("Content-Disposition: form-data; name=\"success_action_status\"")
                .Append("\r\n\r\n")
                .Append("200");

            part.Append(start_boundary)
                .Append("Content-Disposition: form-data; name=\"key\"")
                .Append("\r\n\r\n")                
                .Append(dir);

            // The file part must come last: its header ends with a blank line, and the raw file
            // bytes follow directly in the request stream.
            part.Append(start_boundary)
                .Append("Content-Disposition: form-data; name=\"file\"; filename=\"" + fileInfo.Name + "\"")
                .Append("\r\n")
                .Append("Content-Type: application/octet-stream\r\n\r\n");

            buff_part = Encoding.UTF8.GetBytes(part.ToString());

            int length = buff_part.Length;
            // Header bytes plus file bytes plus closing boundary, which must match exactly what is
            // written below. Chunks are sized from Position but this total uses Length, so the
            // stream is expected to start at position 0.
            request.ContentLength = length + stream.Length + endbdarry.Length;
            // Number of 204,800-byte chunks, rounded up: a 500,000-byte file gives ceil(2.44) = 3
            // passes of 204,800, 204,800 and 90,400 bytes. An empty file gives 0 passes.
            int up_index = (int)Math.Ceiling((double)stream.Length / (double)(1024 * 200)); // Every 200KB upload
            try
            {
            using (Stream uploadstream = request.GetRequestStream())
            {
                uploadstream.Write(buff_part, 0, buff_part.Length);
                for (var i = 1; i <= up_index; i++)
                {
                    byte[] buff;
                    if (stream.Length - stream.Position >= 1024 * 200)
                    {
                        buff = new byte[1024 * 200];
                    }
                    else
                    {
                        buff = new byte[stream.Length - stream.Position];
                    }

                    // Progress is reported before each chunk, so in the 500,000-byte example the
                    // callback sees 0, 0.4096 and 0.8192, and sees 1 only after a 200 response.
                    progress((double)stream.Position / (double)stream.Length);
                    stream.Read(buff, 0, buff.Length);
                    uploadstream.Write(buff, 0, buff.Length);
                }
                uploadstream.Write(endbdarry, 0, endbdarry.Length);
            }


                // GetResponse throws for error statuses, which lands in the catch; any success
                // status other than 200 falls through and returns false.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    progress(1);
                    return true;
                }
            }
            catch (Exception exception)
            {
                // Exceptions from writing, reading the file, the response or the progress callback
                // all make the method return false with the message in err.
                err = exception.Message ?? "";
            }


            return false;
        }

        public async Task<string> PostUrlVisibilityAsync(string urlPath)
        {
            try
            {
                // urlPath is appended after url= as given, and the posted body is an empty JSON
                // object.
                string url = $"/ibook/api/classroom/behavior/url/visibility/open?url=" + urlPath;
                var body = new JObject();

                var result = await RestSharpUtil.PostAsJsonAsync<ResponseResult<JObject>>(url, body).ConfigureAwait(false);
                if (result != null && result.BizSuccess)
                {
                    // On business success the server's Message is returned; otherwise, or after a
                    // logged exception, the result is null.
                    return result.Message;
                }
                return null;
            }
            catch (Exception e)
            {
                Logger.JalleRenLogManager.DefaultLogger.Error(e.Message, e);
                return null;
            }
        }

        public async Task<string> UploadFileToOSSAsync(string path, Action<double> progress, bool authorize = false)
        {
            // A missing file, a null token or a failed upload all give string.Empty, so callers
            // test for empty rather than null.
            if (!File.Exists(path))
            {
                return string.Empty;
            }

            // GetUploadSign and UploadFile run synchronously inside this async method; only the
            // visibility call is awaited.
            var ossUploadToken = GetUploadSign("CLASSROOM");
            if (ossUploadToken != null)
            {
                if (ossUploadToken != null)
                {
                    var tokenInfo = ossUploadToken;
                    using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    {
                        // tokenInfo.Dir is passed as objectName, so the returned key is Dir plus
                        // the file's extension.
                        var isUploaded = UploadFile(fs, tokenInfo.Host, tokenInfo.Accessid, tokenInfo.Signature,
                                   tokenInfo.Policy, tokenInfo.Dir, progress, out string objectName, out string err);

                        if (isUploaded)
                        {
                            if (authorize)
                            {
                                // The visibility result is not checked, and the key is returned
                                // either way.
                                await PostUrlVisibilityAsync(objectName);
                            }
                            return objectName;
                        }

                    }
                }
            }

            return string.Empty;
        }
    }
}
