/*
 * A CefSharp browser control that exposes an ITSJS object to page script under the name "ITSJS",
 * registered as async so script calls return promises. Each lowercase method takes a JSON string
 * from script and turns it into an event name plus a JObject for On_ITSJS_Event. PerformOperation
 * does this by parsing the JSON, and SendJSEvent does it by building an object with optional url
 * and fileName keys. MessageClient forwards its name and raw string unchanged to
 * OnITSJSGeneralEvent. Both delegates start as no-op handlers, so calls made before any
 * subscription do nothing.
 */
using CefSharp;
using JalleRen.Controls.CustomWebBrowser;
using AlneTro.Core;
using AlneTro.Core.Helpers;
using AlneTro.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AlneTro.Widgets.WebView
{
    public class CustomWebBrowserWithITSJSControl : CustomWebBrowserControl
    {
        public ITSJS ITSJS { get; private set; }

        public CustomWebBrowserWithITSJSControl()
        : base()
        {
            ITSJS = new ITSJS();
            this.JavascriptObjectRepository.Register("ITSJS", ITSJS, isAsync: true, options: BindingOptions.DefaultBinder);
        }
    }

    public class ITSJS
    {
        public delegate void ITSJS_EventDelegate(string ev, JObject jo);

        /// <summary>
        /// Starting with an empty delegate means invoking it never needs a null check; handlers
        /// added with += run after it.
        /// </summary>
        public ITSJS_EventDelegate On_ITSJS_Event = delegate { };

        public delegate void ITSJSGeneralEventDelegate(string eventName, string eventArgs);

        public ITSJSGeneralEventDelegate OnITSJSGeneralEvent = delegate { };

        public void reload(string json)
        {
            // The json argument is ignored, and the event carries an empty object.
            SendJSEvent(ITSJSEVENT.RELOAD);
        }

        public void download(string json)
        {
            DownloadInputModel inputParams = null;
            try
            {
                inputParams = JsonConvert.DeserializeObject<DownloadInputModel>(json);
            }
            catch (Exception ex)
            {
                App.Log.Error(ex);
                Console.WriteLine(ex.Message);
            }
            // Malformed JSON is logged and no event is raised; an empty url or fileName is left
            // out of the object.
            if (inputParams != null)
            {
                SendJSEvent(ITSJSEVENT.DOWNLOAD_FILE, inputParams.url, inputParams.fileName);
            }
        }

        public void edit(string json)
        {
            PerformOperation(ITSJSEVENT.OPEN_FILE_IN_PPT.ToString(), json);
        }

        public void preview(string json)
        {
            PerformOperation(ITSJSEVENT.PREVIEW_FILE.ToString(), json);
        }

        public void openLink(string json)
        {
            PerformOperation(ITSJSEVENT.OPEN_WEB_PAGE.ToString(), json);
        }

        public void colors(string json)
        {
            PerformOperation(ITSJSEVENT.UPDATE_ICON_COLOR.ToString(), json);
        }

        public void refreshService(string json)
        {
            PerformOperation(ITSJSEVENT.REFRESH_USER_SERVICE.ToString(), json);
        }

        public void teach(string json)
        {
            // The whole JSON string goes under the "url" key: a call teach("{\"id\":1}") raises
            // START_TEACHING with {"url":"{\"id\":1}"}.
            SendJSEvent(ITSJSEVENT.START_TEACHING, json);
        }

        public void opentab(string json)
        {
            JObject inputMsg = null;
            try
            {
                inputMsg = JObject.Parse(json);
                // A missing or empty OperationType becomes "None": {"id":1} turns into
                // {"id":1,"OperationType":"None"}. The object is then serialized and parsed again
                // in PerformOperation.
                if (!inputMsg.ContainsKey("OperationType"))
                {
                    inputMsg.Add("OperationType", "None");
                }
                if (string.IsNullOrEmpty(inputMsg["OperationType"].ToString()))
                {
                    inputMsg["OperationType"] = "None";
                }
            }
            catch (Exception ex)
            {
                App.Log.Error(ex);
                Console.WriteLine(ex.Message);
            }
            PerformOperation(ITSJSEVENT.OPEN_TAB.ToString(), inputMsg.ToString());
        }

        private void PerformOperation(string eventName, string json)
        {
            JObject inputMsg = null;
            try
            {
                inputMsg = JObject.Parse(json);
            }
            catch (Exception ex)
            {
                App.Log.Error(ex);
                Console.WriteLine(ex.Message);
            }
            // If parsing failed, handlers receive the event name together with a null object.
            On_ITSJS_Event(eventName, inputMsg);
        }

        private void SendJSEvent(ITSJSEVENT eventName, string url = null, string fileName = null)
        {
            JObject inputMsg = new JObject();
            if (!string.IsNullOrEmpty(url))
            {
                inputMsg.Add("url", url);
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                inputMsg.Add("fileName", fileName);
            }
            On_ITSJS_Event(eventName.ToString(), inputMsg);
        }

        /// <summary>
        /// 向客户端发送通知
        /// </summary>
        /// <param name="eventName">事件名称(此处可以有固定指令)</param>
        /// <param name="eventArgs">事件参数(json格式)</param>
        public void MessageClient(string eventName, string eventArgs)
        {
            // No parsing happens here; eventArgs reaches handlers exactly as script sent it.
            OnITSJSGeneralEvent(eventName, eventArgs);
        }
    }
}
