/*
 * Builds a cylinder element on the generic 3D element base and ties the element's Geometry3DSize
 * to the cylinder visual's Radius and Height through a two-way multi-binding.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using Teaching.MathematicalTools.Converter;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    public class CylinderElement : Geometry3DElement<CylinderVisual3D>
    {
        public CylinderElement()
        {
            // Depth resizing is turned off because depth is not set on its own here: the
            // cylinder's GeometrySize uses the diameter for both X and Z.
            Viewport3D.IsZResizingEnabled = false;

            SetBinding(Geometry3DSizeProperty,
                new MultiBinding()
                {
                    Bindings =
                    {
                        new Binding("Radius") {Source = Geometry3D, Mode = BindingMode.TwoWay},
                        new Binding("Height") {Source = Geometry3D, Mode = BindingMode.TwoWay}
                    },
                    Mode = BindingMode.TwoWay,
                    Converter = new RadiusHeightToSizeConverter()
                }
            );

        }
    }
}
