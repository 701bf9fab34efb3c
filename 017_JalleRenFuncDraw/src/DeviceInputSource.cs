/*
 * Registers an inheritable attached CanRespond flag, true by default, and keeps the element whose
 * input is read.
 */
using System.Windows;
using JetBrains.Annotations;

namespace JalleRen.FuncDraw
{
    [PublicAPI]
    public class DeviceInputSource
    {
        public static readonly DependencyProperty CanRespondProperty;

        static DeviceInputSource()
        {
            // With Inherits, a value set on a container applies to each descendant that does not
            // set its own.
            CanRespondProperty = DependencyProperty.RegisterAttached(
                "CanRespond",
                typeof(bool),
                typeof(DeviceInputSource),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
        }

        public DeviceInputSource(UIElement target, bool preview = false)
        {
            // A null target leaves Target null.
            if (target != null)
            {
                Target = target;
            }
        }

        public UIElement Target { get; }

        protected virtual void OnRaising(DeviceInputEventArgs e)
        {
            Target.GetValue(CanRespondProperty);
        }
    }
}
