/*
 * Carries the TabItem that a close request refers to. It is set in the constructor, and handlers
 * can read or replace it through the property.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace JalleRen.Controls.TabControlEx
{
    public class CloseTabItemEventArgs : EventArgs
    {
        private TabItem _TabItem;

        public TabItem TabItem
        {
            get { return _TabItem; }
            set { _TabItem = value; }
        }

        public CloseTabItemEventArgs(TabItem tabItem)
        {
            _TabItem = tabItem;
        }
    }
}
