namespace BaseCore.Model
{
    /// <summary>
    /// 窗口大小
    /// </summary>
    public class WindowSize
    {
        /// <summary>
        /// The factors are the size ratios stored with the window; the constructor stores all four
        /// values unchanged.
        /// </summary>
        public WindowSize(double width, double height, double widthFactor, double heightFactor)
        {
            Width = width;
            Height = height;
            WidthFactor = widthFactor;
            HeightFactor = heightFactor;
        }

        /// <summary>
        /// 窗口宽度
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 窗口高度
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// 窗口宽的等比
        /// </summary>
        public double WidthFactor { get; set; }

        /// <summary>
        /// 窗口高的等比
        /// </summary>
        public double HeightFactor { get; set; }
    }
}
