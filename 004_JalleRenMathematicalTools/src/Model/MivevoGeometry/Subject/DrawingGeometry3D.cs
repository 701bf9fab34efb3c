/*
 * Canvas base whose subclasses each produce a 3D model element centred on a given point.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Subject
{
    public abstract class DrawingGeometry3D : Canvas
    {
	    /// <summary>
	    /// Subclasses scale copies of this base size and leave the field itself unchanged.
	    /// </summary>
	    protected Size3D DefaultGeometrySize = new Size3D(2, 2, 2);
	    protected Size DefaultSize = new Size(240, 240);
		public abstract Geometry3D.Geometry3DElement ToDefaultElement3D(Point center);

	}
}
