/*
 * Pairs one horizontal and one vertical alignment value into a small value type and offers nine
 * preset combinations. The presets are static read-only fields, filled once by the static
 * constructor before the type is first used. Because the type is a struct, every read of a preset
 * hands out a copy, so changing the fields of that copy never alters the preset.
 */
using JalleRen.Core.Enums;

namespace BaseCore.Core.Exceptions
{
    public struct AlignmentSettings
    {
        public RectHorizontalAlignment HorizontalAlignment;

        public RectVerticalAlignment VerticalAlignment;

        public static readonly AlignmentSettings Center;

        public static readonly AlignmentSettings TopCenter;

        public static readonly AlignmentSettings BottomCenter;

        public static readonly AlignmentSettings CenterLeft;

        public static readonly AlignmentSettings CenterRight;

        public static readonly AlignmentSettings TopLeft;

        public static readonly AlignmentSettings TopRight;

        public static readonly AlignmentSettings BottomLeft;

        public static readonly AlignmentSettings BottomRight;

        /// <summary>
        /// A struct constructor has to assign every field before it returns, so any field added to
        /// this type needs an assignment here as well.
        /// </summary>
        public AlignmentSettings(RectHorizontalAlignment horizontalAlignment, RectVerticalAlignment verticalAlignment)
        {
            this.HorizontalAlignment = horizontalAlignment;
            this.VerticalAlignment = verticalAlignment;
        }

        /// <summary>
        /// Each preset passes the horizontal value first and the vertical second, so TopCenter is
        /// horizontally Center and vertically Top; keep that order when adding combinations.
        /// </summary>
        static AlignmentSettings()
        {
            AlignmentSettings.Center =
                new AlignmentSettings(RectHorizontalAlignment.Center, RectVerticalAlignment.Center);
            AlignmentSettings.TopCenter =
                new AlignmentSettings(RectHorizontalAlignment.Center, RectVerticalAlignment.Top);
            AlignmentSettings.BottomCenter =
                new AlignmentSettings(RectHorizontalAlignment.Center, RectVerticalAlignment.Bottom);
            AlignmentSettings.CenterLeft =
                new AlignmentSettings(RectHorizontalAlignment.Left, RectVerticalAlignment.Center);
            AlignmentSettings.CenterRight =
                new AlignmentSettings(RectHorizontalAlignment.Right, RectVerticalAlignment.Center);
            AlignmentSettings.TopLeft =
                new AlignmentSettings(RectHorizontalAlignment.Left, RectVerticalAlignment.Top);
            AlignmentSettings.BottomLeft =
                new AlignmentSettings(RectHorizontalAlignment.Left, RectVerticalAlignment.Bottom);
            AlignmentSettings.TopRight =
                new AlignmentSettings(RectHorizontalAlignment.Right, RectVerticalAlignment.Top);
            AlignmentSettings.BottomRight =
                new AlignmentSettings(RectHorizontalAlignment.Right, RectVerticalAlignment.Bottom);
        }
    }
}
