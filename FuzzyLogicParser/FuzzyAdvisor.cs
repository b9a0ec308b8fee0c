/*
 * Loads a small text rule language of variables, fuzzy sets and weighted IF rules into a
 * FuzzyAdvisorEngine, then scores the choices those rules name. LoadText and LoadFromFile pass
 * each line to ParseLine. ParseLine adds variables, sets (with points sorted by x) and rules to
 * the engine's F# lists, and gives each new choice a zero score. A rule looks up its variable and
 * set when its line is parsed, so both must be declared on earlier lines. CalculateChoices runs
 * every rule through RuleScorer, which adds the rule's weight times the set's piecewise-linear
 * membership of the variable's current value to that rule's choice. It then sorts the choices by
 * descending score.
 */
using System;
using System.Globalization;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static partial class FuzzyAdvisor
{
  /// <summary>
  /// Piecewise-linear lookup over points sorted by x, checked one neighbouring pair at a time.
  /// Below the first x it returns the first y, and past the last x it returns the last y. Between
  /// two neighbours it interpolates. The fraction uses s while the range checks use value, and
  /// FuzzySet.Value passes the same number for both. Example with (0,0),(10,1),(20,0) and 15: it
  /// steps past 10, then returns 1 + (15-10)*(0-1)/(20-10) = 0.5.
  /// </summary>
  internal static double Interpolate(double s, FSharpList<Tuple<double, double>> points, double value)
  {
    while(true)
    {
      // This can only be true on the first pass, because the loop advances only when value exceeds
      // the next x, so every later head lies below value.
      if (!points.IsEmpty && value <= points.Head.Item1)
      {
        return points.Head.Item2;
      }
      // The last point has been reached and value is at or beyond it, so the result is clamped to
      // that point's y.
      if (!points.IsEmpty && points.Tail.IsEmpty && value >= points.Head.Item1)
      {
        return points.Head.Item2;
      }
      if (!points.IsEmpty && !points.Tail.IsEmpty)
      {
        Tuple<double, double> first = points.Head;
        Tuple<double, double> next = points.Tail.Head;
        if (value <= next.Item1 && value >= first.Item1)
        {
          // The divisor cannot be zero here, because equal x's at value would already have
          // returned above.
          return first.Item2 + ((s - first.Item1) * (next.Item2 - first.Item2)) / (next.Item1 - first.Item1);
        }
      }
      // With a sorted list, this is reached only for an empty list or a NaN value, since every
      // other value returns above; both give 0.0.
      if (points.IsEmpty || points.Tail.IsEmpty || !(value > points.Tail.Head.Item1))
      {
        break;
      }
      points = points.Tail;
    }
    return 0.0;
  }
  
  /// <summary>
  /// Replaces engine.choices once per rule, and RuleScorer changes only the entry whose name
  /// matches that rule's choice. Scores are not reset first, so each call adds onto the totals left
  /// by the previous call.
  /// </summary>
  internal static void ApplyRules(FuzzyAdvisor.FuzzyAdvisorEngine engine, FSharpList<FuzzyAdvisor.FuzzyRule> rules)
  {
    while(!rules.IsEmpty)
    {
      FuzzyAdvisor.FuzzyRule rule = rules.Head;
      engine.choices = ListModule.Map<Tuple<string, double>, Tuple<string, double>>(new FuzzyAdvisor.RuleScorer(rule), engine.choices);
      rules = rules.Tail;
    }
  }
  
  /// <summary>
  /// Curried comparer for ListModule.SortWith that orders pairs by their first item with F# generic
  /// comparison and ignores the second item. FSET uses it to sort points ascending by x, which
  /// Interpolate depends on.
  /// </summary>
  internal static FSharpFunc<Tuple<U, V>, FSharpFunc<Tuple<U, W>, int>> CompareFirst<U, V, W>()
  {
    return new FuzzyAdvisor.FirstComparer<U, V, W>();
  }
  
  /// <summary>
  /// Accepts exactly two tokens, each parsed as a double in invariant culture with thousands
  /// separators allowed. Anything else, including a single leftover token, throws with the line
  /// number.
  /// </summary>
  internal static Tuple<double, double> ParseValuePair<U>(U line, FSharpList<string> tokens)
  {
    double first, second;
    if (!tokens.IsEmpty && !tokens.Tail.IsEmpty && tokens.Tail.Tail.IsEmpty
        && double.TryParse(tokens.Head, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out first)
        && double.TryParse(tokens.Tail.Head, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out second))
    {
      return new Tuple<double, double>(first, second);
    }
    throw new Exception(string.Concat("Invalid FuzzySet Value on line ", line.ToString()));
  }
  
  /// <summary>
  /// Reads the tokens two at a time as (x, y) pairs, in their order. No tokens give the empty list.
  /// </summary>
  internal static FSharpList<Tuple<double, double>> ParseValuePairs<T>(T line, FSharpList<string> tokens)
  {
    FSharpList<Tuple<double, double>> pairs = FSharpList<Tuple<double, double>>.Empty;
    while(!tokens.IsEmpty)
    {
      // A lone last token is handed on by itself, and ParseValuePair rejects it, so the two
      // tokens skipped below are always there.
      pairs = FSharpList<Tuple<double, double>>.Cons(ParseValuePair<T>(line, ListModule.Truncate<string>(2, tokens)), pairs);
      tokens = tokens.Tail.Tail;
    }
    // Pairs were consed newest-first, so reversing the list restores token order.
    return ListModule.Reverse<Tuple<double, double>>(pairs);
  }
  
  /// <summary>
  /// The variable already parsed with this name and context. ListModule.Find throws when there is
  /// none, so a rule on an undeclared variable fails its line.
  /// </summary>
  internal static FuzzyAdvisor.FuzzyVariable FindVariable(FSharpList<FuzzyAdvisor.FuzzyVariable> variables, string name, string context)
  {
    // Variables are consed newest-first, so a later declaration with the same name and context
    // shadows the earlier one.
    return ListModule.Find<FuzzyAdvisor.FuzzyVariable>(FSharpFunc<FuzzyAdvisor.FuzzyVariable, bool>.FromConverter(v => string.Equals(v.Name, name) && string.Equals(v.Context, context)), variables);
  }
  
  /// <summary>
  /// The set already parsed with this name and context; like FindVariable, it throws when there is
  /// none.
  /// </summary>
  internal static FuzzyAdvisor.FuzzySet FindSet(FSharpList<FuzzyAdvisor.FuzzySet> sets, string name, string context)
  {
    // Sets are consed newest-first too, so the most recent set with this name and context wins.
    return ListModule.Find<FuzzyAdvisor.FuzzySet>(FSharpFunc<FuzzyAdvisor.FuzzySet, bool>.FromConverter(s => string.Equals(s.Name, name) && string.Equals(s.Context, context)), sets);
  }
  /// <summary>
  /// Predicate that is true for a choice entry whose name equals the rule's choice under ordinal
  /// comparison. ParseLine uses it so that each choice name appears only once in the list.
  /// </summary>
  [Serializable]
  internal class ChoiceMatches : FSharpFunc<Tuple<string, double>, bool>
  {
    public FuzzyAdvisor.FuzzyRule rule;
    
    public ChoiceMatches(FuzzyAdvisor.FuzzyRule rule)
    {
      this.rule = rule;
    }
    
    public override bool Invoke(Tuple<string, double> s)
    {
      return string.Equals(s.Item1, rule.Choice);
    }
  }
  /// <summary>
  /// First stage of CompareFirst: it captures the left pair's first item and returns the comparer
  /// that takes the right pair.
  /// </summary>
  [Serializable]
  internal class FirstComparer<U, V, W> : FSharpFunc<Tuple<U, V>, FSharpFunc<Tuple<U, W>, int>>
  {
    public FirstComparer(){}
    
    public override FSharpFunc<Tuple<U, W>, int> Invoke(Tuple<U, V> s)
    {
      return new FuzzyAdvisor.FirstComparerApplied<U, W>(s.Item1);
    }
  }
  [Serializable]
  internal class FirstComparerApplied<U, W> : FSharpFunc<Tuple<U, W>, int>
  {
    public U first;
    
    public FirstComparerApplied(U first)
    {
      this.first = first;
    }
    
    public override int Invoke(Tuple<U, W> s)
    {
      // Negative when the captured left item sorts first, which gives ascending order.
      return LanguagePrimitives.HashCompare.GenericComparisonIntrinsic<U>(first, s.Item1);
    }
  }
  [Serializable]
  internal partial class LineLoader : OptimizedClosures.FSharpFunc<int, string, int>
  {
    public FuzzyAdvisor.FuzzyAdvisorEngine @this;

    public LineLoader(FuzzyAdvisor.FuzzyAdvisorEngine @this)
    {
      this.@this = @this;
    }

    /// <summary>
    /// Fold step for LoadText. The state is the count of lines already read, so ParseLine gets a
    /// line number starting from 1, and the incremented count is returned.
    /// </summary>
    public override int Invoke(int iLine, string line)
    {
      int lineNumber = iLine + 1;
      this.@this.ParseLine<int>(line, lineNumber);
      return iLine + 1;
    }
  }
  /// <summary>
  /// Curried comparer that puts higher scores first. Comparing (a,2) with (b,5) returns 1 because
  /// the right score is larger, so b sorts ahead of a. Equal scores give 0.
  /// </summary>
  [Serializable]
  internal class ScoreComparer : FSharpFunc<Tuple<string, double>, FSharpFunc<Tuple<string, double>, int>>
  {
    public ScoreComparer(){}
    
    public override FSharpFunc<Tuple<string, double>, int> Invoke(Tuple<string, double> s)
    {
      return new FuzzyAdvisor.ScoreComparerApplied(s.Item2);
    }
  }
  [Serializable]
  internal class ScoreComparerApplied : FSharpFunc<Tuple<string, double>, int>
  {
    public double score;
    
    public ScoreComparerApplied(double score)
    {
      this.score = score;
    }
    
    public override int Invoke(Tuple<string, double> s)
    {
      double other = s.Item2;
      if (other < score)
      {
        return -1;
      }
      return other > score ? 1 : 0;
    }
  }
  /// <summary>
  /// Map step for one rule. The matching choice gains weight times the set's membership of the
  /// variable's value, read at that moment, so changing FuzzyVariable.Value before CalculateChoices
  /// changes the result. For example, weight 2 with membership 0.5 adds 1.0. Every other choice
  /// passes through unchanged.
  /// </summary>
  [Serializable]
  internal class RuleScorer : FSharpFunc<Tuple<string, double>, Tuple<string, double>>
  {
    public FuzzyAdvisor.FuzzyRule rule;
    
    public RuleScorer(FuzzyAdvisor.FuzzyRule rule)
    {
      this.rule = rule;
    }
    
    public override Tuple<string, double> Invoke(Tuple<string, double> s)
    {
      string choice = s.Item1;
      double score = s.Item2;
      if (string.Equals(choice, rule.Choice))
      {
        return new Tuple<string, double>(choice, score + rule.Weight * rule.FSet.Value(rule.Var.Value));
      }
      return new Tuple<string, double>(choice, score);
    }
  }
  
  [Serializable]
  public partial class FuzzyAdvisorEngine
  {
    /// <summary>
    /// Each of the four lists is newest-first and is replaced rather than mutated on every change.
    /// choices holds one (name, score) entry per distinct rule choice.
    /// </summary>
    internal FSharpList<FuzzyAdvisor.FuzzySet> sets;
    internal FSharpList<FuzzyAdvisor.FuzzyVariable> variables;
    internal FSharpList<Tuple<string, double>> choices;
    internal FSharpList<FuzzyAdvisor.FuzzyRule> rules;
    
    public FuzzyAdvisorEngine()
    {
      sets = FSharpList<FuzzyAdvisor.FuzzySet>.Empty;
      variables = FSharpList<FuzzyAdvisor.FuzzyVariable>.Empty;
      choices = FSharpList<Tuple<string, double>>.Empty;
      rules = FSharpList<FuzzyAdvisor.FuzzyRule>.Empty;
    }
    
    /// <summary>
    /// Call this after loading. It adds the rule scores to the choices and leaves them sorted by
    /// descending score, readable through FChoices.
    /// </summary>
    public void CalculateChoices()
    {
      FuzzyAdvisor.ApplyRules(this, rules);
      choices = ListModule.SortWith<Tuple<string, double>>(new FuzzyAdvisor.ScoreComparer(), choices);
    }
    
    public FSharpList<FuzzyAdvisor.FuzzyVariable> FVars
    {
      get
      {
        return variables;
      }
    }
    
    public FSharpList<FuzzyAdvisor.FuzzySet> FSets
    {
      get
      {
        return sets;
      }
    }
    
    public FSharpList<FuzzyAdvisor.FuzzyRule> FRules
    {
      get
      {
        return rules;
      }
    }
    
    public FSharpList<Tuple<string, double>> FChoices
    {
      get
      {
        return choices;
      }
    }
    
    /// <summary>
    /// Clears all four lists before parsing. LoadFromFile does not clear them, so it adds to
    /// whatever is already loaded.
    /// </summary>
    public void LoadText(string text)
    {
      variables = FSharpList<FuzzyAdvisor.FuzzyVariable>.Empty;
      sets = FSharpList<FuzzyAdvisor.FuzzySet>.Empty;
      rules = FSharpList<FuzzyAdvisor.FuzzyRule>.Empty;
      choices = FSharpList<Tuple<string, double>>.Empty;
      // Splits the text on either newline character, then folds each piece through LineLoader in
      // order.
      FSharpList<string> lines = Microsoft.FSharp.Compatibility.String.split(FSharpList<char>.Cons('\n', FSharpList<char>.Cons('\r', FSharpList<char>.Empty))).Invoke(text);
      ListModule.Fold<string, int>(new FuzzyAdvisor.LineLoader(this), 0, lines);
    }
    
    public void LoadFromFile(string filename)
    {
      // FileShare.ReadWrite lets the file stay open for writing elsewhere while it is being read.
      using (System.IO.StreamReader reader = new System.IO.StreamReader(System.IO.File.Open(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)))
      {
        string line = reader.ReadLine();
        int lineCount = 0;
        while(line != null)
        {
          // Line numbers start from 1 and are used only in error messages.
          int lineNumber = lineCount + 1;
          this.ParseLine<int>(line, lineNumber);
          lineCount = lineCount + 1;
          line = reader.ReadLine();
        }
      }
    }
    
    /// <summary>
    /// Parses one line into the engine's lists and throws with iLine in the message for any
    /// malformed line. Blank lines, and lines whose first space-separated token is exactly //, are
    /// skipped. The keyword is upper-cased, but "of", "=" and "is" must match exactly. Tokens
    /// beyond those a form reads are ignored.
    /// </summary>
    public void ParseLine<T>(string lineRead, T iLine)
    {
      FSharpList<string> tokens;
      if (lineRead != null)
      {
        tokens = Microsoft.FSharp.Compatibility.String.split(FSharpList<char>.Cons(' ', FSharpList<char>.Empty)).Invoke(lineRead);
      }
      else
      {
        tokens = FSharpList<string>.Empty;
      }
      if (tokens.IsEmpty)
      {
        return;
      }
      if (string.Equals(tokens.Head, "//"))
      {
        return;
      }
      string keyword = tokens.Head.ToUpper();
      FSharpList<string> args = tokens.Tail;
      string[] a = ListModule.ToArray<string>(args);
      double number;
      if (string.Equals(keyword, "VAR"))
      {
        // VAR <name> of <context> = <value>
        if (a.Length >= 5 && string.Equals(a[1], "of") && string.Equals(a[3], "=") && double.TryParse(a[4], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number))
        {
          // For example, VAR temp of room = 21.5 creates variable temp in context room with value
          // 21.5.
          variables = FSharpList<FuzzyAdvisor.FuzzyVariable>.Cons(new FuzzyAdvisor.FuzzyVariable(a[0], a[2], number), variables);
          return;
        }
        // VAR <context> <name> = <value>
        if (a.Length >= 4 && string.Equals(a[2], "=") && double.TryParse(a[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number))
        {
          // The context-first form VAR room temp = 21.5 creates the same variable.
          variables = FSharpList<FuzzyAdvisor.FuzzyVariable>.Cons(new FuzzyAdvisor.FuzzyVariable(a[1], a[0], number), variables);
          return;
        }
        throw new Exception(string.Concat("Invalid Var on line ", iLine.ToString()));
      }
      if (string.Equals(keyword, "FSET"))
      {
        if (a.Length >= 2)
        {
          // FSET takes a name, a context, then x y pairs. For example, FSET hot room 30 1 20 0
          // stores (20,0),(30,1) after sorting by x. With no pairs the set is empty and its Value
          // is always 0.
          FuzzyAdvisor.FuzzySet fuzzySet = new FuzzyAdvisor.FuzzySet(a[0], a[1], ListModule.SortWith<Tuple<double, double>>(FuzzyAdvisor.CompareFirst<double, double, double>(), FuzzyAdvisor.ParseValuePairs<T>(iLine, args.Tail.Tail)));
          sets = FSharpList<FuzzyAdvisor.FuzzySet>.Cons(fuzzySet, sets);
          return;
        }
        throw new Exception(string.Concat("Invalid FSet on line ", iLine.ToString()));
      }
      if (string.Equals(keyword, "IF"))
      {
        FuzzyAdvisor.FuzzyRule rule = null;
        // IF <variable> of <context> is <set> <choice> <weight>
        if (a.Length >= 7 && string.Equals(a[1], "of") && string.Equals(a[3], "is") && double.TryParse(a[6], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number))
        {
          // The set is looked up in the variable's context. A failed lookup throws at once rather
          // than falling back to the other form.
          rule = new FuzzyAdvisor.FuzzyRule(FindVariable(variables, a[0], a[2]), FindSet(sets, a[4], a[2]), a[5], number);
        }
        // IF <context> <variable> is <set> <choice> <weight>
        else if (a.Length >= 6 && string.Equals(a[2], "is") && double.TryParse(a[5], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number))
        {
          rule = new FuzzyAdvisor.FuzzyRule(FindVariable(variables, a[1], a[0]), FindSet(sets, a[3], a[0]), a[4], number);
        }
        if (rule == null)
        {
          throw new Exception(string.Concat("Invalid Rule on line ", iLine.ToString()));
        }
        rules = FSharpList<FuzzyAdvisor.FuzzyRule>.Cons(rule, rules);
        // A new choice starts at score 0, so a choice named by several rules still has only one
        // entry.
        if (!ListModule.Exists<Tuple<string, double>>(new FuzzyAdvisor.ChoiceMatches(rule), choices))
        {
          choices = FSharpList<Tuple<string, double>>.Cons(new Tuple<string, double>(rule.Choice, 0.0), choices);
        }
        return;
      }
      // Any other keyword is rejected, and the message includes the line's text.
      throw new Exception(string.Concat("Invalid line ", string.Concat(iLine.ToString(), string.Concat("= ", lineRead))));
    }
  }
  
  /// <summary>
  /// Links one variable and one set to a choice and a weight. The variable and set are the objects
  /// found when the rule line was parsed, not their names.
  /// </summary>
  [Serializable]
  public class FuzzyRule
  {
    internal FuzzyAdvisor.FuzzyVariable variable;
    internal FuzzyAdvisor.FuzzySet fuzzySet;
    internal string choice;
    internal double weight;
    
    public FuzzyRule(FuzzyAdvisor.FuzzyVariable AVar, FuzzyAdvisor.FuzzySet AFSet, string AChoice, double AWeight)
    {
      variable = AVar;
      fuzzySet = AFSet;
      choice = AChoice;
      weight = AWeight;
    }

    public override string ToString()
    {
      // Formats the rule as the choice, the weight in parentheses, the variable as name.context,
      // then "is" and the set's name.
      return FSharpFunc<string, double>.InvokeFast<string, string, string>(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, FSharpFunc<string, string>>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<double, FSharpFunc<string, FSharpFunc<string, string>>>>, Unit, string, string>("%s (%A): %s is %s")), choice, weight, variable.ToString(), fuzzySet.Name);
    }
    
    public FuzzyAdvisor.FuzzyVariable Var
    {
      get
      {
        return variable;
      }
    }
    
    public FuzzyAdvisor.FuzzySet FSet
    {
      get
      {
        return fuzzySet;
      }
    }
    
    public string Choice
    {
      get
      {
        return choice;
      }
    }
    
    public double Weight
    {
      get
      {
        return weight;
      }
    }
  }
  
  /// <summary>
  /// A named membership function within a context, stored as (x, y) points. The two-argument
  /// constructor gives an empty set whose Value is 0 for every input.
  /// </summary>
  [Serializable]
  public class FuzzySet
  {
    internal string name;
    internal string context;
    internal FSharpList<Tuple<double, double>> values;
    
    public FuzzySet(string FName, string FContext, FSharpList<Tuple<double, double>> FValues)
    {
      name = FName;
      context = FContext;
      values = FValues;
    }
    
    public FuzzySet(string fn, string fc) : this(fn, fc, FSharpList<Tuple<double, double>>.Empty){}
    
    public override string ToString()
    {
      return FSharpFunc<string, string>.InvokeFast<string>(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string>("%s.%s")), name, context);
    }
    
    public string Name
    {
      get
      {
        return name;
      }
    }
    
    public string Context
    {
      get
      {
        return context;
      }
    }
    
    public FSharpList<Tuple<double, double>> Def
    {
      get
      {
        return values;
      }
    }
    
    public double Value(double v)
    {
      // Passes v as both the interpolation input and the value used for the range checks.
      return FuzzyAdvisor.Interpolate(v, values, v);
    }
  }
  
  /// <summary>
  /// A named input value within a context. The two-argument constructor starts it at NaN, for which
  /// Interpolate returns 0, so with a finite weight its rules add nothing until Value is set.
  /// </summary>
  [Serializable]
  public class FuzzyVariable
  {
    internal string name;
    internal string context;
    internal double value;
    
    public FuzzyVariable(string VName, string VContext, double VValue)
    {
      name = VName;
      context = VContext;
      value = VValue;
    }
    
    public FuzzyVariable(string vn, string vc) : this(vn, vc, double.NaN){}
    
    public override string ToString()
    {
      return FSharpFunc<string, string>.InvokeFast<string>(PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string>("%s.%s")), name, context);
    }
    
    public string Name
    {
      get
      {
        return name;
      }
    }
    
    public string Context
    {
      get
      {
        return context;
      }
    }
    
    public double Value
    {
      get
      {
        return value;
      }
      // Rules hold this object, so setting Value changes the scores produced by the next
      // CalculateChoices.
      set
      {
        this.value = value;
      }
    }
  }
}
