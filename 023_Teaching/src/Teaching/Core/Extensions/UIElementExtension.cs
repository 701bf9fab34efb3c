/*
 * Wraps WPF visual hit testing so the caller decides for each visual whether to stop, skip its
 * subtree or go on, and adds small helpers for switching between Visible and Collapsed. The
 * caller's action is run only from the filter; the result callback always continues, so the action
 * only sees the visual that ends the walk.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Teaching.Core.Extensions
{
    /// <summary>
    /// HitTest 用的 UIElement 扩展
    /// <see cref="https://stackoverflow.com/questions/20314484/c-sharp-determine-if-mouse-is-over-a-control/20621124"/>
    /// </summary>
    public static class UIElementExtension
    {
        /// <summary>
        /// 命中测试
        /// </summary>
        /// <param name="reference"></param>
        /// <param name="hitTestParameters"></param>
        /// <param name="stopTestCondition">停止检测的条件</param>
        /// <param name="continueSkipSelfAndChildrenCondition">继续，但跳过自己和孩子的条件（当满足此条件的时候，且 命中检测 的条件后）</param>
        /// <param name="hitTestCallback">命中检测 的条件 </param>
        public static void HitTest(this UIElement reference, HitTestParameters hitTestParameters,Func<DependencyObject,bool> stopTestCondition,Func<DependencyObject,bool> continueSkipSelfAndChildrenCondition,Action<DependencyObject>hitTestCallback)
        {
            // The lambda binds the caller's conditions into the filter, which VisualTreeHelper
            // calls for each visual it visits.
            VisualTreeHelper.HitTest(reference, o => HitTestFilter(o, stopTestCondition, continueSkipSelfAndChildrenCondition, hitTestCallback),
                HitTestCallback, hitTestParameters);
        }

        private static HitTestFilterBehavior HitTestFilter(DependencyObject o , Func<DependencyObject, bool> stopTestCondition, Func<DependencyObject, bool> continueSkipSelfAndChildrenCondition, Action< DependencyObject> hitTestCallback)
        {
            // stopTestCondition is called without a null check and so must be supplied; a match
            // reports that visual and ends the whole test, so the action runs at most once per
            // call.
            if (stopTestCondition(o))
            {
                hitTestCallback(o);
                return HitTestFilterBehavior.Stop;
            }

            // A null skip condition means no subtree is skipped.
            if(continueSkipSelfAndChildrenCondition!=null &&continueSkipSelfAndChildrenCondition(o))
            {
                return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
            }

            return HitTestFilterBehavior.Continue;
        }

        private static HitTestResultBehavior HitTestCallback(HitTestResult result)
        {
            // 断点调试的时候　它会显示某个元素被点击到
            return HitTestResultBehavior.Continue;
        }

        /// <summary>
        /// 切换可视性
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Visibility ToggleVisibility(this UIElement element)
        {
            // Only the new value is returned and the element itself is left unchanged; Hidden
            // counts as not visible and maps to Visible.
            return element.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// 设置可视性
        /// </summary>
        /// <param name="isVisible">默认值： true</param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static void SetVisibility(this UIElement element, bool isVisible = true)
        {
            element.Visibility = GetVisibility(isVisible);
        }

        /// <summary>
        /// bool 转换为 枚举
        /// </summary>
        /// <param name="isVisible"></param>
        /// <returns></returns>
        public static Visibility GetVisibility(bool isVisible)
        {
            // false maps to Collapsed rather than Hidden, so the element also gives up its layout
            // space.
            return isVisible == false ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
