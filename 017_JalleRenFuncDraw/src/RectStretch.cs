namespace JalleRen.FuncDraw
{
    /// <summary>
    /// Represents a rectangular stretch.
    /// </summary>
    public enum RectStretch
    {
        /// <summary>
        /// Uniform the Rect.
        /// </summary>
        Uniform,

        /// <summary>
        /// UniformToFill the Rect.
        /// </summary>
        UniformToFill,
    }
}
