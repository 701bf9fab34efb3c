namespace JalleRen.Controls.Controls
{
    /// <summary>
    /// SVGButton 显示的图标：State1 为 SVGSource1，State2 为 SVGSource2
    /// </summary>
    public enum SVGButtonState
    {
        State1,
        State2
    }
}
