using System.Windows;
using System.Windows.Media.Media3D;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Subject
{
	/// <summary> 泛型WpfGeometry3D类型的元素的二维简略视图。 </summary>
	/// <typeparam name="TElement"> WpfGeometry3D类型的元素。 </typeparam>
	public abstract class DrawingGeometry3D<TElement> : DrawingGeometry3D
		where TElement : Geometry3D.Geometry3DElement, new()
	{
		/// <summary> 返回本对象的模型对象的拷贝实例。 </summary>
		/// <remarks>
		///  <para> 返回<see cref="DefaultGeometrySize" />方体, 且中心点为<paramref name="center" />。 </para>
		/// </remarks>
		/// <param name="center"> 立体坐标系中模型的中心点。 </param>
		public override Geometry3D.Geometry3DElement ToDefaultElement3D(Point center)
		{
			return ToDefaultElement3D(center, DefaultGeometrySize);
		}

		/// <summary> 返回指定大小<paramref name="geometrySize" />的模型对象, 不改变<see cref="DefaultGeometrySize" />。 </summary>
		protected Geometry3D.Geometry3DElement ToDefaultElement3D(Point center, Size3D geometrySize)
		{
			// new() in the constraint lets each subclass create its own element type here.
			var tValue = new TElement
			{
				Geometry3DSize = geometrySize
			};
			// The bounds are centred on the drop point. For example, a centre of (400,300) with a
			// 240×240 size gives a top-left corner of (280,180).
			var point2D = new Point(center.X - DefaultSize.Width / 2, center.Y - DefaultSize.Height / 2);
			var rect = new Rect(point2D, DefaultSize);
			tValue.Bounds = rect;
			return tValue;
		}
	}
}
