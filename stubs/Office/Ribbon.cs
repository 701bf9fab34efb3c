// Stand-in for the Office ribbon types (Microsoft.Office.Tools.Ribbon, from
// Microsoft.Office.Tools.Common); the add-in runtime comes with Office and is not to be had here.
// The ribbon, its tabs, groups and controls are kept in memory; nothing is drawn, so the layout
// calls have nothing to do.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
        internal List<RibbonBase> Ribbons { get; } = new List<RibbonBase>();

        public RibbonPositionStatics RibbonPosition { get; } = new RibbonPositionStatics();

        public RibbonTab CreateRibbonTab() => new RibbonTab();

        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();

        public RibbonButton CreateRibbonButton() => new RibbonButton();

        public RibbonToggleButton CreateRibbonToggleButton() => new RibbonToggleButton();
    }

    public class RibbonPositionStatics
    {
        public RibbonPosition AfterOfficeId(string officeId) => new RibbonPosition(officeId);
    }

    /// <summary>A place after the built-in control, group or tab OfficeId.</summary>
    public class RibbonPosition
    {
        internal RibbonPosition(string officeId)
        {
            OfficeId = officeId;
        }

        public string OfficeId { get; }
    }

    public abstract class RibbonBase : Component
    {
        protected RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            factory.Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; }

        public string Name { get; set; }

        public string RibbonType { get; set; }

        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }
    }

    /// <summary>Finds the ribbons built on the same factory.</summary>
    public abstract class RibbonCollectionBase
    {
        private readonly RibbonFactory _factory;

        protected RibbonCollectionBase(RibbonFactory factory)
        {
            _factory = factory;
        }

        protected T GetRibbon<T>() where T : RibbonBase => _factory.Ribbons.OfType<T>().FirstOrDefault();
    }

    public abstract class RibbonComponent
    {
        public string Name { get; set; }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool performLayout)
        {
        }

        public void PerformLayout()
        {
        }
    }

    public class RibbonTab : RibbonComponent
    {
        internal RibbonTab()
        {
        }

        public string Label { get; set; }

        public RibbonPosition Position { get; set; }

        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent
    {
        internal RibbonGroup()
        {
        }

        public IList<RibbonControl> Items { get; } = new List<RibbonControl>();
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public bool Visible { get; set; } = true;

        public RibbonControlSize ControlSize { get; set; }

        public Image Image { get; set; }

        public string Label { get; set; }

        public bool ShowImage { get; set; }

        /// <summary>Raised by the host when the user clicks the control.</summary>
        public event RibbonControlEventHandler Click;
    }

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonControlEventArgs : EventArgs
    {
    }

    public class RibbonButton : RibbonControl
    {
        internal RibbonButton()
        {
        }
    }

    public class RibbonToggleButton : RibbonControl
    {
        internal RibbonToggleButton()
        {
        }
    }
}
