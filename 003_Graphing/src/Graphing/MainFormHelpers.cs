using System;
using System.Windows.Forms;

using FuzzyAdvisor;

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
		internal static string FormatMatchingSets(FuzzyVariable c, Microsoft.FSharp.Collections.List<FuzzySet> fsets)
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
			var format = new Format<FastFunc<string, FastFunc<double, string>>, Unit, string, string, Microsoft.FSharp.Core.Tuple<string, double>>("\n\r %s -> %A");
			FastFunc<string, FastFunc<double, string>> printer = Printf.sprintf(format);
			return printer.Invoke(name).Invoke(value);
		}
		
		internal static void AppendObjectRow<T, U>(MainForm c, T e, U s)
		{
			// Rows.Add returns the new row's index, and the cells are filled through it.
			DataGridViewRow row = c.dgvFuzzyAllocationDegree.Rows[c.dgvFuzzyAllocationDegree.Rows.Add()];
			row.Cells[0].Value = e;
			row.Cells[1].Value = s.ToString();
		}
		
		internal static void AppendFormattedRow<T>(MainForm c, T e, double s)
		{
			DataGridViewRow row = c.dgvFuzzyAllocationDegree.Rows[c.dgvFuzzyAllocationDegree.Rows.Add()];
			row.Cells[0].Value = e;
			// "%5.3f" pads to five characters, so 0.5 becomes "0.500".
			var format = new Format<FastFunc<double, string>, Unit, string, string, double>("%5.3f");
			row.Cells[1].Value = Printf.sprintf(format).Invoke(s);
		}
	}
}
