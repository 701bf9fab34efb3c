using System.Windows;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework
{
    /// <summary>
    /// Provides access to the dimension of thearea filled by <see cref="Canvas3D" />,
    /// as 4x3 matrix in 3D space.
    /// </summary>
    public interface ITransformedBounds
    {
        /// <summary>
        /// Gets the dimension of thearea filled by <see cref="Canvas3D" />
        /// in 3D space.
        /// </summary>
        Rect TransformedBounds { get; }
    }
}
