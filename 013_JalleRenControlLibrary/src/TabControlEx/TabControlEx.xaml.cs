/*
 * A TabControl whose XAML template is wired to the handlers here. Selecting a tab lifts it above
 * the others in z-order. A tab's close button disposes any hosted BrowserPage, removes the tab and
 * raises CloseTabItemEvent. Mouse moves and the close button in the template are passed to the
 * host through MoveFormEvent and CloseFormEvent. When the template's ScrollViewer scrolls or
 * resizes, every tab's view model gets an equal width clamped between MIN_WIDTH and MAX_WIDTH.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalleRen.Controls.TabControlEx;
using JalleRen.Controls.ViewModel;
using CustomWebBrowser = JalleRen.Controls.CustomWebBrowser;

namespace JalleRenControlLibrary.TabControlEx
{
    /// <summary>
    /// TabControlEx.xaml 的交互逻辑
    /// </summary>
    public partial class TabControlEx : TabControl
    {
        /// <summary>
        /// 关闭标签页事件
        /// </summary>
        public event System.EventHandler<CloseTabItemEventArgs> CloseTabItemEvent;
        /// <summary>
        /// 移动窗体事件
        /// </summary>
        public event System.EventHandler<System.Windows.Input.MouseEventArgs> MoveFormEvent;
        /// <summary>
        /// 关闭窗体事件
        /// </summary>
        public event System.EventHandler CloseFormEvent;

        /// <summary>
        /// Lower and upper bounds, in device-independent units, for the width computed in
        /// scrollViewer_ScrollChanged.
        /// </summary>
        const double MIN_WIDTH = 20;
        const double MAX_WIDTH = 200;


        public TabControlEx()
        {
            InitializeComponent();
            Unloaded += TabControlEx_Unloaded;
        }

        void TabControlEx_Unloaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so it runs at most once per subscription.
            Unloaded -= TabControlEx_Unloaded;
        }

        #region 事件集


        /// <summary>
        /// 选择改变  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deselected tabs drop to z-index 99 while the newly selected tab rises to 999, so
            // overlapping tab headers draw the selected one on top.
            foreach (var removedItem in e.RemovedItems)
            {
                if (removedItem is TabItem)
                {
                    TabItem _tempTabControlItem = (removedItem as TabItem);
                    Panel.SetZIndex(_tempTabControlItem, 99);
                }
            }
            foreach (var addedItem in e.AddedItems)
            {
                if (addedItem is TabItem)
                {
                    TabItem _tempTabControlItem = (addedItem as TabItem);
                    Panel.SetZIndex(_tempTabControlItem, 999);
                }
            }
        }

        /// <summary>
        /// 点击关闭标签页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTabItemClose_Click(object sender, RoutedEventArgs e)
        {
            // This assumes the close button sits directly in a Grid at the root of the TabItem
            // template. The Grid's TemplatedParent is then the TabItem that owns the button.
            TabItem _tabItem = ((sender as Button).Parent as Grid).TemplatedParent as TabItem;
            CloseTabItem(_tabItem);
        }

        #endregion

        #region 方法

        private void CloseTabItem(TabItem tabItem)
        {
            // A BrowserPage is disposed and detached before the tab is removed. Any other content
            // is simply removed with the tab.
            if (tabItem.Content is CustomWebBrowser.BrowserPage)
            {
                CustomWebBrowser.BrowserPage browserPage = tabItem.Content as CustomWebBrowser.BrowserPage;
                if (browserPage != null)
                {
                    browserPage.Dispose();
                }
                tabItem.Content = null;
                browserPage = null;
            }

            this.Items.Remove(tabItem);

            // The event fires after removal, so handlers see the tab already gone from Items.
            if (CloseTabItemEvent != null)
            {
                var e = new CloseTabItemEventArgs(tabItem);
                CloseTabItemEvent(this, e);
            }
        }
        #endregion

        private void Grid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if(MoveFormEvent != null)
            {
                // Only passes the mouse event on. The host decides whether and how to drag the
                // window.
                MoveFormEvent(this, e);
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if(CloseFormEvent != null)
            {
                CloseFormEvent(this, e);
            }
        }

        private void scrollViewer_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            TabControl tabControl = ((sender as System.Windows.Controls.ScrollViewer).TemplatedParent as System.Windows.Controls.TabControl);
            int count = tabControl.Items.Count;
            // Each tab gets an equal share after 4 units are reserved per tab. Example: a 500-wide
            // viewer with 3 tabs gives (500−12)/3 ≈ 162.7, kept as is. With 1 tab, 496 is clamped
            // to 200. With 20 tabs, 21 stays just above the minimum.
            double width = ((sender as System.Windows.Controls.ScrollViewer).ActualWidth - (count * 4)) / count ;
            if(width >= MAX_WIDTH)
            {
                width = MAX_WIDTH;
            }
            else if(width <= MIN_WIDTH)
            {
                width = MIN_WIDTH;
            }
            // Every item must be a FrameworkElement whose DataContext is a TabItemViewModel. The
            // width reaches the tabs through TabWidth, not by being set on each tab directly.
            foreach (object item in tabControl.Items)
            {
                ((item as FrameworkElement).DataContext as TabItemViewModel).TabWidth = width;
            }
        }
    }
}
