// Stand-in for WpfAnimatedGif.ImageBehavior (package WpfAnimatedGif, not served).
// It shows the image as it is: a GIF shows its first frame, not animated.
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static void SetAnimatedSource(Image obj, ImageSource value)
        {
            obj.Source = value;
        }
    }
}
