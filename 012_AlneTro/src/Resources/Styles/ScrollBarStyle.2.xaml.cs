using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlneTro.Resources.Styles {
    public partial class ScrollBarStyle : ResourceDictionary {
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e) {
            e.Handled = true;
        }
    }
}
