namespace Teaching.MathematicalTools.Model.MivevoGeometry.Subject
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Media3D;
    using Geometry3D;

    /// <summary>
    /// Canvas base that creates the 3D element placed at a point.
    /// </summary>
    public abstract class DrawingGeometry3D : Canvas
    {
        public abstract Geometry3DElement ToDefaultElement3D(Point center);
        /// <summary>
        /// A model size kept apart from the 2D bounds, so subclasses can change the shape without
        /// changing the box.
        /// </summary>
        protected Size3D DefaultGeometrySize = new Size3D(2, 2, 2);

        /// <summary>
        /// On-canvas box size, 240 by 240, unchanged by the 3D scaling.
        /// </summary>
        protected Size DefaultSize = new Size(240, 240);
    }

    public abstract class DrawingGeometry3D<TElement> : DrawingGeometry3D
        where TElement : Geometry3DElement, new()
    {
        /// <summary>
        /// Builds a fresh element of the given type with the current model size.
        /// </summary>
        public override Geometry3DElement ToDefaultElement3D(Point center)
        {
            return ToDefaultElement3D(center, DefaultGeometrySize);
        }

        /// <summary>
        /// Builds a fresh element of the given type with the given model size, so a subclass can
        /// change the size of one element without changing DefaultGeometrySize.
        /// </summary>
        protected Geometry3DElement ToDefaultElement3D(Point center, Size3D geometrySize)
        {
            var element = new TElement();

            Geometry3DElement geometryElement = element;
            geometryElement.Geometry3DSize = geometrySize;
            // Centres the box on the point. A center of (300,200) gives a top-left of (180,80) and
            // the rect (180,80,240,240).
            var x = center.X - (DefaultSize.Width / 2);
            var y = center.Y - (DefaultSize.Height / 2);
            var position = new Point(x, y);
            var rect = new Rect(position, DefaultSize);
            element.Bounds = rect;
            return element;
        }
    }
}
