/*
 * Code-behind for a style resource dictionary, holding its touch-scroll event handler.
 */
namespace JalleRenServer.Resources.Styles
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    public partial class ScrollBarStyle
    {
        /// <summary>
        /// 解除使得滚动条拉到底部还能继续滚动的BUG
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the feedback handled stops WPF from shifting the window when touch panning
            // passes the scroll end.
            e.Handled = true;
        }
    }
}
