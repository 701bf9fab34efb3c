/*
 * Wraps a cube visual in an element whose generic size property binds two-way straight to the
 * cube's Size, with no converter.
 */
using System.Windows;
using System.Windows.Data;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Cube
{
    public class CubeElement : Geometry3DElement<CubeVisual3D>
    {
        public CubeElement()
        {
            var binding = new Binding("Size")
            {
                Source = Geometry3D,
                Mode = BindingMode.TwoWay
            };
            SetBinding(Geometry3DSizeProperty, binding);
        }
    }
}
