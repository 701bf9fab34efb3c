/*
 * Bridge object bound for page JavaScript. Calls to messageClient are forwarded unchanged to
 * OnITSJSGeneralEvent, which the host replaces to react to page events.
 */
using JalleRenControlLibrary.UI;
using JalleRenControlLibrary.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace JalleRenControlLibrary.Widgets.WebViews
{
    /// <summary>
    /// 这是一个桥类，WEB页面的客户端通过window.CefSharp.BindObjectAsync("ITSJS")异步访问这里的方法。
    /// </summary>
    public class ITSJS
    {
        public delegate void ITSJS_EventDelegate(string ev, JObject jo, IEnumerable<string> buttons,BaseCore.Model.WindowSize wndSize,bool freeMove);
        /// <summary>
        /// Both delegates default to empty lambdas, so they can be invoked without a null check.
        /// </summary>
        public ITSJS_EventDelegate On_ITSJS_Event = (ev, jo, buttons, wndSize, freeMove) => { };
        public delegate void ITSJSGeneralEventDelegate(string eventName,string eventArgs);
        public ITSJSGeneralEventDelegate OnITSJSGeneralEvent = (e, s) => { };
        public void messageClient(string eventName, string eventArgs)
        {
            // Runs the handler synchronously on the calling thread, with the page's strings passed
            // through unparsed.
            OnITSJSGeneralEvent(eventName, eventArgs);
        }
    }
}
