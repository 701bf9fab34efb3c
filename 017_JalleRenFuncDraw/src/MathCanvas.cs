/*
 * Keeps the intersection markers of plotted functions on top of the mesh and paints dashed helper
 * geometry. Each registered MathDrawing maps to its own list of CrossPoint elements, which are
 * also children of this canvas. _DispCrossPointMathDrawing names the drawing whose markers are
 * shown, and that drawing's active markers go to the TextLayer as labels after each change. Marker
 * positions are stored in pixels, so a change of the mesh BasicSize rescales the active markers
 * and rebuilds the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JalleRen.Core.Extensions;

namespace JalleRen.FuncDraw
{
    public class MathCanvas : Canvas
    {

        /// <summary>
        /// Helper geometries drawn dashed in OnRender; AttachShapes keeps at most one.
        /// </summary>
        private readonly List<Geometry> _gs = new List<Geometry>();

        private readonly MathMesh _funcMesh;

        private readonly TextLayer _textLayer;

        /// <summary>
        /// Markers for each drawing. A key with an empty list still takes part in intersection
        /// searches, and a crossing of two drawings becomes a separate CrossPoint in each list.
        /// </summary>
        private readonly Dictionary<MathDrawing, List<CrossPoint>> _MathDrawingsCrossPoints = new Dictionary<MathDrawing, List<CrossPoint>>();

        /// <summary>
        /// The drawing whose markers are visible and labelled, or null when none is.
        /// </summary>
        private MathDrawing _DispCrossPointMathDrawing;
        public MathCanvas(MathMesh mesh, TextLayer textLayer)
        {
            this._funcMesh = mesh;
            this._textLayer = textLayer;
            this._funcMesh.BasicSizeChanged += OnMashBasicSizeChanged;
            // Seeds LastGraduationTagValueStep, so the first size change has a previous step to
            // compare with.
            this.Loaded += (sender, args) =>
            {
                this._funcMesh.LastGraduationTagValueStep = this._funcMesh.GraduationTagValueStep.Width;
            };
        }

        /// <summary>
        /// Registers a drawing with no markers, so that later SwitchCorssCakeShow calls on other
        /// drawings intersect it. A drawing already present is left unchanged.
        /// </summary>
        public void AddRelationMathDrawing(MathDrawing math)
        {
            if (!this._MathDrawingsCrossPoints.Keys.Contains(math))
            {
                this.AddMathCrossPoints(math, new List<CrossPoint>());
            }
        }

        /// <summary>
        /// Shows one drawing's markers: it hides every other drawing's markers and adds this
        /// drawing's axis crossings. It then adds each crossing with every other registered drawing
        /// to both lists, limited to the visible math x range. With a half width of 400 pixels and
        /// 0.02 units per pixel, that range is [-8, 8].
        /// </summary>
        internal void SwitchCorssCakeShow(MathDrawing math)
        {
            this.CloseAllCrossPoints(math);
            math.Redraw();
            math.GetCrossPointsOnAxisXY()
                .ForEach(x =>
                {
                    this.AddMathCrossPoint(math, x);
                });

            var TagValuePixel = this._funcMesh.GetMathValuePerPixel();
            var xMin = -this._funcMesh.BoardHalfSize.Width * TagValuePixel;

            this._MathDrawingsCrossPoints.Keys
                .Except(new[] { math })
                .ForEach(target => FuncHelper.GetCrossPointsOfFuncs(math, target, this._funcMesh, xMin, -xMin)
                    .ForEach(x =>
                    {
                        this.AddMathCrossPoint(math, x);
                        this.AddMathCrossPoint(target, x);
                    }));

            // A drawing that was never registered and produced no crossings has no entry, and in
            // that case it is not marked as shown.
            if (this._MathDrawingsCrossPoints.ContainsKey(math))
            {
                this._MathDrawingsCrossPoints[math].ForEach(x =>
                {
                    // Only markers inside the mesh become visible.
                    if (this._funcMesh.Contains(x.Position))
                    {
                        x.Visibility = Visibility.Visible;
                    }
                });
                this._DispCrossPointMathDrawing = math;
            }

            this.RefreshCrossPointPositionTxtElement();
        }




        /// <summary>
        /// Removes every marker of the given drawings from the canvas and unregisters the drawings.
        /// Each drawing must already be a key, because the dictionary indexer is used. The shown
        /// drawing is reset first when it is among them.
        /// </summary>
        internal void RemoveCrossPointsByMaths(List<MathDrawing> maths)
        {
            if (maths.Contains(this._DispCrossPointMathDrawing))
            {
                this._DispCrossPointMathDrawing = null;
            }

            maths.ForEach(math =>
            {
                this._MathDrawingsCrossPoints[math].ForEach(point =>
                {
                    point.Visibility = Visibility.Collapsed;
                    this.Children.Remove(point);
                });
                this._MathDrawingsCrossPoints.Remove(math);
            });
            this.RefreshCrossPointPositionTxtElement();
        }

        internal void RemoveCrossPointByPoint(MathDrawing math, Point point)
        {
            // First throws when no marker lies near the point.
            var target = this._MathDrawingsCrossPoints[math].First(x => FuncHelper.PointNearEquals(x.Position, point));
            target.Visibility = Visibility.Collapsed;
            this.Children.Remove(target);
            this._MathDrawingsCrossPoints[math].Remove(target);
            this.RefreshCrossPointPositionTxtElement();

            // The shown drawing is cleared once its last marker is gone.
            if (math.Equals(this._DispCrossPointMathDrawing) && !this._MathDrawingsCrossPoints[math].Any())
            {
                this._DispCrossPointMathDrawing = null;
            }
        }

        /// <summary>
        /// Unregisters every drawing and removes all CrossPoint children. The display is nulled
        /// before the refresh, so the text layer receives an empty list.
        /// </summary>
        internal void RemoveAllCrossPoints()
        {
            this._DispCrossPointMathDrawing = null;
            this.RefreshCrossPointPositionTxtElement();

            this.Children.OfType<CrossPoint>()
                .ToList()
                .ForEach(x => this.Children.Remove(x));

            this._MathDrawingsCrossPoints.Clear();
        }

        /// <summary>
        /// Hides and forgets the markers of the given drawings while keeping the drawings
        /// registered.
        /// </summary>
        internal void ClearFuncCrossPoints(List<MathDrawing> maths)
        {
            maths.ForEach(math =>
            {
                this._MathDrawingsCrossPoints[math]
                    .ForEach(y => y.Visibility = Visibility.Collapsed);
                this._MathDrawingsCrossPoints[math].Clear();
            });

            this.RefreshCrossPointPositionTxtElement();
        }

        /// <summary>
        /// Replaces any earlier helper geometry, so only the latest one is drawn.
        /// </summary>
        internal void AttachShapes(Geometry g)
        {
            this._gs.Clear();
            this._gs.Add(g);
            this.InvalidateVisual();
        }

        internal void ClearShapes()
        {
            this._gs.Clear();
            this.InvalidateVisual();
        }

        /// <summary>
        /// Markers are rescaled first, and then every registered drawing redraws at the new scale.
        /// </summary>
        private void OnMashBasicSizeChanged(object o, ValueChangeEventArgs<Size> e)
        {
            this.UpdateExistCrossPointsByBasicSizeChanged(e);
            this._MathDrawingsCrossPoints.Keys.ForEach(x => x.Redraw());
        }

        /// <summary>
        /// The scale is the height ratio, divided by the ratio of graduation value steps when that
        /// step has changed since LastGraduationTagValueStep. For example, a height going from 100
        /// to 200 while the step goes from 1 to 2 gives 2 / 2 = 1, so markers stay put. The step is
        /// recorded last, so the next call compares against it.
        /// </summary>
        private void UpdateExistCrossPointsByBasicSizeChanged(ValueChangeEventArgs<Size> e)
        {
            var scale = (e.NewValue.Height) / e.OldValue.Height;
            if (Math.Abs(this._funcMesh.LastGraduationTagValueStep - this._funcMesh.GraduationTagValueStep.Width) > 0.000000001)
            {
                scale /= this._funcMesh.GraduationTagValueStep.Width / this._funcMesh.LastGraduationTagValueStep;
            }


            var scaleCrossPoint = new Action<CrossPoint>(point =>
            {
                Point pos = point.Position;
                // The point is scaled about the board center: with scale 2 and a half size of 400
                // by 300, pixel (500, 250) moves to (600, 200).
                var x = (pos.X - this._funcMesh.BoardHalfSize.Width) * scale + this._funcMesh.BoardHalfSize.Width;
                var y = (pos.Y - this._funcMesh.BoardHalfSize.Height) * scale + this._funcMesh.BoardHalfSize.Height;
                point.Position = new Point(x, y);
                // A marker pushed outside the mesh stays in its list but is collapsed.
                point.Visibility = this._funcMesh.Contains(point.Position) ? Visibility.Visible : Visibility.Collapsed;
            });

            // Iterates over a copy of the keys, because ClearAllCps assigns new lists to them.
            foreach (var disp in new List<MathDrawing>(this._MathDrawingsCrossPoints.Keys))
            {
                this.ClearAllCps(disp, true);
            }

            // Only active markers remain at this point, and each one is scaled.
            this._MathDrawingsCrossPoints.ForEach(x => x.Value.Where(xx => xx.IsActive).ForEach(scaleCrossPoint));

            if (this._DispCrossPointMathDrawing != null)
            {
                // Rebuilds the shown drawing's crossings at the new scale; positions near a
                // retained marker are not added again.
                this.SwitchCorssCakeShow(this._DispCrossPointMathDrawing);
            }
            this.RefreshCrossPointPositionTxtElement();

            this._funcMesh.LastGraduationTagValueStep = this._funcMesh.GraduationTagValueStep.Width;
        }

        /// <summary>
        /// With retainActive true, active markers survive and the rest leave the canvas; with
        /// false, all of them go. Removed instances are also taken out of every other drawing's
        /// list.
        /// </summary>
        private void ClearAllCps(MathDrawing disp, bool retainActive)
        {
            if (!this._MathDrawingsCrossPoints.ContainsKey(disp)) return;
            this._MathDrawingsCrossPoints[disp].ForEach(x =>
            {
                if (x.IsActive & retainActive) return;
                this.DisposeCrossPoint(x);
            });

            var retainCps = this._MathDrawingsCrossPoints[disp].Where(cp => cp.IsActive & retainActive);
            var removeCps = this._MathDrawingsCrossPoints[disp].Except(retainCps)?.ToList();

            this._MathDrawingsCrossPoints[disp] = retainCps?.ToList();
            this._MathDrawingsCrossPoints.Keys.Except(new List<MathDrawing>() { disp })?.ForEach(math =>
            {
                this._MathDrawingsCrossPoints[math]
                     .RemoveAll(x => removeCps.Contains(x));
            });
        }

        private void DisposeCrossPoint(CrossPoint cp)
        {
            // Calls RemovePreviewPointerDownHandler through a new PointerInput3 wrapper before the
            // element leaves the canvas.
            new PointerInput3<CrossPoint>(cp) { HandleOrignalArgs = true }
                .RemovePreviewPointerDownHandler((sender, args) => this.OnCrossPointClicked(cp, args));
            this.Children.Remove(cp);
        }

        private void AddMathCrossPoint(MathDrawing math, Point position)
        {
            // A point already stored near the position, active or not, is not added again.
            if (this.ContainsInActiveCps(math, position))
            {
                return;
            }
            var cp = new CrossPoint { Position = position };
            this.AddMathCrossPoints(math, new List<CrossPoint> { cp });
        }

        /// <summary>
        /// Checks every marker of the drawing, active or not; the drawing must already be a key.
        /// </summary>
        private bool ContainsInActiveCps(MathDrawing math, Point point)
        {
            return this._MathDrawingsCrossPoints[math].Any(x => FuncHelper.PointNearEquals(x.Position, point));
        }

        /// <summary>
        /// Adds the elements to the canvas with click handling, then appends them to the drawing's
        /// list or creates its entry.
        /// </summary>
        internal void AddMathCrossPoints(MathDrawing math, List<CrossPoint> points)
        {
            this.BuildCrossPointsElement(points);
            if (this._MathDrawingsCrossPoints.ContainsKey(math))
            {
                this._MathDrawingsCrossPoints[math].AddRange(points);
            }
            else
            {
                this._MathDrawingsCrossPoints.Add(math, points);
            }
        }

        private void BuildCrossPointsElement(List<CrossPoint> crossPoints)
        {
            crossPoints.ForEach(x =>
            {
                this.Children.Add(x);
                // Each marker toggles on preview pointer down through a PointerInput3 wrapper with
                // HandleOrignalArgs set.
                new PointerInput3<CrossPoint>(x) { HandleOrignalArgs = true }.AddPreviewPointerDownHandler((sender, args) => this.OnCrossPointClicked(x, args));
            });
        }

        private void OnCrossPointClicked(CrossPoint x, DeviceEventArgs e)
        {
            // Toggling changes which positions the text layer labels for the shown drawing.
            x.SwitchState(!x.IsActive);
            this.RefreshCrossPointPositionTxtElement();
        }


        /// <summary>
        /// Hides the markers of every drawing except exceptMath and clears their IsShowCrossPoint.
        /// The shown drawing is reset to null, so callers that keep one visible must set it again,
        /// as SwitchCorssCakeShow does.
        /// </summary>
        internal void CloseAllCrossPoints(MathDrawing exceptMath = null)
        {
            this._MathDrawingsCrossPoints.ForEach(math =>
            {
                if (math.Key == exceptMath) return;
                math.Value.ForEach(z => z.Visibility = Visibility.Collapsed);
                math.Key.IsShowCrossPoint = false;
            });

            this._DispCrossPointMathDrawing = null;
            this.RefreshCrossPointPositionTxtElement();
        }


        /// <summary>
        /// Sends the text layer the positions of the shown drawing's active markers. An empty list
        /// is sent when no drawing is shown or the shown drawing is no longer registered.
        /// </summary>
        private void RefreshCrossPointPositionTxtElement()
        {
            if (this._DispCrossPointMathDrawing == null || !this._MathDrawingsCrossPoints.ContainsKey(this._DispCrossPointMathDrawing))
            {
                this._textLayer.RefreshPosition(new List<Point>());
                return;
            }


            this._textLayer.RefreshPosition(this._MathDrawingsCrossPoints[this._DispCrossPointMathDrawing].Where(x => x.IsActive).Select(x => x.Position));
        }


        /// <summary>
        /// Draws each helper geometry unfilled with a 2-pixel dashed pen. WPF scales dash lengths
        /// by pen thickness, so the 4-on, 4-off pattern gives 8-pixel segments.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (this._gs.Any())
            {
                this._gs.ForEach(x => dc.DrawGeometry(Brushes.Transparent,
                    new Pen(FuncContext.HelpBrush, 2)
                    {
                        DashStyle = new DashStyle(
                            new List<double> { 4, 4 },
                            3)
                    }, x));
            }
        }
    }
}
