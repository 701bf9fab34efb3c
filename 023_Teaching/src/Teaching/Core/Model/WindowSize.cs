/*
 * Holds a window's width and height and two scaling factors; the constructor sets all four and
 * every property stays publicly settable.
 */
namespace Teaching.Core.Model
{
    public class WindowSize
    {
        public WindowSize(double width, double height, double widthFactor, double heightFactor)
        {
            Width = width;
            Height = height;
            WidthFactor = widthFactor;
            HeightFactor = heightFactor;
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public double WidthFactor { get; set; }
        public double HeightFactor { get; set; }
    }
}
