/*
 * Holds one static table that maps long keys to long values. The table is built once, when the
 * class is first used, and Rules hands out that same Hashtable instance.
 */
using System.Collections;
using VelneNo.Syntax;

namespace JallaRel.DbTools.IntelliSense.Oracle
{
	internal class OracleCompletionHelper
	{
		private static Hashtable _rules;
		static OracleCompletionHelper()
		{
			// Hashtable.Add throws on a repeated key, so each key may appear only once in this
			// list.
			_rules = new Hashtable();
			_rules.Add(1L, 13106560L);
			_rules.Add(16384L, 15187840L);
			_rules.Add(128L, 32L);
			_rules.Add(256L, 32L);
			_rules.Add(4096L, 35184373009414L);
			_rules.Add(8388608L, 3078L);
			_rules.Add(8192L, 2L);
			_rules.Add(512L, 32L);
			_rules.Add(65536L, 3074L);
			_rules.Add(4194304L, 3072L);
		}

		/// <summary>
		/// Gets the rules.
		/// </summary>
		/// <value>The rules.</value>
		public static Hashtable Rules
		{
			get
			{
				return _rules;
			}
		}
	}
}
