/*
 * Drives one late-bound COM application, created from the ProgID constant, through a lazily built
 * singleton, Inst. The constructor first runs RemoveWPSAdminPermission, which keeps a list of
 * registry entries. It then creates the application and attaches its events to static handlers
 * that forward to this class's public events. Callers open a .ppt or .pptx file read-only, start
 * the show, and step through it with Next and Previous, while AnimationIndexOfSlide counts those
 * steps. Dispose quits the application, clears the singleton and passes the saved registry entries
 * to RegistryUtil.SetRegistryKeyValue.
 */
using JalleRen.Core.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace BaseCore.Wps
{
    public class WppHelper : IDisposable
    {
        /// <summary>
        /// GetTypeFromProgID is called with throwOnError true, so an unregistered ProgID throws
        /// before any registry change. RemoveWPSAdminPermission runs before CreateInstance, and
        /// events are attached last, once WPP holds the instance.
        /// </summary>
        private WppHelper()
        {
            Type PPType = Type.GetTypeFromProgID(ProgID, true);
            RemoveWPSAdminPermission();
            this.WPP = Activator.CreateInstance(PPType);
            this.RegisterEvent();
        }

        /// <summary>
        /// Lazy construction with no locking. The first read of any member through Inst, even
        /// WppInit, creates and starts the COM application.
        /// </summary>
        public static WppHelper Inst
        {
            get
            {
                if (inst == null)
                {
                    inst = new WppHelper();
                }

                return inst;
            }
        }

        /// <summary>
        /// Every event passes on, as object, the raw COM argument the application supplied, such as
        /// a presentation or a slide show window.
        /// </summary>
        public event WppHelper.WPPDelegate OnWppOpened;
        public event WppHelper.WPPDelegate OnSlideShowStart;
        public event WppHelper.WPPDelegate OnSlideChanged;
        public event WppHelper.WPPDelegate OnSlideShowOver;
        public event WppHelper.WPPDelegate OnWppClose;

        /// <summary>
        /// Run works on ActivePresentation, not on the value Open returns.
        /// </summary>
        public void OpenFileAndRun(string localPath)
        {
            this.WPP.WindowState = 2;
            this.OpenFile(localPath);
            this.Run();
        }

        public void OpenFile(string localPath)
        {
            #region 验证

            if (string.IsNullOrEmpty(localPath))
            {
                throw new ArgumentNullException("localPath is empty");
            }

            // ToLower makes the check case-insensitive, so "Deck.PPTX" passes. A path with no
            // extension gets "" from GetExtension and is rejected, like "a.pdf".
            string lower = Path.GetExtension(localPath).ToLower();
            if (!".ppt".Equals(lower) && !".pptx".Equals(lower))
            {
                throw new ArgumentNullException("localPath not support file:" + localPath);
            }

            #endregion 验证

            this.CheckWpp();
            // The return value of Open is discarded. Later calls reach the file through
            // ActivePresentation.
            this.WPP.Presentations().Open(localPath, ReadOnly: true);
        }

        /// <summary>
        /// WPP is readonly and assigned only in the constructor, so this value can't change after
        /// construction.
        /// </summary>
        public bool WppInit
        {
            get
            {
                return this.WPP != null;
            }
        }

        public object Application
        {
            get
            {
                return this.WPP;
            }
        }

        public object Presentations
        {
            get
            {
                return this.WPP.Presentations;
            }
        }

        public object ActivePresentation
        {
            get
            {
                if (this.WppInit)
                {
                    return this.WPP.ActivePresentation;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns 0 only when WPP is null. Otherwise the dynamic Count is cast to int.
        /// </summary>
        public int PageCount
        {
            get
            {
                if (this.WppInit)
                {
                    return (int)this.WPP.ActivePresentation.Slides.Count;
                }

                return 0;
            }
        }

        public string Version
        {
            get
            {
                if (this.WppInit)
                {
                    return this.WPP.Version;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Only tests whether the ProgID key exists under HKEY_CLASSES_ROOT. It creates nothing, so
        /// it can be called without touching Inst.
        /// </summary>
        public static bool CheckWPSIsUsable()
        {
            var regWPS = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(ProgID);
            return regWPS != null;
        }

        /// <summary>
        /// Adds 1 on each OnNext and subtracts 1 on each OnPrevious, and is reset to 0 on a slide
        /// change. It isn't clamped: two Next steps then three Previous on one slide give -1.
        /// </summary>
        public int AnimationIndexOfSlide { get; set; }

        public void Run()
        {
            // The local holds SlideShowSettings, not a window. AdvanceMode is set on it before Run
            // starts the show.
            dynamic slideShowWindow = this.WPP.ActivePresentation.SlideShowSettings;
            slideShowWindow.AdvanceMode = 1;
            slideShowWindow.Run();
        }

        public void Previous()
        {
            this.CheckWpp();
            // The show window is activated before the view is stepped back.
            this.WPP.ActivePresentation.SlideShowWindow.Activate();
            this.WPP.ActivePresentation.SlideShowWindow.View.Previous();
        }

        public void Next()
        {
            this.CheckWpp();
            this.WPP.ActivePresentation.SlideShowWindow.Activate();
            this.WPP.ActivePresentation.SlideShowWindow.View.Next();
        }

        public void ExitActivePresentationSlideShowView()
        {
            // Goes through the ActivePresentation property, which yields null when WPP is null, so
            // this is then a no-op.
            dynamic ap = this.ActivePresentation;
            if (ap != null)
            {
                ap.SlideShowWindow.View.Exit();
            }
        }

        public void SaveCloseAllPresentation()
        {
            foreach (dynamic pre in (dynamic)this.Presentations)
            {
                // A presentation whose Saved value is anything other than -1 is saved before it is
                // closed.
                if (pre.Saved != -1)
                {
                    pre.Save();
                }

                pre.Close();
            }
        }

        private void RegisterEvent()
        {
            // 注册事件
            dynamic app = this.WPP;
            // Each += on the dynamic object attaches a delegate held in a readonly field below, so
            // the instance keeps a reference to every attached delegate.
            app.AfterPresentationOpen += this.OnPresentationOpenedHandler;

            app = this.WPP;
            app.PresentationClose += this.OnPresentationCloseHandler;

            app = this.WPP;
            app.SlideShowBegin += this.OnSlideShowBeginHandler;

            app = this.WPP;
            app.SlideShowEnd += this.OnSlideShowEndHandler;

            app = this.WPP;
            app.SlideShowNextSlide += this.OnSlideChangedHandler;

            app = this.WPP;
            app.SlideShowOnNext += this.OnSlideShowOnNext;

            app = this.WPP;
            app.SlideShowOnPrevious += this.OnSlideShowOnPrevious;
        }

        private static void OnPresentationOpenedFunc(dynamic pres)
        {
            // Copying the event into a local before the null check means an unsubscribe between
            // check and call can't leave a null invocation.
            WppHelper.WPPDelegate handler = Inst.OnWppOpened;
            if (handler != null)
            {
                handler(pres);
            }
        }

        private static void OnPresentationCloseFunc(dynamic pres)
        {
            WppHelper.WPPDelegate handler = Inst.OnWppClose;
            if (handler != null)
            {
                handler(pres);
            }
        }

        private static void OnSlideShowBeginFunc(dynamic slideShowWindow)
        {
            WppHelper.WPPDelegate handler = Inst.OnSlideShowStart;
            if (handler != null)
            {
                handler(slideShowWindow);
            }
        }

        private static void OnSlideShowEndFunc(dynamic pres)
        {
            WppHelper.WPPDelegate handler = Inst.OnSlideShowOver;
            if (handler != null)
            {
                handler(pres);
            }
        }

        private static void OnSlideChangedFunc(dynamic slideShowWindow)
        {
            // Reset before the handlers run, so OnSlideChanged subscribers read 0.
            Inst.AnimationIndexOfSlide = 0;//帧重置
            WppHelper.WPPDelegate handler = Inst.OnSlideChanged;
            if (handler != null)
            {
                handler(slideShowWindow);
            }
        }

        /// <summary>
        /// The argument is ignored; only the counter changes.
        /// </summary>
        private static void OnSlideShowOnNextFunc(object slideShowWindow)
        {
            Inst.AnimationIndexOfSlide++;
        }

        private static void OnSlideShowOnPreviousFunc(object slideShowWindow)
        {
            Inst.AnimationIndexOfSlide--;
        }

        private void CheckWpp()
        {
            if (this.WppInit)
            {

            }
        }

        public void Dispose()
        {
            var app = this.WPP;
            if (app != null)
            {
                // Quit is only called when a COM instance exists.
                app.Quit();
            }

            // Cleared after Quit, so events that arrive during Quit still reach this instance, and
            // any later use of Inst builds a new instance.
            inst = null;

            //针对系统无法自动调整注册表设置，在关闭进程后进行自动调整
            if (registryInfos != null && registryInfos.Count > 0)
            {
                RegistryUtil.SetRegistryKeyValue(registryInfos);
            }
        }

        /// <summary>
        /// 提权
        /// </summary>
        private void RemoveWPSAdminPermission()
        {
            // Uses the parent of the returned folder when it exists, for example "C:\A\B" gives
            // "C:\A". If the path is blank or missing, registryInfos stays the initial empty list
            // and Dispose writes nothing.
            string wpsPath = OfficeUtil.GetWPSPath();
            if (!string.IsNullOrWhiteSpace(wpsPath))
            {
                var wpsDir = new DirectoryInfo(wpsPath);
                if (wpsDir.Exists)
                {
                    var wppParentDir = wpsPath;
                    if (wpsDir.Parent.Exists)
                    {
                        wppParentDir = wpsDir.Parent.FullName;
                    }
                    registryInfos = RegistryUtil.RemoveAdminPermission(wppParentDir);
                }
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these delegates already exist
        /// when RegisterEvent attaches them.
        /// </summary>
        private readonly WPPDelegate OnPresentationOpenedHandler = new WPPDelegate(WppHelper.OnPresentationOpenedFunc);


        private readonly WPPDelegate OnPresentationCloseHandler = new WPPDelegate(WppHelper.OnPresentationCloseFunc);


        private readonly WPPDelegate OnSlideShowBeginHandler = new WPPDelegate(WppHelper.OnSlideShowBeginFunc);


        private readonly WPPDelegate OnSlideShowEndHandler = new WPPDelegate(WppHelper.OnSlideShowEndFunc);


        private readonly WPPDelegate OnSlideChangedHandler = new WPPDelegate(WppHelper.OnSlideChangedFunc);
        private readonly WPPDelegate OnSlideShowOnNext = new WPPDelegate(WppHelper.OnSlideShowOnNextFunc);
        private readonly WPPDelegate OnSlideShowOnPrevious = new WPPDelegate(WppHelper.OnSlideShowOnPreviousFunc);

        /// <summary>
        /// Replaced by the list RemoveAdminPermission returns, and later handed back to
        /// RegistryUtil in Dispose.
        /// </summary>
        private List<RegistryInfo> registryInfos = new List<RegistryInfo>();
        private const string ProgID = "KWpp.Application";
        private static WppHelper inst;

        /// <summary>
        /// Members are bound at runtime, so a wrong member name fails only when it is reached, with
        /// a RuntimeBinderException.
        /// </summary>
        private readonly dynamic WPP;

        /// <summary>
        /// One object parameter serves every event, whatever COM type the application passes.
        /// </summary>
        public delegate void WPPDelegate(object data);
    }
}
