/*
 * Models fuzzy-logic pieces with F# core library types. A Variable holds a named number with a
 * context string, a FuzzySet defines membership as a list of (x, y) points, and a FuzzyRule ties a
 * variable, a set, a choice string and a weight together. FuzzySet.Value gets a membership degree
 * by running PiecewiseLinear over the set's point list. Demo.Main assigns the variable that
 * DefaultVariable returns and then prints that variable's name and value.
 */
using System;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static class FuzzySets {
  [System.Serializable]
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class FuzzyRule{ public double Value {
    get { return 1; } }
    public string Choice {
      get { return this.BoundChoice; } }
    public FuzzySet FSet {
      get { return this.BoundSet; } }
    public double Weight {
      get { return this.BoundWeight; } }
    public Variable Var {
      get { return this.BoundVar; } }
    internal string ConstructedChoice;
    internal FuzzySet ConstructedSet;
    internal Variable ConstructedVar;
    internal double ConstructedWeight;
    internal string BoundChoice;
    internal FuzzySet BoundSet;
    internal Variable BoundVar;
    internal double BoundWeight;
    public FuzzyRule(Variable AVar, FuzzySet AFSet, string AChoice, double AWeight) {
      this.ConstructedVar = AVar;
      this.ConstructedSet = AFSet;
      this.ConstructedChoice = AChoice;
      this.ConstructedWeight = AWeight;
      this.BoundVar = this.ConstructedVar;
      this.BoundSet = this.ConstructedSet;
      this.BoundChoice = this.ConstructedChoice;
      this.BoundWeight = this.ConstructedWeight;
    }
  }

  /// <summary>
  /// This is null until Demo.Main has assigned SampleVariable.
  /// </summary>
  public static Variable DefaultVariable {
    get { return App.Demo.SampleVariable; }
  }

  [System.Serializable]
  internal class PiecewiseLinear : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<FSharpList<Tuple<double, double>>, double, double> {
    public double Input;
    public PiecewiseLinear(double v) {
      this.Input = v;
    }

    /// <summary>
    /// With points [(0,0),(10,1)], value 5 gives 0.5, value -2 gives 0 (the first y), and value 12
    /// moves on to the last point and returns 1.
    /// </summary>
    public override double Invoke(FSharpList<Tuple<double, double>> lst, double value) {
      while (true) {
        // Checked before any division, so a value equal to the head's x returns that y and never
        // divides by a zero-width segment.
        if (lst.IsCons && value <= lst.Head.Item1)
          return lst.Head.Item2;
        // Only the last remaining point reaches this case, so values right of the whole range take
        // the last y.
        if (lst.IsCons && lst.Tail.IsEmpty && value >= lst.Head.Item1)
          return lst.Head.Item2;
        if (lst.IsCons && lst.Tail.IsCons) {
          double startX = lst.Head.Item1;
          double endX = lst.Tail.Head.Item1;
          if (value <= endX && value >= startX) {
            double startY = lst.Head.Item2;
            double endY = lst.Tail.Head.Item2;
            // The x used here is Input, while the range checks use value; FuzzySet.Value passes
            // the same number to both.
            return startY + (this.Input - startX) * (endY - startY) / (endX - startX);
          }
        }
        // The loop moves to the tail only while value lies right of the next point; otherwise it
        // stops and returns 0, which is also the result for an empty list.
        if (!(lst.IsCons && lst.Tail.IsCons && value > lst.Tail.Head.Item1))
          break;
        lst = lst.Tail;
      }
      return 0;
    }
  }

  [System.Serializable]
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class Variable{ public string Name {
    get { return this.CurrentName; } }
    public string Context {
      get { return this.CurrentContext; } }
    public double Value {
      get { return this.CurrentValue; }
      // Only CurrentValue changes, and InitialValue keeps the constructor argument.
      set { this.CurrentValue = value; }
    }
    public override string ToString() {
      // The "%s.%s" format yields a curried function, and each Invoke supplies one string, so Name
      // "A" and Context "B" give "A.B".
      FSharpFunc<string, FSharpFunc<string, string>> str = Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Microsoft.FSharp.Core.Unit, string, string, Microsoft.FSharp.Core.Unit>("%s.%s"));
      FSharpFunc<string, string> withName = str.Invoke(this.CurrentName);
      return withName.Invoke(this.CurrentContext);
    }

    internal double InitialValue;
    internal string InitialName;
    internal string InitialContext;
    internal string CurrentName;
    internal string CurrentContext;
    internal double CurrentValue;
    public Variable(string VName, string VContext, double VValue) {
      this.InitialName = VName;
      this.InitialContext = VContext;
      this.InitialValue = VValue;
      this.CurrentName = this.InitialName;
      this.CurrentContext = this.InitialContext;
      this.CurrentValue = this.InitialValue;
    }
  }

  [System.Serializable]
  [Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
  public class FuzzySet{ public string Name {
    get { return this.CurrentName; } }
    public string Context {
      get { return this.CurrentContext; } }
    public FSharpList<Tuple<double, double>> Def {
      get { return this.CurrentDef; } }
    public double Value(double v) {
      // The closure gets v at construction and again as its second argument, so the two agree.
      FSharpFunc<FSharpList<Tuple<double, double>>, FSharpFunc<double, double>> interpolate = new PiecewiseLinear(v);
      return FSharpFunc<FSharpList<Tuple<double, double>>, double>.InvokeFast<double>(interpolate, this.CurrentDef, v);
    }

    internal FSharpList<Tuple<double, double>> InitialDef;
    internal string InitialName;
    internal string InitialContext;
    internal string CurrentName;
    internal string CurrentContext;
    internal FSharpList<Tuple<double, double>> CurrentDef;
    public FuzzySet(string FName, string FContext, FSharpList<Tuple<double, double>> FValues) {
      this.InitialName = FName;
      this.InitialContext = FContext;
      this.InitialDef = FValues;
      this.CurrentName = this.InitialName;
      this.CurrentContext = this.InitialContext;
      this.CurrentDef = this.InitialDef;
    }
  }

}

namespace App {
  internal static class Demo {
    public static void Main() {
      SampleVariable = new FuzzySets.Variable("A", "B", 1.1);
      // "%s = %A" is also curried: the text is applied first and the number later, so the sample
      // variable prints as "A.B = 1.1".
      FSharpFunc<string, FSharpFunc<double, Microsoft.FSharp.Core.Unit>> print = Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToTextWriter(Console.Out, new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, FSharpFunc<double, Microsoft.FSharp.Core.Unit>>, TextWriter, Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>("%s = %A"));
      // DefaultVariable reads SampleVariable, which the line above has just set.
      string text = FuzzySets.DefaultVariable.ToString();
      FSharpFunc<double, Microsoft.FSharp.Core.Unit> printValue = print.Invoke(text);
      double value = FuzzySets.DefaultVariable.Value;
      printValue.Invoke(value);
    }

    internal static FuzzySets.Variable SampleVariable;
  }

}
