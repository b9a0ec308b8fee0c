/*
 * Drives FuzzyAdvisorEngine from text or a file. The scripts declare variables, fuzzy sets and
 * rules, and CalculateChoices then scores each choice. Other tests check the exact error for each
 * kind of bad line, that a rule must come after the variable and set it names, and how points are
 * read, sorted and interpolated. The sample script Weather is also used by MainFormTests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// Windows Forms under Mono is not thread-safe, so the tests that make forms must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests
{
  // CRLF line endings, a blank line, a lower-case keyword, both VAR forms and both IF forms.
  public const string Weather = "// weather\r\nVAR Temp of Weather = 25\r\n\r\nvar Weather Rain = 0.8\r\n"
    + "FSET Hot Weather 10 0 30 1\r\nFSET Cold Weather 0 1 20 0\r\nFSET Wet Weather 0 0 1 1\r\n"
    + "IF Temp of Weather is Hot Beach 2\r\nIF Temp of Weather is Cold Museum 1\r\nIF Weather Rain is Wet Museum 3\r\n";

  /// <summary>
  /// Formats each choice as name=score, with at most three decimals, in the order FChoices holds
  /// them.
  /// </summary>
  static string Scores(FuzzyAdvisor.FuzzyAdvisorEngine engine)
  {
    return string.Join(" ", engine.FChoices.Select(c => c.Item1 + "=" + c.Item2.ToString("0.###")));
  }

  // Under de-DE the comma is the decimal separator: "0.8" must still read as 0.8.
  [Theory]
  [InlineData("en-US")]
  [InlineData("de-DE")]
  public void LoadTextThenCalculateScoresTheChoicesHighestFirst(string culture)
  {
    var engine = new FuzzyAdvisor.FuzzyAdvisorEngine();
    CultureInfo before = CultureInfo.CurrentCulture;
    // The culture is changed only around LoadText and restored in finally. This shows that parsing
    // numbers does not depend on the current culture.
    CultureInfo.CurrentCulture = new CultureInfo(culture);
    try { engine.LoadText(Weather); } finally { CultureInfo.CurrentCulture = before; }
    Assert.Equal(2, engine.FVars.Length);
    Assert.Equal(3, engine.FSets.Length);
    Assert.Equal(3, engine.FRules.Length);
    // Before calculation every choice is already present with score 0. Their order is not checked
    // here, so the list is sorted first.
    Assert.Equal(new[] { "Beach=0", "Museum=0" }, Scores(engine).Split(' ').OrderBy(s => s));
    engine.CalculateChoices();
    // Temp is 25. On Hot, with points (10,0) and (30,1), that grades 0.75, and times 2 gives Beach
    // 1.5. On Cold, 25 lies past (20,0), so it grades 0. Rain is 0.8, which on Wet grades 0.8, and
    // times 3 gives Museum 2.4. The choices come out highest first.
    Assert.Equal("Museum=2.4 Beach=1.5", Scores(engine));
  }

  [Fact]
  public void LoadFromFileScoresTheSameAndAddsWhereLoadTextReplaces()
  {
    string path = Path.GetTempFileName();
    File.WriteAllText(path, Weather);
    var engine = new FuzzyAdvisor.FuzzyAdvisorEngine();
    // Another reader holding the file open must not stop the load.
    using (File.OpenRead(path)) engine.LoadFromFile(path);
    engine.CalculateChoices();
    Assert.Equal("Museum=2.4 Beach=1.5", Scores(engine));
    // A second LoadFromFile adds to what is already loaded, so there are 4 variables. LoadText
    // clears the engine first, so the count goes back to 2.
    engine.LoadFromFile(path);
    Assert.Equal(4, engine.FVars.Length);
    engine.LoadText(Weather);
    Assert.Equal(2, engine.FVars.Length);
    File.Delete(path);
  }

  [Theory]
  [InlineData("VAR x", "Invalid Var on line 1")]
  [InlineData("FSET Hot Weather 10 0 30", "Invalid FuzzySet Value on line 1")]
  [InlineData("FSET Hot Weather 10 0 30 one", "Invalid FuzzySet Value on line 1")]
  [InlineData("IF Temp of Weather is Hot Beach", "Invalid Rule on line 1")]
  [InlineData("HELLO", "Invalid line 1= HELLO")]
  [InlineData("VAR A B = 1\n// x\nVAR y", "Invalid Var on line 3")]
  public void ABadLineFailsWithItsLineNumber(string text, string message)
  {
    var engine = new FuzzyAdvisor.FuzzyAdvisorEngine();
    Assert.Equal(message, Assert.Throws<Exception>(() => engine.LoadText(text)).Message);
  }

  [Theory]
  [InlineData("IF Temp of Weather is Hot Beach 2\nVAR Temp of Weather = 25\nFSET Hot Weather 10 0 30 1")]
  [InlineData("VAR Temp of Weather = 25\nIF Temp of Weather is Hot Beach 2\nFSET Hot Weather 10 0 30 1")]
  [InlineData("VAR Temp of Weather = 25\nFSET Hot Other 10 0 30 1\nIF Temp of Weather is Hot Beach 2")]
  public void ARuleOnAVariableOrSetNotDeclaredAboveItFails(string text)
  {
    var engine = new FuzzyAdvisor.FuzzyAdvisorEngine();
    // The third case declares Hot in the context Other. The rule's Hot Weather therefore does not
    // exist, and the lookup fails.
    Assert.Throws<KeyNotFoundException>(() => engine.LoadText(text));
  }

  [Fact]
  public void FuzzySetPointsAreReadInPairsAndSortedByX()
  {
    var engine = new FuzzyAdvisor.FuzzyAdvisorEngine();
    // Points are read as x,y pairs and sorted by x. A set with no numbers gets an empty list. Sets
    // come out newest first, so sets[0] is Hot.
    engine.LoadText("FSET Bare Weather\nFSET Hot Weather 30 1 10 0 20 0.5");
    var sets = engine.FSets.ToArray();
    Assert.Equal("(10, 0) (20, 0.5) (30, 1)", string.Join(" ", sets[0].Def.Select(p => "(" + p.Item1 + ", " + p.Item2 + ")")));
    Assert.True(sets[1].Def.IsEmpty);
  }

  [Theory]
  [InlineData(5.0, 0.0)]
  [InlineData(20.0, 0.5)]
  [InlineData(35.0, 1.0)]
  public void MembershipIsFlatOutsideThePointsAndLinearBetween(double value, double membership)
  {
    var engine = new FuzzyAdvisor.FuzzyAdvisorEngine();
    engine.LoadText("FSET Hot Weather 10 0 30 1");
    // The only set is Hot, with points (10,0) and (30,1). A value of 5 stays at 0, 20 is halfway
    // and grades 0.5, and 35 stays at 1.
    Assert.Equal(membership, engine.FSets.Head.Value(value), 9);
  }

  [Fact]
  public void AnEmptySetGivesZero()
  {
    // A set built from only its name and context has no points.
    Assert.Equal(0.0, new FuzzyAdvisor.FuzzySet("Empty", "Weather").Value(3.0));
  }
}
