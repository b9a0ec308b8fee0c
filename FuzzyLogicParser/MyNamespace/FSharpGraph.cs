/*
 * A Windows Forms control plots one or more lists of x,y points inside a framed, tick-marked area
 * and reports the data coordinates under the mouse. Curve adds a point list and, for each axis
 * still in auto mode, rescans every curve's points to set that axis's range and step; setting any
 * scale property switches that axis to manual. OnSizeChanged derives the plot rectangle from fixed
 * margins, and painting, tick layout and the mouse handlers all read that rectangle together with
 * the scale fields. A mouse press starts a dashed rubber-band frame that mouse moves redraw and
 * release erases. GraphCurve, CurvePoint and GraphMouseEventArgs hold per-curve style, point and
 * coordinate data.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

using Graphing;


namespace MyNamespace{
    [Serializable()]
    public class FSharpGraph : UserControl {

        internal FSharpRef<FSharpGraph> SelfRef;
    
        internal Container Components;
    
        /// <summary>
        /// True only between OnMouseDown and OnMouseUp; while it is set, OnMouseMove redraws the
        /// dashed drag frame.
        /// </summary>
        internal bool IsDragging;
    
        /// <summary>
        /// Drag corners are kept in client coordinates and turned into screen coordinates only when
        /// the frame is drawn, because DrawReversibleFrame works in screen coordinates.
        /// </summary>
        internal int DragStartX;
    
        internal int DragStartY;
    
        internal int DragEndX;
    
        internal int DragEndY;
    
        /// <summary>
        /// Receives the data-space x and y under the cursor as a curried two-argument F# function;
        /// OnMouseMove calls it only while the pointer is inside the plot rectangle.
        /// </summary>
        internal FSharpFunc<double,FSharpFunc<double,Unit>> MouseMoveCallback;
    
        /// <summary>
        /// Current axis range and tick step in data units, either set through the scale properties
        /// or computed by CalcXScale; painting and OnMouseMove both use them to map between pixels
        /// and values.
        /// </summary>
        internal double ScaleXMinimum;
    
        internal double ScaleXMaximum;
    
        internal double ScaleXStep;
    
        internal double ScaleYMinimum;
    
        internal double ScaleYMaximum;
    
        internal double ScaleYStep;
    
        /// <summary>
        /// While true, each Curve call recomputes that axis from the data; any scale setter clears
        /// it, and setting it back to true takes effect only at the next Curve call.
        /// </summary>
        internal bool AutoScaleXEnabled;
    
        internal bool AutoScaleYEnabled;
    
        internal int TickLength;
    
        internal int LeftMargin;
    
        internal int RightMargin;
    
        internal int TopMargin;
    
        internal int BottomMargin;
    
        /// <summary>
        /// Plot rectangle in client pixels, derived only in OnSizeChanged from the control size
        /// minus the margins. Example: a 270 by 220 control gives left 40, top 25, width 210 and
        /// height 165.
        /// </summary>
        internal int PlotLeft;
    
        internal int PlotWidth;
    
        internal int PlotTop;
    
        internal int PlotHeight;
    
        internal string TitleText;
    
        /// <summary>
        /// Newest curve first, because Curve prepends; each curve's Index still counts up in the
        /// order the curves were added.
        /// </summary>
        internal FSharpList<GraphCurve> Curves;
    
        /// <summary>
        /// Results of the last GetDataXRange or GetDataYRange scan; the DataXMin-style setters can
        /// overwrite them, but the next scan replaces them again.
        /// </summary>
        internal double DataXMinimum;
    
        internal double DataXMaximum;
    
        internal double DataYMinimum;
    
        internal double DataYMaximum;
    
        public FSharpGraph() {
            this.Curves = FSharpList<GraphCurve>.Empty;
            this.AutoScaleXEnabled = true;
            this.AutoScaleYEnabled = true;
            this.ScaleXMinimum = 0.0;
            this.ScaleXMaximum = 1.0;
            this.ScaleXStep = 0.2;
            this.ScaleYMinimum = 0.0;
            this.ScaleYMaximum = 1.0;
            this.ScaleYStep = 0.2;
            // Room for the title above the plot, the Y labels on its left and the X labels below
            // it, which are drawn two tick lengths above the bottom edge.
            this.TickLength = 10;
            this.LeftMargin = 40;
            this.RightMargin = 20;
            this.TopMargin = 25;
            this.BottomMargin = 30;
            this.TitleText = "";
            this.MouseMoveCallback = new CurveRenderer.DoubleBinaryAction();
            // Each handler is attached through a CurveRenderer helper object that carries this
            // control.
            new CurveRenderer.SizeChangedEvent { @this = this }.AddHandler(new EventHandler(new CurveRenderer.SizeChangedHandler { @this = this }.Invoke));
            new CurveRenderer.MouseDownEvent { @this = this }.AddHandler(new MouseEventHandler(new CurveRenderer.MouseDownHandler { @this = this }.Invoke));
            new CurveRenderer.MouseMoveEvent { @this = this }.AddHandler(new MouseEventHandler(new CurveRenderer.MouseMoveHandler { @this = this }.Invoke));
            new CurveRenderer.MouseUpEvent { @this = this }.AddHandler(new MouseEventHandler(new CurveRenderer.MouseUpHandler { @this = this }.Invoke));
            new CurveRenderer.GraphPaintEvent { @this = this }.AddHandler(new PaintEventHandler(new CurveRenderer.GraphPaintHandler { @this = this }.Invoke));
            // Runs once here so the plot rectangle fields hold values before the first paint, even
            // if the control is never resized.
            this.OnSizeChanged(this, EventArgs.Empty);
        }
    
        protected override void Dispose(bool disposing) {
            
            if((disposing && (!Equals(this.Components, null)))) {
                this.Components.Dispose();
            }
            base.Dispose(disposing);
        }
    
        /// <summary>
        /// Write-only. OnMouseMove calls it without a null check; until it is set, the
        /// constructor's no-op takes the calls.
        /// </summary>
        public FSharpFunc<double,FSharpFunc<double,Unit>> GraphMouseMove {
            set {
                this.MouseMoveCallback = value;
            }
        }
    
        public double ScaleXMin {
            get {
                return this.ScaleXMinimum;
            }
            // Clears AutoScaleXEnabled so that a later Curve call does not overwrite the value
            // just given; every other scale setter does the same for its own axis.
            set {
                this.ScaleXMinimum = value;
                this.AutoScaleXEnabled = false;
            }
        }
    
        public double ScaleXMax {
            get {
                return this.ScaleXMaximum;
            }
            set {
                this.ScaleXMaximum = value;
                this.AutoScaleXEnabled = false;
            }
        }
    
        public double ScaleDX {
            get {
                return this.ScaleXStep;
            }
            set {
                this.ScaleXStep = value;
                this.AutoScaleXEnabled = false;
            }
        }
    
        public double ScaleYMin {
            get {
                return this.ScaleYMinimum;
            }
            set {
                this.ScaleYMinimum = value;
                this.AutoScaleYEnabled = false;
            }
        }
    
        public double ScaleYMax {
            get {
                return this.ScaleYMaximum;
            }
            set {
                this.ScaleYMaximum = value;
                this.AutoScaleYEnabled = false;
            }
        }
    
        public double ScaleDY {
            get {
                return this.ScaleYStep;
            }
            set {
                this.ScaleYStep = value;
                this.AutoScaleYEnabled = false;
            }
        }
    
        public Tuple<double, double> ScaleX {
            get {
                return new Tuple<double, double>(this.ScaleXMinimum, this.ScaleXMaximum);
            }
            set {
                // Sets both ends together but leaves the step as it was, so the number of ticks
                // follows from the new range divided by the old step.
                this.ScaleXMinimum = value.Item1;
                this.ScaleXMaximum = value.Item2;
                this.AutoScaleXEnabled = false;
            }
        }
    
        public Tuple<double, double> ScaleY {
            get {
                return new Tuple<double, double>(this.ScaleYMinimum, this.ScaleYMaximum);
            }
            set {
                this.ScaleYMinimum = value.Item1;
                this.ScaleYMaximum = value.Item2;
                this.AutoScaleYEnabled = false;
            }
        }
    
        public bool AutoScaleX {
            get {
                return this.AutoScaleXEnabled;
            }
            set {
                this.AutoScaleXEnabled = value;
            }
        }
    
        public bool AutoScaleY {
            get {
                return this.AutoScaleYEnabled;
            }
            set {
                this.AutoScaleYEnabled = value;
            }
        }

        /// <summary>
        /// Scans every point of every curve; the first point replaces the MaxValue and MinValue
        /// starting values, and if there are no points at all, the starting values stay.
        /// </summary>
        public void GetDataXRange() {
            this.DataXMinimum = double.MaxValue;
            this.DataXMaximum = double.MinValue;
            foreach(GraphCurve c in this.Curves) {
                foreach(CurvePoint v in c.Values) {
                    if((v.X < this.DataXMinimum)) {
                        this.DataXMinimum = v.X;
                    }
                    if((v.X > this.DataXMaximum)) {
                        this.DataXMaximum = v.X;
                    }
                }
            }
            return;
        }
    
        /// <summary>
        /// Same scan as GetDataXRange, over the Y values.
        /// </summary>
        public void GetDataYRange() {
            this.DataYMinimum = double.MaxValue;
            this.DataYMaximum = double.MinValue;
            foreach(GraphCurve c in this.Curves) {
                foreach(CurvePoint v in c.Values) {
                    if((v.Y < this.DataYMinimum)) {
                        this.DataYMinimum = v.Y;
                    }
                    if((v.Y > this.DataYMaximum)) {
                        this.DataYMaximum = v.Y;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Picks a power-of-ten step from the data span and then halves it when there would be
        /// fewer than 3 steps, or doubles it when there would be more than 8. Example: data 0..35
        /// gives a span of 35, step 10, and test steps 0..4, which is 4 and so kept; the scale
        /// becomes 0..40 with step 10. A zero span (one point, or equal values) is replaced by the
        /// value's own size, at least 1, so the step stays above zero.
        /// </summary>
        public void CalcXScale() {
            this.GetDataXRange();
            double span = Math.Abs((this.DataXMaximum - this.DataXMinimum));
            // Truncating the base-10 log gives the step's power of ten: a span of 35 has log 1.54,
            // which truncates to 1 and gives step 10. A span below 1, such as 0.35, truncates
            // toward zero to exponent 0 and so gives step 1.
            double orderOfScaleStep = Math.Pow(10.0, Math.Truncate(Math.Log10(span == 0.0 ? Math.Max(Math.Abs(this.DataXMaximum), 1.0) : span)));
            // test0 and test1 are truncated step counts to each end, with one added at the top;
            // their difference decides whether the step is halved, doubled or kept.
            double test0 = Math.Truncate(this.DataXMinimum/orderOfScaleStep);
            double test1 = Math.Truncate(this.DataXMaximum/orderOfScaleStep) + 1.0;
            {
                var tooFewSteps = ((Math.Abs((test1 - test0))) < 3.0);
                switch(tooFewSteps) {
                    case true  :
                        orderOfScaleStep = (orderOfScaleStep/2.0);
                        break;
                    default:
                        {
                            var tooManySteps = ((Math.Abs((test1 - test0))) > 8.0);
                            switch(tooManySteps) {
                                case true  :
                                    orderOfScaleStep = (orderOfScaleStep*2.0);
                                    break;
                            }
                        }
                        break;
                }
            }
            // Floor rounds down, so for a negative minimum the start stays at or below the data
            // minimum. Example: -3.5 with step 1 gives -4.
            double scaleMin = Math.Floor(this.DataXMinimum/orderOfScaleStep);
            // Truncate plus one always puts the top strictly above the data maximum, so a maximum
            // that is already a multiple still gets one more step: 40 with step 10 gives 50.
            double scaleMax = Math.Truncate(this.DataXMaximum/orderOfScaleStep) + 1.0;
            this.ScaleXMinimum = (scaleMin*orderOfScaleStep);
            this.ScaleXMaximum = (scaleMax*orderOfScaleStep);
            this.ScaleXStep = orderOfScaleStep;
            return;
        }
    
        /// <summary>
        /// Uses the same rule as CalcXScale for Y. Example with too many steps: data 0..95 gives
        /// step 10 and test steps 0..10, which is more than 8, so the step doubles to 20. The top
        /// becomes truncate(95/20) plus one, which is 5 steps, so the scale is 0 to 100.
        /// </summary>
        public void CalcYScale() {
            this.GetDataYRange();
            double span = Math.Abs((this.DataYMaximum - this.DataYMinimum));
            double orderOfScaleStep = Math.Pow(10.0, Math.Truncate(Math.Log10(span == 0.0 ? Math.Max(Math.Abs(this.DataYMaximum), 1.0) : span)));
            double test0 = Math.Truncate(this.DataYMinimum/orderOfScaleStep);
            double test1 = Math.Truncate(this.DataYMaximum/orderOfScaleStep) + 1.0;
            {
                var tooFewSteps = ((Math.Abs((test1 - test0))) < 3.0);
                switch(tooFewSteps) {
                    case true  :
                        orderOfScaleStep = (orderOfScaleStep/2.0);
                        break;
                    default:
                        {
                            var tooManySteps = ((Math.Abs((test1 - test0))) > 8.0);
                            switch(tooManySteps) {
                                case true  :
                                    orderOfScaleStep = (orderOfScaleStep*2.0);
                                    break;
                            }
                        }
                        break;
                }
            }
            double scaleMin = Math.Floor(this.DataYMinimum/orderOfScaleStep);
            double scaleMax = Math.Truncate(this.DataYMaximum/orderOfScaleStep) + 1.0;
            this.ScaleYMinimum = (scaleMin*orderOfScaleStep);
            this.ScaleYMaximum = (scaleMax*orderOfScaleStep);
            this.ScaleYStep = orderOfScaleStep;
            return;
        }
    
        public string Title {
            get {
                return this.TitleText;
            }
            set {
                this.TitleText = value;
            }
        }
    
        public double DataXMin {
            get {
                return this.DataXMinimum;
            }
            set {
                this.DataXMinimum = value;
            }
        }
    
        public double DataXMax {
            get {
                return this.DataXMaximum;
            }
            set {
                this.DataXMaximum = value;
            }
        }
    
        public double DataYMin {
            get {
                return this.DataYMinimum;
            }
            set {
                this.DataYMinimum = value;
            }
        }
    
        public double DataYMax {
            get {
                return this.DataYMaximum;
            }
            set {
                this.DataYMaximum = value;
            }
        }
    
        /// <summary>
        /// Index is taken from the list length before the new curve is prepended, so the first
        /// curve gets 0 and the next gets 1. Auto-scaling reruns over all curves, so the range
        /// grows to cover every curve. The returned object is the one stored in the list, so style
        /// changes made on it show at the next paint.
        /// </summary>
        public GraphCurve Curve(FSharpList<CurvePoint> x) {
            GraphCurve graphCurve = new GraphCurve();
            graphCurve.Index = this.Curves.Length;
            graphCurve.Values = x;
            this.Curves = FSharpList<GraphCurve>.Cons(graphCurve, this.Curves);
            if(this.AutoScaleX) {
                this.CalcXScale();
            }
            if(this.AutoScaleY) {
                this.CalcYScale();
            }
            return graphCurve;
        }
    
        /// <summary>
        /// Draws background, plot frame, title, tick marks with labels on both axes, and finally
        /// the curves. Pens and brushes are created on each paint and disposed at its end.
        /// </summary>
        public void OnGraphPaint(object sender, PaintEventArgs e) {
            Pen framePen = new Pen(Color.Black);
            Pen tickPen = new Pen(Color.Black);
            // Fills the whole control with BackColor and then the plot area with white, before the
            // frame is drawn on top.
            using (SolidBrush backBrush = new SolidBrush(this.BackColor)) e.Graphics.FillRectangle(backBrush, 0, 0, (this.Width - 1), (this.Height - 1));
            using (SolidBrush plotBrush = new SolidBrush(Color.White)) e.Graphics.FillRectangle(plotBrush, this.PlotLeft, this.PlotTop, this.PlotWidth, this.PlotHeight);
            e.Graphics.DrawRectangle(framePen, this.PlotLeft, this.PlotTop, this.PlotWidth, this.PlotHeight);
            // The title sits half a tick length below the top edge, aligned with the plot's left
            // side.
            e.Graphics.DrawString(this.Title, this.Font, Brushes.Black, new PointF(this.PlotLeft, (this.TickLength/2)));
            double v1 = this.ScaleXMin;
            // Ticks step from ScaleXMin by ScaleDX for as long as they do not pass ScaleXMax; the
            // step must be above zero or this loop never ends.
            while((v1 <= this.ScaleXMax)) {
                // F# %A formatting of the double gives the label text.
                string label = ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<double,string>,Unit,string,string,double>("%A")).Invoke(v1);
                SizeF sizef = e.Graphics.MeasureString(label, this.Font);
                // Half the width, so each X label is centred under its tick.
                float labelWidth = (sizef.Width/2);
                double scalePercentX = ((v1 - this.ScaleXMin)/(this.ScaleXMax - this.ScaleXMin));
                // Example in a 270 by 220 control with scale 0 to 1: value 0.4 is 40 percent of
                // the span, 0.4 times 210 is 84, and the tick lands at 40 plus 84, which is pixel
                // 124.
                int deviceX = this.PlotLeft + (int)(scalePercentX*this.PlotWidth);
                // X labels sit two tick lengths above the bottom edge, inside the bottom margin.
                int deviceY = this.Height - 2*this.TickLength;
                e.Graphics.DrawString(label, this.Font, Brushes.Black, new PointF(deviceX - labelWidth, deviceY));
                // X ticks are drawn inward from both the top and the bottom frame edges.
                e.Graphics.DrawLine(tickPen, deviceX, this.PlotTop, deviceX, (this.PlotTop + this.TickLength));
                e.Graphics.DrawLine(tickPen, deviceX, (this.PlotTop + this.PlotHeight), deviceX, ((this.PlotTop + this.PlotHeight) - this.TickLength));
                v1 += this.ScaleDX;
            }
            double v2 = this.ScaleYMin;
            while((v2 <= this.ScaleYMax)) {
                string label = ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<double,string>,Unit,string,string,double>("%A")).Invoke(v2);
                SizeF sizef = e.Graphics.MeasureString(label, this.Font);
                // Full width, so each Y label ends at the plot's left edge.
                float labelWidth = sizef.Width;
                // Example with PlotHeight 165 and scale 0 to 1: value 0.2 gives 33 pixels, so
                // deviceY is 25 plus 165 minus 33, which is pixel 157.
                double scalePercentY = ((v2 - this.ScaleYMin)/(this.ScaleYMax - this.ScaleYMin));
                // The Y axis is flipped so ScaleYMin sits
                // at the bottom edge of the plot.
                int deviceY = (this.PlotTop + this.PlotHeight) - (int)(scalePercentY*this.PlotHeight);
                int deviceX = this.PlotLeft;
                // The label is raised by half a tick length so that it lines up beside its tick.
                e.Graphics.DrawString(label, this.Font, Brushes.Black, new PointF(deviceX - labelWidth, (deviceY - this.TickLength/2)));
                e.Graphics.DrawLine(tickPen, this.PlotLeft, deviceY, (this.PlotLeft + this.TickLength), deviceY);
                // The left tick points into the plot, while the right tick extends outward past
                // the right frame edge.
                e.Graphics.DrawLine(tickPen, (this.PlotLeft + this.PlotWidth), deviceY, ((this.PlotLeft + this.PlotWidth) + this.TickLength), deviceY);
                v2 += this.ScaleDY;
            }
            // Curves are drawn last so they lie over the frame and the ticks.
            CurveRenderer.PaintCurves(this, e, this.Curves);
            framePen.Dispose();
            tickPen.Dispose();
        }
    
        public void OnMouseMove(object sender, MouseEventArgs e) {
            // Converts the pointer position to a fraction of the plot width and height, with Y
            // flipped so that 0 is the bottom edge. Example: e.X 124 with PlotLeft 40 and
            // PlotWidth 210 gives 0.4.
            double mouseXPos = ((double)e.X - (double)this.PlotLeft)/this.PlotWidth;
            double mouseYPos = 1.0 - ((double)e.Y - (double)this.PlotTop)/this.PlotHeight;
            // Outside the plot the callback is skipped, but drag tracking below still runs.
            if((((mouseXPos >= 0.0)) && ((mouseXPos <= 1.0)) && ((mouseYPos >= 0.0)) && ((mouseYPos <= 1.0)))) {
                // Maps each fraction back to data units: 0.4 on a 0 to 1 scale gives 0.4.
                double mouseValueX = (this.ScaleXMin + mouseXPos*(this.ScaleXMax - this.ScaleXMin));
                double mouseValueY = (this.ScaleYMin + mouseYPos*(this.ScaleYMax - this.ScaleYMin));
                FSharpFunc<double, double>.InvokeFast<Unit>(this.MouseMoveCallback, mouseValueX, mouseValueY);
            }
            switch(this.IsDragging) {
                case true  :
                    {
                        Point PointUpperLeft = this.PointToScreen(new Point(this.DragStartX, this.DragStartY));
                        Point PointLowerRight = this.PointToScreen(new Point(this.DragEndX, this.DragEndY));
                        // DrawReversibleFrame inverts screen pixels, so drawing the previous frame
                        // again erases it. This has to happen before the end point moves, or the
                        // old frame would stay on screen.
                        ControlPaint.DrawReversibleFrame(new Rectangle(PointUpperLeft.X, PointUpperLeft.Y, (PointLowerRight.X - PointUpperLeft.X), (PointLowerRight.Y - PointUpperLeft.Y)), this.BackColor, FrameStyle.Dashed);
                        this.DragEndX = e.X;
                        this.DragEndY = e.Y;
                        Point PointUpperLeft2 = this.PointToScreen(new Point(this.DragStartX, this.DragStartY));
                        Point PointLowerRight2 = this.PointToScreen(new Point(this.DragEndX, this.DragEndY));
                        ControlPaint.DrawReversibleFrame(new Rectangle(PointUpperLeft2.X, PointUpperLeft2.Y, (PointLowerRight2.X - PointUpperLeft2.X), (PointLowerRight2.Y - PointUpperLeft2.Y)), this.BackColor, FrameStyle.Dashed);
                    }
                    break;
            }
            return;
        }
    
        public void OnMouseDown(object sender, MouseEventArgs e) {
            // Start and end both take the press point, so the first inverse draw in OnMouseMove
            // covers a zero-size rectangle.
            this.DragStartX = e.X;
            this.DragStartY = e.Y;
            this.DragEndX = e.X;
            this.DragEndY = e.Y;
            this.IsDragging = true;
            return;
        }
    
        public void OnMouseUp(object sender, MouseEventArgs e) {
            switch(this.IsDragging) {
                case true  :
                    {
                        Point PointUpperLeft = this.PointToScreen(new Point(this.DragStartX, this.DragStartY));
                        Point PointLowerRight = this.PointToScreen(new Point(this.DragEndX, this.DragEndY));
                        // Draws the last frame once more to erase it; IsDragging is then cleared
                        // whether or not a drag was active.
                        ControlPaint.DrawReversibleFrame(new Rectangle(PointUpperLeft.X, PointUpperLeft.Y, (PointLowerRight.X - PointUpperLeft.X), (PointLowerRight.Y - PointUpperLeft.Y)), this.BackColor, FrameStyle.Dashed);
                    }
                    break;
            }
            this.IsDragging = false;
            return;
        }
    
        public void OnSizeChanged(object sender, EventArgs e) {
            this.PlotLeft = this.LeftMargin;
            this.PlotTop = this.TopMargin;
            this.PlotWidth = (this.Width - this.LeftMargin - this.RightMargin);
            this.PlotHeight = (this.Height - this.TopMargin - this.BottomMargin);
            // Invalidating the whole client area, children included, makes the next paint use the
            // new rectangle.
            this.Invalidate(new Rectangle(0, 0, this.Width, this.Height), true);
        }
    
    }
    /// <summary>
    /// Holds one curve's points and display settings; Index is assigned by FSharpGraph.Curve, and
    /// by default both symbols and line are shown, in black, with light gray as the unselected
    /// color.
    /// </summary>
    [Serializable()]
    public class GraphCurve {

        public GraphCurve() {
            this.CurveIndex = 0;
            this.SymbolSizeValue = 6;
            this.ShowSymbolsFlag = true;
            this.ShowCurveFlag = true;
            this.LineColorValue = Color.Black;
            this.SelectedColorValue = Color.Black;
            this.UnselectedColorValue = Color.LightGray;
            this.Values = FSharpList<CurvePoint>.Empty;
        }
    
        internal int CurveIndex;
    
        internal int SymbolSizeValue;
    
        internal bool ShowSymbolsFlag;
    
        internal bool ShowCurveFlag;
    
        internal Color LineColorValue;
    
        internal Color SelectedColorValue;
    
        internal Color UnselectedColorValue;
    
        internal FSharpList<CurvePoint> ValuePoints;
    
        public int Index {
            get {
                return this.CurveIndex;
            }
            set {
                this.CurveIndex = value;
            }
        }
    
        public int SymbolSize {
            get {
                return this.SymbolSizeValue;
            }
            set {
                this.SymbolSizeValue = value;
            }
        }
    
        public bool ShowSymbols {
            get {
                return this.ShowSymbolsFlag;
            }
            set {
                this.ShowSymbolsFlag = value;
            }
        }
    
        public bool ShowCurve {
            get {
                return this.ShowCurveFlag;
            }
            set {
                this.ShowCurveFlag = value;
            }
        }
    
        public Color LineColor {
            get {
                return this.LineColorValue;
            }
            set {
                this.LineColorValue = value;
            }
        }
    
        public Color SelectedColor {
            get {
                return this.SelectedColorValue;
            }
            set {
                this.SelectedColorValue = value;
            }
        }
    
        public Color UnselectedColor {
            get {
                return this.UnselectedColorValue;
            }
            set {
                this.UnselectedColorValue = value;
            }
        }
    
        public FSharpList<CurvePoint> Values {
            get {
                return this.ValuePoints;
            }
            set {
                this.ValuePoints = value;
            }
        }
    
    }
    /// <summary>
    /// The constructor's coordinates are kept in InitialX and InitialY, while X and Y read and
    /// write only the current pair, so later changes leave the initial values intact; points start
    /// selected, and the parameterless form starts at the origin.
    /// </summary>
    [Serializable()]
    public class CurvePoint {

        public CurvePoint(double xx, double yy) {
            this.InitialX = xx;
            this.InitialY = yy;
            this.CurrentX = this.InitialX;
            this.CurrentY = this.InitialY;
            this.IsSelected = true;
        }
    
        public CurvePoint() : this(0, 0) {
        }
    
        internal double InitialY;
    
        internal double InitialX;
    
        internal double CurrentX;
    
        internal double CurrentY;
    
        internal bool IsSelected;

        public bool Selected {
            get {
                return this.IsSelected;
            }
            set {
                this.IsSelected = value;
            }
        }
    
        public double X {
            get {
                return this.CurrentX;
            }
            set {
                this.CurrentX = value;
            }
        }
    
        public double Y {
            get {
                return this.CurrentY;
            }
            set {
                this.CurrentY = value;
            }
        }
    
    }
    /// <summary>
    /// Holds a data-space X and Y, both zero until set.
    /// </summary>
    [Serializable()]
    public class GraphMouseEventArgs {

        public GraphMouseEventArgs() {
            this.XValue = 0;
            this.YValue = 0;
        }
    
        internal double XValue;
    
        internal double YValue;
    
        public double X {
            get {
                return this.XValue;
            }
            set {
                this.XValue = value;
            }
        }
    
        public double Y {
            get {
                return this.YValue;
            }
            set {
                this.YValue = value;
            }
        }
    }
}
