/*
 * Adds a settable target visual to the 3D manipulation events.
 */
using System.Windows.Media.Media3D;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    public interface IManipulators:IManipulator
    {
        ModelVisual3D Target { get; set; }
    }
}
