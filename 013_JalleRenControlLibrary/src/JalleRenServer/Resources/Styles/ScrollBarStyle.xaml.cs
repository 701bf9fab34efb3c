/*
 * Marks scroll-viewer manipulation boundary feedback as handled, so touch panning past the end
 * does not move the containing window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalleRenServer.Resources.Styles
{
    /// <summary>
    /// ScrollBarStyle.xaml 的交互逻辑
    /// </summary>
    public partial class ScrollBarStyle : ResourceDictionary
    {
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
