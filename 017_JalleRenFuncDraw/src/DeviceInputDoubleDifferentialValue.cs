/*
 * Specialises the per-device value to double, supplies two shared presets and converts the type to
 * and from text. The static constructor fills DragTolerance and HitTestTolerance once, before
 * first use, giving touch the largest value in both. The converter parses a space- or
 * comma-separated list into the uniform or three-value form and writes all three values back
 * comma-joined.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using JetBrains.Annotations;

namespace JalleRen.FuncDraw
{
    public sealed class DeviceInputDoubleDifferentialValue : DeviceInputDifferentialValue<double>
    {
        #region Static Fields

        /// <summary>
        /// Only the field is readonly; Mouse, Touch and Stylus have public setters, so a change
        /// made through this instance is seen by every user of the preset.
        /// </summary>
        public static readonly DeviceInputDoubleDifferentialValue DragTolerance;

        public static readonly DeviceInputDoubleDifferentialValue HitTestTolerance;

        #endregion Static Fields

        #region Constructors

        [UsedImplicitly]
        public DeviceInputDoubleDifferentialValue(double uniformValue) : base(uniformValue)
        {
        }

        [UsedImplicitly]
        public DeviceInputDoubleDifferentialValue(double mouse, double touch, double stylus) : base(mouse, touch, stylus)
        {
        }

        static DeviceInputDoubleDifferentialValue()
        {
            // Arguments go in mouse, touch, stylus order, so swapping them changes which device
            // gets which value.
            const double mouseDrag = 1, touchDrag = 16, stylusDrag = 4;
            DragTolerance = new DeviceInputDoubleDifferentialValue(mouseDrag, touchDrag, stylusDrag);

            const double mouseHitTest = 3, touchHitTest = 10, stylusHitTest = 5;
            HitTestTolerance = new DeviceInputDoubleDifferentialValue(mouseHitTest, touchHitTest, stylusHitTest);
        }

        #endregion Constructors
    }

    public class DeviceInputDoubleDifferentialValueConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Only strings are accepted as a source.
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A single number applies to every device, three numbers give mouse, touch and stylus;
            // an empty string throws IndexOutOfRangeException.
            var parts = ((string)value).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            var stringValue = parts[0];
            // The first entry is parsed before the count is checked; e.g. "2,8,4" gives Mouse 2,
            // Touch 8, Stylus 4.
            var doubleValue = double.Parse(stringValue);
            // Two entries, or four or more, fall through to the uniform form and use only the
            // first number; e.g. "3 5" gives 3 for every device.
            if (parts.Length == 3)
            {
                return new DeviceInputDoubleDifferentialValue(doubleValue, double.Parse(parts[1]), double.Parse(parts[2]));
            }

            return new DeviceInputDoubleDifferentialValue(doubleValue);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Casting null to a class type yields null, so the null check below returns null
            // instead of throwing.
            var doubleValue = (DeviceInputDoubleDifferentialValue)value;

            // Writes all three values, which ConvertFrom reads back per device.
            return value == null ? null : $"{doubleValue.Mouse},{doubleValue.Touch},{doubleValue.Stylus}";
        }
    }
}
