using System.Collections.Concurrent;
using System.Windows.Media;

namespace JalleRen.FuncDraw
{
    /// <summary>
    /// Imported by every file through GlobalUsings (using static).
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// One frozen brush per colour text ("#464646"), shared by all callers.
        /// </summary>
        public static class BrushBuilder
        {
            private static readonly ConcurrentDictionary<string, Brush> Brushes = new ConcurrentDictionary<string, Brush>();

            public static Brush GetOrCreate(string color)
            {
                return Brushes.GetOrAdd(color, c =>
                {
                    var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(c));
                    brush.Freeze();
                    return brush;
                });
            }
        }
    }
}
