namespace JalleRen.Controls.MessageTips
{
    /// <summary>
    /// 提示框主题，决定背景和文字颜色（见 Backgrounds、Foregrounds）
    /// </summary>
    public enum Theme
    {
        LIGHT,
        DRAK
    }
}
