/*
 * Describes one drag step: the base Position is the current point, and the extra properties give
 * where the drag began and the offsets to that origin and to the previous point. The constructor
 * passes null as the raw argument, so OriginEventArgs is always null here.
 */
using System.Windows;

namespace JalleRen.FuncDraw
{
    public class DeviceInputDragEventArgs : DeviceInputEventArgs
    {
        public DeviceInputDragEventArgs(int id, DeviceType type, DeviceButton button, Point originPosition, Point currentPosition, Vector offsetToOrigin, Vector offsetToLast)
            : base(id, currentPosition, type, button, null)
        {
            OriginPosition = originPosition;
            OffsetToOrigin = offsetToOrigin;
            OffsetToLast = offsetToLast;
        }

        public Point OriginPosition { get; set; }

        public Vector OffsetToOrigin { get; set; }

        public Vector OffsetToLast { get; set; }
    }
}
