/*
 * Holds the three brushes used to paint a surface, and DeepClone copies each with Brush.Clone,
 * keeping nulls as null, so the copy can be changed without touching the original.
 */
namespace MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    using System.Windows.Media;

    public class SurfaceInfo
    {
        #region Access
        public Brush ColorFill { get; set; }
        public ImageBrush ImageFill { get; set; }
        public ImageBrush Texture { get; set; }
        #endregion

        public SurfaceInfo DeepClone()
        {
            var surInfo = new SurfaceInfo();
            surInfo.ColorFill = this.ColorFill?.Clone();
            surInfo.ImageFill = this.ImageFill?.Clone();
            surInfo.Texture = this.Texture?.Clone();
            return surInfo;
        }
    }
}
