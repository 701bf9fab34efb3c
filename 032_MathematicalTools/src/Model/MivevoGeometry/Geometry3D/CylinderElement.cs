/*
 * Builds a cylinder element whose Geometry3DSize is bound both ways to the Radius and Height of
 * its Geometry3D through RadiusHeightToSizeConverter, so a change on either side updates the
 * other. Its viewport has Z resizing turned off.
 */
using System.Windows.Data;
using MathematicalTools.Converter;
using MathematicalTools.Model.MivevoGeometry.Subject;

namespace MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    public class CylinderElement : Geometry3DElement<CylinderVisual3D>
    {
        public CylinderElement()
        {
            Viewport3D.IsZResizingEnabled = false;

            //将3D几何体的半径和高度绑定到尺寸
            SetBinding(Geometry3DElement.Geometry3DSizeProperty, new MultiBinding
            {
                Bindings =
                {
                    new Binding("Radius") {Source = Geometry3D, Mode = BindingMode.TwoWay},
                    new Binding("Height") {Source = Geometry3D, Mode = BindingMode.TwoWay}
                },
                Mode = BindingMode.TwoWay,
                Converter = new RadiusHeightToSizeConverter()
            });
        }
    }
}
