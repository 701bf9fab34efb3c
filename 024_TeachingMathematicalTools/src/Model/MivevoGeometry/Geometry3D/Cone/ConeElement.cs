/*
 * Wraps a cone visual in an element whose generic size property stays in two-way sync with the
 * cone's Radius and Height. A multi-binding carries the sync, and RadiusHeightToSizeConverter maps
 * between the two values and the size.
 */
using System.Windows;
using System.Windows.Data;
using Teaching.MathematicalTools.Converter;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Cone
{
    public class ConeElement : Geometry3DElement<ConeVisual3D>
    {
        public ConeElement()
        {
            // Z resizing is switched off because the cone's size setter takes depth from the
            // radius alone and ignores any Z value.
            Viewport3D.IsZResizingEnabled = false;
            var multiBinding = new MultiBinding
            {
                Bindings =
                {
                    new Binding("Radius")
                    {
                        Source = Geometry3D,
                        Mode = BindingMode.TwoWay,
                    },
                    new Binding("Height")
                    {
                        Source = Geometry3D,
                        Mode = BindingMode.TwoWay,
                    },
                },
                Mode = BindingMode.TwoWay,
                Converter = new RadiusHeightToSizeConverter(),
            };
            SetBinding(Geometry3DSizeProperty, multiBinding);
        }
    }
}
