// Stand-in for the F# PowerPack's Microsoft.FSharp.Compatibility.String, which no registry here serves.
// It holds only split, the one member the rule engine calls.
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Microsoft.FSharp.Compatibility
{
  public static class String
  {
    /// <summary>
    /// The function from a string to the list of its pieces between any of the separators, empty
    /// pieces dropped.
    /// </summary>
    public static FSharpFunc<string, FSharpList<string>> split(FSharpList<char> separators)
    {
      char[] chars = ListModule.ToArray<char>(separators);
      return FSharpFunc<string, FSharpList<string>>.FromConverter(s => ListModule.OfArray<string>(s.Split(chars, StringSplitOptions.RemoveEmptyEntries)));
    }
  }
}
