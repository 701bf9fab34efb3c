namespace JalleRen.Controls.Controls
{
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;

    /// <summary> 禁止触摸输入法的弹出 </summary>
    public class TextBoxNoAutoKeyboard: TextBox
    {
        /// <summary>
        /// Creates an appropriate <see cref="System.Windows.Automation.Peers.AutomationPeer"/>
        /// for this control, as part of the WPF infrastructure.
        /// </summary>
        /// <returns>
        /// The automation peer.
        /// </returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // A plain FrameworkElement peer does not report a text pattern, so Windows touch input
            // does not treat this as a text field and does not open the touch keyboard on focus.
            return new FrameworkElementAutomationPeer(this);
        }
    }
}
