/*
 * Holds one value for each input kind, mouse, touch and stylus, so a setting can differ by device;
 * either one value fills all three or each is given separately.
 */
using System.ComponentModel;
using JetBrains.Annotations;

namespace JalleRen.FuncDraw
{
    /// <summary>
    /// The converter builds DeviceInputDoubleDifferentialValue from text, so string conversion
    /// through this attribute yields the double subclass.
    /// </summary>
    [TypeConverter(typeof(DeviceInputDoubleDifferentialValueConverter))]
    public class DeviceInputDifferentialValue<T>
    {
        public T Mouse { get; set; }

        public T Touch { get; set; }

        public T Stylus { get; set; }

        [UsedImplicitly]
        public DeviceInputDifferentialValue(T uniformValue)
        {
            Stylus = uniformValue;
            Touch = uniformValue;
            Mouse = uniformValue;
        }

        [UsedImplicitly]
        public DeviceInputDifferentialValue(T mouse, T touch, T stylus)
        {
            Mouse = mouse;
            Touch = touch;
            Stylus = stylus;
        }
    }
}
