/*
 * Puts fuzzy-logic results onto the main form: membership text for a variable, rows in its results
 * grid and items in its list boxes. The nested classes subclass FSharpFunc, so F# code can be
 * handed callbacks that add each item to a list box or append a grid row through the two row
 * helpers. Formatting uses F# printf format objects built by hand and invoked curried, one
 * argument at a time.
 */
using System;
using System.Windows.Forms;

using static FuzzyAdvisor;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Text;

using MyNamespace;

namespace Graphing
{
	internal static class MainFormHelpers
	{
		/// <summary>
		/// Returns the empty string when no set shares the variable's Context; string.Equals also
		/// counts two null contexts as a match.
		/// </summary>
		internal static string FormatMatchingSets(FuzzyVariable variable, Microsoft.FSharp.Collections.FSharpList<FuzzySet> sets)
		{
			string result = "";
			foreach (FuzzySet fuzzySet in sets) {
				if (string.Equals(fuzzySet.Context, variable.Context)) {
					// Each match gets "\n\r" here and another at the start of the formatted text,
					// so entries are separated by two line-break pairs; membership is the set
					// evaluated at the variable's current Value.
					result += "\n\r" + FormatMembership(fuzzySet.Name, fuzzySet.Value(variable.Value));
				}
			}
			return result;
		}
		
		private static string FormatMembership(string name, double value)
		{
			var format = new PrintfFormat<FSharpFunc<string, FSharpFunc<double, string>>, Unit, string, string, System.Tuple<string, double>>("\n\r %s -> %A");
			FSharpFunc<string, FSharpFunc<double, string>> printer = ExtraTopLevelOperators.PrintFormatToString(format);
			// The curried printer takes the name first, then the value, matching the %s then %A
			// order.
			return printer.Invoke(name).Invoke(value);
		}
		
		internal static void AppendObjectRow<T, U>(MainForm form, T choice, U score)
		{
			// Rows.Add() returns the new row's index, which is used to fetch that row.
			DataGridViewRow row = form.ResultsGrid.Rows[form.ResultsGrid.Rows.Add()];
			row.Cells[0].Value = choice;
			row.Cells[1].Value = score.ToString();
		}
		
		internal static void AppendFormattedRow<T>(MainForm form, T choice, double score)
		{
			DataGridViewRow row = form.ResultsGrid.Rows[form.ResultsGrid.Rows.Add()];
			row.Cells[0].Value = choice;
			// Three decimals, padded to at least five characters: 0.12345 becomes "0.123".
			var format = new PrintfFormat<FSharpFunc<double, string>, Unit, string, string, double>("%5.3f");
			row.Cells[1].Value = ExtraTopLevelOperators.PrintFormatToString(format).Invoke(score);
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
				// F# represents the unit value as null, so null is the expected return.
				return null;
			}
		}
		
		internal class VariableListAdder : ListAdder<FuzzyVariable> { public VariableListAdder(MainForm form) : base(form.VariablesList) {} }
		
		internal class FuzzySetListAdder : ListAdder<FuzzySet> { public FuzzySetListAdder(MainForm form) : base(form.FuzzySetsList) {} }
		
		internal class RuleListAdder : ListAdder<FuzzyRule> { public RuleListAdder(MainForm form) : base(form.RulesList) {} }
		
		/// <summary>
		/// Writes each (choice, score) it is given as a row, the score as it prints.
		/// </summary>
		[Serializable]
		internal class ValueRowAppender : FSharpFunc<Tuple<string, double>, Unit>
		{
			public MainForm form;
			public ValueRowAppender(MainForm form)
			{
				this.form = form;
			}
			public override Unit Invoke(Tuple<string, double> x)
			{
				AppendObjectRow(form, x.Item1, x.Item2);
				return null;
			}
		}
		
		/// <summary>
		/// Writes each (choice, score) it is given as a row, the score with three decimals.
		/// </summary>
		[Serializable]
		internal class DoubleRowAppender : FSharpFunc<Tuple<string, double>, Unit>
		{
			public MainForm form;
			public DoubleRowAppender(MainForm form)
			{
				this.form = form;
			}
			public override Unit Invoke(Tuple<string, double> x)
			{
				AppendFormattedRow(form, x.Item1, x.Item2);
				return null;
			}
		}
	}
}
