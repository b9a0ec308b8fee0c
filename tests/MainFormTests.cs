/*
 * Drives MainForm by calling its event handlers directly. Parsed loads the shared Weather script,
 * and the tests then check the list boxes, the results grid, the variable message box, saving, and
 * the bracketed text formats.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MyNamespace;
using Xunit;

// Needs an X display: run under xvfb-run.
public class MainFormTests
{
  /// <summary>
  /// Puts EngineTests.Weather into the input box and parses it, which fills the lists and the grid.
  /// </summary>
  static MainForm Parsed()
  {
    var form = new MainForm();
    form.InputBox.Text = EngineTests.Weather;
    form.btnParse_Click(form, EventArgs.Empty);
    return form;
  }

  static string Rows(DataGridView grid)
  {
    return string.Join(" ", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value));
  }

  [Fact]
  public void ParseListsTheItemsAndCalculateShowsTheScoresHighestFirst()
  {
    using (MainForm form = Parsed())
    {
      // Items are shown as name.context, in the order they were declared.
      Assert.Equal(new[] { "Hot.Weather", "Cold.Weather", "Wet.Weather" }, form.FuzzySetsList.Items.Cast<object>().Select(i => i.ToString()));
      Assert.Equal(new[] { "Temp.Weather", "Rain.Weather" }, form.VariablesList.Items.Cast<object>().Select(i => i.ToString()));
      Assert.Equal("Beach (2.0): Temp.Weather is Hot", form.RulesList.Items[0].ToString());
      Assert.Equal(3, form.RulesList.Items.Count);
      Assert.Equal("Beach=0 Museum=0", Rows(form.ResultsGrid));
      form.btnCalculate_Click(form, EventArgs.Empty);
      // After calculation the grid shows scores with three decimals, highest first: Museum 2.4,
      // then Beach 1.5.
      Assert.Equal("Museum=2.400 Beach=1.500", Rows(form.ResultsGrid));
    }
  }

  [Fact]
  public void DoubleClickingAVariableShowsItsValueAndItsContextsSets()
  {
    using (MainForm form = Parsed())
    {
      form.VariablesList.SelectedIndex = 0;
      string shown = null;
      // The message box is modal: a timer inside its loop reads its text and closes it.
      var timer = new Timer { Interval = 100 };
      timer.Tick += (sender, e) =>
      {
        // The message box is found by its type name. Its text is read from a private field through
        // reflection.
        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
        if (box != null)
        {
          timer.Stop();
          shown = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
          box.Close();
        }
      };
      timer.Start();
      form.lstVariables_DoubleClick(form, null);
      // The message shows Temp at 25 graded against each set in its Weather context. Wet grades
      // 1.0 because 25 lies past (1,1), Cold grades 0 and Hot grades 0.75.
      Assert.Equal("Temp.Weather = 25.0\n\r\n\r Wet -> 1.0\n\r\n\r Cold -> 0.0\n\r\n\r Hot -> 0.75", shown);
    }
  }

  [Fact]
  public void SaveWritesTheInputToTheCurrentFile()
  {
    using (var form = new MainForm())
    {
      // The save handler writes the input box to CurrentFilePath, so that path is set to a
      // temporary file first.
      form.CurrentFilePath = Path.GetTempFileName();
      form.InputBox.Text = "VAR Temp of Weather = 25";
      form.mnuFileSave_Click(form, EventArgs.Empty);
      Assert.Equal("VAR Temp of Weather = 25", File.ReadAllText(form.CurrentFilePath));
      File.Delete(form.CurrentFilePath);
    }
  }

  [Fact]
  public void FormatVariablesAndFormatSetsBracketEachItem()
  {
    using (MainForm form = Parsed())
    {
      // Variables come out newest first, each bracketed as name, context and value with six
      // decimals.
      Assert.Equal("[Rain Weather = 0.800000][Temp Weather = 25.000000]", form.FormatVariables(form.Engine.FVars));
      // FSets holds Wet, Cold, Hot, so two Tails leave only Hot, and three leave an empty list,
      // which formats as an empty string.
      Assert.Equal("[Hot Weather = [(10.0, 0.0); (30.0, 1.0)]]", form.FormatSets(form.Engine.FSets.Tail.Tail));
      Assert.Equal("", form.FormatSets(form.Engine.FSets.Tail.Tail.Tail));
    }
  }
}
