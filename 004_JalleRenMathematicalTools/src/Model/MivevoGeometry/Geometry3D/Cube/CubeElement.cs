/*
 * Binds the element's Geometry3DSizeProperty two-way to the cube's Size, so resizing either one
 * updates the other without a converter.
 */
using System.Windows;
using System.Windows.Data;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Geometry3DControl;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Cube
{
    public class CubeElement : Geometry3DElement<CubeVisual3D>
    {
        public CubeElement()
        {
            SetBinding(Geometry3DElement.Geometry3DSizeProperty, new Binding("Size")
            {
                Source = Geometry3D,
                Mode = BindingMode.TwoWay
            });
        }
    }
}
