/*
 * Checks two things: running the assembly's entry point prints the sample variable, and
 * FuzzySets.FuzzySet grades a value by a straight line between its points. Past either end the
 * grade stays flat, and a set with no points gives zero.
 */
using System;
using System.IO;
using Microsoft.FSharp.Collections;
using Xunit;

public class DemoTests
{
  [Fact]
  public void TheDemoPrintsTheSampleVariable()
  {
    TextWriter console = Console.Out;
    var output = new StringWriter();
    Console.SetOut(output);
    try
    {
      // The console is put back in the finally block, so if the entry point throws, later tests do
      // not keep writing into this StringWriter.
      typeof(FuzzySets).Assembly.EntryPoint.Invoke(null, null);
    }
    finally
    {
      Console.SetOut(console);
    }
    Assert.Equal("A.B = 1.1", output.ToString());
  }

  [Theory]
  [InlineData(2.5, 0.25)]
  [InlineData(-1.0, 0.0)]
  [InlineData(12.0, 1.0)]
  public void FuzzySetValueIsPiecewiseLinearWithFlatEnds(double value, double grade)
  {
    // The points are (0,0) and (10,1). A value of 2.5 lies a quarter of the way along, so it
    // grades 0.25. A value of -1 stays at the first grade, 0, and 12 stays at the last, 1.
    var points = ListModule.OfArray(new[] { Tuple.Create(0.0, 0.0), Tuple.Create(10.0, 1.0) });
    Assert.Equal(grade, new FuzzySets.FuzzySet("A", "B", points).Value(value), 9);
  }

  [Fact]
  public void FuzzySetValueOfAnEmptyListIsZero()
  {
    Assert.Equal(0.0, new FuzzySets.FuzzySet("A", "B", FSharpList<Tuple<double, double>>.Empty).Value(1.0));
  }
}
