/*
 * Exercises FSharpGraph and the set viewer on a real window. It checks that a set becomes one
 * curve through its points, that the axis scale is chosen to cover the data, and that mouse moves
 * over the plot come back as scale values.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MyNamespace;
using Xunit;

// Needs an X display: run under xvfb-run.
public class GraphTests
{
  [Fact]
  public void TheViewerDrawsTheSetAsOneCurveOnAnAutoScaledXAxis()
  {
    var engine = new FuzzyAdvisor.FuzzyAdvisorEngine();
    engine.LoadText("FSET Hot Weather 10 0 30 1");
    using (var viewer = new FuzzySetViewerForm(engine.FSets.Head))
    {
      viewer.Show();
      Application.DoEvents();
      Assert.Equal("Hot Weather", viewer.InfoLabel.Text);
      GraphCurve curve = Assert.Single(viewer.Graph.Curves);
      Assert.Equal("10,0 30,1", string.Join(" ", curve.Values.Select(p => p.X + "," + p.Y)));
      // The x values 10 to 30 give a scale from 10 to 40 with a step of 10.
      Assert.Equal(new[] { 10.0, 40.0, 10.0 }, new[] { viewer.Graph.ScaleXMin, viewer.Graph.ScaleXMax, viewer.Graph.ScaleDX });
    }
  }

  [Fact]
  public void AMouseMoveInsideThePlotCallsBackWithScaleValues()
  {
    using (var graph = new FSharpGraph { Size = new System.Drawing.Size(160, 155) })
    {
      graph.ScaleX = Tuple.Create(0.0, 100.0);
      graph.ScaleY = Tuple.Create(0.0, 1.0);
      string seen = "";
      // The C# lambda is turned into an F# function, the type the graph's callback property takes.
      graph.GraphMouseMove = FuncConvert.FromAction<double, double>((x, y) => seen += x + "," + y + " ");
      // The plot's middle pixel, then a point over the left margin.
      graph.OnMouseMove(graph, new MouseEventArgs(MouseButtons.None, 0, graph.PlotLeft + graph.PlotWidth / 2, graph.PlotTop + graph.PlotHeight / 2, 0));
      graph.OnMouseMove(graph, new MouseEventArgs(MouseButtons.None, 0, graph.PlotLeft - 5, graph.PlotTop + 1, 0));
      // Only one entry appears because the point over the left margin lies outside the plot and
      // produces no callback.
      Assert.Equal("50,0.5 ", seen);
    }
  }

  // A negative minimum off the step and a single value must still lie inside the scale.
  [Theory]
  [InlineData(0.0, 35.0, 0.0, 40.0, 10.0)]
  [InlineData(0.0, 10.0, 0.0, 15.0, 5.0)]
  [InlineData(0.0, 95.0, 0.0, 100.0, 20.0)]
  [InlineData(-5.0, 20.0, -10.0, 30.0, 10.0)]
  [InlineData(5.0, 5.0, 5.0, 5.5, 0.5)]
  public void CalcScaleCoversThePointsAndHalvesTooFewStepsOrDoublesTooMany(double low, double high, double min, double max, double step)
  {
    using (var graph = new FSharpGraph())
    {
      // Each point has x equal to y, so both axes are given the same range and must come out with
      // the same scale.
      graph.Curve(ListModule.OfArray(new[] { new CurvePoint(low, low), new CurvePoint(high, high) }));
      Assert.Equal(new[] { min, max, step }, new[] { graph.ScaleXMin, graph.ScaleXMax, graph.ScaleDX });
      Assert.Equal(new[] { min, max, step }, new[] { graph.ScaleYMin, graph.ScaleYMax, graph.ScaleDY });
    }
  }
}
