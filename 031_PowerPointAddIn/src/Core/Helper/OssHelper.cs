/*
 * Uploads a local file to object storage as a signed multipart form POST. UploadFileToOSS first
 * gets the host, access id, signature, policy and directory from the lecture service through
 * GetUploadSign. It then opens the file for reading with shared read-write access and passes the
 * stream to UploadFile. UploadFile builds the multipart headers by hand and streams the file in
 * 200 KB pieces. The key handed back to the caller is the signed directory value plus the file's
 * extension.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using PowerPointAddIn.Model.Result;
using System.IO;
using RestSharp;

namespace PowerPointAddIn.Core.Helper
{
    public class OssHelper
    {
        #region 单例

        private static OssHelper _ossHelperInst;

        public static OssHelper OssHelperInst
        {
            get
            {
                if (_ossHelperInst == null)
                {
                    _ossHelperInst = new OssHelper();
                }
                return _ossHelperInst;
            }
        }

        #endregion

        /// <summary>
        /// Returns true only when both the sign request and the POST succeed, and objectName then
        /// holds the key the file was stored under. Exceptions from signing or opening the file are
        /// logged and become false, with err keeping whatever was set before the throw.
        /// </summary>
        public bool UploadFileToOSS(string path, out string objectName, out string err)
        {
            objectName = null;
            err = null;
            try
            {
                OSSTokenResult value;//获取上传签名结果集
                if (this.GetUploadSign(out value, out err))
                {
                    using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // value.Dir goes into UploadFile's objectName parameter, and the resulting
                        // key comes back through UploadFile's dir out parameter into this method's
                        // objectName.
                        if (this.UploadFile(stream, value.Host, value.Accessid, value.Signature,
                            value.Policy, value.Dir, out objectName,out err))
                        {
                            return true;
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                ThreadCache.LogInfo.Error("OSS上传失败", ex);
            }
            return false;
        }

        private bool UploadFile(FileStream stream, string host, string ossAccessKeyId,
            string signature, string policy, string objectName, out string dir, out string err)
        {
            err = null;
            //创建httpWebRequest
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(host);//host即为ossservice
            // The boundary is the current tick count in hex. Each part starts with CRLF, "--", the
            // boundary and CRLF, and the body ends with the same line plus a trailing "--".
            string formDataBoundary = DateTime.Now.Ticks.ToString("x");//边界值
            string boundary = "\r\n--" + formDataBoundary + "\r\n";//间隔线
            string endBoundary = "\r\n--" + formDataBoundary + "--\r\n";//结束线 
            byte[] endBoundaryByte = Encoding.UTF8.GetBytes(endBoundary);
            httpWebRequest.Method = "POST";
            httpWebRequest.AllowWriteStreamBuffering = false;
            httpWebRequest.ContentType = "multipart/form-data;boundary=" + formDataBoundary;//请求头的ContentType
            httpWebRequest.Timeout = 1000000;
            StringBuilder postData = new StringBuilder();
            FileInfo fileInfo = new FileInfo(stream.Name);
            dir = objectName + fileInfo.Extension;
            //添加带单行文本的请求头
            postData.Append("--" + formDataBoundary + "\r\n")//加入边界线
                .Append("Content-Disposition: form-data; name=\"OSSAccessKeyId\"")//加入name=OSSAccessKeyId
                .Append("\r\n\r\n").Append(ossAccessKeyId);//加入oss的阿里的账户key


            postData.Append(boundary).Append("Content-Disposition: form-data; name=\"Content-Disposition\"")
                .Append("\r\n\r\n").Append("content_disposition");

            postData.Append(boundary).Append("Content-Disposition: form-data; name=\"name\"")
                .Append("\r\n\r\n").Append(fileInfo.Name);

            postData.Append(boundary).Append("Content-Disposition: form-data; name=\"policy\"")
                .Append("\r\n\r\n").Append(policy);

            postData.Append(boundary).Append("Content-Disposition: form-data; name=\"Signature\"")
                .Append("\r\n\r\n").Append(signature);

            // success_action_status 200 asks the storage service to answer a successful upload
            // with status 200, which is the only status the response check below accepts.
            postData.Append(boundary).Append("Content-Disposition: form-data; name=\"success_action_status\"")
                .Append("\r\n\r\n").Append("200");

            //存储路径
            postData.Append(boundary).Append("Content-Disposition: form-data; name=\"key\"")
                .Append("\r\n\r\n").Append(dir);

            //处理文件块数据<注意顺序严格遵循上传的顺序>
            postData.Append(boundary)
                .Append("Content-Disposition: form-data; name=\"file\"; filename=\""
                + fileInfo.Name + "\"")
                .Append("\r\n")
                .Append("Content-Type: application/octet-stream\r\n\r\n");
            byte[] postHeaderBytes = Encoding.UTF8.GetBytes(postData.ToString());
            // Because write buffering is off, ContentLength must be set before GetRequestStream.
            // It is the sum of the header bytes, the file length and the end boundary.
            httpWebRequest.ContentLength = postHeaderBytes.Length + stream.Length + endBoundaryByte.Length;
            // The number of 200 KB chunks, rounded up. A 450 KB file gives 3 reads of 200, 200 and
            // 50 KB. An empty file gives 0, so only the headers and end boundary are sent.
            int buffLength = (int)(Math.Ceiling(stream.Length * 1d / (200 * 1024)));
            using (Stream requestStream = httpWebRequest.GetRequestStream())
            {
                //writing request header 写入请求头
                requestStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                for (int i = 1; i <= buffLength; i++)
                {
                    byte[] buffer;
                    // 200KB为一段
                    if ((stream.Length - stream.Position) >= (200 * 1024))
                    {
                        buffer = new byte[204800];
                    }
                    else
                    {
                        buffer = new byte[stream.Length - stream.Position];
                    }
                    stream.Read(buffer, 0, buffer.Length);
                    requestStream.Write(buffer, 0, buffer.Length);
                }
                //写入文件结束
                requestStream.Write(endBoundaryByte, 0, endBoundaryByte.Length);
            }

            try
            {
                // Only status 200 counts as success; any other status falls through to the failure
                // log. Exceptions such as HTTP error statuses put their message in err.
                using (HttpWebResponse webResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                if (webResponse.StatusCode == HttpStatusCode.OK)
                {
                    ThreadCache.LogInfo.Info("上传文件成功！");
                    return true;
                }



            }
            catch (Exception ex)
            {
                err = ex.Message;
                ThreadCache.LogInfo.Error(ex.Message, ex);
            }
            ThreadCache.LogInfo.Info("上传文件失败！");
            return false;
        }

        /// <summary>
        /// Requests upload credentials with host=CLASSROOM. A response without Success returns
        /// false with err still null. Any exception sets err to its message and is rethrown for
        /// UploadFileToOSS to log.
        /// </summary>
        private bool GetUploadSign(out OSSTokenResult value, out string err)
        {
            err = null;
            value = null;
            var param = new
            {
                host = "CLASSROOM"
            };
            try
            {
                ThreadCache.LogInfo.Info("获取签名");
                var res = HttpClientHelper.Get<OSSTokenResult>(AppSetting.Lecture+"/ibook/bk/api/alicallback/get"
                    , param, true);
                if (res.Success)
                {
                    ThreadCache.LogInfo.Info("获取签名成功");
                    value = res.Body;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (WebException wx)
            {
                err = wx.Message;
                throw wx;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                throw ex;
            }
        }
    }
}
