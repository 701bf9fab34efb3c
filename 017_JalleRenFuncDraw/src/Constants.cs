namespace JalleRen.FuncDraw
{
    /// <summary>
    /// Imported by every file through GlobalUsings (using static).
    /// </summary>
    public static class Constants
    {
    }
}
