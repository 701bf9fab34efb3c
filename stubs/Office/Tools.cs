// Stand-in for the VSTO add-in and task pane types (Microsoft.Office.Tools, from
// Microsoft.Office.Tools.Common); the VSTO runtime comes with Office and is not to be had here.
// A task pane keeps its control, title and visibility; nothing is drawn.
using System;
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
        protected AddInBase(Factory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>Called by the host once it has loaded the add-in.</summary>
        public virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        /// <summary>Called by the host before it unloads the add-in.</summary>
        public virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);
    }

    public class CustomTaskPaneCollection
    {
        public CustomTaskPane Add(UserControl control, string title) => new CustomTaskPane(control, title);
    }

    public class CustomTaskPane
    {
        internal CustomTaskPane(UserControl control, string title)
        {
            Control = control;
            Title = title;
        }

        public UserControl Control { get; }

        public string Title { get; }

        public bool Visible { get; set; }
    }
}
