/*
 * A resizable window shows the membership curve of one fuzzy set and the data coordinates under
 * the mouse. The constructor creates the labels and the graph and keeps the set; InitializeForm
 * lays them out and hooks the events. The curve itself is built only when the form is shown, from
 * the set's list of x and membership pairs. Mouse moves over the plot reach GraphMouseMove through
 * the graph's callback and update the coordinates label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.IO;



namespace MyNamespace{
    [Serializable()]
    public class FuzzySetViewerForm : Form {

        internal FuzzyAdvisor.FuzzySet ViewedSet;
        internal FSharpRef<FuzzySetViewerForm> SelfRef;
    
        internal Label NameLabel;
        internal Label InfoLabel;
        internal Label MouseLabel;
        internal Label MouseCoordsLabel;
        internal FSharpGraph Graph;
        internal FuzzyAdvisor.FuzzySet SourceSet;
    
        public FuzzySetViewerForm(FuzzyAdvisor.FuzzySet fuzzySet) {
            this.NameLabel = new Label();
            this.InfoLabel = new Label();
            this.MouseLabel = new Label();
            this.MouseCoordsLabel = new Label();
            this.Graph = new FSharpGraph();
            this.SourceSet = fuzzySet;
            this.InitializeForm();
        }

        public void InitializeForm() {
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Text = "Fuzzy Set Viewer";
            this.Width = 300;
            this.Height = 300;
            this.NameLabel.Text = "Fuzzy Set";
            this.NameLabel.Location = new Point(5,10);
            this.NameLabel.AutoSize = true;
            this.InfoLabel.Text = "";
            this.InfoLabel.Location = new Point(65,10);
            this.InfoLabel.AutoSize = true;
            this.MouseLabel.Text = "Mouse At";
            this.MouseLabel.Location = new Point(5,255);
            this.MouseLabel.AutoSize = true;
            // Labels anchored bottom-left stay below the graph when the form is resized, while the
            // graph, anchored on all four sides, stretches with the form.
            this.MouseLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.MouseCoordsLabel.Text = "0,0";
            this.MouseCoordsLabel.Location = new Point(65,255);
            this.MouseCoordsLabel.AutoSize = true;
            this.MouseCoordsLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.Graph.Location = new Point(10,30);
            this.Graph.Size = new Size(270,220);
            this.Graph.Anchor = AnchorStyles.Bottom | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Left;
            // FuncConvert turns the two-argument action into the curried F# function that
            // FSharpGraph expects for its mouse callback.
            this.Graph.GraphMouseMove = FuncConvert.FromAction<double, double>(delegate( double x, double y){
                 this.GraphMouseMove(x, y);
            });
            this.Closed += (object sender, EventArgs e) => {
                                this.Form_Closing(sender, e);
            };
            this.Shown += (object sender, EventArgs e) => {
                                this.Form_Shown(sender, e);
            };
            this.Controls.AddRange(new Control[]{this.NameLabel, this.InfoLabel, this.MouseLabel, this.MouseCoordsLabel, this.Graph});
        }
    
        public void Form_Shown(object sender, EventArgs e) {
            
            this.InfoLabel.Text = this.SourceSet.Name + " " + this.SourceSet.Context;
            this.Graph.Title = "Membership";
            // Y is fixed to 0..1 in steps of 0.2 before the curve is added, so Curve recomputes
            // only the X scale from the set's points.
            this.Graph.AutoScaleY = false;
            this.Graph.ScaleY = Tuple.Create(0.0, 1.0);
            this.Graph.ScaleDY = 0.2;
            // Each (x, membership) tuple in the set's definition becomes a CurvePoint.
            GraphCurve c1 = this.Graph.Curve(ListModule.Map(FSharpFunc<Tuple<double,double>,CurvePoint>.FromConverter(delegate(Tuple<double,double> c) {
                return new CurvePoint(c.Item1, c.Item2);
            }), this.SourceSet.Def));
            // Colors are set on the returned curve after it is added; it is the same object the
            // graph stores, so they apply at the graph's next paint.
            c1.LineColor = Color.Red;
            c1.SelectedColor = Color.Blue;
            c1.UnselectedColor = Color.LightGray;
            return;
        }

        public void Form_Closing(object sender, EventArgs e) {
            return;
        }

        public void GraphMouseMove(double x, double y) {
            // Shows both values separated by a comma, each in F# %A format.
            this.MouseCoordsLabel.Text = FSharpFunc<double, double>.InvokeFast<string>(ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<double,FSharpFunc<double,string>>,Unit,string,string,Tuple<double, double>>("%A, %A")), x, y);
            return;
        }

    }
}
