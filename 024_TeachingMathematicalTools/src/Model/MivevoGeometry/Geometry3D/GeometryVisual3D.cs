/*
 * Renders a builder-produced 3D solid as WPF models and keeps its projected 2D lines, planes,
 * per-group line brushes and per-surface fills in step with it. Changes to the dependency
 * properties, assigning a GeometryBuilder, or the builder reporting a changed viewport all lead to
 * UpdateGeometryAndBounds, which rebuilds surfaces, then planes, then lines, and then reports the
 * builder's Border through BoundsChanged. Each surface is built twice: one copy goes into Surfaces
 * and is painted on its front faces, the other into BackSurfaces and is painted on its back faces.
 * Index i in SurfaceBrushes styles both copies. Hit tests map a screen point back to a line's
 * GroupFlag or to a surface index, so the Fill methods can restyle just that part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.Core.Extensions;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using Teaching.MathematicalTools.Windows;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// Abstract base for solids; subclasses supply GeometrySize and cloning, and may override
    /// GetSurfaces and CalculateTextureCoordinates to change how surfaces and their textures are
    /// produced.
    /// </summary>
    public abstract class GeometryVisual3D : RenderingModelVisual3D
    {
        #region Dependency Properties

        /// <summary>
        /// A change rebuilds all geometry. WPF does not invoke property-changed callbacks for
        /// default values, so none of these callbacks runs at construction; the first build happens
        /// when a GeometryBuilder is assigned.
        /// </summary>
        public static readonly DependencyProperty SmoothnessProperty = DependencyProperty.Register("Smoothness", typeof (int), typeof (GeometryVisual3D), new PropertyMetadata(100, (o, args) => ((GeometryVisual3D)o).UpdateGeometryAndBounds()));
        public int Smoothness { get { return (int) GetValue(SmoothnessProperty); } set { SetValue(SmoothnessProperty, value); } }

        /// <summary>
        /// Only the lines are rebuilt here, not surfaces or planes.
        /// </summary>
        public static readonly DependencyProperty LineThicknessProperty = DependencyProperty.Register("LineThickness", typeof (double), typeof (GeometryVisual3D), new PropertyMetadata(2.0, (o, args) => ((GeometryVisual3D)o).UpdateLinesAndBounds()));
        public double LineThickness { get { return (double) GetValue(LineThicknessProperty); } set { SetValue(LineThicknessProperty, value); } }

        /// <summary>
        /// Changing the default brush passes toUseDefault as true, which discards every per-group
        /// brush in LineBrushes and gives all groups the new brush.
        /// </summary>
        public static readonly DependencyProperty LineBrushProperty = DependencyProperty.Register("LineBrush", typeof (Brush), typeof (GeometryVisual3D), new PropertyMetadata(Brushes.Black, (o, args) => ((GeometryVisual3D)o).UpdateLinesBrush(true, true)));
        public Brush LineBrush { get { return (Brush) GetValue(LineBrushProperty); } set { SetValue(LineBrushProperty, value); } }

        /// <summary>
        /// Keys are line GroupFlag values. Assigning a dictionary keeps its entries and only adds
        /// LineBrush for groups it lacks, then raises LinesUpdated.
        /// </summary>
        public static readonly DependencyProperty LineBrushesProperty = DependencyProperty.Register("LineBrushes", typeof(IDictionary<int, Brush>), typeof(GeometryVisual3D), new PropertyMetadata(null, (o, args) => ((GeometryVisual3D)o).UpdateLinesBrush(false, true)));
        public IDictionary<int, Brush> LineBrushes { get { return (IDictionary<int, Brush>)GetValue(LineBrushesProperty); } set { SetValue(LineBrushesProperty, value); } }

        /// <summary>
        /// One SurfaceInfo per surface index; entry i styles both Surfaces.Children[i] and
        /// BackSurfaces.Children[i].
        /// </summary>
        public static readonly DependencyProperty SurfaceBrushesProperty = DependencyProperty.Register("SurfaceBrushes", typeof (IList<SurfaceInfo>), typeof (GeometryVisual3D), new PropertyMetadata(null, (o, args) => ((GeometryVisual3D)o).ApplyFillBrushToSurfaces()));
        public IList<SurfaceInfo> SurfaceBrushes { get { return (IList<SurfaceInfo>) GetValue(SurfaceBrushesProperty); } set { SetValue(SurfaceBrushesProperty, value); } }

        /// <summary>
        /// When false, UpdateSurfaces leaves both surface groups empty, and FillSurface and
        /// FillBackSurface use transparent materials for single models.
        /// </summary>
        public static readonly DependencyProperty IsSurfaceVisibleProperty = DependencyProperty.Register("IsSurfaceVisible", typeof (bool), typeof (GeometryVisual3D), new PropertyMetadata(true, (o, args) => ((GeometryVisual3D)o).UpdateGeometryAndBounds()));
        public bool IsSurfaceVisible { get { return (bool) GetValue(IsSurfaceVisibleProperty); } set { SetValue(IsSurfaceVisibleProperty,value);} }

        /// <summary>
        /// When false, lines are not built and per-frame viewport checks are skipped, while
        /// surfaces and planes are still rebuilt.
        /// </summary>
        public static readonly DependencyProperty IsLineVisibleProperty = DependencyProperty.Register("IsLineVisible", typeof (bool), typeof (GeometryVisual3D), new PropertyMetadata(true, (o, args) => ((GeometryVisual3D)o).UpdateGeometryAndBounds()));
        public bool IsLineVisible { get { return (bool) GetValue(IsLineVisibleProperty); } set { SetValue(IsLineVisibleProperty, value); } }

        /// <summary>
        /// Only forwarded to the builder's IsVisibilitySensitive; no rebuild follows from the
        /// change.
        /// </summary>
        public static readonly DependencyProperty IsLineVisibilitySensitiveProperty = DependencyProperty.Register("IsLineVisibilitySensitive", typeof(bool), typeof(GeometryVisual3D), new PropertyMetadata(true, (o, args) => ((GeometryVisual3D)o).UpdateVisibilitySensitive()));
        public bool IsLineVisibilitySensitive { get { return (bool)GetValue(IsLineVisibilitySensitiveProperty); } set { SetValue(IsLineVisibilitySensitiveProperty, value); } }

        /// <summary>
        /// Attached index read by GetSurfaceIndex for models that are not direct children of
        /// Surfaces; -1 means no index.
        /// </summary>
        protected static readonly DependencyProperty SurfaceIdProperty = DependencyProperty.RegisterAttached("SurfaceId", typeof(int), typeof(GeometryVisual3D), new PropertyMetadata(-1));
        protected static void SetSurfaceId(DependencyObject element, int value) { element.SetValue(SurfaceIdProperty, value); }
        protected static int GetSurfaceId(DependencyObject element) { return (int)element.GetValue(SurfaceIdProperty); }

        #endregion Dependency Properties

        #region Properties

        /// <summary>
        /// Backing field for GeometryBuilder; UpdateVisibilitySensitive reads it directly.
        /// </summary>
        private GeometryBuilder gemotrybuilder;

        public abstract Size3D GeometrySize { get; set; }

        /// <summary>
        /// Last Border reported through OnBoundsChanged, used as the old value for the next
        /// comparison.
        /// </summary>
        public Rect Bounds { get; set; }

        /// <summary>
        /// Filled in place by UpdateLines, which casts it to IList, so it must hold a mutable list.
        /// </summary>
        public IEnumerable<Line3DProjection> Lines { get; set; }

        /// <summary>
        /// Filled in place by UpdatePlanes, which casts it to List.
        /// </summary>
        public IEnumerable<Plane3DProjection> Planes { get; set; }

        public Model3DGroup Surfaces { get; set; }

        public Model3DGroup Edges { get; set; }

        public Model3DGroup Outlines { get; set; }

        public Model3DGroup BackSurfaces { get; set; }

        public GeometryBuilder GeometryBuilder
        {
            get { return this.gemotrybuilder; }
            // A new builder inherits the old builder's Visibiles list and the current
            // IsLineVisibilitySensitive value before the full rebuild, so per-line visibility
            // carries over when the builder is replaced.
            protected set
            {
                if (this.gemotrybuilder != value)
                {
                    IList<bool> visibles = null;
                    if (this.gemotrybuilder != null)
                        visibles = this.gemotrybuilder.Visibiles;
                    this.gemotrybuilder = value;
                    this.gemotrybuilder.IsVisibilitySensitive = this.IsLineVisibilitySensitive;
                    if (visibles != null)
                        this.gemotrybuilder.Visibiles = visibles;
                    this.UpdateGeometryAndBounds();
                }
            }
        }

        #endregion Properties
        
        /// <summary>
        /// All six collections are created here and are never replaced by this class; updates clear
        /// and refill them in place, so references taken by consumers stay valid.
        /// </summary>
        protected GeometryVisual3D()
        {
            Lines = new List<Line3DProjection>();
            Planes = new List<Plane3DProjection>();
            Surfaces = new Model3DGroup();
            Edges = new Model3DGroup();
            Outlines = new Model3DGroup();
            BackSurfaces = new Model3DGroup();
            // Children draw in collection order: edges, outlines, back surfaces and then front
            // surfaces.
            Content = new Model3DGroup
            {
                Children = new Model3DCollection
                {
                    Edges,
                    Outlines,
                    BackSurfaces,
                    Surfaces
                }
            };
        }

        #region Events

        public event ValueChangedEventHandler<Rect> BoundsChanged;

        public event Action<IEnumerable<Line3DProjection>> LinesUpdated;

        #endregion Events

        #region Abstract methods

        protected virtual Model3DGroup GetSurfaces()
        {
            return this.GeometryBuilder.BuildSurfaces();
        }

        protected virtual PointCollection CalculateTextureCoordinates(int surfaceId, bool isBack)
        {
            return new PointCollection();
        }

        /// <summary>
        /// Asks the builder whether the viewport changed, passing false rather than ForceToUpdate's
        /// true, and rebuilds everything only when it reports a change.
        /// </summary>
        protected override void OnCompositionTargetRendering()
        {
            if (!this.IsLineVisible || this.GeometryBuilder == null)
                return;
            if (this.GeometryBuilder.UpdateViewPort3D(false))
            {
                this.UpdateGeometryAndBounds();
            }
        }

        /// <summary>
        /// Four texture corners for a quad, listed in the order (0,0), (0,1), (1,1), (1,0).
        /// </summary>
        protected PointCollection GetRectTextureCoordinates()
        {
            return new PointCollection
            {
                new Point(0, 0),
                new Point(0, 1),
                new Point(1, 1),
                new Point(1, 0),
            };
        }

        /// <summary>
        /// Maps a circle onto the unit texture square. The first entry is the centre (0.5,0.5), and
        /// each point follows, scaled by the diameter using its X and Z. For example, with radius
        /// 2, point (2,0,0) maps to (1,0.5) and point (0,0,-2) maps to (0.5,0).
        /// </summary>
        protected PointCollection GetCircleTextureCoordinates(IList<Point3D> points, double radius)
        {
            var pointCollectons = new PointCollection
            {
                new Point(0.5, 0.5),
            };
            if (points != null)
            {
                points.ForEach(item => pointCollectons.Add(new Point(0.5 + item.X / (2 * radius), 0.5 + item.Z / (2 * radius))));
            }
            
            return pointCollectons;
        }

        protected abstract GeometryVisual3D InnerDeepClone();

        #endregion Abstract methods

        #region Public methods

        /// <summary>
        /// Converts a model-space point to screen coordinates through the builder, so a
        /// GeometryBuilder must be set.
        /// </summary>
        public Point VisualToScreen(Point3D point)
        {
            return this.GeometryBuilder.TransformToScreen(point);
        }

        /// <summary>
        /// Recolours every line that shares the hit line's GroupFlag, because brushes are keyed by
        /// group rather than by segment, then notifies LinesUpdated listeners.
        /// </summary>
        public bool FillLine(Brush brush, Point point, float tolerance = 15)
        {
            var line = this.HitLine(point, tolerance);
            if (line != null)
            {
                this.LineBrushes[line.Value.GroupFlag] = brush;
                this.OnLinesUpdated(this.Lines);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Contains compares structs field by field, so a copy with equal fields also matches.
        /// </summary>
        public bool FillLine(Brush brush, Line3DProjection line)
        {
            if (this.Lines.Contains(line))
            {
                this.LineBrushes[line.GroupFlag] = brush;
                this.OnLinesUpdated(this.Lines);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the colour and drops the texture, so FillSurface(id) falls back to ColorFill.
        /// The back copy is repainted only when a back model with that index exists.
        /// </summary>
        public bool FillSurface(Brush brush, Point point)
        {
            var surface = this.HitSurface(point);
            if (surface == null)
                return false;
            var id = this.GetSurfaceIndex(surface);
            if (id >= 0 && this.SurfaceBrushes.Count > id)
            {
                this.SurfaceBrushes[id].ColorFill = brush;
                this.SurfaceBrushes[id].Texture = null;
                FillSurface(id);
                if (this.BackSurfaces.Children.Count > id)
                {
                    FillBackSurface(id);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like the point-based overload, but it also clears ImageFill along with Texture.
        /// </summary>
        public bool FillSurface(Brush brush, Model3D surface)
        {
            if (surface == null)
            {
                return false;
            }
            var id = this.GetSurfaceIndex(surface);
            if (id < 0 || this.SurfaceBrushes.Count <= id)
            {
                return false;
            }
            this.SurfaceBrushes[id].ColorFill = brush;
            this.SurfaceBrushes[id].ImageFill = null;
            this.SurfaceBrushes[id].Texture = null;
            FillSurface(id);
            if (id < this.BackSurfaces.Children.Count)
            {
                FillBackSurface(id);
            }
            return true;
        }

        /// <summary>
        /// A null surface targets index 0. The loop body returns, so it runs at most once: it
        /// replaces the entry when the index is below SurfaceBrushes.Count, and otherwise the
        /// method returns false.
        /// </summary>
        public bool FillSurface(SurfaceInfo surfaceInfo, Model3D surface)
        {
            var id = 0;
            if (surface != null)
            {
                id = GetSurfaceIndex(surface);
            }
            if (id >= 0)
            {
                var end = this.SurfaceBrushes.Count;
                while (end > id)
                {
                    this.SurfaceBrushes[id] = surfaceInfo;
                    FillSurface(id);
                    end = id;
                    if (end < this.BackSurfaces.Children.Count)
                    {
                        FillBackSurface(id);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same path as the per-frame check, but it passes true to the builder's viewport update.
        /// </summary>
        public void ForceToUpdate()
        {
            if (!this.IsLineVisible || this.GeometryBuilder == null)
                return;
            if (this.GeometryBuilder.UpdateViewPort3D(true))
            {
                this.UpdateGeometryAndBounds();
            }
        }

        /// <summary>
        /// Converts the point from the viewport parent's coordinates into the viewport, then
        /// subtracts the GeometryViewport3D visual offset so it matches the space of the projected
        /// Start and End points. Only visible lines are tested, and the first one within tolerance
        /// pixels is returned.
        /// </summary>
        public Line3DProjection? HitLine(Point point, float tolerance = 15)
        {
            var viewport3D = Visual3DHelper.GetViewport3D(this);
            if (viewport3D == null)
                return null;
            var parent = viewport3D.Parent as UIElement;
            if (parent != null)
                point = parent.TranslatePoint(point, viewport3D);
            // The cast assumes the containing viewport is a GeometryViewport3D.
            point -= ((GeometryViewport3D)viewport3D).GetVisualOffset();
            foreach (var line in this.Lines.Where(x => x.IsVisible))
            {
                if (MathHelper.IsPointOnLine(line.Start, line.End, point, tolerance))
                    return line;
            }
            return null;
        }

        /// <summary>
        /// Uses WPF ray hit testing and returns the top-level surface that owns the hit model: the
        /// model itself when it sits directly in Surfaces, or the Model3DGroup that contains it.
        /// </summary>
        public Model3D HitSurface(Point point)
        {
            var viewport3D = Visual3DHelper.GetViewport3D(this);
            if (viewport3D == null)
                return null;
            var parent = viewport3D.Parent as UIElement;
            if (parent != null)
                point = parent.TranslatePoint(point, viewport3D);
            RayHitTestResult hitTestResult = VisualTreeHelper.HitTest(viewport3D, point) as RayHitTestResult;
            if (hitTestResult != null)
            {
                var model = hitTestResult.ModelHit as GeometryModel3D;
                if (model != null)
                {
                    var index = Surfaces.Children.IndexOf(model);
                    if (index >= 0)
                        return Surfaces.Children[index] as GeometryModel3D;
                    foreach (var item in Surfaces.Children.OfType<Model3DGroup>())
                    {
                        if (item.Children.Contains(model))
                            return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Position in Surfaces.Children, or the attached SurfaceId (-1 by default) when the model
        /// is not a direct child.
        /// </summary>
        public int GetSurfaceIndex(Model3D surface)
        {
            var id = Surfaces.Children.IndexOf(surface);
            if (id < 0)
                id = GetSurfaceId(surface);
            return id;
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// 当线段更新完毕时触发
        /// </summary>
        /// <param name="lines"></param>
        private void OnLinesUpdated(IEnumerable<Line3DProjection> lines = null)
        {
            this.LinesUpdated?.Invoke(lines ?? this.Lines);
        }

        /// <summary>
        /// Edges and Outlines are emptied here but not refilled in this class. The line list is
        /// rebuilt only when lines are visible, and brushes are then added for any new GroupFlag
        /// before listeners are told.
        /// </summary>
        private void UpdateLines()
        {
            this.Edges.Children.Clear();
            this.Outlines.Children.Clear();
            IList<Line3DProjection> lines = (IList<Line3DProjection>)Lines;
            lines.Clear();
            if (this.GeometryBuilder != null && IsLineVisible)
            {
                this.GeometryBuilder.BuildLines().ForEach(item => lines.Add(item));
            }
            UpdateLinesBrush();
            OnLinesUpdated(Lines);
        }

        /// <summary>
        /// Assigning a new dictionary fires the LineBrushes property callback, which fills brushes
        /// and raises LinesUpdated once before the call below runs.
        /// </summary>
        private void UpdateLinesBrush(bool toUseDefault = false, bool toTriggerEvent = false)
        {
            if (this.LineBrushes == null)
            {
                this.LineBrushes = new Dictionary<int, Brush>();
            }
            this.ApplyLineBrushToLines(toUseDefault, toTriggerEvent);
        }

        /// <summary>
        /// GetSurfaces is called twice, so front and back use separate results: one is painted on
        /// front faces, the other on back faces.
        /// </summary>
        private void UpdateSurfaces()
        {
            Surfaces.Children.Clear();
            BackSurfaces.Children.Clear();
            if (this.GeometryBuilder == null)
                return;
            if (!IsSurfaceVisible)
                return;
            this.GetSurfaces().Children?.ForEach(item => Surfaces.Children.Add(item));
            this.GetSurfaces().Children?.ForEach(item => BackSurfaces.Children.Add(item));
            ApplyFillBrushToSurfaces();
        }

        /// <summary>
        /// Planes are rebuilt regardless of IsSurfaceVisible and IsLineVisible.
        /// </summary>
        private void UpdatePlanes()
        {
            var planes = (List<Plane3DProjection>)Planes;
            planes.Clear();
            if (this.GeometryBuilder != null)
            {
                var panels = this.GeometryBuilder.BuildPlanes();

                panels?.ForEach(item => planes.Add(item));
            }
        }

        private void UpdateVisibilitySensitive()
        {
            if (this.gemotrybuilder != null)
                this.gemotrybuilder.IsVisibilitySensitive = IsLineVisibilitySensitive;
        }

        /// <summary>
        /// It passes the builder's Border as both the new and old bounds, so OnBoundsChanged
        /// returns without changing Bounds or raising BoundsChanged.
        /// </summary>
        private void UpdateLinesAndBounds()
        {
            UpdateLines();
            if (this.GeometryBuilder != null)
            {
                OnBoundsChanged(this.GeometryBuilder.Border, this.GeometryBuilder.Border);
            }
        }

        /// <summary>
        /// Order matters: surfaces must exist before their brushes are applied, and lines are
        /// rebuilt before Border is read for the bounds event.
        /// </summary>
        private void UpdateGeometryAndBounds(bool forceToUpdate = false)
        {
            UpdateSurfaces();
            UpdatePlanes();
            UpdateLines();
            if (this.GeometryBuilder != null)
            {
                OnBoundsChanged(this.GeometryBuilder.Border);
            }
        }

        /// <summary>
        /// With no old value, the stored Bounds is compared. Equal rectangles produce no update and
        /// no event.
        /// </summary>
        private void OnBoundsChanged(Rect newBounds, Rect? oldBounds = null)
        {
            oldBounds = oldBounds ?? this.Bounds;
            if (oldBounds.Value == newBounds)
                return;
            this.Bounds = newBounds;
            this.BoundsChanged?.Invoke(this, new ValueChangeEventArgs<Rect>(oldBounds.Value, newBounds));
        }

        /// <summary>
        /// Collects the distinct GroupFlag values of the current lines. For example, lines with
        /// flags 0, 0 and 1 and LineBrushes {0: red}: with toUseDefault false this adds {1:
        /// LineBrush} and keeps red; with true it clears everything and maps both 0 and 1 to
        /// LineBrush. Keys for groups that no longer exist are kept in the false case.
        /// </summary>
        private void ApplyLineBrushToLines(bool toUseDefault = false, bool toTriggerEvent = false)  //绘制的线条与填充的线条
        {
            var dics = this.Lines.Select(line => line.GroupFlag).Distinct().ToArray();
            if (toUseDefault)
            {
                LineBrushes.Clear();
                for (int i = 0; i < dics.Length; i++)
                {
                    var index = dics[i];
                    LineBrushes.Add(index, this.LineBrush);
                }
            }
            else
            {
                foreach (var item in dics.Where(x => !LineBrushes.ContainsKey(x)))
                {
                    LineBrushes.Add(item, this.LineBrush);
                }
            }
            if (toTriggerEvent)
                OnLinesUpdated(null);
        }

        /// <summary>
        /// When no brushes exist, one transparent entry is created per front surface. Assigning the
        /// new list fires the SurfaceBrushes callback, which re-enters this method while the list
        /// is still empty, so that nested pass does nothing. Surfaces whose index is beyond
        /// SurfaceBrushes.Count keep their built materials.
        /// </summary>
        private void ApplyFillBrushToSurfaces()
        {
            var surfaceCount = Surfaces.Children.Count;
            var backSurfaceCount = BackSurfaces.Children.Count;
            if (SurfaceBrushes == null)
            {
                SurfaceBrushes = new List<SurfaceInfo>(surfaceCount);
                for (int i = 0; i < surfaceCount; i++)
                {
                    SurfaceBrushes.Add(new SurfaceInfo { ColorFill = Brushes.Transparent });
                }
            }
            for (int i = 0; i < SurfaceBrushes.Count; i++)
            {
                if (i < surfaceCount)
                    this.FillSurface(i);
                if (i < backSurfaceCount)
                    this.FillBackSurface(i);
            }
        }

        /// <summary>
        /// Makes both faces transparent, either on a single model or on each GeometryModel3D in a
        /// group.
        /// </summary>
        private void ClearSurface(int id)
        {
            var surface = Surfaces.Children[id];
            var model = surface as GeometryModel3D;
            if (model != null)
            {
                model.Material = new DiffuseMaterial(Brushes.Transparent);
                model.BackMaterial = new DiffuseMaterial(Brushes.Transparent);
            }
            else
            {
                var models = surface as Model3DGroup;
                if (models == null)
                    return;
                var surfaces = models.Children.OfType<GeometryModel3D>();
                surfaces?.ForEach((e, i) =>
                {
                    e.Material = new DiffuseMaterial(Brushes.Transparent);
                    e.BackMaterial = new DiffuseMaterial(Brushes.Transparent);

                }
               );

            }
        }

        /// <summary>
        /// Texture takes priority over ColorFill. Front copies get only Material and a null
        /// BackMaterial, leaving back faces to the BackSurfaces copy.
        /// </summary>
        private void FillSurface(int id)
        {
            var imageBrush = SurfaceBrushes[id].Texture;
            var background = imageBrush ?? SurfaceBrushes[id].ColorFill;
            var surface = Surfaces.Children[id];
            var geometrySurface = surface as GeometryModel3D;
            var material = new DiffuseMaterial(IsSurfaceVisible ? background : Brushes.Transparent);
            if (geometrySurface == null)
            {
                var models = surface as Model3DGroup;
                if (models != null)
                {
                    // For a group of panels, each child gets its own brush clone. An image brush
                    // is sliced into equal vertical strips, taken from the right: with 4 panels,
                    // perWidth is 0.25, child 0 shows x from 0.75 and child 3 shows x from 0.
                    var panelCount = models.Children.Count;
                    var perWidth = 1.0 / panelCount;
                    var surfaces = models.Children.OfType<GeometryModel3D>();
                    // Unlike the single-model branch below, this path uses background directly
                    // rather than checking IsSurfaceVisible.
                    surfaces?.ForEach((e, i) =>
                        {
                            var backsurfaceBrush1 = background.Clone();
                            var imagebrush = backsurfaceBrush1 as ImageBrush;
                            if (imagebrush != null)
                                imagebrush.Viewbox = new Rect(1 - (i + 1) * perWidth, 0, perWidth, 1);
                            var materialred = new DiffuseMaterial(backsurfaceBrush1);
                            e.Material = materialred;
                            e.BackMaterial = null;
                        }
                    );
                }
            }
            if (geometrySurface != null)
            {
                geometrySurface.Material = material;
                geometrySurface.BackMaterial = null;
            }
            // Texture coordinates are set only for textured fills, using the subclass's front-face
            // coordinates.
            if (imageBrush != null)
                SetSurfaceTextureCoordinates(surface, this.CalculateTextureCoordinates(id, false));
        }

        /// <summary>
        /// The mirror of FillSurface for the back copy: Material is null and BackMaterial carries
        /// the fill, so only back faces are painted. Back entries that are groups are left
        /// unchanged.
        /// </summary>
        private void FillBackSurface(int id)
        {
            var geometrySurface = BackSurfaces.Children[id] as GeometryModel3D;
            if (geometrySurface == null)
                return;
            var imageBrush = SurfaceBrushes[id].Texture;
            var background = imageBrush ?? SurfaceBrushes[id].ColorFill;
            geometrySurface.Material = null;
            geometrySurface.BackMaterial = new DiffuseMaterial(IsSurfaceVisible ? background : Brushes.Transparent);
            if (imageBrush != null)
                SetSurfaceTextureCoordinates(geometrySurface, this.CalculateTextureCoordinates(id, true));
        }

        /// <summary>
        /// The same PointCollection instance is assigned to every mesh in a group, so all panels
        /// share one set of coordinates.
        /// </summary>
        private void SetSurfaceTextureCoordinates(Model3D surface, PointCollection textureCoordinate)
        {
            if (surface == null)
            {
                throw new ArgumentNullException();
            }
            var model = surface as GeometryModel3D;
            var mesh = (MeshGeometry3D)model?.Geometry;
            if (mesh != null)
            {
                mesh.TextureCoordinates = textureCoordinate;
            }
            else
            {
                var models = surface as Model3DGroup;
                if (models != null)
                {
                    for (int i = 0, end = models.Children.Count(); i < end; i++)
                    {
                        var emodel = models.Children[i] as GeometryModel3D;
                        var emesh = emodel?.Geometry as MeshGeometry3D;
                        if (emesh != null)
                        {
                            emesh.TextureCoordinates = textureCoordinate;
                        }
                    }
                }
            }
        }

        #endregion Private methods
    }

    /// <summary>
    /// One projected edge: 3D endpoints, their 2D screen positions, visibility, and the GroupFlag
    /// that selects its brush in LineBrushes.
    /// </summary>
    public struct Line3DProjection
    {
        public Point3D Start3D { get; set; }

        public Point3D End3D { get; set; }

        public Point Start { get; set; }

        public Point End { get; set; }

        public bool IsVisible { get; set; }

        public int GroupFlag { get; set; }

        public Line3DProjection(Point3D start3D, Point3D end3D, Point start, Point end, int groupFlag, bool isVisibile = true)
        {
            Start3D = start3D;
            End3D = end3D;
            Start = start;
            End = end;
            GroupFlag = groupFlag;
            IsVisible = isVisibile;
        }
    }

    /// <summary>
    /// Event data for a 3D manipulation: its type, the axis, the amount (Delta) and the centre
    /// point.
    /// </summary>
    public class Manipulation3DEventArgs : EventArgs
    {
        public JalleRen.Core.Enums.Manipulation3DType Type { get; set; }
        public Vector3D Axis { get; set; }
        public double Delta { get; set; }
        public Point3D Center { get; set; }

        /// <summary>
        /// Defaults are a Translate with no delta about the X axis, centred at the origin.
        /// </summary>
        public Manipulation3DEventArgs()
        {
            Center = new Point3D(0, 0, 0);
            Type = JalleRen.Core.Enums.Manipulation3DType.Translate;
            Delta=0;
            Axis = new Vector3D(1,0,0);
        }
    }
}
