/*
 * Holds up to three brushes that describe how a surface is painted: a color fill, an image fill
 * and a texture. It can copy itself into an independent instance.
 */
using System.Windows.Media;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// 表面信息
    /// </summary>
    public class SurfaceInfo
    {
        /// <summary>
        /// 颜色填充
        /// </summary>
        public Brush ColorFill { get; set; }

        /// <summary>
        /// 图片填充
        /// </summary>
        public ImageBrush ImageFill { get; set; }

        /// <summary>
        /// 纹理
        /// </summary>
        public ImageBrush Texture { get; set; }

        /// <summary>
        /// 深度克隆
        /// </summary>
        /// <returns>SurfaceInfo</returns>
        public SurfaceInfo DeepClone()
        {
            // Each brush is cloned separately and a null brush stays null, so changing the copy's
            // brushes does not alter this instance's brushes.
            return new SurfaceInfo
            {
                ColorFill = ColorFill?.Clone(),
                ImageFill = ImageFill?.Clone(),
                Texture = Texture?.Clone()
            };
        }
    }
}
