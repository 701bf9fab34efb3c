// Stand-in for the product's web API and its OSS file store: the upload sign, the upload itself (a POST
// form to the stand-in's own /oss), feedback and local-archive records.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs.WebApi
{
    public partial class ApiServer
    {
        private readonly string ossAccessKeyId = Guid.NewGuid().ToString("N");
        private readonly byte[] ossAccessKeySecret = Guid.NewGuid().ToByteArray();

        private void MapFiles()
        {
            Map("GET", "ibook/api/alicallback/get", UploadSign);
            Map("POST", "oss", Upload, anonymous: true);
            Map("POST", "ibook/api/classroom/behavior/url/visibility/open", OpenVisibility);
            Map("POST", "ibook/api/feedback", PostFeedback);
            Map("GET", "ibook/resource/local-archive/{materialId}", GetArchive);
        }

        private string Sign(string policy)
        {
            using (var hmac = new HMACSHA1(ossAccessKeySecret))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(policy)));
            }
        }

        /// <summary>
        /// OSSTokenResult (not wrapped): a policy for one hour that allows keys starting with dir, its
        /// signature, and host, the stand-in's own /oss.
        /// </summary>
        private Reply UploadSign(Call call)
        {
            var dir = $"{(call.Param("bucketType") ?? call.Param("host") ?? "CLASSROOM").ToLowerInvariant()}/{call.User.Id}/{Guid.NewGuid():N}";
            var expire = DateTime.UtcNow.AddHours(1);
            var policyJson = JsonConvert.SerializeObject(new
            {
                expiration = expire.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"),
                conditions = new[] { new[] { "starts-with", "$key", dir } }
            });
            var policy = Convert.ToBase64String(Encoding.UTF8.GetBytes(policyJson));
            return new Reply(200, new
            {
                accessid = ossAccessKeyId,
                policy,
                signature = Sign(policy),
                dir,
                host = BaseUrl + "oss",
                expire = new DateTimeOffset(expire).ToUnixTimeSeconds().ToString()
            });
        }

        /// <summary>
        /// The OSS post form: OSSAccessKeyId, policy, Signature, key, success_action_status, file.
        /// Keeps the file under its key when the signature and policy hold.
        /// </summary>
        private Reply Upload(Call call)
        {
            var form = ReadMultipart(call);
            string Field(string name) => form.TryGetValue(name, out var bytes) ? Encoding.UTF8.GetString(bytes) : null;

            var policy = Field("policy");
            var key = Field("key");
            if (policy == null || Field("OSSAccessKeyId") != ossAccessKeyId || Field("Signature") != Sign(policy))
            {
                return new Reply(403, null) { Text = "SignatureDoesNotMatch" };
            }
            var document = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(policy)));
            var prefix = document["conditions"].FirstOrDefault(c => (string)c[0] == "starts-with" && (string)c[1] == "$key")?[2]?.ToString() ?? "";
            // Only the expiration and the key's starts-with condition are checked here, so other
            // policy conditions, such as content-length-range or the bucket, are not enforced; the
            // OSS service checks every condition in the policy.
            if (document["expiration"].ToObject<DateTime>().ToUniversalTime() < DateTime.UtcNow || key == null || !key.StartsWith(prefix))
            {
                return new Reply(403, null) { Text = "AccessDenied" };
            }
            if (!form.TryGetValue("file", out var file))
            {
                return new Reply(400, null) { Text = "file is missing" };
            }
            Uploads[key] = file;
            // Any whole number in success_action_status becomes the reply status, always with no
            // body, and 204 is used when the field is absent or not a number; the OSS service
            // accepts only 200, 201 and 204, and answers 201 with an XML body that describes the
            // stored object.
            return new Reply(int.TryParse(Field("success_action_status"), out var status) ? status : 204, null);
        }

        /// <summary>
        /// multipart/form-data: part name → content bytes.
        /// </summary>
        private static Dictionary<string, byte[]> ReadMultipart(Call call)
        {
            var parts = new Dictionary<string, byte[]>();
            var boundary = Regex.Match(call.ContentType, "boundary=\"?([^\";]+)").Groups[1].Value;
            var delimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            var blankLine = Encoding.ASCII.GetBytes("\r\n\r\n");
            // A CRLF in front makes the first delimiter look like the others.
            var body = Encoding.ASCII.GetBytes("\r\n").Concat(call.Body).ToArray();

            var at = IndexOf(body, delimiter, 0);
            while (at >= 0 && at + delimiter.Length + 2 <= body.Length && body[at + delimiter.Length] != '-')
            {
                var start = at + delimiter.Length + 2;
                var next = IndexOf(body, delimiter, start);
                var headerEnd = IndexOf(body, blankLine, start);
                if (next < 0 || headerEnd < 0 || headerEnd > next)
                {
                    break;
                }
                var headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                var content = new byte[next - headerEnd - blankLine.Length];
                Array.Copy(body, headerEnd + blankLine.Length, content, 0, content.Length);
                parts[Regex.Match(headers, "\\bname=\"([^\"]*)\"").Groups[1].Value] = content;
                at = next;
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (var i = from; i <= data.Length - pattern.Length; i++)
            {
                var j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Query: url, the key of an uploaded file, which is opened (kept in VisibleUploads).
        /// </summary>
        private Reply OpenVisibility(Call call)
        {
            var key = call.Param("url");
            if (key == null || !Uploads.ContainsKey(key))
            {
                return Fail(404, $"No such file: {key}");
            }
            VisibleUploads.Add(key);
            return Ok();
        }

        /// <summary>
        /// JSON: user_id, source_id, type, content, role. Kept in Feedbacks.
        /// </summary>
        private Reply PostFeedback(Call call)
        {
            if (string.IsNullOrEmpty((string)call.Json?["content"]))
            {
                return Fail(400, "content is missing");
            }
            Feedbacks.Add(new Feedback { AccountId = call.User.Id, Body = call.Json });
            return Ok();
        }

        private Reply GetArchive(Call call)
        {
            var archive = Data.Archives.FirstOrDefault(a => a.MaterialId == call.Param("materialId") && a.UserId == call.User.Id && !a.Deleted);
            return archive == null ? Fail(404, $"Archive not found: {call.Param("materialId")}") : Ok(archive);
        }
    }
}
