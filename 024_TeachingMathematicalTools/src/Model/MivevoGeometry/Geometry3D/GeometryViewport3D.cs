/*
 * Hosts a 3D geometry visual in a WPF Viewport3D and keeps five stacked layers aligned with it:
 * hidden projection lines, the 3D scene, visible projection lines, and two overlay scenes holding
 * rotation and resizing manipulators. The two overlays share the main camera through bindings.
 * When the content's bounds or the arranged size change, AdjustContentToFitViewport3D scales the
 * scene's viewport and the control's Width/Height so that the projected content fits. It then
 * moves every layer by one translation. A manipulator's start event leads to BeginManipulating,
 * which snapshots the bounds. Its completion event leads to EndManipulating, which rescales by the
 * bounds ratio, refits, recenters the rotation handle and redraws the 2D lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.Core.Core.Exceptions;
using JalleRen.Core.Extensions;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using Teaching.MathematicalTools.Windows;
using Point = System.Windows.Point;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// Implements IManipulator by raising its own Manipulation events whenever the attached
    /// rotation or resizing manipulator starts, changes or completes.
    /// </summary>
    public sealed class GeometryViewport3D : Viewport3D, IManipulator
    {
        public static Size DefaultViewport3DSize = new Size(300, 300);
        
        /// <summary>
        /// Starting viewport of the 3D scene. It is also the reference width for handle sizing: at
        /// a viewport width of 1000 the scale is 1.
        /// </summary>
        public static Size DefaultViewportSize = new Size(1000, 1000);

        /// <summary>
        /// Doubled and then divided by the viewport scale in
        /// KeepResizingManipulatorSpecifiedThickness. At the default viewport this gives a
        /// thickness of 0.03 and a radius of 0.14.
        /// </summary>
        public const double DefaultResizingThickness = 0.015;
        public const double DefaultResizingRadius = 0.07;

        /// <summary>
        /// Registered in the static constructor. Only IsOrthogonal, Content and the two
        /// manipulator-visibility properties have change callbacks.
        /// </summary>
        public static readonly DependencyProperty IsOrthogonalProperty;
        public static readonly DependencyProperty ContentProperty;
        public static readonly DependencyProperty IsLineVisibleProperty;
        public static readonly DependencyProperty IsSurfaceVisibleProperty;
        public static readonly DependencyProperty IsRotationManipulatorVisibleProperty;
        public static readonly DependencyProperty IsResizingManipulatorVisibleProperty;
        public static readonly DependencyProperty IsZResizingEnabledProperty;
        public static readonly DependencyProperty IsZRotationEnabledProperty;
        
        /// <summary>
        /// Written only through ExpandedViewport. AdjustContentToFitViewport3D fits content before
        /// the control is loaded only while this rectangle has zero size.
        /// </summary>
        private Rect expandedViewport;
        /// <summary>
        /// Captures Width/Height when AdjustContentToFitViewport3D is called before load with a
        /// non-zero ExpandedViewport.
        /// </summary>
        private Size originalSize;
        /// <summary>
        /// Width/Height at the last translation, stored by RecordViewportSize.
        /// </summary>
        private Size foldedSize;
        
        /// <summary>
        /// Single instance that InitializeManipulators adds to or removes from RotationVisual.
        /// Event handlers are attached only while it is a child there.
        /// </summary>
        private readonly RotationManipulators rotation = new RotationManipulators();
        /// <summary>
        /// Same lifecycle as rotation, but hosted in ResizingVisual.
        /// </summary>
        private readonly ResizingManipulators resize = new ResizingManipulators();
        
        /// <summary>
        /// Runs before any instance exists. Instance field initializers such as lights read the
        /// Default* properties, so they see the values assigned at the end of this constructor.
        /// </summary>
        static GeometryViewport3D()
        {
            // A change rebuilds the camera. The default true means a new control starts with an
            // orthographic camera.
            IsOrthogonalProperty = DependencyProperty.Register(
                "IsOrthogonal", typeof(bool), typeof(GeometryViewport3D), new PropertyMetadata(true,
                    (o, args) => ((GeometryViewport3D) o).OnIsOrthogonalChanged()));
            // A change unhooks the old visual and hooks the new one. Because the default is null,
            // assigning null in the constructor raises no callback.
            ContentProperty = DependencyProperty.Register(
                "Content", typeof(GeometryVisual3D), typeof(GeometryViewport3D), new PropertyMetadata(null,
                    (o, args) => ((GeometryViewport3D) o).OnContentChanged(args)));
            // No callbacks for these two. UpdateContent binds them two-way to the same-named
            // properties of the current content.
            IsLineVisibleProperty = DependencyProperty.Register(
                "IsLineVisible", typeof(bool), typeof(GeometryViewport3D), new PropertyMetadata(true));
            IsSurfaceVisibleProperty = DependencyProperty.Register(
                "IsSurfaceVisible", typeof(bool), typeof(GeometryViewport3D), new PropertyMetadata(false));
            // Both visibility flags funnel into OnManipulatorVisibleChanged, which attaches or
            // detaches handles and toggles clipping.
            IsRotationManipulatorVisibleProperty = DependencyProperty.Register(
                "IsRotationManipulatorVisible", typeof(bool), typeof(GeometryViewport3D),
                new PropertyMetadata(false, (o, args) => ((GeometryViewport3D) o).OnManipulatorVisibleChanged()));
            IsResizingManipulatorVisibleProperty = DependencyProperty.Register(
                "IsResizingManipulatorVisible",
                typeof(bool), typeof(GeometryViewport3D), new PropertyMetadata(false,
                    (o, args) => { ((GeometryViewport3D) o).OnManipulatorVisibleChanged(); }));
            // Read only when the resizing manipulator is attached, where it is copied to
            // resize.IsZVisibile. Changing it while the handles are shown has no effect until they
            // are re-attached.
            IsZResizingEnabledProperty = DependencyProperty.Register(
                "IsZResizingEnabled", typeof(bool), typeof(GeometryViewport3D), new PropertyMetadata(true));
            IsZRotationEnabledProperty = DependencyProperty.Register(
                "IsZRotationEnabled", typeof(bool), typeof(GeometryViewport3D), new PropertyMetadata(true));
            
            // Light and look directions share the same x and y components (-3, -2). The camera and
            // the spot light start at the same point.
            DefaultLightDirection = new Vector3D(-3, -2, -1);
            DefaultLightColor = Colors.White;
            DefaultLightGrayColor = Color.FromRgb(100, 100, 100);
            DefaultCameraViewWidth = 12;
            DefaultCameraPosition = new Point3D(30,20,50);
            DefaultLightPosition = new Point3D(30, 20, 50);
            DefaultLookDirection = new Vector3D(-3, -2, -5);
        }

        /// <summary>
        /// The call order matters. Setting Content first adds the visual to the scene.
        /// InitializeInvisibleLineVisual must run before InitializeGeometry so that child indices
        /// match GetVisualChild. InitializeResizing binds to GeometryVisual, so it needs
        /// InitializeGeometry first. The light setup needs the overlay visuals to exist.
        /// </summary>
        public GeometryViewport3D(GeometryVisual3D visual)
        {
            Content = visual;

            this.InitializeInvisibleLineVisual();
            this.InitializeGeometry();
            this.InitializeVisibleLine();
            this.InitializeGeometryLight();
            this.InitializeCamera();
            this.InitializeRotation();
            this.InitializeResizing();
            this.InitializeManipulators();
            this.InitializeRotationLight();
            this.InitializeResizingLight();
        }

        #region Public Members

        /// <summary>
        /// Toggling replaces the whole camera, so its position and look direction are reset to the
        /// defaults.
        /// </summary>
        public bool IsOrthogonal
        {
            get { return (bool) this.GetValue(IsOrthogonalProperty); }
            set { this.SetValue(IsOrthogonalProperty, value); }
        }

        public GeometryVisual3D Content
        {
            get { return (GeometryVisual3D) this.GetValue(ContentProperty); }
            set { this.SetValue(ContentProperty, value); }
        }

        public bool IsLineVisible
        {
            get { return (bool) this.GetValue(IsLineVisibleProperty); }
            set { this.SetValue(IsLineVisibleProperty, value); }
        }

        public bool IsSurfaceVisible
        {
            get { return (bool) this.GetValue(IsSurfaceVisibleProperty); }
            set { this.SetValue(IsSurfaceVisibleProperty, value); }
        }

        public bool IsRotationManipulatorVisible
        {
            get { return (bool) this.GetValue(IsRotationManipulatorVisibleProperty); }
            set { this.SetValue(IsRotationManipulatorVisibleProperty, value); }
        }

        public bool IsResizingManipulatorVisible
        {
            get { return (bool) this.GetValue(IsResizingManipulatorVisibleProperty); }
            set { this.SetValue(IsResizingManipulatorVisibleProperty, value); }
        }

        public bool IsZResizingEnabled
        {
            get { return (bool) this.GetValue(IsZResizingEnabledProperty); }
            set { this.SetValue(IsZResizingEnabledProperty, value); }
        }

        public bool IsZRotationEnabled
        {
            get { return (bool) this.GetValue(IsZRotationEnabledProperty); }
            set { this.SetValue(IsZRotationEnabledProperty, value); }
        }

        /// <summary>
        /// Hides the base property so that only this class can assign a camera. The overlay
        /// bindings refer to it by the path "Camera".
        /// </summary>
        public new Camera Camera
        {
            get { return base.Camera; }
            private set { base.Camera = value; }
        }

        /// <summary>
        /// Lower limit for each side of the scaled viewport in AdjustContentToFitViewport3D.
        /// </summary>
        public readonly Size MinViewportSize = new Size(1, 1);
        /// <summary>
        /// Fixed viewport of the rotation overlay. Unlike the resizing overlay, it is not bound to
        /// the scene's viewport.
        /// </summary>
        public readonly Size DefaultRotationViewportSize = new Size(500, 500);

        /// <summary>
        /// Screen position of the world origin, computed again at the start and at the end of each
        /// manipulation.
        /// </summary>
        public Point ManipulatorCenter { get; private set; }

        /// <summary>
        /// The setter keeps only the size: the scene viewport is reset to that size at origin
        /// (0,0), and the rectangle's position is ignored.
        /// </summary>
        public Rect ExpandedViewport
        {
            get { return expandedViewport; }
            set
            {
                expandedViewport = value;
                SetGeometryVisualViewportSize(value.Size);
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Bounds snapshot taken in BeginManipulating. It is the denominator of the scale ratios in
        /// ApplyManipulationToViewport3D.
        /// </summary>
        private Rect OldContentBounds { get; set; }
        /// <summary>
        /// While true, bounds changes from the content do not trigger a refit.
        /// </summary>
        private bool IsManipulating { get; set; }

        /// <summary>
        /// Last applied translation offset (as X,Y) plus the viewport size.
        /// AdjustContentToFitViewport3D restores it when the content bounds are NaN.
        /// </summary>
        private Rect foldedViewport;

        public Rect FoldedViewport
        {
            get { return foldedViewport; }
            set
            {
                foldedViewport = value;
                SetGeometryVisualViewportSize(value.Size);
            }
        }

        /// <summary>
        /// Private alias for the 3D children of the main scene, which hold the light group and the
        /// content visual.
        /// </summary>
        private Visual3DCollection Children
        {
            get { return base.Children; }
        }

        private Viewport3DVisual GeometryVisual { get; set; }
        private DrawingVisual VisibleLineVisual { get; set; }
        private DrawingVisual InvisibleLineVisual { get; set; }
        private Viewport3DVisual RotationVisual { get; set; }
        private Viewport3DVisual ResizingVisual { get; set; }
        private readonly AmbientLight ambientLight = new AmbientLight {Color = DefaultLightColor};

        /// <summary>
        /// A directional light and a spot light, both aimed along DefaultLightDirection. Vector3D,
        /// Point3D and Color are structs, so later changes to the static defaults do not reach
        /// lights that were already built.
        /// </summary>
        private readonly Model3DCollection lights = new Model3DCollection
        {
            new DirectionalLight
            {
                Direction = DefaultLightDirection,
                Color = DefaultLightColor
            },new SpotLight
            {
                Color = DefaultLightColor,
                Position = DefaultLightPosition,
                Direction = DefaultLightDirection
            }
        };
        public static Vector3D DefaultLightDirection { get; set; }
        
        /// <summary>
        /// 全局光颜色
        /// </summary>
        public static Color DefaultLightColor { get; set; }

        /// <summary>
        /// 灰色系光
        /// </summary>
        public static Color DefaultLightGrayColor { get; set; }

        /// <summary>
        /// 摄像机视角宽度
        /// </summary>
        public static double DefaultCameraViewWidth { get; set; }
        /// <summary>
        /// 摄像机坐标
        /// </summary>
        public static Point3D DefaultCameraPosition { get; set; }
        /// <summary>
        /// 聚光灯位置
        /// </summary>
        public static Point3D DefaultLightPosition { get; set; }
        /// <summary>
        /// 摄像机查看方向
        /// </summary>
        public static Vector3D DefaultLookDirection { get; set; }
        
        #endregion

        #region Override Methods

        /// <summary>
        /// The fixed count must match the five cases in GetVisualChild.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return 5;
            }
        }

        /// <summary>
        /// Higher indices render on top. Hidden lines sit behind the 3D scene, visible lines lie
        /// over it, and both manipulator overlays are topmost.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            switch (index)
            {
                case 0:
                    return InvisibleLineVisual;
                case 1:
                    return GeometryVisual;
                case 2:
                    return VisibleLineVisual;
                case 3:
                    return RotationVisual;
                case 4:
                    return ResizingVisual;
                default:
                    throw new IndexOutOfRangeException("index error:" + index);
            }
        }

        /// <summary>
        /// The base arrange is not called, so the scene viewport is sized only by the fitting
        /// logic. Refitting is skipped while a manipulator is visible, and also when the size
        /// differs from RenderSize by no more than 1e-05.
        /// </summary>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            if (HasAnyManipulator())
            {
                return finalSize;
            }
            if (!Nearly.Equals(finalSize, RenderSize, 1e-05))
            {
                AdjustContentToFitViewport3D(finalSize);
                Geometry3DHelper.ForceToUpdateVisibility(Content, false);
            }
            return finalSize;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 开始操控
        /// </summary>
        public void BeginManipulating()
        {
            // Snapshots the bounds before anything changes, so that EndManipulating can measure
            // growth against them.
            IsManipulating = true;
            OldContentBounds = Content.GeometryBuilder.CalculatePositionBounds();
            Content.IsLiveRendering = true;

            // With a manipulator visible, clipping is already off through
            // OnManipulatorVisibleChanged. Otherwise it is turned off here so that content dragged
            // past the edges stays visible.
            if (HasAnyManipulator()) return;
            this.ClipToBounds = false;
        }

        /// <summary>
        /// 结束操控
        /// </summary>
        public void EndManipulating()
        {
            // Cleared first, so that later bounds changes refit normally again.
            IsManipulating = false;

            // ApplyManipulationToViewport3D returns true on every path, so a refit to the new
            // Width/Height always follows.
            if (ApplyManipulationToViewport3D())
            {
                AdjustContentToFitViewport3D(new Size(Width, Height));
            }

            // Recentering comes after the refit because the refit changes the scene's translation,
            // and the handle center depends on it.
            AdjustRotationManipulatorToCenter();

            //操控对象该渲染原来的平面线条
            Content.IsLiveRendering = false;

            if (!HasAnyManipulator())
            {
                this.ClipToBounds = true;
            }

            // Redraws last, so that the 2D lines use the final content lines and the final
            // translation.
            UpdateProjectionLines();
        }

        /// <summary>
        /// Returns the X/Y translation of the scene visual, or a zero vector when it has no
        /// transform.
        /// </summary>
        public Vector GetVisualOffset()
        {
            var transform = GeometryVisual?.Transform;

            return transform == null ? new Vector() : new Vector(transform.Value.OffsetX, transform.Value.OffsetY);
        }

        #endregion

        #region Private Methods

        private void InitializeInvisibleLineVisual()
        {
            this.AddVisualChild(InvisibleLineVisual = new DrawingVisual());
        }

        /// <summary>
        /// Viewport3D supplies its own Viewport3DVisual as child 0. Removing it and adding it again
        /// makes this control its parent, so it can be placed at index 1 of the overridden child
        /// list.
        /// </summary>
        private void InitializeGeometry()
        {
            Width = DefaultViewport3DSize.Width;
            Height = DefaultViewport3DSize.Height;

            GeometryVisual = base.GetVisualChild(0) as Viewport3DVisual;
          
            if (GeometryVisual == null)
            {
                throw new InvalidOperationException("GeometryVisual not initialize");
            }
            this.RemoveVisualChild(GeometryVisual);
            this.AddVisualChild(GeometryVisual);

            // Later scaled by AdjustContentToFitViewport3D according to the content's fit.
            GeometryVisual.Viewport = new Rect(DefaultViewportSize);
        }

        private void InitializeVisibleLine()
        {
            this.AddVisualChild(VisibleLineVisual = new DrawingVisual());
        }

        private void InitializeRotation()
        {
            // Binding the camera makes the rotation handles project with the same view as the
            // geometry.
            RotationVisual = new Viewport3DVisual {Viewport = new Rect(DefaultRotationViewportSize)};
            BindingOperations.SetBinding(RotationVisual, Viewport3DVisual.CameraProperty,
                new Binding("Camera") {Source = this});
            this.AddVisualChild(RotationVisual);
        }

        private void InitializeResizing()
        {
            ResizingVisual = new Viewport3DVisual();
            BindingOperations.SetBinding(ResizingVisual, Viewport3DVisual.CameraProperty,
                new Binding("Camera") {Source = this});
            // The resizing overlay also follows the scene's viewport, so its handles scale
            // together with the geometry.
            BindingOperations.SetBinding(ResizingVisual, Viewport3DVisual.ViewportProperty,
                new Binding("Viewport") {Source = GeometryVisual});

            this.AddVisualChild(ResizingVisual);
        }

        /// <summary>
        /// Position and look direction are applied on every call, including each IsOrthogonal
        /// toggle. The orthographic width is DefaultCameraViewWidth, which is 12 by default.
        /// </summary>
        private void InitializeCamera()
        {
            ProjectionCamera camera;
            if (IsOrthogonal)
            {
                camera = new OrthographicCamera {Width = DefaultCameraViewWidth};
            }
            else
            {
                camera = new PerspectiveCamera();
            }
            Camera = camera;
            camera.Position = DefaultCameraPosition;
            camera.LookDirection = DefaultLookDirection;
        }

        /// <summary>
        /// Adds the instance's directional and spot lights as a single group to the main scene.
        /// </summary>
        private void InitializeGeometryLight()
        {
            Children.Add(new ModelVisual3D
            {
                Content = new Model3DGroup
                {
                    Children = lights
                }
            });
        }

        /// <summary>
        /// The overlays have no directional lighting of their own; each gets one ambient light.
        /// </summary>
        private void InitializeRotationLight()
        {
            RotationVisual.Children.Add(new ModelVisual3D
            {
                Content = new Model3DGroup
                {
                    Children = new Model3DCollection {
                        new AmbientLight()
                        }
                }
            });
        }

        private void InitializeResizingLight()
        {
            ResizingVisual.Children.Add(new ModelVisual3D
            {
                Content = new Model3DGroup
                {
                    Children = new Model3DCollection {
                        new AmbientLight()
                       }
                }
            });
        }

        /// <summary>
        /// Rebuilds both 2D line layers from the content's projected lines. It does nothing when
        /// the content or either drawing visual is missing. Lines whose GroupFlag has no brush are
        /// not drawn.
        /// </summary>
        private void UpdateProjectionLines()
        {
            if (Content == null || InvisibleLineVisual == null || VisibleLineVisual == null) return;

            // Pens for visible lines: solid, round-capped and as thick as the content's lines,
            // keyed by group flag.
            var visiblePenDic = new Dictionary<int, Pen>();

            foreach (var brushPair in Content.LineBrushes)
            {
                visiblePenDic.Add(brushPair.Key, new Pen(brushPair.Value, Content.LineThickness)
                {
                    StartLineCap = PenLineCap.Round,
                    EndLineCap = PenLineCap.Round
                });
            }

            // The brushes are cloned so that lowering their opacity below does not dim the brushes
            // used for visible lines. A clone of a frozen brush is unfrozen, so its opacity can be
            // changed.
            var LineBrushDict = new Dictionary<int, Brush>();
            Content.LineBrushes?
                   .ForEach(item => LineBrushDict.Add(item.Key, item.Value.Clone()));

            // Pens for hidden lines: dashed and round-capped, built on the cloned brushes.
            var LineBrushCopyDict = new Dictionary<int, Pen>();
            LineBrushDict?
                      .ForEach(item => LineBrushCopyDict.Add(item.Key, new Pen(item.Value, Content.LineThickness)
                      {
                          DashStyle = DashStyles.Dash,
                          StartLineCap = PenLineCap.Round,
                          EndLineCap = PenLineCap.Round
                      }));
            // Each hidden-line brush is set to 30% opacity, so hidden edges show as faint dashes.
            LineBrushCopyDict?.ForEach(x => x.Value.Brush.Opacity = 0.3);

            using (DrawingContext dc = InvisibleLineVisual.RenderOpen())
            {
                foreach (var line in Content.Lines.Where(x => !x.IsVisible))
                {
                    if (LineBrushDict.ContainsKey(line.GroupFlag))
                    {
                        // Compares the runtime type name as a string. Only an instance whose class
                        // is named exactly CubeVisual3D draws its hidden lines as full dashed
                        // segments.
                        if (Content.GetType().Name.Equals("CubeVisual3D"))
                        {
                            dc.DrawLine(LineBrushCopyDict[line.GroupFlag], line.Start, line.End);
                        }
                        else
                        {
                            dc.DrawLine(LineBrushCopyDict[line.GroupFlag], line.Start, line.Start);
                        }

                    }
                }
                dc.Close();
            }

            // Visible lines are drawn with the solid pens into the layer that sits above the 3D
            // scene.
            using (DrawingContext dc = VisibleLineVisual.RenderOpen())
            {
                foreach (var line in Content.Lines.Where(x => x.IsVisible))
                {
                    if (visiblePenDic.ContainsKey(line.GroupFlag))
                    {
                        dc.DrawLine(visiblePenDic[line.GroupFlag], line.Start, line.End);
                    }
                }
                dc.Close();
            }
        }

        /// <summary>
        /// Detaches event handlers from the old visual and removes it from the scene. For the new
        /// visual, each handler is removed before being added, so assigning the same visual twice
        /// never subscribes it twice.
        /// </summary>
        private void UpdateContent(GeometryVisual3D oldVisual, GeometryVisual3D newVisual)
        {
            if (oldVisual != null)
            {
                oldVisual.BoundsChanged -= OnVisualBoundsChanged;
                oldVisual.LinesUpdated -= OnVisualOnLinesUpdated;

                if (Children.Contains(oldVisual))
                {
                    Children.Remove(oldVisual);
                }
            }
            if (newVisual != null)
            {
                newVisual.BoundsChanged -= OnVisualBoundsChanged;
                newVisual.BoundsChanged += OnVisualBoundsChanged;

                newVisual.LinesUpdated -= OnVisualOnLinesUpdated;
                newVisual.LinesUpdated += OnVisualOnLinesUpdated;

                // Two-way bindings let a change on either this control or the content update the
                // other. Setting them again replaces the bindings to the previous content.
                SetBinding(IsLineVisibleProperty, new Binding
                {
                    Source = newVisual,
                    Path = new PropertyPath("IsLineVisible"),
                    Mode = BindingMode.TwoWay
                });
                SetBinding(IsSurfaceVisibleProperty, new Binding
                {
                    Source = newVisual,
                    Path = new PropertyPath("IsSurfaceVisible"),
                    Mode = BindingMode.TwoWay
                });

                if (!Children.Contains(newVisual))
                {
                    Children.Add(newVisual);
                }
            }
        }

        /// <summary>
        /// Safe to call repeatedly. It attaches a manipulator only if its visibility flag is set
        /// and it is not yet a child, and detaches it only if the flag is cleared and it is still a
        /// child.
        /// </summary>
        private void InitializeManipulators()
        {
            if (IsRotationManipulatorVisible)
            {
                if (!RotationVisual.Children.Contains(rotation))
                {
                    // The target is captured at attach time and the handles are centered right
                    // away.
                    rotation.Target = Content;
                    rotation.ManipulationStarted += OnRotationStarted;
                    rotation.ManipulationCompleted += OnRotationCompleted;
                    rotation.ManipulationDelta += OnManipulationDelta;

                    RotationVisual.Children.Add(rotation);
                    AdjustRotationManipulatorToCenter();
                }
            }
            else if (RotationVisual.Children.Contains(rotation))
            {
                rotation.Target = null;
                rotation.ManipulationStarted -= OnRotationStarted;
                rotation.ManipulationCompleted -= OnRotationCompleted;
                rotation.ManipulationDelta -= OnManipulationDelta;

                RotationVisual.Children.Remove(rotation);
            }

            if (IsResizingManipulatorVisible)
            {
                if (!ResizingVisual.Children.Contains(resize))
                {
                    resize.Target = Content;
                    resize.IsZVisibile = IsZResizingEnabled;
                    resize.SizeChanged += OnResizingSizeChanged;
                    resize.ManipulationStarted += OnResizingStarted;
                    resize.ManipulationCompleted += OnResizingCompleted;
                    resize.ManipulationDelta += OnManipulationDelta;
                    ResizingVisual.Children.Add(resize);

                    // While the resizing handles are shown, the content's line-visibility
                    // sensitivity is turned off. Detaching the handles turns it back on.
                    Content.IsLineVisibilitySensitive = false;

                    // The handles take the content's current 3D size, and their thickness is set
                    // according to the current viewport scale.
                    AdjustResizingManipulatorSize();
                    KeepResizingManipulatorSpecifiedThickness();
                }
            }
            else if (ResizingVisual.Children.Contains(resize))
            {
                resize.Target = null;
                resize.SizeChanged -= OnResizingSizeChanged;
                resize.ManipulationStarted -= OnResizingStarted;
                resize.ManipulationCompleted -= OnResizingCompleted;
                resize.ManipulationDelta -= OnManipulationDelta;
                ResizingVisual.Children.Remove(resize);

                Content.IsLineVisibilitySensitive = true;
            }
        }

        /// <summary>
        /// Scales the viewport by the smaller of the width and height ratios, so the projection
        /// fits desiredSize with half a line width of margin. For example, a desired size of
        /// 300×300, a line thickness of 2 and bounds of 149×99 give ratios 2 and about 3.01. The
        /// scale is 2, the new size is 300×200, and a 1000×1000 viewport becomes 2000×2000.
        /// </summary>
        private void AdjustContentToFitViewport3D(Size desiredSize)
        {
            if (Content == null || GeometryVisual == null) return;
            if (this.IsLoaded || MathHelper.IsZeroSize(ExpandedViewport))
            {
                var viewport = GeometryVisual.Viewport;

                var contentBounds = Content.GeometryBuilder.CalculatePositionBounds();

                // NaN bounds cannot be scaled, so the last recorded viewport size and offset are
                // restored instead.
                if (MathHelper.IsNaN(contentBounds))
                {
                    SetGeometryVisualViewportSize(foldedViewport.Size);
                    ApplyTransformToVisuals(foldedViewport.X, foldedViewport.Y);
                    return;
                }

                var offsetX = Content.LineThickness / 2 - Content.Bounds.Left;
                var offsetY = Content.LineThickness / 2 - Content.Bounds.Top;
                // For empty or default bounds, scaling is skipped and only the offsets taken from
                // Content.Bounds are applied.
                if (contentBounds != Rect.Empty && contentBounds != new Rect())
                {
                    var ratioWidth = (desiredSize.Width - Content.LineThickness) / contentBounds.Width;
                    var ratioHeight = (desiredSize.Height - Content.LineThickness) / contentBounds.Height;

                    var contentScale = ratioWidth < ratioHeight ? ratioWidth : ratioHeight;

                    var newWidth = contentBounds.Width * contentScale + Content.LineThickness;
                    var newHeight = contentBounds.Height * contentScale + Content.LineThickness;
                    // Width and Height are assigned only if they differ by more than 1e-05, which
                    // avoids churn from rounding.
                    if (!Nearly.Equals(Width, newWidth, 1e-05) || !Nearly.Equals(Height, newHeight, 1e-05))
                    {
                        Width = newWidth;
                        Height = newHeight;
                    }

                    var vpWidth = viewport.Width * contentScale;
                    var vpHeight = viewport.Height * contentScale;

                    if (vpWidth < MinViewportSize.Width)
                    {
                        vpWidth = MinViewportSize.Width;
                    }

                    if (vpHeight < MinViewportSize.Height)
                    {
                        vpHeight = MinViewportSize.Width;
                    }

                    var newViewport = new Rect(0, 0, vpWidth, vpHeight);

                    // Changing the viewport rescales the projection, so the bounds are recomputed
                    // before the offsets are derived from them.
                    if (!Nearly.Equals(newViewport, GeometryVisual.Viewport, 1e-05))
                    {
                        GeometryVisual.Viewport = newViewport;
                        contentBounds = Content.GeometryBuilder.CalculatePositionBounds();
                    }
                    // Moves the content's top-left edge half a line width inside the control. For
                    // example, a left bound of 50 with a thickness of 2 gives offsetX = 1 − 50 =
                    // −49.
                    offsetX = Content.LineThickness / 2 - contentBounds.Left;
                    offsetY = Content.LineThickness / 2 - contentBounds.Top;
                }

                ApplyTransformToVisuals(offsetX, offsetY);
            }
            else
            {
                originalSize = new Size(Width, Height);
            }
        }

        /// <summary>
        /// One shared translation keeps the 2D line layers and the resizing handles aligned with
        /// the projected geometry. The rotation overlay is positioned separately.
        /// </summary>
        private void ApplyTransformToVisuals(double offsetX, double offsetY)
        {
            Transform transform = new TranslateTransform(offsetX, offsetY);
            GeometryVisual.Transform = transform;
            ResizingVisual.Transform = transform;

            InvisibleLineVisual.Transform = transform;
            VisibleLineVisual.Transform = transform;

            // Records the folded state after every translation, so that a later NaN-bounds fit can
            // restore it.
            RecordViewportSize(GeometryVisual.Viewport.Size);
        }

        private void SetGeometryVisualViewportSize(Size size)
        {
            GeometryVisual.Viewport = new Rect(new Point(), size);
        }

        /// <summary>
        /// 将旋转控制器放置于中心
        /// </summary>
        private void AdjustRotationManipulatorToCenter()
        {
            var position = CalculateManipulationCenter();
            var center = Geometry2D.Center(RotationVisual.DescendantBounds);
            var offsetX = position.X - center.X;
            var offsetY = position.Y - center.Y;
            RotationVisual.Transform = new TranslateTransform(offsetX, offsetY);
        }

        private void AdjustResizingManipulatorSize()
        {
            if (Content != null && ResizingVisual.Children.Contains(resize))
            {
                resize.Size = Content.GeometrySize;
            }
        }

        /// <summary>
        /// Keeps the handle thickness and radius constant on screen as the viewport grows. At a
        /// viewport width of 2000 the scale is 2, so the thickness is 0.015 and the radius is 0.07.
        /// </summary>
        private void KeepResizingManipulatorSpecifiedThickness()
        {
            var vpScale = ResizingVisual.Viewport.Width / DefaultViewportSize.Width;
            resize.Thickness = DefaultResizingThickness * 2 / vpScale;
            resize.Radius = DefaultResizingRadius * 2 / vpScale;
        }

        /// <summary>
        /// Scales the drawable part of Width/Height by how much the bounds grew since
        /// BeginManipulating. For example, a width of 300, a thickness of 2 and bounds growing from
        /// 100 to 150 give 298 × 1.5 + 2 = 449.
        /// </summary>
        private bool ApplyManipulationToViewport3D()
        {
            var contentBoundsNow = Content.Bounds;

            var ratioWidth = contentBoundsNow.Width / OldContentBounds.Width;
            var ratioHeight = contentBoundsNow.Height / OldContentBounds.Height;

            Width = (Width - Content.LineThickness) * ratioWidth + Content.LineThickness;
            Height = (Height - Content.LineThickness) * ratioHeight + Content.LineThickness;

            return true;
        }

        /// <summary>
        /// Writes the backing fields directly, bypassing the FoldedViewport setter, so recording
        /// does not reset the viewport.
        /// </summary>
        private void RecordViewportSize(Size viewportSize)
        {
            foldedSize = new Size(Width, Height);
            foldedViewport = new Rect((Point) GetVisualOffset(), viewportSize);
        }

        private Point CalculateManipulationCenter()
        {
            return PointToViewport3D(new Point3D());
        }

        /// <summary>
        /// 计算当前世界坐标中的点投射在Viewport3D上的屏幕坐标
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private Point PointToViewport3D(Point3D point)
        {
            var p = Content.VisualToScreen(point);
            var transform = GeometryVisual.Transform;

            if (transform == null) return p;

            p = transform.Transform(p);

            return p;
        }

        private bool HasAnyManipulator()
        {
            return IsResizingManipulatorVisible || IsRotationManipulatorVisible;
        }

        /// <summary>
        /// Ignored during manipulation, because EndManipulating performs the refit. When clipped,
        /// the content refits to the current size. When unclipped, the target is the projected
        /// bounds plus one line thickness: both ratios are then 1, so the scale is kept and the
        /// control grows to contain the content.
        /// </summary>
        private void OnVisualBoundsChanged(object sender, ValueChangeEventArgs<Rect> e)
        {
            if (!IsManipulating)
            {
                if (this.ClipToBounds)
                {
                    AdjustContentToFitViewport3D(new Size(Width, Height));
                }
                else
                {
                    var offset = Content.LineThickness;
                    var b = Content.GeometryBuilder.CalculatePositionBounds().Size;
                    var newSize = new Size(b.Width + offset, b.Height + offset);
                    AdjustContentToFitViewport3D(newSize);
                }

                AdjustResizingManipulatorSize();
                AdjustRotationManipulatorToCenter();
            }
        }

        private void OnVisualOnLinesUpdated(IEnumerable<Line3DProjection> lines)
        {
            UpdateProjectionLines();
        }

        private void OnContentChanged(DependencyPropertyChangedEventArgs args)
        {
            UpdateContent(args.OldValue as GeometryVisual3D, args.NewValue as GeometryVisual3D);
        }

        private void OnIsOrthogonalChanged()
        {
            InitializeCamera();
        }

        /// <summary>
        /// Clipping is on exactly when neither manipulator is visible.
        /// </summary>
        private void OnManipulatorVisibleChanged()
        {
            InitializeManipulators();
            ClipToBounds = !HasAnyManipulator();
        }

        /// <summary>
        /// The resizing handles drive the content's 3D size.
        /// </summary>
        private void OnResizingSizeChanged(object sender, ValueChangeEventArgs<Size3D> e)
        {
            Content.GeometrySize = e.NewValue;
        }

        private void OnRotationStarted(object sender, EventArgs e)
        {
            OnManipulationStarted();
        }

        private void OnRotationCompleted(object sender, EventArgs e)
        {
            OnManipulationCompleted();
        }

        private void OnResizingStarted(object sender, EventArgs e)
        {
            OnManipulationStarted();
        }

        /// <summary>
        /// Refreshes the content's line visibility before EndManipulating redraws the lines from
        /// their IsVisible flags.
        /// </summary>
        private void OnResizingCompleted(object sender, EventArgs e)
        {
            Geometry3DHelper.ForceToUpdateVisibility(Content, true);

            OnManipulationCompleted();
        }

        private void OnManipulationStarted()
        {
            // BeginManipulating runs before the center is taken and before the event is raised, so
            // listeners see the snapshot already in place.
            BeginManipulating();

            ManipulatorCenter = CalculateManipulationCenter();

            ManipulationStarted?.Invoke(this, new Manipulation3DEventArgs());
        }

        private void OnManipulationCompleted()
        {
            EndManipulating();

            ManipulatorCenter = CalculateManipulationCenter();

            ManipulationCompleted?.Invoke(this, new Manipulation3DEventArgs());
        }

        private void OnManipulationDelta(object sender, EventArgs e)
        {
            // Live rendering is set again on every step before the delta is forwarded to
            // listeners.
            Content.IsLiveRendering = true;
            ManipulationDelta?.Invoke(this, new Manipulation3DEventArgs());
        }

        #endregion

        #region Public Events

        /// <summary>
        /// All three events carry a new, empty Manipulation3DEventArgs and have this control as the
        /// sender.
        /// </summary>
        public event EventHandler<Manipulation3DEventArgs> ManipulationStarted;
        public event EventHandler<Manipulation3DEventArgs> ManipulationCompleted;
        public event EventHandler<Manipulation3DEventArgs> ManipulationDelta;

        #endregion
    }

}
