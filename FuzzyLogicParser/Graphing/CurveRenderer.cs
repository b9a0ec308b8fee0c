/*
 * Computes data ranges for a graph control and draws its curves. AccumulateXRange and
 * AccumulateYRange widen the minimum and maximum stored on the graph over a curve's points.
 * PaintCurves walks a list of curves and draws connecting segments and point markers through one
 * shared scale-to-pixel mapping. The range and scale fields live on the graph object, so ranges
 * must be accumulated and the scale set before painting reads them. The nested classes bridge F#
 * functions and WinForms events: handlers forward size, mouse and paint events to the graph's own
 * methods, event classes expose those events as F# delegate events, and adapters turn an F#
 * function into a .NET handler.
 */
using System.Windows.Forms;
using System;
using System.Drawing;
using Microsoft.FSharp.Collections;
using MyNamespace;
//helper/adorner module used for displaying simple line or scatter graphs using WindowsForms
namespace Graphing
{
    internal static class CurveRenderer
    {
        /// <summary>
        /// This only ever widens the range: a point below DataXMinimum lowers it and a point above
        /// DataXMaximum raises it. The caller must therefore seed both fields before the first
        /// call, and repeated calls over several curves yield the union of their X extents. An
        /// empty list leaves both fields unchanged.
        /// </summary>
        internal static void AccumulateXRange(FSharpGraph graph, FSharpList<CurvePoint> points)
        {
            // The list is walked iteratively with Head and Tail, so a long list adds no stack
            // depth.
            while (points.IsCons)
            {
                CurvePoint point = points.Head;
                FSharpList<CurvePoint> rest = points.Tail;
                // Both tests run for every point, so one point can set the minimum and the maximum
                // in the same pass.
                if (point.CurrentX < graph.DataXMinimum)
                    graph.DataXMinimum = point.CurrentX;
                if (point.CurrentX > graph.DataXMaximum)
                    graph.DataXMaximum = point.CurrentX;
                points = rest;
            }
        }

        /// <summary>
        /// Applies the same widening rule as AccumulateXRange to CurrentY. Both Y fields must be
        /// seeded first, and an empty list changes nothing.
        /// </summary>
        internal static void AccumulateYRange(FSharpGraph graph, FSharpList<CurvePoint> points)
        {
            while (points.IsCons)
            {
                CurvePoint point = points.Head;
                FSharpList<CurvePoint> rest = points.Tail;
                if (point.CurrentY < graph.DataYMinimum)
                    graph.DataYMinimum = point.CurrentY;
                if (point.CurrentY > graph.DataYMaximum)
                    graph.DataYMaximum = point.CurrentY;
                points = rest;
            }
        }

        /// <summary>
        /// Draws a filled circle of diameter size at each point's pixel position, in selectedColor
        /// when IsSelected is set and unselectedColor otherwise. Points outside the scale window
        /// map outside the plot rectangle and are still drawn.
        /// </summary>
        internal static void DrawPointMarkers(FSharpGraph graph, Graphics graphics, Color selectedColor, Color unselectedColor, int size, FSharpList<CurvePoint> points)
        {
            while (points.IsCons)
            {
                FSharpList<CurvePoint> rest = points.Tail;
                CurvePoint point = points.Head;
                // Data maps to pixels in two steps: first the fraction of the scale span, then
                // that fraction of the plot size; the span must be nonzero. Example: ScaleXMin 0,
                // ScaleXMax 10 and CurrentX 2.5 give 0.25, and with PlotLeft 20 and PlotWidth 200,
                // pixelX is 20 + 50 = 70.
                double relativeX = (point.CurrentX - graph.ScaleXMin) / (graph.ScaleXMax - graph.ScaleXMin);
                double relativeY = (point.CurrentY - graph.ScaleYMin) / (graph.ScaleYMax - graph.ScaleYMin);
                int pixelX = graph.PlotLeft + (int)(relativeX * graph.PlotWidth);
                // Y is flipped because screen Y grows downward. With a Y scale of 0..1, CurrentY
                // 0.75, PlotTop 10 and PlotHeight 100, pixelY is 10 + 100 - 75 = 35, so larger
                // values sit higher on the plot.
                int pixelY = graph.PlotTop + graph.PlotHeight - (int)(relativeY * graph.PlotHeight);
                if (point.IsSelected)
                {
                    // The bounding box starts size / 2 to the left of and above the centre.
                    // Integer division means an odd size such as 7 gives an offset of 3, so the
                    // circle spans pixelX - 3 to pixelX + 4. A brush is created and disposed for
                    // each point.
                    using (SolidBrush brush = new SolidBrush(selectedColor)) graphics.FillEllipse(brush, pixelX - size / 2, pixelY - size / 2, size, size);
                }
                else
                {
                    using (SolidBrush brush = new SolidBrush(unselectedColor)) graphics.FillEllipse(brush, pixelX - size / 2, pixelY - size / 2, size, size);
                }
                points = rest;
            }
        }

        /// <summary>
        /// Draws a straight line between each pair of consecutive points, so n points give n - 1
        /// segments and fewer than two points draw nothing. Points are joined in list order, not
        /// sorted by X.
        /// </summary>
        internal static void DrawCurveSegments(FSharpGraph graph, Graphics graphics, Color lineColor, FSharpList<CurvePoint> points)
        {
            while (points.IsCons)
            {
                FSharpList<CurvePoint> tail = points.Tail;
                // Stops once the current point has no successor, which ends the loop for a single
                // point or after the last segment.
                if (tail.IsEmpty)
                    break;
                FSharpList<CurvePoint> rest = tail.Tail;
                CurvePoint end = tail.Head;
                CurvePoint start = points.Head;
                // Both endpoints use the same mapping as DrawPointMarkers, so the lines pass
                // through the marker centres.
                double startX = (start.CurrentX - graph.ScaleXMin) / (graph.ScaleXMax - graph.ScaleXMin);
                double startY = (start.CurrentY - graph.ScaleYMin) / (graph.ScaleYMax - graph.ScaleYMin);
                double endX = (end.CurrentX - graph.ScaleXMin) / (graph.ScaleXMax - graph.ScaleXMin);
                double endY = (end.CurrentY - graph.ScaleYMin) / (graph.ScaleYMax - graph.ScaleYMin);
                int x1 = graph.PlotLeft + (int)(startX * graph.PlotWidth);
                int y1 = graph.PlotTop + graph.PlotHeight - (int)(startY * graph.PlotHeight);
                int x2 = graph.PlotLeft + (int)(endX * graph.PlotWidth);
                int y2 = graph.PlotTop + graph.PlotHeight - (int)(endY * graph.PlotHeight);
                using (Pen pen = new Pen(lineColor)) graphics.DrawLine(pen, x1, y1, x2, y2);
                // Puts end back on the front of the remaining list so it becomes the next
                // segment's start. For points A, B, C this draws A-B, then B-C, then stops.
                points = FSharpList<CurvePoint>.Cons(end, rest);
            }
        }

        /// <summary>
        /// Paints every curve in list order on the paint event's Graphics. Depending on its two
        /// flags, a curve shows its line, its markers, both or neither.
        /// </summary>
        internal static void PaintCurves(FSharpGraph graph, PaintEventArgs e, FSharpList<GraphCurve> curves)
        {
            while (curves.IsCons)
            {
                FSharpList<GraphCurve> rest = curves.Tail;
                GraphCurve curve = curves.Head;
                if (curve.ShowCurveFlag)
                {
                    CurveRenderer.DrawCurveSegments(graph, e.Graphics, curve.LineColorValue, curve.ValuePoints);
                }
                // Markers are drawn after the line so they sit on top of it, and later curves in
                // the list are drawn over earlier ones.
                if (curve.ShowSymbolsFlag)
                {
                    CurveRenderer.DrawPointMarkers(graph, e.Graphics, curve.SelectedColorValue, curve.UnselectedColorValue, curve.SymbolSizeValue, curve.ValuePoints);
                }
                curves = rest;
            }
        }

        [Serializable]
        internal class YRangeUpdater : Microsoft.FSharp.Core.FSharpFunc<GraphCurve, Microsoft.FSharp.Core.Unit>
        {
            public FSharpGraph @this;
            public override Microsoft.FSharp.Core.Unit Invoke(GraphCurve x)
            {
                CurveRenderer.AccumulateYRange(this.@this, x.ValuePoints);
                // F# represents unit as null, so returning null is the unit result.
                return null;
            }
        }

        [Serializable]
        internal class XRangeUpdater : Microsoft.FSharp.Core.FSharpFunc<GraphCurve, Microsoft.FSharp.Core.Unit>
        {
            public FSharpGraph @this;
            public override Microsoft.FSharp.Core.Unit Invoke(GraphCurve x)
            {
                CurveRenderer.AccumulateXRange(this.@this, x.ValuePoints);
                return null;
            }
        }

        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class SizeChangedHandler
        {
            public FSharpGraph @this;

            internal void Invoke(object sender, EventArgs e)
            {
                this.@this.OnSizeChanged(sender, e);
            }
        }

        /// <summary>
        /// Presents the graph's SizeChanged event as an F# delegate event. AddHandler and
        /// RemoveHandler subscribe .NET handlers directly, while Add wraps an F# function first.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class SizeChangedEvent : Microsoft.FSharp.Control.IDelegateEvent<EventHandler>
        {
            public FSharpGraph @this;
            public void AddHandler(EventHandler h)
            {
                this.@this.SizeChanged += h;
            }
            public void RemoveHandler(EventHandler h)
            {
                this.@this.SizeChanged -= h;
            }
            public void Add(Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit> f)
            {
                // Each Add builds a new adapter and delegate, and the F# function receives only
                // the EventArgs, not the sender.
                this.@this.SizeChanged += new EventHandler(new CurveRenderer.SizeChangedAdapter(f).Invoke);
            }
        }

        /// <summary>
        /// Wraps an F# function of EventArgs so it can be attached as an EventHandler; Invoke drops
        /// the sender and calls the function.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class SizeChangedAdapter
        {
            public Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit> eventDelegate;
            public SizeChangedAdapter(Microsoft.FSharp.Core.FSharpFunc<EventArgs, Microsoft.FSharp.Core.Unit> eventDelegate)
            {
                this.eventDelegate = eventDelegate;
            }
            internal void Invoke(object sender, EventArgs e)
            {
                eventDelegate.Invoke(e);
            }
        }

        /// <summary>
        /// Forwards mouse-up events, with sender and arguments, to the graph's OnMouseUp.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseUpHandler
        {
            public FSharpGraph @this;

            internal void Invoke(object sender, MouseEventArgs e)
            {
                this.@this.OnMouseUp(sender, e);
            }
        }

        /// <summary>
        /// Exposes the graph's MouseUp the same way SizeChangedEvent exposes SizeChanged, wrapping
        /// F# functions in MouseUpAdapter.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseUpEvent : Microsoft.FSharp.Control.IDelegateEvent<MouseEventHandler>
        {
            public FSharpGraph @this;
            public void AddHandler(MouseEventHandler h)
            {
                this.@this.MouseUp += h;
            }
            public void RemoveHandler(MouseEventHandler h)
            {
                this.@this.MouseUp -= h;
            }
            public void Add(Microsoft.FSharp.Core.FSharpFunc<MouseEventArgs, Microsoft.FSharp.Core.Unit> f)
            {
                this.@this.MouseUp += new MouseEventHandler(new CurveRenderer.MouseUpAdapter(f).Invoke);
            }
        }

        /// <summary>
        /// Lets an F# function of MouseEventArgs handle MouseUp; the sender is discarded.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseUpAdapter
        {
            public Microsoft.FSharp.Core.FSharpFunc<MouseEventArgs, Microsoft.FSharp.Core.Unit> eventDelegate;
            public MouseUpAdapter(Microsoft.FSharp.Core.FSharpFunc<MouseEventArgs, Microsoft.FSharp.Core.Unit> eventDelegate)
            {
                this.eventDelegate = eventDelegate;
            }
            internal void Invoke(object sender, MouseEventArgs e)
            {
                eventDelegate.Invoke(e);
            }
        }

        /// <summary>
        /// Forwards mouse-down events to the graph's OnMouseDown.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseDownHandler
        {
            public FSharpGraph @this;

            internal void Invoke(object sender, MouseEventArgs e)
            {
                this.@this.OnMouseDown(sender, e);
            }
        }

        /// <summary>
        /// Exposes the graph's MouseDown as an F# delegate event, with Add going through
        /// MouseDownAdapter.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseDownEvent : Microsoft.FSharp.Control.IDelegateEvent<MouseEventHandler>
        {
            public FSharpGraph @this;
            public void AddHandler(MouseEventHandler h)
            {
                this.@this.MouseDown += h;
            }
            public void RemoveHandler(MouseEventHandler h)
            {
                this.@this.MouseDown -= h;
            }
            public void Add(Microsoft.FSharp.Core.FSharpFunc<MouseEventArgs, Microsoft.FSharp.Core.Unit> f)
            {
                this.@this.MouseDown += new MouseEventHandler(new CurveRenderer.MouseDownAdapter(f).Invoke);
            }
        }

        /// <summary>
        /// Lets an F# function of MouseEventArgs handle MouseDown, passing it only the arguments.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseDownAdapter
        {
            public Microsoft.FSharp.Core.FSharpFunc<MouseEventArgs, Microsoft.FSharp.Core.Unit> eventDelegate;
            public MouseDownAdapter(Microsoft.FSharp.Core.FSharpFunc<MouseEventArgs, Microsoft.FSharp.Core.Unit> eventDelegate)
            {
                this.eventDelegate = eventDelegate;
            }
            internal void Invoke(object sender, MouseEventArgs e)
            {
                eventDelegate.Invoke(e);
            }
        }

        /// <summary>
        /// Forwards mouse-move events to the graph's OnMouseMove.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseMoveHandler
        {
            public FSharpGraph @this;

            internal void Invoke(object sender, MouseEventArgs e)
            {
                this.@this.OnMouseMove(sender, e);
            }
        }

        /// <summary>
        /// Exposes the graph's MouseMove as an F# delegate event, with Add going through
        /// MouseMoveAdapter.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseMoveEvent : Microsoft.FSharp.Control.IDelegateEvent<MouseEventHandler>
        {
            public FSharpGraph @this;
            public void AddHandler(MouseEventHandler h)
            {
                this.@this.MouseMove += h;
            }
            public void RemoveHandler(MouseEventHandler h)
            {
                this.@this.MouseMove -= h;
            }
            public void Add(Microsoft.FSharp.Core.FSharpFunc<MouseEventArgs, Microsoft.FSharp.Core.Unit> f)
            {
                this.@this.MouseMove += new MouseEventHandler(new CurveRenderer.MouseMoveAdapter(f).Invoke);
            }
        }

        /// <summary>
        /// Lets an F# function of MouseEventArgs handle MouseMove, passing it only the arguments.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class MouseMoveAdapter
        {
            public Microsoft.FSharp.Core.FSharpFunc<MouseEventArgs, Microsoft.FSharp.Core.Unit> eventDelegate;
            public MouseMoveAdapter(Microsoft.FSharp.Core.FSharpFunc<MouseEventArgs, Microsoft.FSharp.Core.Unit> eventDelegate)
            {
                this.eventDelegate = eventDelegate;
            }
            internal void Invoke(object sender, MouseEventArgs e)
            {
                eventDelegate.Invoke(e);
            }
        }

        /// <summary>
        /// Forwards paint events to the graph's OnGraphPaint, which receives the PaintEventArgs
        /// whose Graphics the drawing methods above use.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class GraphPaintHandler
        {
            public FSharpGraph @this;

            internal void Invoke(object sender, PaintEventArgs e)
            {
                this.@this.OnGraphPaint(sender, e);
            }
        }

        /// <summary>
        /// Exposes the graph's Paint event as an F# delegate event, with Add going through
        /// GraphPaintAdapter.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class GraphPaintEvent : Microsoft.FSharp.Control.IDelegateEvent<PaintEventHandler>
        {
            public FSharpGraph @this;
            public void AddHandler(PaintEventHandler h)
            {
                this.@this.Paint += h;
            }
            public void RemoveHandler(PaintEventHandler h)
            {
                this.@this.Paint -= h;
            }
            public void Add(Microsoft.FSharp.Core.FSharpFunc<PaintEventArgs, Microsoft.FSharp.Core.Unit> f)
            {
                this.@this.Paint += new PaintEventHandler(new CurveRenderer.GraphPaintAdapter(f).Invoke);
            }
        }

        /// <summary>
        /// Lets an F# function of PaintEventArgs handle Paint; the sender is discarded.
        /// </summary>
        [Serializable]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto), Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class GraphPaintAdapter
        {
            public Microsoft.FSharp.Core.FSharpFunc<PaintEventArgs, Microsoft.FSharp.Core.Unit> eventDelegate;
            public GraphPaintAdapter(Microsoft.FSharp.Core.FSharpFunc<PaintEventArgs, Microsoft.FSharp.Core.Unit> eventDelegate)
            {
                this.eventDelegate = eventDelegate;
            }
            internal void Invoke(object sender, PaintEventArgs e)
            {
                eventDelegate.Invoke(e);
            }
        }

        /// <summary>
        /// F# function object of two doubles that ignores both arguments and returns unit (null),
        /// so invoking it has no effect.
        /// </summary>
        [Serializable]
        internal class DoubleBinaryAction : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<double, double, Microsoft.FSharp.Core.Unit>
        {
            public override Microsoft.FSharp.Core.Unit Invoke(double x, double y)
            {
                return null;
            }
        }
    }
}
