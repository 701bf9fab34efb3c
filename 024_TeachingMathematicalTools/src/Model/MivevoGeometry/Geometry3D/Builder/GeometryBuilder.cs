/*
 * Keeps a solid's model-space vertices and face index lists, both produced by a subclass, and
 * projects them onto the 2D surface of the Viewport3D that holds the owner visual. A subclass
 * constructor stores its own shape fields and then calls InitData, which runs CalculatePositions
 * before CalculateIndexes. UpdateViewPort3D caches the visual-to-screen matrix and its inverse.
 * When that matrix changes, or on a forced call, it refreshes the per-vertex Visibiles flags, the
 * screen rectangle in Border and the outline in GeometryBounds. Subclasses use the protected
 * helpers to build projected edge lines marked visible or hidden, and to find where a projected
 * circle turns from visible to hidden.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Util;
using Teaching.MathematicalTools.Windows;
using JalleRen.Core.Extensions;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    public abstract class GeometryBuilder : GeometryProjection
    {
        #region Public Properties

        /// <summary>
        /// The 3D visual whose transform to the viewport is used for every projection;
        /// UpdateViewPort3D returns false at once while it is null.
        /// </summary>
        protected Visual3D Owner { get; }

        public Viewport3D Viewport { get; set; }

        /// <summary>
        /// Set only by InitData; the lists in Indexes and the flags in Visibiles refer to these
        /// vertices by position.
        /// </summary>
        public IList<Point3D> Positions { get; private set; }

        /// <summary>
        /// Each inner list indexes into Positions and becomes one surface model in BuildSurfaces.
        /// </summary>
        public IList<List<int>> Indexes { get; private set; }

        public Point3D Center { get; set; }

        /// <summary>
        /// Screen-space rectangle around the projected Positions, kept by UpdatePositionBounds.
        /// </summary>
        public Rect Border { get; set; }

        public Geometry GeometryBounds { get; set; }

        /// <summary>
        /// When false, UpdateViewPort3D leaves Visibiles as it is instead of recomputing it.
        /// </summary>
        public bool IsVisibilitySensitive { get; set; }

        /// <summary>
        /// Parallel to Positions once UpdatePositionVisibles has run; entry i is the visibility of
        /// Positions[i].
        /// </summary>
        public IList<bool> Visibiles { get; set; }

        #endregion

        #region Public Events

        public event ValueChangedEventHandler<Rect> BoundsChanged;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Number of steps that GetPointAtCircle divides a full circle into, unless a constructor
        /// passes another smoothness.
        /// </summary>
        protected static readonly int DefaultSmoothness;

        protected static readonly Point3D DefaultCenter;

        protected static readonly Size3D DefaultSize;

        protected static readonly double DefaultRadius;

        protected static readonly double DefaultHeight;

        #endregion

        #region Protected Properties

        protected int Smoothness { get; }

        #endregion

        #region Constructors

        protected GeometryBuilder(Visual3D owner)
            : this(owner, DefaultSmoothness)
        {
        }

        protected GeometryBuilder(Visual3D owner, int smoothness)
            : this(owner, DefaultCenter, smoothness)
        {
        }

        protected GeometryBuilder(Visual3D owner, Point3D center)
            : this(owner, center, DefaultSmoothness)
        {
        }

        /// <summary>
        /// Last adopted visual-to-screen matrix; UpdateViewPort3D compares against it to skip
        /// unchanged frames, and TransformToScreen falls back to it.
        /// </summary>
        private Matrix3D _visualToScreen = MathHelper.ZeroMatrix;

        private Matrix3D _screenToVisual = MathHelper.ZeroMatrix;

        /// <summary>
        /// InitData is not called here, so a subclass must call it after setting the fields its
        /// CalculatePositions reads.
        /// </summary>
        protected GeometryBuilder(Visual3D owner, Point3D center, int smoothness)
        {
            Owner = owner;
            // May yield null when the owner is not yet in a viewport; UpdateViewPort3D looks it up
            // again later.
            Viewport = Visual3DHelper.GetViewport3D(Owner);
            Center = center;
            Smoothness = smoothness;
            IsVisibilitySensitive = true;
            Visibiles = new List<bool>();
        }

        /// <summary>
        /// The order matters because CalculateIndexes may read Positions; PipeBuilder divides
        /// Positions.Count by four.
        /// </summary>
        protected void InitData()
        {
            Positions = CalculatePositions();
            Indexes = CalculateIndexes();
        }

        #endregion

        #region Methods

        #region Public

        static GeometryBuilder()
        {
            DefaultSmoothness = 72;
            DefaultCenter = new Point3D(0, 0, 0);
            DefaultSize = new Size3D(2, 2, 2);
            DefaultRadius = 1;
            DefaultHeight = 2;
        }


        /// <summary>
        /// Returns true only when a new invertible matrix was adopted and the derived data was
        /// rebuilt; a missing owner or viewport, an unchanged matrix without isForced, or a
        /// singular matrix all return false and keep the old cache.
        /// </summary>
        public bool UpdateViewPort3D(bool isForced = false)
        {
            if (Owner == null)
                return false;
            if (Viewport == null)
            {
                var viewport = Visual3DHelper.GetViewport3D(Owner);
                Viewport = viewport;
                if (Viewport == null)
                    return false;
            }
            var matrix = Visual3DHelper.GetVisualToScreenTransform(Owner);
            if (!isForced && matrix.IsEqual(_visualToScreen))
                return false;
            if (matrix.HasInverse)
            {
                // Matrix3D is a struct, so inverting the copy leaves matrix as the forward
                // transform.
                var copy = matrix;
                copy.Invert();
                _visualToScreen = matrix;
                _screenToVisual = copy;

                if (IsVisibilitySensitive)
                {
                    UpdatePositionVisibles();
                }

                UpdatePositionBounds();
                GeometryBounds = BuildGeometryBounds();

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns Rect.Empty when there is no viewport, no transform or no positions; otherwise
        /// the union of every projected vertex.
        /// </summary>
        public Rect CalculatePositionBounds()
        {
            var bounds = Rect.Empty;
            if (Viewport != null)
            {
                var transform = Owner.TransformToAncestor(Viewport3DHelper.GetViewport3DVisual(Viewport));
                if (transform == null)
                    return bounds;

                // The lambda captures the local Rect variable, so each Union grows the same bounds
                // that is returned.
                Positions?.ForEach(point => bounds.Union(transform.Transform(point)));
            }
            return bounds;
        }

        /// <summary>
        /// Unlike CalculatePositionBounds, the rectangle comes from TransformUtils applied to the
        /// owner visual rather than from Positions.
        /// </summary>
        public Rect CalculateVertexBounds()
        {
            var bounds = Rect.Empty;
            if (Viewport != null)
            {
                var transform = Owner.TransformToAncestor(Viewport3DHelper.GetViewport3DVisual(Viewport));
                if (transform != null)
                {
                    bounds.Union(TransformUtils.CalculateBounds(transform, Owner, true));
                }
            }
            return bounds;
        }

        /// <summary>
        /// Prefers the live transform to the viewport visual; without one it uses the cached matrix
        /// and drops the Z of the result.
        /// </summary>
        public Point TransformToScreen(Point3D point3D)
        {
            if (Viewport != null)
            {
                var transform = Owner.TransformToAncestor(Viewport3DHelper.GetViewport3DVisual(Viewport));
                if (transform != null)
                {
                    return transform.Transform(point3D);
                }
            }
            var matrix = new MatrixTransform3D(_visualToScreen);
            var newPoint = matrix.Transform(point3D);
            return new Point(newPoint.X, newPoint.Y);
        }

        /// <summary>
        /// Every surface shares the full Positions list and differs only in its index list.
        /// </summary>
        public virtual Model3DGroup BuildSurfaces()
        {
            var group = new Model3DGroup();
            Indexes?.ForEach(indices =>
            {
                var model3D = SurfaceModel3DBuilder.CreateSurface(Positions, indices);
                group.Children.Add(model3D);
            });
            return group;
        }

        /// <summary>
        /// Concatenates all index lists so the whole solid becomes one mesh.
        /// </summary>
        public virtual GeometryModel3D BuildSurface()
        {
            var indices = new List<int>();
            Indexes?.ForEach(item => indices.AddRange(item));
            return SurfaceModel3DBuilder.CreateSurface(Positions, indices);
        }

        public virtual Model3DGroup ToSideSlices()
        {
            return new Model3DGroup();
        }

        #endregion

        #region Protected

        /// <summary>
        /// Rebuilt in Positions order so the flag indexes line up with the vertex indexes.
        /// </summary>
        protected virtual void UpdatePositionVisibles()
        {
            Visibiles.Clear();
            var matrix = new MatrixTransform3D(_visualToScreen);
            var visual3DVisual = Viewport3DHelper.GetViewport3DVisual(Viewport);
            Positions?.ForEach(vertex => Visibiles.Add(
                Viewport3DHelper.IsVertexVisible(visual3DVisual, vertex, matrix)));
        }

        /// <summary>
        /// An edge counts as visible only if both ends are; one hidden end makes the whole line
        /// hidden.
        /// </summary>
        protected Line3DProjection CreateLine3DProjection(int startIndex, int endIndex, int groupFlag)
        {
            var isVisible = false;
            if (IsPointVisible(startIndex) && IsPointVisible(endIndex))
                isVisible = true;
            return CreateLine3DProjection(startIndex, endIndex, groupFlag, isVisible);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when either index falls outside Positions.
        /// </summary>
        protected Line3DProjection CreateLine3DProjection(int startIndex, int endIndex, int groupFlag, bool isVisible)
        {
            if (startIndex >= 0 && endIndex >= 0 &&
                startIndex < Positions.Count && endIndex < Positions.Count)
            {
                var startPoint3D = Positions[startIndex];
                var endPoint3D = Positions[endIndex];

                var startPoint2D = TransformToScreen(startPoint3D);
                var endPoint2D = TransformToScreen(endPoint3D);

                return new Line3DProjection(startPoint3D, endPoint3D,
                    startPoint2D, endPoint2D, groupFlag, isVisible);
            }
            throw new ArgumentOutOfRangeException();
        }

        protected Point3D GetPointAtCircle(double radius, int delta, double y)
        {
            // The step index becomes an angle of delta/Smoothness of DegreeOfDoublePi; with
            // Smoothness 72, delta 18 gives a quarter of it.
            var angle = (double)delta * MathHelper.DegreeOfDoublePi / Smoothness;
            return MathHelper.GetPointAtCircle(radius, angle, y);
        }

        /// <summary>
        /// Finds two indices on a projected circle where the outline changes between visible and
        /// hidden, written into index1 and index2. In the visibility walk an index that already has
        /// a value is left alone, so callers pass null to get fresh results.
        /// </summary>
        protected void CalculateCircleTurnings(IList<int> pointIndexes, Point3D center, ref int? index1, ref int? index2)
        {
            var origin = TransformToScreen(center);
            var dicWithIndex = new Dictionary<int, double>();
            pointIndexes?.ForEach(index =>
            {
                if (index < 0 || index >= Positions.Count)
                    throw new IndexOutOfRangeException();
                var point = Positions[index];
                if (!dicWithIndex.ContainsKey(index))
                {
                    // Squared screen distance from the projected centre, stored once per distinct
                    // index.
                    dicWithIndex.Add(index, (origin - TransformToScreen(point)).LengthSquared);
                }
            });
            var list = dicWithIndex.OrderByDescending(x => x.Value).ToArray();
            double min = list.Last().Value,
                max = list.First().Value;
            var count = pointIndexes.Count;
            // The ratio is of squared lengths, so 0.01 means the nearest projected point is a
            // tenth as far from the centre as the farthest; above that the circle is seen open
            // enough to use the visibility flags.
            if (min / max >= 0.01f || count < 2)
            {
                bool? isP0Visible = null;
                for (var i = 0; i < pointIndexes.Count; i++)
                {
                    var current = pointIndexes[i];
                    var isVisible = IsPointVisible(current);
                    if (isP0Visible == null)
                        isP0Visible = isVisible;
                    if (isP0Visible.Value != isVisible)
                    {
                        if (!index1.HasValue)
                        {
                            // On a visible-to-hidden switch the turning point is the previous
                            // index, which assumes pointIndexes are consecutive.
                            index1 = isVisible ? pointIndexes[i] : pointIndexes[i] - 1;
                        }
                        else if (!index2.HasValue)
                        {
                            index2 = isVisible ? pointIndexes[i] : pointIndexes[i] - 1;
                            break;
                        }
                        isP0Visible = isVisible;
                    }
                }
                if (index1.HasValue && !index2.HasValue)
                {
                    // Only one switch was found, so the second turning point is taken at the start
                    // of the list, where the walk wraps around.
                    index2 = pointIndexes[0];
                }
            }
            else
            {
                // A nearly edge-on circle projects almost to a line; its ends are the farthest
                // point and the point half the count further on. For indices 73..145 (count 73)
                // and farthest 140: 140+36=176, past 145, so 176%145=31 and 73+31 gives 104.
                index1 = list[0].Key;
                index2 = index1 + count / 2;
                if (index2 > pointIndexes.Last())
                {
                    var first = pointIndexes.First();
                    index2 = (index2 % pointIndexes.Last());
                    index2 = first + index2;
                }
            }
        }

        /// <summary>
        /// First flips each single flag that differs from both neighbours to the value of the
        /// previous one, then counts where the visibility along the circle changes.
        /// </summary>
        protected void CorrectVisibiliesOnCircle(IList<int> indexes)
        {
            for (var i = 1; i < indexes.Count - 2; i++)
            {
                var pre = Visibiles[indexes[i - 1]];
                var current = Visibiles[indexes[i]];
                var next = Visibiles[indexes[i + 1]];
                if (current != pre && current != next)
                {
                    Visibiles[indexes[i]] = pre;
                }
            }
            // -1 marks a turning point not yet found; index3 records a third change.
            int? index1 = -1, index2 = -1, index3 = -1;
            var p0 = Visibiles[indexes[0]];
            for (var i = 1; i < indexes.Count; i++)
            {
                var current = Visibiles[indexes[i]];
                if (index1 == -1 && current != p0)
                {
                    p0 = current;
                    index1 = indexes[i];
                }
                else if (index2 == -1 && current != p0)
                {
                    p0 = current;
                    index2 = indexes[i];
                }
                else if (index3 == -1 && current != p0)
                {
                    index3 = indexes[i];
                }
            }
            // Only one change was seen in order, so the scan restarts from the start, comparing
            // against the last flag, to find the change that crosses the wrap-around.
            if (index1 != -1 && index2 == -1)
            {
                p0 = Visibiles[indexes.Last()];
                var index1Position = indexes.IndexOf(index1.Value);
                for (int i = 0; i <= index1Position; i++)
                {
                    if ((index2 == -1) && (p0 != Visibiles[indexes[i]]))
                    {
                        index2 = indexes[i];
                    }
                }
            }
            if (index1 != -1 && index2 != -1)
            {
                // With Smoothness 72 the two turning points are accepted only when 18 to 54 steps
                // apart.
                var delta = Math.Abs(index1.Value - index2.Value);
                // 1. delta小于四分之一或者大于四分之三，大概率发生错误，全部重置为可见
                // 2. index3不等于-1，证明Visibiles长度的赋值存在错误，全部重置为可见
                if (delta < Smoothness / 4 || delta > Smoothness * 3 / 4 || index3 != -1)
                {
                    foreach (var item in indexes)
                        Visibiles[item] = true;
                }
            }
        }

        /// <summary>
        /// Indices outside Visibiles, including every index before the first visibility update,
        /// count as visible.
        /// </summary>
        protected bool IsPointVisible(int pointIndex)
        {
            return pointIndex < 0 || pointIndex >= Visibiles.Count ?
                true :
                Visibiles[pointIndex];
        }

        #endregion

        #region Private

        /// <summary>
        /// Border starts as the default zero-size rectangle at the origin, so the first differing
        /// projection raises BoundsChanged.
        /// </summary>
        private void UpdatePositionBounds()
        {
            var oldBorder = Border;
            var newBorder = CalculatePositionBounds();
            // Border is updated only when it changes; the event receives the old and the new rectangle.
            if (!(oldBorder != newBorder))
                return;

            Border = newBorder;

            BoundsChanged?.Invoke(this,
                new ValueChangeEventArgs<Rect>(oldBorder, newBorder));
        }

        #endregion

        #endregion


    }

}
