/*
 * Four process-wide Hashtables shared through this partial class; each one is null until assigned.
 */
using System.Collections;

internal partial class SchemaCache
{
	internal static Hashtable ClientCache;
	internal static Hashtable SessionCache;
	internal static Hashtable StatementCache;
	internal static Hashtable ResultCache;
}
