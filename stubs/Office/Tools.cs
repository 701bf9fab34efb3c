// Stand-in for the Office add-in and task pane types (Microsoft.Office.Tools, from
// Microsoft.Office.Tools.Common); the add-in runtime comes with Office and is not to be had here.
// The host loads an add-in with Load(): Initialize, the add-in's ribbons, then Startup. A task pane
// keeps its control, title, window and visibility; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    /// <summary>What the host hands the add-in to build its ribbons with.</summary>
    public class Factory
    {
        private readonly RibbonFactory _ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory() => _ribbonFactory;
    }

    public abstract class AddInBase
    {
        private readonly IServiceProvider _serviceProvider;

        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            _serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>
        /// What the host does when it loads the add-in: Initialize, create the add-in's ribbons,
        /// then FinishInitialization, which raises Startup.
        /// </summary>
        public void Load()
        {
            Initialize();
            CreateRibbonObjects();
            FinishInitialization();
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void FinishInitialization() => OnStartup();

        /// <summary>
        /// Creates one of each ribbon class of the add-in's assembly. Types that cannot be loaded
        /// here (those built on WPF, under Mono) are passed over.
        /// </summary>
        protected virtual RibbonBase[] CreateRibbonObjects() => LoadableTypes(GetType().Assembly)
            .Where(t => t.IsSubclassOf(typeof(RibbonBase)) && !t.IsAbstract)
            .Select(t => (RibbonBase)Activator.CreateInstance(t, true))
            .ToArray();

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        /// <summary>The host's object of the given type, such as its Application.</summary>
        protected T GetHostItem<T>(Type hostItemType, string primaryCookie) => (T)_serviceProvider.GetService(hostItemType);

        /// <summary>Called by the host once it has loaded the add-in.</summary>
        public virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        /// <summary>Called by the host before it unloads the add-in.</summary>
        public virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The add-in's task panes; a pane belongs to the window it was added for.</summary>
    public class CustomTaskPaneCollection
    {
        private readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            var pane = new CustomTaskPane(control, title, window);
            _panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane customTaskPane) => _panes.Remove(customTaskPane);
    }

    public class CustomTaskPane
    {
        internal CustomTaskPane(UserControl control, string title, object window)
        {
            Control = control;
            Title = title;
            Window = window;
        }

        public UserControl Control { get; }

        public string Title { get; }

        /// <summary>The document window the pane is shown in.</summary>
        public object Window { get; }

        public bool Visible { get; set; }
    }
}
