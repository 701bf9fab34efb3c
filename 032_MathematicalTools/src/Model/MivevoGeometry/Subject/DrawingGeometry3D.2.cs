/*
 * Creates a new TElement for a point: it gets a 3D size, which is the shared DefaultGeometrySize
 * unless a subclass passes another, and 2D bounds of DefaultSize centred on that point.
 */
using System.Windows;
using BaseCore.Subject;
using MathematicalTools.Model.MivevoGeometry.Geometry3D;
using MathematicalTools.Model.MivevoGeometry.ListLine;
using GeometryElement = MathematicalTools.Model.MivevoGeometry.Geometry3D.Geometry3DElement;

namespace MathematicalTools.Model.MivevoGeometry.Subject
{
    public abstract class DrawingGeometry3D<TElement> : DrawingGeometry3D where TElement : Geometry3DElement, new()
    {
        public override Geometry3DElement ToDefaultElement3D(Point center)
        {
            return ToDefaultElement3D(center, DefaultGeometrySize);
        }

        /// <summary>
        /// Creates the element with the given size, so a subclass can size one element without
        /// changing DefaultGeometrySize.
        /// </summary>
        protected Geometry3DElement ToDefaultElement3D(Point center, System.Windows.Media.Media3D.Size3D geometrySize)
        {
            // The new() constraint lets the element be built directly, and its 3D size is set in
            // the initializer before the bounds are assigned.
            var geo3DElement = new TElement {Geometry3DSize = geometrySize};

            //画伏在正投影上的几何体
            var left = center.X - DefaultSize.Width / 2d;
            var top = center.Y - DefaultSize.Height / 2d;
            var point = new Point(left, top);
            // Example: centre (300, 200) with the 240 x 240 default gives left 180 and top 80, so
            // the rect spans 180 to 420 across and 80 to 320 down.
            var rect = new Rect(point, DefaultSize);
            geo3DElement.Bounds = rect;

            return geo3DElement;
        }
    }
}
