/*
 * Holds data shared between lesson preparation and teaching: the local web page address and a
 * helper that launches URLs. It derives from MarshalByRefObject, so it can be wrapped in a proxy.
 * DataBaseInst returns the shared instance wrapped in a DynamicProxy with a caching interceptor,
 * while Inst returns the raw instance. Both create the instance lazily, without locking.
 */
using JalleRen.Core.Helpers;
using System;
using System.ComponentModel;
using Mivevo.Core.Aop;
using Mivevo.Core.Attributes.Caching;

namespace AlneTro.Managers
{
    /// <summary>
    /// 备课和授课数据共享通道
    /// </summary>
    public class DatabaseTunnel : MarshalByRefObject
    {
        public static readonly string LocalPageRoute = "/vue-jalleren";
        /// <summary>
        /// The loopback host on port 27888 is joined with LocalPageRoute by LocalWebUrl, host first
        /// and then the route.
        /// </summary>
        public static readonly string LocalPageHost = "http://127.0.0.1:" + 27888.ToString();

        private static DatabaseTunnel _DataBaseInst;

        private static DatabaseTunnel _DataBaseInstProxied;

        /// <summary>
        /// Returns the caching proxy, not the raw instance. Both properties share one lazily
        /// created instance, and the proxy is built on first read whichever property is read first.
        /// </summary>
        public static DatabaseTunnel DataBaseInst
        {
            get
            {
                // The check and the creation are not locked, so concurrent first reads could build
                // more than one proxy.
                if (_DataBaseInstProxied == null)
                {
                    if (_DataBaseInst == null)
                        _DataBaseInst = new DatabaseTunnel();

                    var intercepter = new Interceptor(new CacheableAttributeAspectAdvice());
                    _DataBaseInstProxied = (DatabaseTunnel)new DynamicProxy<DatabaseTunnel>(_DataBaseInst, intercepter).GetTransparentProxy();
                }

                return _DataBaseInstProxied;
            }
        }

        public static DatabaseTunnel Inst
        {
            get
            {
                if (_DataBaseInst == null)
                {
                    _DataBaseInst = new DatabaseTunnel();
                }
                return _DataBaseInst;
            }
        }

        public bool IsWin8Early { get; set; }

        public string LocalWebUrl
        {
            get
            {
                return LocalPageHost + LocalPageRoute;
            }
        }

        public void OpenWebBrowser(string url)
        {
            // Null, empty or whitespace URLs are ignored.
            if (string.IsNullOrWhiteSpace(url))
                return;

            ProcessUtil.AsyncRunApp(url, "", "", true);
        }

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = ((sender, e) => { });
        /// <summary>
        /// Captured once at construction as a 14-digit local timestamp, so it stays the same for
        /// the instance's lifetime.
        /// </summary>
        public string TimeStamp = System.DateTime.Now.ToString("yyyyMMddHHmmss");
        public string stage_id = "";
    }
}
