using System.Windows;
using System.Windows.Media;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework
{
    /// <summary>
    /// Provides methods for the setup and instantiation of the widgets.
    /// </summary>
    public interface IOutlineDefinetionContext
    {
        /// <summary>
        /// Setup the default line thickness for <see cref="System.Windows.Media.Geometry" />.
        /// </summary>
        /// <param name="thickness">
        /// Specifies the thickness of the pen used to draw the outline of the shape.
        /// </param>
        void SetLineThickness(double thickness);

        /// <summary>
        /// Gets the resulting geometry with the extra area of the specified line thickness.
        /// </summary>
        /// <param name="geometry">
        /// Defines the input geometry.
        /// </param>
        /// <param name="thickness">
        /// Specifies the thickness of the pen used to draw the outline of the shape.
        /// </param>
        /// <returns>
        /// The resulting geometry with extra area.
        /// </returns>
        Geometry IncludeLineThickness(Geometry geometry, double thickness);
    }
}
