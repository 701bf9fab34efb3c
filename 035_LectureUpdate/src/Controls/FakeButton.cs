/*
 * A button whose nullable Color dependency property drives its Foreground: each non-null colour
 * replaces Foreground with a new solid brush.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lecture.Update.Controls
{
    /// <summary>
    /// 窗口上的图标按钮（关闭按钮），Color 为其前景色。
    /// </summary>
    public class FakeButton : Button
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color?), typeof(FakeButton),
            new PropertyMetadata(null, (o, e) =>
            {
                // Setting Color back to null leaves the last brush in place instead of clearing
                // Foreground.
                var color = (Color?)e.NewValue;
                if (color.HasValue)
                {
                    ((FakeButton)o).Foreground = new SolidColorBrush(color.Value);
                }
            }));

        public Color? Color
        {
            get => (Color?)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }
}
