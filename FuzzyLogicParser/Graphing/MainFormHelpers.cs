using System;
using System.Windows.Forms;

using static FuzzyAdvisor;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Text;

using MyNamespace;

namespace Graphing
{
	/// <summary>
	/// Writes rows into the fuzzy allocation degree grid of a MainForm and formats fuzzy set
	/// memberships as text.
	/// </summary>
	internal static class MainFormHelpers
	{
		internal static string FormatMatchingSets(FuzzyVariable c, Microsoft.FSharp.Collections.FSharpList<FuzzySet> fsets)
		{
			string result = "";
			foreach (FuzzySet e in fsets) {
				if (string.Equals(e.Context, c.Context)) {
					// Each match adds a line starting with "\n\r", so an empty result means no set
					// shares the variable's context.
					result += "\n\r" + FormatMembership(e.Name, e.Value(c.Value));
				}
			}
			return result;
		}
		
		private static string FormatMembership(string name, double value)
		{
			var format = new PrintfFormat<FSharpFunc<string, FSharpFunc<double, string>>, Unit, string, string, System.Tuple<string, double>>("\n\r %s -> %A");
			FSharpFunc<string, FSharpFunc<double, string>> printer = ExtraTopLevelOperators.PrintFormatToString(format);
			return printer.Invoke(name).Invoke(value);
		}
		
		internal static void AppendObjectRow<T, U>(MainForm c, T e, U s)
		{
			// Rows.Add returns the new row's index, and the cells are filled through it.
			DataGridViewRow row = c.ResultsGrid.Rows[c.ResultsGrid.Rows.Add()];
			row.Cells[0].Value = e;
			row.Cells[1].Value = s.ToString();
		}
		
		internal static void AppendFormattedRow<T>(MainForm c, T e, double s)
		{
			DataGridViewRow row = c.ResultsGrid.Rows[c.ResultsGrid.Rows.Add()];
			row.Cells[0].Value = e;
			// "%5.3f" pads to five characters, so 0.5 becomes "0.500".
			var format = new PrintfFormat<FSharpFunc<double, string>, Unit, string, string, double>("%5.3f");
			row.Cells[1].Value = ExtraTopLevelOperators.PrintFormatToString(format).Invoke(s);
		}
		
		/// <summary>
		/// The F# function that adds each item it is given to one of the form's list boxes.
		/// </summary>
		[Serializable]
		internal class ListAdder<T> : FSharpFunc<T, Unit>
		{
			public ListBox list;
			public ListAdder(ListBox list)
			{
				this.list = list;
			}
			public override Unit Invoke(T x)
			{
				list.Items.Add(x);
				return null;
			}
		}
		
		internal class VariableListAdder : ListAdder<FuzzyVariable> { public VariableListAdder(MainForm c) : base(c.VariablesList) {} }
		
		internal class FuzzySetListAdder : ListAdder<FuzzySet> { public FuzzySetListAdder(MainForm c) : base(c.FuzzySetsList) {} }
		
		internal class RuleListAdder : ListAdder<FuzzyRule> { public RuleListAdder(MainForm c) : base(c.RulesList) {} }
		
		/// <summary>
		/// Writes each (choice, score) it is given as a row, the score as it prints.
		/// </summary>
		[Serializable]
		internal class ValueRowAppender : FSharpFunc<Tuple<string, double>, Unit>
		{
			public MainForm c;
			public ValueRowAppender(MainForm c)
			{
				this.c = c;
			}
			public override Unit Invoke(Tuple<string, double> x)
			{
				AppendObjectRow(c, x.Item1, x.Item2);
				return null;
			}
		}
		
		/// <summary>
		/// Writes each (choice, score) it is given as a row, the score with three decimals.
		/// </summary>
		[Serializable]
		internal class DoubleRowAppender : FSharpFunc<Tuple<string, double>, Unit>
		{
			public MainForm c;
			public DoubleRowAppender(MainForm c)
			{
				this.c = c;
			}
			public override Unit Invoke(Tuple<string, double> x)
			{
				AppendFormattedRow(c, x.Item1, x.Item2);
				return null;
			}
		}
	}
}
