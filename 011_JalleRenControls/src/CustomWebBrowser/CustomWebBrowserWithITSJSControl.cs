/*
 * Exposes a .NET object named ITSJS to page script and routes the script's messageClient calls to
 * a replaceable C# delegate. The subclass constructor registers the object as async, so calls from
 * page script return promises instead of blocking. messageClient hands its two strings to
 * OnITSJSGeneralEvent, whose no-op default lets it run before any listener is assigned.
 */
using System.Collections.Generic;
using CefSharp;
using System.Web;
using Newtonsoft.Json.Linq;
using JalleRen.Core;
using JalleRen.Core.Model;

namespace JalleRen.Controls.CustomWebBrowser
{
    /// <summary>
    /// 注册了ITSJS脚本对象的web容器
    /// </summary>
    internal class CustomWebBrowserWithITSJSControl : CustomWebBrowserControl
    {
        public ITSJS ITSJS { get; private set; }

        public CustomWebBrowserWithITSJSControl() : base()
        {
            ITSJS = new ITSJS();
            base.JavascriptObjectRepository.Register("ITSJS", ITSJS, isAsync: true, options: BindingOptions.DefaultBinder);
        }
    }
    internal class ITSJS
    {
        public delegate void ITSJS_EventDelegate(string ev, JObject jo, IEnumerable<string> buttons, WindowSize wndSize, bool freeMove);
        /// <summary>
        /// ITSJS事件(这个基本用不到)
        /// </summary>
        public ITSJS_EventDelegate On_ITSJS_Event = (d, e, o, s, t) => { };

        public delegate void ITSJSGeneralEventDelegate(string eventName, string eventArgs);
        /// <summary>
        /// ITSJS事件(接口消息)
        /// </summary>
        public ITSJSGeneralEventDelegate OnITSJSGeneralEvent = (d, e) => { };

        public void messageClient(string eventName, string eventArgs)
        {
            OnITSJSGeneralEvent(eventName, eventArgs);
        }
    }
}
