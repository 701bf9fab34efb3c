/*
 * Lets a cone element expose one size value backed by the cone's radius and height. The
 * constructor turns off the viewport's Z-axis auto resize, then binds that size to Geometry3D
 * through a multi-binding whose converter maps between the radius-height pair and the size.
 */
using System.Windows.Data;
using MathematicalTools.Converter;

namespace MathematicalTools.Model.MivevoGeometry.Geometry3D.Cone
{
    /// <summary>
    ///     圆锥体
    /// </summary>
    public class ConeElement : Geometry3DElement<ConeVisual3D>
    {
        #region 二：构造器

        /// <summary>
        ///     初始化
        /// </summary>
        public ConeElement()
        {
            //该项改变时不进行Z轴自动调整
            Viewport3D.IsZResizingEnabled = false;
            // The outer binding and both inner bindings are two-way, so edits flow in either
            // direction.
            SetBinding(Geometry3DSizeProperty, new MultiBinding
            {
                Bindings = { new Binding("Radius")
                {
                    Source = Geometry3D,
                    Mode = BindingMode.TwoWay
                },
                    new Binding("Height")
                    {
                        Source = Geometry3D,
                        Mode = BindingMode.TwoWay
                    }
                },
                Mode = BindingMode.TwoWay,
                Converter = new RadiusHeightToSizeConverter()
            });
        }

        #endregion
    }
}
