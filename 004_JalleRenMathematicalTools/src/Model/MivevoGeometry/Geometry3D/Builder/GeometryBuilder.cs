/*
 * Base for shape builders that turn a Visual3D's mesh into data that can be measured and projected
 * onto the screen. A subclass supplies positions and index groups through the GeometryProjection
 * hooks. InitData stores them in Positions and Indexes, and BuildSurface or BuildSurfaces turn
 * them into WPF models. UpdateViewPort3D caches the owner's visual-to-screen matrix. When that
 * matrix changes (or the call is forced) and it is invertible, it refreshes per-vertex visibility,
 * the projected Border (raising BoundsChanged) and GeometryBounds. The helpers then project
 * vertices and edges to the screen and, for rings of vertices, find where the visible arc begins
 * and ends.
 */
using JalleRen.Core.Extensions;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry2D.Helper;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Util;
using JalleRen.MathematicalTools.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Point = System.Windows.Point;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder
{
    public abstract class GeometryBuilder : GeometryProjection
    {
        /// <summary>
        /// Number of steps GetPointAtCircle splits its angle span into; CorrectVisibiliesOnCircle
        /// also uses it as the ring length.
        /// </summary>
        protected static readonly int DefaultSmoothness = 72;

        protected static readonly Point3D DefaultCenter = default(Point3D);

        protected static readonly Size3D DefaultSize = new Size3D(2, 2, 2);

        protected static readonly double DefaultRadius = 1;

        protected static readonly double DefaultHeight = 2;

        /// <summary>
        /// Vertex list filled by InitData from CalculatePositions; the index groups in Indexes
        /// refer into it by position.
        /// </summary>
        public IList<Point3D> Positions { get; private set; }

        /// <summary>
        /// Each inner list is one triangle index group over Positions; BuildSurfaces makes one
        /// model per group.
        /// </summary>
        public IList<List<int>> Indexes { get; private set; }

        /// <summary>
        /// Screen-space rectangle around the projected positions, replaced by UpdatePositionBounds
        /// whenever the transform changes.
        /// </summary>
        public Rect Border { get; set; }

        public Geometry GeometryBounds { get; set; }

        /// <summary>
        /// When true, UpdateViewPort3D recomputes Visibiles; when false the list keeps its previous
        /// content.
        /// </summary>
        public bool IsVisibilitySensitive { get; set; }

        private ValueChangedEventHandler<Rect> boundsChanged;

        public event ValueChangedEventHandler<Rect> BoundsChanged
        {
            add { this.boundsChanged += value; }
            remove { this.boundsChanged -= value; }
        }

        protected Visual3D Owner { get; }

        public Viewport3D Viewport { get; set; }

        public Point3D Center { get; set; }

        protected int Smoothness { get; }

        /// <summary>
        /// One flag per entry of Positions, in the same order. It is empty until the first update,
        /// and IsPointVisible treats missing entries as visible.
        /// </summary>
        public IList<bool> Visibiles { get; set; }

        /// <summary>
        /// Last accepted visual-to-screen matrix. UpdateViewPort3D compares new matrices against it
        /// to skip unchanged states, and TransformToScreen falls back to it.
        /// </summary>
        private Matrix3D _visualToScreen = MathHelper.ZeroMatrix;

        /// <summary>
        /// Inverse of _visualToScreen, always stored together with it.
        /// </summary>
        private Matrix3D _screenToVisual = MathHelper.ZeroMatrix;

        protected GeometryBuilder(Visual3D owner) : this(owner, DefaultSmoothness)
        {
        }

        protected GeometryBuilder(Visual3D owner, int smoothness) : this(owner, DefaultCenter, smoothness)
        {
        }

        protected GeometryBuilder(Visual3D owner, Point3D center) : this(owner, center, DefaultSmoothness)
        {
        }

        /// <summary>
        /// The viewport can still be null here if the owner is not yet inside a Viewport3D;
        /// UpdateViewPort3D looks it up again later. Positions stays null until a subclass calls
        /// InitData.
        /// </summary>
        protected GeometryBuilder(Visual3D owner, Point3D center, int smoothness)
        {
            this.Owner = owner;
            this.Viewport = this.Owner.GetViewport3D();
            this.Center = center;
            this.Smoothness = smoothness;
            this.IsVisibilitySensitive = true;
            this.Visibiles = new List<bool>();
        }

        /// <summary>
        /// CalculateIndexes runs second because a subclass may read Positions to build its indices,
        /// as PipeBuilder reads Positions.Count. Subclasses call this only after setting their own
        /// fields.
        /// </summary>
        protected void InitData()
        {
            this.Positions = this.CalculatePositions();
            this.Indexes = this.CalculateIndexes();
        }

        /// <summary>
        /// Returns true only when a new, invertible transform was taken and all derived state was
        /// refreshed; false means nothing was updated. isForced refreshes even when the matrix
        /// equals the cached one.
        /// </summary>
        public bool UpdateViewPort3D(bool isForced = false)
        {
            if (this.Owner == null)
            {
                return false;
            }

            if (this.Viewport == null)
            {
                this.Viewport = this.Owner.GetViewport3D();
                if (this.Viewport == null)
                {
                    return false;
                }
            }

            var visualToScreen = this.Owner.GetVisualToScreenTransform();
            // Skips all work when the owner has not moved on screen since the last accepted
            // matrix.
            if (!isForced && visualToScreen.IsEqual(this._visualToScreen))
            {
                return false;
            }

            // A singular matrix is never stored, so the cached matrix and its inverse always
            // remain a matching pair.
            if (visualToScreen.HasInverse)
            {
                var screenToVisual = visualToScreen;
                screenToVisual.Invert();

                this._visualToScreen = visualToScreen;
                this._screenToVisual = screenToVisual;
                if (this.IsVisibilitySensitive)
                {
                    this.UpdatePositionVisibles();
                }

                // Visibility and Border are refreshed first, so an override of BuildGeometryBounds
                // reads the values that belong to the new transform.
                this.UpdatePositionBounds();

                this.GeometryBounds = this.BuildGeometryBounds();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Unions the 2D projection of every vertex. Returns Rect.Empty when there is no viewport,
        /// no transform to it, or no positions.
        /// </summary>
        public Rect CalculatePositionBounds()
        {
            var border = Rect.Empty;
            if (this.Viewport != null)
            {
                var transform = this.Owner.TransformToAncestor(this.Viewport.GetViewport3DVisual());
                if (transform == null)
                {
                    return border;
                }

                this.Positions?.ForEach(point => border.Union(transform.Transform(point)));
            }

            return border;
        }

        /// <summary>
        /// Same early exits as CalculatePositionBounds, but the rectangle comes from
        /// TransformUtils.CalculateBounds over the owner rather than from Positions.
        /// </summary>
        public Rect CalculateVertexBounds()
        {
            var border = Rect.Empty;
            if (this.Viewport != null)
            {
                var transform = this.Owner.TransformToAncestor(this.Viewport.GetViewport3DVisual());
                if (transform != null)
                {
                    border.Union(TransformUtils.CalculateBounds(transform, this.Owner, true));
                }
            }

            return border;
        }

        /// <summary>
        /// Uses the live transform to the Viewport3DVisual when one is available; otherwise it
        /// projects with the cached _visualToScreen matrix and drops Z.
        /// </summary>
        public Point TransformToScreen(Point3D point3D)
        {
            if (this.Viewport != null)
            {
                var transform3DTo2D = this.Owner.TransformToAncestor(this.Viewport.GetViewport3DVisual());
                if (transform3DTo2D != null)
                {
                    return transform3DTo2D.Transform(point3D);
                }
            }

            var matrixTransform3D = new MatrixTransform3D(this._visualToScreen);
            var v3D = matrixTransform3D.Transform(point3D);
            return new Point(v3D.X, v3D.Y);
        }

        /// <summary>
        /// One GeometryModel3D per index group, all built over the same Positions.
        /// </summary>
        public virtual Model3DGroup BuildSurfaces()
        {
            var group = new Model3DGroup();
            this.Indexes?.ForEach(indices => group.Children.Add(SurfaceModel3DBuilder.CreateSurface(this.Positions, indices)));

            return group;
        }

        /// <summary>
        /// Concatenates every index group into one list, so the whole shape becomes a single model.
        /// </summary>
        public virtual GeometryModel3D BuildSurface()
        {
            var indices = new List<int>();
            this.Indexes?.ForEach(item => indices.AddRange(item));

            return SurfaceModel3DBuilder.CreateSurface(this.Positions, indices);
        }

        public virtual Model3DGroup ToSideSlices()
        {
            return new Model3DGroup();
        }

        /// <summary>
        /// Rebuilds Visibiles in Positions order, testing each vertex against the cached screen
        /// matrix.
        /// </summary>
        protected virtual void UpdatePositionVisibles()
        {
            this.Visibiles.Clear();
            var transform = new MatrixTransform3D(this._visualToScreen);
            var visual3D = this.Viewport.GetViewport3DVisual();
            this.Positions?.ForEach(vertex => this.Visibiles.Add(visual3D.IsVertexVisible(vertex, transform)));
        }

        /// <summary>
        /// An edge counts as visible only when both of its end vertices are visible.
        /// </summary>
        protected Line3DProjection CreateLine3DProjection(int startIndex, int endIndex, int groupFlag)
        {
            var isVisibile = false;
            if (this.IsPointVisible(startIndex) && this.IsPointVisible(endIndex))
            {
                isVisibile = true;
            }

            return this.CreateLine3DProjection(startIndex, endIndex, groupFlag, isVisibile);
        }

        /// <summary>
        /// Projects both endpoints to the screen; throws ArgumentOutOfRangeException when either
        /// index falls outside Positions.
        /// </summary>
        protected Line3DProjection CreateLine3DProjection(int startIndex, int endIndex, int groupFlag, bool isVisible)
        {
            if (startIndex >= 0 && endIndex >= 0 && startIndex < this.Positions.Count && endIndex < this.Positions.Count)
            {
                var point1 = this.Positions[startIndex];
                var point2 = this.Positions[endIndex];
                var startPoint = this.TransformToScreen(point1);
                var endPoint = this.TransformToScreen(point2);
                return new Line3DProjection(point1, point2, startPoint, endPoint, groupFlag, isVisible);
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// delta counts steps of MathHelper.DegreeOfDoublePi divided into Smoothness equal parts,
        /// so with Smoothness 72, delta 36 lands halfway through that span. y is passed through
        /// unchanged.
        /// </summary>
        protected Point3D GetPointAtCircle(double radius, int delta, double y)
        {
            var theta = delta * (double)MathHelper.DegreeOfDoublePi / this.Smoothness;
            return MathHelper.GetPointAtCircle(radius, theta, y);
        }

        /// <summary>
        /// Picks two ring vertices that bound the visible arc and fills only whichever of index1
        /// and index2 is still null. pointIndexes must be non-empty, because Last on an empty sort
        /// throws. Out-of-range indices throw IndexOutOfRangeException.
        /// </summary>
        protected void CalculateCircleTurnings(IList<int> pointIndexes, Point3D center, ref int? index1, ref int? index2)
        {
            var centerPoint = this.TransformToScreen(center);
            var dic = new Dictionary<int, double>();
            pointIndexes?.ForEach(index =>
            {
                if (index < 0 || index >= this.Positions.Count)
                {
                    throw new IndexOutOfRangeException();
                }

                var item = this.Positions[index];
                if (!dic.ContainsKey(index))
                {
                    dic.Add(index, (centerPoint - this.TransformToScreen(item)).LengthSquared);
                }
            });

            // Sorted with the largest distance first, so max holds the smallest squared screen
            // distance from the projected center and min holds the largest.
            var sorts = dic.OrderByDescending(x => x.Value).ToArray();
            var max = sorts.Last().Value;
            var min = sorts.First().Value;

            var count = pointIndexes.Count;
            // A ratio of at least 0.01 means no ring vertex projects far closer to the center than
            // the farthest one, so the visibility flags decide. Otherwise the projected ring is
            // strongly flattened, and the farthest vertex plus the one half a ring further on are
            // taken instead.
            if (max / min >= 0.01f || count < 2)
            {
                bool? isVisible = null;
                // Walks the ring and records the first two visibility switches. A switch to
                // visible takes the current index and a switch to hidden takes the previous index,
                // so each recorded index is a visible vertex at an end of a visible run. This
                // assumes the ring indices are consecutive.
                for (var i = 0; i < pointIndexes.Count; i++)
                {
                    var pointIndex = pointIndexes[i];
                    var pointVisible = this.IsPointVisible(pointIndex);
                    if (!isVisible.HasValue)
                    {
                        isVisible = pointVisible;
                    }

                    if (isVisible.Value != pointVisible)
                    {
                        if (!index1.HasValue)
                        {
                            index1 = pointVisible ? pointIndexes[i] : pointIndexes[i] - 1;
                        }
                        else if (!index2.HasValue)
                        {
                            index2 = pointVisible ? pointIndexes[i] : pointIndexes[i] - 1;
                            break;
                        }

                        isVisible = pointVisible;
                    }
                }

                // With only one switch found, the ring's first vertex closes the arc, since the
                // ring wraps around.
                if (index1.HasValue && !index2.HasValue)
                {
                    index2 = pointIndexes[0];
                }
            }
            else
            {
                // Example with indices 0..72 (count 73) and farthest vertex 50: index2 = 50 + 36 =
                // 86, which is above 72, so it becomes 86 % 72 + 0 = 14.
                index1 = sorts[0].Key;
                index2 = index1 + count / 2;
                if (index2 > pointIndexes.Last())
                {
                    var f = pointIndexes.First();
                    index2 %= pointIndexes.Last();
                    index2 += f;
                }
            }
        }

        /// <summary>
        /// First, single vertices whose flag differs from both neighbours take the previous
        /// neighbour's flag. Then the flag changes along the ring are located. The whole ring is
        /// marked visible if two changes lie closer than a quarter or farther than three quarters
        /// of Smoothness apart, or if a third change exists.
        /// </summary>
        protected void CorrectVisibiliesOnCircle(IList<int> indexes)
        {
            var count = this.Smoothness;
            // The loop stops before Count - 2, so the last two entries are never smoothed.
            for (var i = 1; i < indexes.Count - 2; i++)
            {
                var v1 = this.Visibiles[indexes[i - 1]];
                var v2 = this.Visibiles[indexes[i]];
                var v3 = this.Visibiles[indexes[i + 1]];
                if (v2 != v1 && v2 != v3)
                {
                    this.Visibiles[indexes[i]] = v1;
                }
            }

            // Holds up to three change positions; after index3 is recorded the reference flag is
            // no longer updated.
            var index1 = -1;
            var index2 = -1;
            var index3 = -1;
            var boolean = this.Visibiles[indexes[0]];
            for (var i = 1; i < indexes.Count; i++)
            {
                var boo = this.Visibiles[indexes[i]];

                if (index1 == -1 && boo != boolean)
                {
                    boolean = boo;
                    index1 = indexes[i];
                }
                else if (index2 == -1 && boo != boolean)
                {
                    boolean = boo;
                    index2 = indexes[i];
                }
                else if (index3 == -1 && boo != boolean)
                {
                    index3 = indexes[i];
                }
            }

            // Only one change was found inside the list, so the scan restarts from the beginning,
            // comparing against the last vertex's flag, to find the wrap-around change.
            if (index1 != -1 && index2 == -1)
            {
                boolean = this.Visibiles[indexes.Last()];
                for (var i = 0; i <= indexes.IndexOf(index1); i++)
                {
                    if (index2 == -1 && boolean != this.Visibiles[indexes[i]])
                    {
                        index2 = indexes[i];
                    }
                }
            }

            if (index1 != -1 && index2 != -1)
            {
                var dis = Math.Abs(index1 - index2);
                // With Smoothness 72, integer division makes this dis < 18 or dis > 54.
                if (dis < count / 4 || dis > count * 3 / 4 || index3 != -1)
                {
                    foreach (var index in indexes)
                    {
                        this.Visibiles[index] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Indices outside Visibiles count as visible, so before any update every vertex is
        /// visible.
        /// </summary>
        protected bool IsPointVisible(int pointIndex)
        {
            return pointIndex < 0 || pointIndex >= this.Visibiles.Count || this.Visibiles[pointIndex];
        }

        /// <summary>
        /// Raises BoundsChanged with the old and new rectangles only when Border actually changes.
        /// </summary>
        private void UpdatePositionBounds()
        {
            var size = this.Border;
            var newSize = this.CalculatePositionBounds();
            if (size == newSize)
            {
                return;
            }

            this.Border = newSize;
            this.boundsChanged?.Invoke(this, new ValueChangeEventArgs<Rect>(size, newSize));
        }
    }
}
