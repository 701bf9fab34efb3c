namespace JalleRenControlLibrary.MessageTips
{
    /// <summary>
    /// 提示窗口大小
    /// </summary>
    public class TipSize
    {
        /// <summary>
        /// Plain holder for the size. No range check is made, so negative or zero values pass
        /// through as given.
        /// </summary>
        public TipSize(double Width, double Height)
        {
            this.Width = Width;
            this.Height = Height;
        }

        /// <summary>
        /// 窗口宽度
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 窗口高度
        /// </summary>
        public double Height { get; set; }
    }
}
