/*
 * Ties the hosting element's size to the cone: a two-way multi-binding passes Radius and Height
 * through RadiusHeightToSizeConverter into Geometry3DSizeProperty, so a size change on the element
 * flows back to both cone properties.
 */
using System.Windows;
using System.Windows.Data;
using JalleRen.MathematicalTools.Converter;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Geometry3DControl;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Cone
{
    public class ConeElement : Geometry3DElement<ConeVisual3D>
    {
        public ConeElement()
        {
            // Z resizing is off because the cone's depth is tied to its radius, as
            // ConeVisual3D.GeometrySize shows.
            Viewport3D.IsZResizingEnabled = false;

            MultiBinding radiusAndHeightBinding = new MultiBinding();
            radiusAndHeightBinding.Bindings.Add(new Binding("Radius")
            {
                Source = Geometry3D,
                Mode = BindingMode.TwoWay
            });
            radiusAndHeightBinding.Bindings.Add(new Binding("Height")
            {
                Source = Geometry3D,
                Mode = BindingMode.TwoWay
            });
            radiusAndHeightBinding.Mode = BindingMode.TwoWay;
            radiusAndHeightBinding.Converter = new RadiusHeightToSizeConverter();

            SetBinding(Geometry3DElement.Geometry3DSizeProperty, radiusAndHeightBinding);
        }
    }
}
