using System.Windows.Media;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// Represents a set of colors and textures to apply to a 3D surface.
    /// 为图形设置表面(颜色/纹理/图片)
    /// </summary>
    public class SurfaceInfo
    {
        public Brush ColorFill { get; set; }

        public ImageBrush ImageFill { get; set; }

        public ImageBrush Texture { get; set; }
        /// <summary>
        /// 深度克隆
        /// </summary>
        /// <returns></returns>
        public SurfaceInfo DeepClone()
        {
            var si = new SurfaceInfo();
            si.ColorFill = this.ColorFill?.Clone();
            si.ImageFill = this.ImageFill?.Clone();
            si.Texture = this.Texture?.Clone();
            return si;
        }
    }
}
