/*
 * Holds thirteen static string-to-int dictionaries, one per keyword or schema-object category,
 * shared by every user of the class. No field has an initializer, so each stays null until
 * assigned, and a lookup before then throws NullReferenceException.
 */
using System.Collections.Generic;

internal class LookupTables
{
	internal static Dictionary<string, int> KeywordLookup;
	internal static Dictionary<string, int> OperatorLookup;
	internal static Dictionary<string, int> TypeLookup;
	internal static Dictionary<string, int> FunctionLookup;
	internal static Dictionary<string, int> ProcedureLookup;
	internal static Dictionary<string, int> PackageLookup;
	internal static Dictionary<string, int> ViewLookup;
	internal static Dictionary<string, int> SynonymLookup;
	internal static Dictionary<string, int> TriggerLookup;
	internal static Dictionary<string, int> IndexLookup;
	internal static Dictionary<string, int> ColumnLookup;
	internal static Dictionary<string, int> ConstraintLookup;
	internal static Dictionary<string, int> SequenceLookup;
}
