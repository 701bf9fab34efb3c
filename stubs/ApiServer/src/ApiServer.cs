// Stand-in for the product's web API (the ibook server), which cannot be had here: an HTTP server on
// HttpListener that keeps its data and what it is sent in memory and computes every answer from them.
// Run it as a program (Program.cs) or in-process from a test (ApiServer.StartOnFreePort).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Stubs.WebApi
{
    public delegate Reply Handler(Call call);

    public partial class ApiServer : IDisposable
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        private readonly HttpListener listener = new HttpListener();
        private readonly List<Route> routes = new List<Route>();

        /// <param name="prefix">e.g. http://127.0.0.1:5080/</param>
        /// <param name="data">null: data.json beside the program</param>
        public ApiServer(string prefix, ApiData data = null)
        {
            BaseUrl = prefix.EndsWith("/") ? prefix : prefix + "/";
            Data = data ?? ApiData.LoadDefault();
            listener.Prefixes.Add(BaseUrl);
            MapAccount();
            MapClassroom();
            MapFiles();
            MapUpdate();
            MapAddIn();
            MapTesting();
        }

        public string BaseUrl { get; }
        public ApiData Data { get; }

        /// <summary>Held while a request is handled; take it to change the data of a running server.</summary>
        public object Gate { get; } = new object();

        /// <summary>Gets one line per request when set.</summary>
        public Action<string> Log { get; set; }

        // What the server keeps at run time.
        public Dictionary<string, Session> AccessTokens { get; } = new Dictionary<string, Session>();
        /// <summary>refresh token → user id</summary>
        public Dictionary<string, string> RefreshTokens { get; } = new Dictionary<string, string>();
        public List<ClassroomRecord> Classrooms { get; } = new List<ClassroomRecord>();
        /// <summary>user id|guide id|expired date of each guide shown</summary>
        public HashSet<string> ShownGuides { get; } = new HashSet<string>();
        public List<Feedback> Feedbacks { get; } = new List<Feedback>();
        /// <summary>object key → bytes of each file uploaded to the OSS host</summary>
        public Dictionary<string, byte[]> Uploads { get; } = new Dictionary<string, byte[]>();
        /// <summary>keys of uploaded files whose visibility was opened</summary>
        public HashSet<string> VisibleUploads { get; } = new HashSet<string>();

        /// <summary>
        /// Starts a server on a free loopback port; BaseUrl tells where.
        /// </summary>
        public static ApiServer StartOnFreePort(ApiData data = null)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return new ApiServer($"http://127.0.0.1:{port}/", data).Start();
        }

        public ApiServer Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "ApiServer" }.Start();
            return this;
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>
        /// Adds an endpoint. Path segments written {name} are read with call.Param(name).
        /// Unless anonymous, the call must carry a valid access token and call.User is its user.
        /// </summary>
        public void Map(string method, string path, Handler handler, bool anonymous = false)
        {
            routes.Add(new Route { Method = method, Segments = path.Trim('/').Split('/'), Handler = handler, Anonymous = anonymous });
        }

        public static Reply Ok(object body = null)
        {
            return new Reply(200, new { code = 0, message = "success", success = true, body });
        }

        /// <summary>A refused call: HTTP 200 with success false and the code and message.</summary>
        public static Reply Fail(int code, string message, object body = null)
        {
            return new Reply(200, new { code, message, success = false, body });
        }

        public static long NowMilliseconds()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        public static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }

                try
                {
                    var call = new Call(context.Request);
                    Reply reply;
                    lock (Gate)
                    {
                        reply = Dispatch(call);
                    }
                    Log?.Invoke($"{call.Method} {context.Request.Url.PathAndQuery} {call.BodyText()}-> {reply.Status}");
                    Write(context.Response, reply);
                }
                catch (Exception e)
                {
                    // e.g. Mono's HttpListener has already answered 411 to a POST or PUT without Content-Length.
                    Log?.Invoke($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery}: {e.GetType().Name}: {e.Message}");
                    context.Response.Abort();
                }
            }
        }

        private Reply Dispatch(Call call)
        {
            var segments = call.Path.Trim('/').Split('/');
            foreach (var route in routes)
            {
                if (route.Method != call.Method || !route.Matches(segments, call.RouteValues))
                {
                    continue;
                }

                if (!route.Anonymous)
                {
                    var token = call.AccessToken;
                    if (token == null || !AccessTokens.TryGetValue(token, out var session) || session.ExpiresAt < DateTime.UtcNow)
                    {
                        return new Reply(401, new { code = 401, message = "invalid or expired access token", success = false });
                    }
                    call.User = Data.Users.First(u => u.Id == session.UserId);
                }

                try
                {
                    return route.Handler(call);
                }
                catch (Exception e)
                {
                    return new Reply(500, new { code = 500, message = e.Message, success = false });
                }
            }

            return new Reply(404, new { code = 404, message = $"no such endpoint: {call.Method} {call.Path}", success = false });
        }

        private static void Write(HttpListenerResponse response, Reply reply)
        {
            var bytes = reply.Bytes ?? (reply.Text != null
                ? Encoding.UTF8.GetBytes(reply.Text)
                : reply.Json != null ? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply.Json, JsonSettings)) : new byte[0]);
            response.StatusCode = reply.Status;
            response.ContentType = reply.Bytes != null ? "application/octet-stream" : reply.Text != null ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private class Route
        {
            public string Method;
            public string[] Segments;
            public Handler Handler;
            public bool Anonymous;

            public bool Matches(string[] segments, Dictionary<string, string> values)
            {
                if (segments.Length != Segments.Length)
                {
                    return false;
                }
                for (var i = 0; i < segments.Length; i++)
                {
                    if (Segments[i].StartsWith("{"))
                    {
                        values[Segments[i].Trim('{', '}')] = Uri.UnescapeDataString(segments[i]);
                    }
                    else if (!string.Equals(Segments[i], segments[i], StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }

    /// <summary>
    /// One request as the handlers read it: query, form or JSON body, path values, and the signed-in user.
    /// </summary>
    public class Call
    {
        internal Call(HttpListenerRequest request)
        {
            Method = request.HttpMethod;
            Path = request.Url.AbsolutePath;
            Query = request.QueryString;
            Headers = request.Headers;
            ContentType = request.ContentType ?? "";
            using (var stream = new MemoryStream())
            {
                request.InputStream.CopyTo(stream);
                Body = stream.ToArray();
            }

            if (ContentType.StartsWith("application/x-www-form-urlencoded"))
            {
                foreach (var pair in Encoding.UTF8.GetString(Body).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = pair.Split(new[] { '=' }, 2);
                    Form[Decode(parts[0])] = parts.Length > 1 ? Decode(parts[1]) : "";
                }
            }
            else if (ContentType.StartsWith("application/json") && Body.Length > 0)
            {
                Json = JToken.Parse(Encoding.UTF8.GetString(Body)) as JObject;
            }
        }

        public string Method { get; }
        public string Path { get; }
        public NameValueCollection Query { get; }
        public NameValueCollection Headers { get; }
        public string ContentType { get; }
        public byte[] Body { get; }
        public NameValueCollection Form { get; } = new NameValueCollection();
        public JObject Json { get; }
        public Dictionary<string, string> RouteValues { get; } = new Dictionary<string, string>();
        public User User { get; internal set; }

        /// <summary>The access-token header that RestSharpUtil sends, or an access_token parameter.</summary>
        public string AccessToken => Headers["access-token"] ?? Param("access_token");

        /// <summary>A path value, form field, query parameter or JSON member of that name.</summary>
        public string Param(string name)
        {
            return RouteValues.TryGetValue(name, out var value) ? value : Form[name] ?? Query[name] ?? Json?[name]?.ToString();
        }

        public int IntParam(string name)
        {
            return int.TryParse(Param(name), out var value) ? value : 0;
        }

        internal string BodyText()
        {
            if (Body.Length == 0 || ContentType.StartsWith("multipart/"))
            {
                return Body.Length == 0 ? "" : $"[{Body.Length} bytes] ";
            }
            var text = Encoding.UTF8.GetString(Body);
            return (text.Length > 300 ? text.Substring(0, 300) + "..." : text) + " ";
        }

        private static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }

    public class Reply
    {
        public Reply(int status, object json)
        {
            Status = status;
            Json = json;
        }

        public int Status { get; }
        /// <summary>Sent as JSON, camelCase.</summary>
        public object Json { get; }
        /// <summary>Sent as plain text instead of Json when set.</summary>
        public string Text { get; set; }
        /// <summary>Sent as they are (a file) instead of Text or Json when set.</summary>
        public byte[] Bytes { get; set; }
    }
}
