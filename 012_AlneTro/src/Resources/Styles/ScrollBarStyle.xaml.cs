/*
 * Marks touch boundary feedback handled, so panning past a scroll viewer's edge does not shift the
 * window.
 */
using System.Windows;
using System.Windows.Input;

namespace AlneTro.Resources.Styles
{
    public partial class ScrollBarStyle : ResourceDictionary
    {
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }
    }
}
