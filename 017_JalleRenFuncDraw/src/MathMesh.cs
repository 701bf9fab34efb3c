/*
 * Draws a Cartesian grid board as a WPF element: mesh lines, two axes, tick marks and numeric tick
 * labels, all centred on the middle of the board. OnRender paints whichever of these parts the
 * DispElementType flags select. The axis arrows and the "x"/"y" letters are four separate child
 * visuals, built once in the constructor and moved to the visible edge whenever VisualBounds
 * changes. Zooming changes BasicSize, the pixel size of one cell, one step at a time. When the
 * step count runs past its limit, the cell size wraps around and GraduationTagValueStep moves
 * along a 1-2-5 series. The size and step setters redraw and raise their change events only when
 * the value actually changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace JalleRen.FuncDraw {

	public class MathMesh : UIElement {

		/// <summary>
		/// The order matters: index 0 is the Y arrow, 1 the X arrow, 2 the "y" letter and 3 the "x"
		/// letter. OnMeshVisualBoundsChanged addresses them by these indexes.
		/// </summary>
		private readonly List<DrawingVisual> _visuals = new List<DrawingVisual>();

		private Pen _meshPen;
		private Pen _graduationTagLinePen;
		private Pen _coordinateAxisPen;
		/// <summary>
		/// The number that one labelled tick stands for, before it is multiplied by
		/// GraduationTagScale. Only the Width is used for zooming.
		/// </summary>
		private Size _graduationTagValueStep = new Size(5, 5);
		/// <summary>
		/// Counts cells, not pixels: a label and a darker mesh line appear every GraduationTagStep
		/// cells.
		/// </summary>
		private Size _graduationTagStep = new Size(5, 5);
		private int _graduationTagScale = 1;
		private Rect _visualBounds;
		/// <summary>
		/// The pixel size of one mesh cell. Scale keeps it between 20 and 20 + _maxLevel * step.
		/// </summary>
		private Size _basicSize = new Size(20, 20);

		/// <summary>
		/// Setting this does not invalidate the element, so a new size shows only at the next
		/// redraw.
		/// </summary>
		public Size BoardSize { get; set; } = new Size( 2000, 2000 );

		private Brush _meshBrush = Brushes.Gainsboro;
		private Brush _graduationTagLineBrush = Brushes.Gray;
		private Brush _coordinateAxisBrush = BrushBuilder.GetOrCreate("#464646");
		private DisplayElementType _diaplayElementType = DisplayElementType.Full;
		/// <summary>
		/// How many zoom steps have been taken since the cell size last wrapped around. It runs
		/// from 0 to _maxLevel.
		/// </summary>
		private int _currentScaleLevel = 0;
		private int _maxLevel = 9;

		public event ValueChangedEventHandler<Rect> VisualBoundsChanged;

		public event ValueChangedEventHandler<Size> BasicSizeChanged;
		public event ValueChangedEventHandler<Size> GraduationTagValueStepChanged;

		public event ValueChangedEventHandler<Size> GraduationTagStepChanged;

		public event ValueChangedEventHandler<double> GraduationTagScaleChanged;



		public MathMesh() {
			MeshPen = new Pen(MeshBrush, 1);
			GraduationTagLinePen = new Pen(GraduationTagLineBrush, 1);
			CoordinateAxesPen = new Pen(CoordinateAxisBrush, 2);

			// The child visuals are filled with the axis brush that is current at construction.
			// Setting CoordinateAxisBrush later does not repaint them.
			_visuals.Add(BuildAxisYArrow());
			_visuals.Add(BuildAxisXArrow());
			_visuals.Add( BuildAxisYText() );
			_visuals.Add( BuildAxisXText() );

			_visuals.ForEach( AddVisualChild );

			// The subscription comes after the four visuals are added, because the handler indexes
			// _visuals[0..3].
			VisualBoundsChanged += OnMeshVisualBoundsChanged;

			SnapsToDevicePixels = true;
		}

		/// <summary>
		/// BasicSize is set after the default constructor has run. Its change event fires before
		/// the caller can subscribe.
		/// </summary>
		public MathMesh(Size basicSize) : this() {
			this.BasicSize = basicSize;
		}
		/// <summary>
		/// Zooms in when scale is true and out when it is false. The cell size changes by step
		/// pixels each call, and both dimensions are taken from Width. For example, with step 2,
		/// zooming in from 20 takes the cell to 38 at level 9. The next zoom in changes the value
		/// step from 5 to 2, resets the cell to 20 and sets the level to 0.
		/// </summary>
		public void Scale(bool scale, double step = 2) {
			// With a step of 2 there are 9 levels (20 to 38). Any other step gets 19. This is
			// recomputed on every call.
			_maxLevel = Math.Abs(step - 2) < 0.0001 ? 9 : 19;
			if(scale) {
				if( _currentScaleLevel == _maxLevel ) {
					var value = GetNextConfig( this.GraduationTagValueStep.Width, true );
					this.GraduationTagValueStep = new Size( value, value );
					this.BasicSize = new Size( 20, 20 );
					_currentScaleLevel = 0;
				} else {

					this.BasicSize = new Size( this.BasicSize.Width + step, this.BasicSize.Width + step );
					_currentScaleLevel += 1;
				}
			} else {
				// Zooming out from level 0 mirrors the wrap: the value step grows, for example
				// from 5 to 10, and the cell jumps to 38.
				if( _currentScaleLevel == 0 ) {
					var value = GetNextConfig( this.GraduationTagValueStep.Width, false );
					this.GraduationTagValueStep = new Size( value, value );
					this.BasicSize = new Size( 38 , 38 );
					_currentScaleLevel = _maxLevel;
				} else {
					this.BasicSize = new Size( this.BasicSize.Width - step, this.BasicSize.Width - step );
					_currentScaleLevel -= 1;
				}
			}
		}

		public void ResetScale() {
			_currentScaleLevel = 0;
			this.GraduationTagValueStep = new Size( 5, 5 );
			this.BasicSize = new Size( 20, 20 );
		}

		/// <summary>
		/// Tests against the rectangle from (0,0) to BoardSize, in board coordinates.
		/// </summary>
		public bool Contains(Point point) {
			var rect = new Rect(new Point(), new Size( this.BoardSize.Width, this.BoardSize.Height));
			return rect.Contains( point );
		}

		#region public properties

		public Size BoardHalfSize {
			get {
				return new Size( this.BoardSize.Width / 2, this.BoardSize.Height / 2 );
			}
		}


		/// <summary>
		/// The mathematical (0,0) is always drawn at the centre of the board.
		/// </summary>
		public Point MathOrigin {
			get {
			
				return new Point(this.BoardHalfSize.Width, this.BoardHalfSize.Height );
			}
		}

		public DisplayElementType DispElementType {
			get {
				return _diaplayElementType;
			}
			set {
				_diaplayElementType = value;
				this.InvalidateVisual();
			}
		}

		public Brush MeshBrush {
			get {
				return _meshBrush;
			}
			// A new Pen is created instead of changing the old one's brush, because the MeshPen
			// setter freezes pens. The same applies to the other two brush setters.
			set {
				_meshBrush = value;
				this.MeshPen = new Pen( MeshBrush, 1 );
			}
		}

		public Pen MeshPen {
			get {
				return _meshPen;
			}
			// Freezing makes the pen read-only, so WPF can render it without tracking changes to
			// it.
			set {
				_meshPen = value; 
				if( _meshPen.CanFreeze ) {
					_meshPen.Freeze();
				}
				InvalidateVisual();
			}
		}

		public Brush GraduationTagLineBrush {
			get {
				return _graduationTagLineBrush;
			}
			set {
				_graduationTagLineBrush = value;
				GraduationTagLinePen = new Pen( GraduationTagLineBrush, 1 );
			}
		}

		public Pen GraduationTagLinePen {
			get {
				return _graduationTagLinePen;
			}
			set {
				_graduationTagLinePen = value;
				if( _graduationTagLinePen.CanFreeze ) {
					_graduationTagLinePen.Freeze();
				}
				InvalidateVisual();
			}
		}

		public Brush CoordinateAxisBrush {
			get {
				return _coordinateAxisBrush;
			}
			set {
				_coordinateAxisBrush = value;
				CoordinateAxesPen = new Pen( CoordinateAxisBrush, 2 );
			}
		}

		public Pen CoordinateAxesPen {
			get {
				return _coordinateAxisPen;
			}
			set {
				_coordinateAxisPen = value;
				if( _coordinateAxisPen.CanFreeze ) {
					_coordinateAxisPen.Freeze();
				}
				InvalidateVisual();
			}
		}

		public Size GraduationTagStep {
			get {
				return _graduationTagStep;
			}
			set {

				// A zero or negative step would stop the label loop in DrawGraduationTag from
				// advancing, so such values are ignored without error.
				if( value.Width <= 0 || value.Height <= 0 ) {
					return;
				}
				if( value.Equals( _graduationTagStep ) ) {
					return;
				}
				var oldValue = _graduationTagStep;
				_graduationTagStep = value;
				this.InvalidateVisual();
				var val = new ValueChangeEventArgs<Size>( oldValue, _graduationTagStep );
				this.GraduationTagStepChanged?.Invoke(this, val );
			}
		}

		/// <summary>
		/// Unlike the other setters, this one does no equality check, so it redraws and raises its
		/// event even when the value is unchanged.
		/// </summary>
		public int GraduationTagScale {
			get {
				return _graduationTagScale;
			}
			set {

				var oldValue = _graduationTagScale;
				_graduationTagScale = value;
				this.InvalidateVisual();
				var val = new ValueChangeEventArgs<double>( oldValue, _graduationTagScale );
				this.GraduationTagScaleChanged?.Invoke(this, val );
			}
		}

		public Size GraduationTagValueStep {
			get {
				return _graduationTagValueStep;
			}
			set {
				if( value.Equals( _graduationTagValueStep ) ) {
					return;
				}
				var oldValue = _graduationTagValueStep;
				_graduationTagValueStep = value;
				this.InvalidateVisual();
				var val = new ValueChangeEventArgs<Size>( oldValue, _graduationTagValueStep );
				this.GraduationTagValueStepChanged?.Invoke(this, val );
			}
		}
		public Size BasicSize {
			get {
				return _basicSize;
			}
			set {
				if( value.Equals( _basicSize ) ) {
					return;
				}
				var oldValue = _basicSize;
				_basicSize = value;
				this.InvalidateVisual();
				var val = new ValueChangeEventArgs<Size>( oldValue, _basicSize );
				this.BasicSizeChanged?.Invoke(this, val );
			}
		}

		public Rect VisualBounds {
			get {
				return _visualBounds;
			}
			// Changing the bounds does not redraw the board itself. The only effect is the event,
			// which moves the arrows and letters.
			internal set {
				if( value.Equals( _visualBounds ) ) { return; }
				var oldValue = _visualBounds;
				_visualBounds = value;
				var val = new ValueChangeEventArgs<Rect>( oldValue, _visualBounds );
				this.VisualBoundsChanged?.Invoke(this, val );
			}
		}

		public double LastGraduationTagValueStep { get; set; }

		#endregion

		/// <summary>
		/// Hides all four child visuals, the letters as well as the arrows, by setting their
		/// opacity to 0.
		/// </summary>
		internal void HideArrow() {
			_visuals.ForEach( x => x.Opacity = 0 );
		}
		internal void ShowArrow() {
			_visuals.ForEach( x => x.Opacity = 1 );
		}

		/// <summary>
		/// Keeps the Y arrow at the top of the visible area and the X arrow at its right edge. The
		/// positions are clamped to the board, so the arrows never leave it.
		/// </summary>
		private void OnMeshVisualBoundsChanged(object sender, ValueChangeEventArgs<Rect> e) {
			var y = e.NewValue.Y;
			if( y < 0 ) {
				y = 0;
			}
			// The arrow is 10 pixels wide, so subtracting 5 centres it on the vertical axis. The
			// "y" letter sits 20 pixels to the left and 5 pixels higher.
			this._visuals[ 0 ].Transform = new TranslateTransform( BoardSize.Width / 2 - 5, y );
			this._visuals[ 2 ].Transform = new TranslateTransform( BoardSize.Width / 2 - 5 - 20, y - 5 );
			var x = e.NewValue.Right;
			if( x > BoardSize.Width ) {
				x = BoardSize.Width;
			}
			// The X arrow is 10 pixels high and its tip is 5 pixels right of its origin.
			// Subtracting 5 on both axes puts the tip at the edge, centred on the horizontal axis.
			this._visuals[ 1 ].Transform = new TranslateTransform( x - 5, BoardSize.Height / 2 - 5 );
			this._visuals[ 3 ].Transform = new TranslateTransform( x - 5 - 3  , BoardSize.Height / 2 - 5 - 20 );
		}


		/// <summary>
		/// An upward triangle with apex (5,0) and base from (0,5) to (10,5). It is filled with a
		/// null pen, so the unstroked segments do not matter.
		/// </summary>
		private DrawingVisual BuildAxisYArrow() {
			var pathSeg = new PathSegmentCollection() {
				new LineSegment(new Point(0, 5 ), false ),
				new LineSegment(new Point(10, 5 ), false ),
			};
			var pathFigure1 = new PathFigure(new Point(5, 0), pathSeg, true);

			return BuildAxisArrowByPathFigure( pathFigure1 );

		}

		/// <summary>
		/// A right-pointing triangle with vertices (0,0), (5,5) and (0,10).
		/// </summary>
		private DrawingVisual BuildAxisXArrow() {
			var pathSeg = new PathSegmentCollection() {
				new LineSegment(new Point(5, 5 ), false ),
				new LineSegment(new Point(0, 10 ), false ),
				
			};
			var pathFigure1 = new PathFigure(new Point( ), pathSeg, true);
			return BuildAxisArrowByPathFigure( pathFigure1 );
		}

		private DrawingVisual BuildAxisArrowByPathFigure(PathFigure figure ) {
			var visual = new DrawingVisual();

			var geometryGroup = new PathGeometry( new[] { figure } );

			var dc = visual.RenderOpen();
			dc.DrawGeometry( this._coordinateAxisBrush, null, geometryGroup );
			dc.Close();

			return visual;
		}


		private DrawingVisual BuildAxisXText() {
			var visual = new DrawingVisual();
			var dc = visual.RenderOpen();
			var text = BuildFormattedText("x");
			dc.DrawGeometry( _coordinateAxisBrush, null, text.BuildGeometry( new Point() ) );
			dc.Close();
			return visual;
		}
		private DrawingVisual BuildAxisYText() {
			var visual = new DrawingVisual();
			var dc = visual.RenderOpen();
			var text = BuildFormattedText("y");
			dc.DrawGeometry( _coordinateAxisBrush, null, text.BuildGeometry( new Point() ) );
			dc.Close();
			return visual;
		}

		/// <summary>
		/// Draws pairs of lines outward from the origin, one on the left and one on the right,
		/// until the left line reaches x &lt;= 0. This assumes the origin is centred. The origin
		/// itself is skipped because the axis covers it.
		/// </summary>
		private void DrawVerticalMeshLine( DrawingContext dc ) {
			Func<double, Pen> penFunc = (double lineX) => {

				var offset = Math.Abs( ( lineX - BoardHalfSize.Width ) / this.BasicSize.Width / this.GraduationTagStep.Width );
				if( Math.Abs( Math.Truncate( offset ) - offset ) < FuncContext.Epsilon ) {
					return this._graduationTagLinePen;
				} else {
					return this._meshPen;
				}
			};

			var x = this.MathOrigin.X - BasicSize.Width;
			var xr = this.MathOrigin.X + BasicSize.Width;
			while( x > 0 ) {
				dc.DrawLine( penFunc( x ), new Point( x, 0 ), new Point( x, BoardSize.Height ) );
				dc.DrawLine( penFunc( xr ), new Point( xr, 0 ), new Point( xr, BoardSize.Height ) );
				x -= BasicSize.Width;
				xr += BasicSize.Width;
			}
		}

		/// <summary>
		/// Mirrors DrawVerticalMeshLine for rows. The sign flip is cancelled by Math.Abs.
		/// </summary>
		private void DrawHorizontalMeshLine( DrawingContext dc ) {
			Func<double, Pen> penFunc = (double lineY) => {

				var offset = Math.Abs( ( lineY - BoardSize.Height / 2) / -BasicSize.Height / GraduationTagStep.Height);
				if( Math.Abs( Math.Truncate( offset ) - offset ) < FuncContext.Epsilon ) {
					return this._graduationTagLinePen;
				} else {
					return this._meshPen;
				}
			};

			var y = this.MathOrigin.Y - BasicSize.Height;
			var yr = this.MathOrigin.Y + BasicSize.Height;
			while( y > 0 ) {
				dc.DrawLine( penFunc( y ), new Point( 0, y ), new Point( BoardSize.Width, y ) );
				dc.DrawLine( penFunc( yr ), new Point( 0, yr ), new Point( BoardSize.Width, yr ) );
				y -= BasicSize.Height;
				yr += BasicSize.Height;
			}
		}

		/// <summary>
		/// Draws 5-pixel ticks at every cell: ticks on the x axis hang below it, and ticks on the y
		/// axis extend to its right. Both start at the origin and move outward in pairs.
		/// </summary>
		private void DrawGraduation( DrawingContext dc ) {

			var y = MathOrigin.Y + 5;
			var x = MathOrigin.X;
			var xr = MathOrigin.X + BasicSize.Width;

			while( x > 0 ) {
				dc.DrawLine( _coordinateAxisPen, new Point( x, y ), new Point( x, MathOrigin.Y ) );
				dc.DrawLine( _coordinateAxisPen, new Point( xr, y ), new Point( xr, MathOrigin.Y ) );
				x -= BasicSize.Width;
				xr += BasicSize.Width;
			}
			x = MathOrigin.X + 5;
			var yl = MathOrigin.Y;
			var yld = MathOrigin.Y + BasicSize.Height ;
			while( yl > 0 ) {
				dc.DrawLine( _coordinateAxisPen, new Point( x, yl ), new Point( MathOrigin.X, yl ) );
				dc.DrawLine( _coordinateAxisPen, new Point( x, yld ), new Point( MathOrigin.X, yld ) );
				yl -= BasicSize.Height;
				yld += BasicSize.Height;
			}

		}

		private void DrawGraduationTag( DrawingContext dc ) {

			// The step is in pixels: cell size times cells per label. For example, 20 * 5 = 100.
			double step = this.BasicSize.Width * GraduationTagStep.Width;
			var y = MathOrigin.Y + 5;

			Action<double, double> DrawXTagValue = (double xL, double yL) => {
				this.DrawAxisXTagValue( dc , xL, yL );
			};
			var x = MathOrigin.X;
			var xr = MathOrigin.X + step;
			while( x > 0 ) {
				DrawXTagValue( x, y );
				DrawXTagValue( xr, y );
				x -= step;
				xr += step;
			}

			Action<double, double> DrawYTagValue = (double xL, double yL) => {
				this.DrawAxisYTagValue( dc, xL, yL );
			};
			step = this.BasicSize.Height * GraduationTagStep.Height;
			double c = MathOrigin.X - 7;
			// Both cursors start one step below the origin. yl moves up through the origin and yl1
			// moves down, while the zero label is skipped in DrawAxisYTagValue.
			var yl = MathOrigin.Y + step;
			var yl1 = MathOrigin.Y + step;
			while( yl > 0 ) {
				DrawYTagValue( c, yl );
				DrawYTagValue( c, yl1 );
				yl -= step;
			yl1 += step;
			}

		}

		private void DrawAxisXTagValue( DrawingContext dc, double x, double y ) {
			// Pixel offset, divided by cell size, times scale, divided by cells per label, times
			// value step. For example, an offset of 100 with cell 20, scale 1, step 5 and value
			// step 5 gives 100/20*1/5*5 = 5.
			var value = ( x - BoardHalfSize.Width ) / this.BasicSize.Width * this.GraduationTagScale / this.GraduationTagStep.Width * this.GraduationTagValueStep.Width;
			var formatText = BuildFormattedText( value.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
			// The label is centred on the tick. The white rectangle hides the mesh lines behind
			// the text.
			var newX = x - formatText.Width / 2;
			dc.DrawRectangle( Brushes.White, null, new Rect( newX, y, formatText.Width, formatText.Height ) );
			dc.DrawText( formatText, new Point( newX, y ) );

		}
		private void DrawAxisYTagValue( DrawingContext dc, double x, double y ) {
			var value = ( y - BoardHalfSize.Height ) / -this.BasicSize.Height * this.GraduationTagScale / this.GraduationTagStep.Height * this.GraduationTagValueStep.Height;
			// The origin already shows "0" from the x axis, so it is not labelled again.
			if( value == 0 ) {
				return;
			}
			var formatText = BuildFormattedText( value.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
			// The label is right-aligned to x and vertically centred on the tick.
			var newX = x - formatText.Width;
			var newY = y - formatText.Height / 2;
			dc.DrawRectangle( Brushes.White, null, new Rect( newX, newY, formatText.Width, formatText.Height ) );
			dc.DrawText( formatText, new Point( newX, newY ) );


		}

		private void DrawCoordinateAxis( DrawingContext dc ) {
			dc.DrawLine( _coordinateAxisPen, new Point( MathOrigin.X, 0 ), new Point( MathOrigin.X, BoardSize.Height ) );
			dc.DrawLine( _coordinateAxisPen, new Point( 0, MathOrigin.Y ), new Point( BoardSize.Width, MathOrigin.Y ) );
		}

		/// <summary>
		/// Labels use a fixed font family and black text. Numbers are formatted with the invariant
		/// culture, but the text is laid out with the current culture.
		/// </summary>
		private FormattedText BuildFormattedText( String text, int fontSize = 15 ) {
			return new FormattedText(
				text,
				CultureInfo.CurrentCulture,
				FlowDirection.LeftToRight,
				new Typeface( new FontFamily( "微软雅黑" ), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal ),
				fontSize,
				Brushes.Black );
		}

		/// <summary>
		/// Steps a value through the 1-2-5 series. For example, zooming in goes 5→2, 2→1 and 1→0.5,
		/// and zooming out goes 5→10, 10→20 and 20→50. Later matches override earlier ones. A value
		/// not on the series gives 1.
		/// </summary>
		private double GetNextConfig( double currentTagValue, bool scale ) {
			double newValue = 1;
			// For 5, log10(5/5) = 0 is a whole number, so the result is 5*0.4 = 2 on zoom in or 10
			// on zoom out.
			var value = Math.Log10( currentTagValue / 5 );
			if( Math.Abs( value - Math.Truncate( value ) ) < FuncContext.Epsilon ) {
				if( scale ) {
					newValue = currentTagValue * 0.4;
				} else {
					newValue = currentTagValue * 2;
				}
			}
			var value2 = Math.Log10( currentTagValue / 2 );
			if( Math.Abs( value2 - Math.Truncate( value2 ) ) < FuncContext.Epsilon ) {
				if( scale ) {
					newValue = currentTagValue * 0.5;
				} else {
					newValue = currentTagValue * 2.5;
				}
			}

			// For 10, log10(10) = 1, so the result is 5 on zoom in or 20 on zoom out.
			var value1 = Math.Log10( currentTagValue );
			if( Math.Abs( value1 - Math.Truncate( value1 ) ) < FuncContext.Epsilon ) {
				if( scale ) {
					newValue = currentTagValue * 0.5;
				} else {
					newValue = currentTagValue * 2;
				}
							}
			return newValue;
		}

		/// <summary>
		/// Parts are drawn in layer order: the mesh first, then the axes over it, then the ticks,
		/// then the labels on top.
		/// </summary>
		protected override void OnRender( DrawingContext dc ) {

			base.OnRender( dc );
			if( DispElementType.HasFlag( DisplayElementType.Mesh ) ) {
				DrawVerticalMeshLine( dc );
				DrawHorizontalMeshLine( dc );
			}
			if( DispElementType.HasFlag( DisplayElementType.CoordinateAxis ) ) {
				DrawCoordinateAxis( dc );
			}
			if( DispElementType.HasFlag( DisplayElementType.Graduation ) ) {
				DrawGraduation( dc );
			}
			if( DispElementType.HasFlag( DisplayElementType.GraduationTag ) ) {
				DrawGraduationTag( dc );
			}

		}

		/// <summary>
		/// Only the four arrow and letter visuals are children. Everything else is drawn directly
		/// in OnRender.
		/// </summary>
		protected override int VisualChildrenCount {
			get {
				return _visuals.Count;
			}
		}

		protected override Visual GetVisualChild( int index ) {
			return _visuals[ index ];
		}

		/// <summary>
		/// Returning null makes the board invisible to hit testing, so mouse input reaches whatever
		/// lies beneath it.
		/// </summary>
		protected override HitTestResult HitTestCore( PointHitTestParameters hitTestParameters ) {
			return null;
		}

		protected override GeometryHitTestResult HitTestCore( GeometryHitTestParameters hitTestParameters ) {
			return null;
		}

		/// <summary>
		/// A bit-flag set. Full combines the four parts. None has its own bit that no part checks,
		/// so it draws nothing.
		/// </summary>
		public enum DisplayElementType {
			Full = Graduation | GraduationTag | CoordinateAxis | Mesh,
			Graduation = 1 << 0,
			GraduationTag = 1 << 4,
			CoordinateAxis = 1 << 8,
			Mesh = 1 << 12,
			None = 1 << 16
		}

	}
}
