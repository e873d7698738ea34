/*
 * Holds a static rule table, built once in the type initializer, that maps completion type keys to
 * masks of allowed child types; tables and views map only to columns.
 */
using System.Collections;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.IntelliSense.MySql
{
	internal class MySqlCompletionHelper
	{
		private static Hashtable rules;

	    static MySqlCompletionHelper()
		{
			rules = new Hashtable();
			rules.Add(1L, 19840L);
            rules.Add(CompletionType.Database, 2100608L);
            rules.Add(CompletionType.Table, CompletionType.Column);
            rules.Add(CompletionType.View, CompletionType.Column);
		}

		public static Hashtable Rules
		{
			get { return rules; }
		}
	}
}
