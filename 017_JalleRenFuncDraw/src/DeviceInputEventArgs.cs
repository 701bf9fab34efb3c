/*
 * Describes one input event in device-neutral form: id, device type, button, position, the raw WPF
 * argument and the stylus points of the sample. The stylus points are filled lazily: if none were
 * given, GetStylusPoints creates a single point at Position on first call and caches it. The
 * obsolete constructor and GetTouchPoints convert between Point and StylusPoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using JetBrains.Annotations;

namespace JalleRen.FuncDraw
{
    [PublicAPI]
    public class DeviceInputEventArgs : EventArgs
    {
        #region Fields

        private IEnumerable<StylusPoint> _stylusPoints;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Used by subclasses that have no position yet, so Position stays at (0,0) and
        /// OriginEventArgs stays null.
        /// </summary>
        protected DeviceInputEventArgs(int id, DeviceType type, DeviceButton button)
        {
            Type = type;
            Button = button;
            Id = id;
        }

        public DeviceType Type { get; private set; }

        public VirtualDeviceType VirtualType { get; set; }

        public DeviceButton Button { get; set; }

        public int Id { get; private set; }

        public Point Position { get; private set; }

        public DeviceInputEventArgs(int id, Point position, DeviceType type, DeviceButton button, InputEventArgs originInputEventArgs)
        {
            OriginEventArgs = originInputEventArgs;
            Id = id;
            Position = position;
            Type = type;
            Button = button;
        }

        [Obsolete("请使用DeviceInputEventArgs(int id, Point position, DeviceType type, DeviceButton button, IEnumerable<StylusPoint> stylusPoints)的版本")]
        public DeviceInputEventArgs(int id, Point position, DeviceType type, DeviceButton button, IEnumerable<Point> stylusPoints, InputEventArgs originInputEventArgs)
        {
            OriginEventArgs = originInputEventArgs;
            Id = id;
            Position = position;
            Type = type;
            Button = button;
            // A null list becomes one stylus point at the position; a given list is copied into an
            // array here, once.
            _stylusPoints = stylusPoints?.Select(p => new StylusPoint(p.X, p.Y)).ToArray() ?? (new[] { new StylusPoint(position.X, position.Y) });
        }

        public DeviceInputEventArgs(int id, Point position, DeviceType type, DeviceButton button, IEnumerable<StylusPoint> stylusPoints, InputEventArgs originInputEventArgs)
        {
            Id = id;
            OriginEventArgs = originInputEventArgs;
            Position = position;
            Type = type;
            Button = button;
            // Kept as given without copying; a null here is replaced lazily in GetStylusPoints.
            _stylusPoints = stylusPoints;
        }

        #endregion Constructors

        [Obsolete("请使用GetStylusPoints")]
        public IEnumerable<Point> GetTouchPoints()
        {
            // Each call projects the cached stylus points to Point again, dropping their pressure
            // values.
            return GetStylusPoints().Select(x => x.ToPoint());
        }

        public IEnumerable<StylusPoint> GetStylusPoints()
        {
            // The assignment inside the return caches the fallback, so repeated calls return the
            // same array; e.g. Position (3,4) with no points gives one StylusPoint at (3,4).
            return _stylusPoints = _stylusPoints ?? new[] { new StylusPoint(Position.X, Position.Y) };
        }

        public InputEventArgs OriginEventArgs { get; private set; }
    }
}
