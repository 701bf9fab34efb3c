/*
 * Abstract Canvas base for placing 3D shapes. It holds the default 3D geometry size (2, 2, 2) and
 * the 240 x 240 footprint that subclasses read when ToDefaultElement3D builds an element at a
 * point.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using BaseCore.Subject;
using MathematicalTools.Model.MivevoGeometry.Geometry3D;
using MathematicalTools.Model.MivevoGeometry.ListLine;

namespace MathematicalTools.Model.MivevoGeometry.Subject
{
    public abstract class DrawingGeometry3D : Canvas
    {
        protected Size3D DefaultGeometrySize = new Size3D(2, 2, 2);
        protected Size DefaultSize = new Size(240, 240);

        public abstract Geometry3DElement ToDefaultElement3D(Point center);
    }
}
