/*
 * Marks the start of an input for an id, device type and button before any position is known,
 * using the protected base constructor.
 */
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;

namespace JalleRen.FuncDraw
{
    [PublicAPI]
    public class DeviceInputStartingEventArgs : DeviceInputEventArgs
    {

        public DeviceInputStartingEventArgs(int id, DeviceType type, DeviceButton button) :
            base(id, type, button)
        {
        }


        private Point Position { [UsedImplicitly] get; }

        private InputEventArgs OriginEventArgs { get; }
    }
}
