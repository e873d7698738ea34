using Borland.Vcl;

namespace JallaRel.IbDac.Units
{
	/// <summary>The connection pool unit: the pool manager, made on the first pooled connect under its lock.</summary>
	public sealed class IBCConnectionPool
	{
		internal static TIBCConnectionPoolManager ConnectionPoolManager;
		internal static readonly TCriticalSection LockPoolManagerCreate = new TCriticalSection();

		/// <summary>Two database parameter lists match when they hold the same lines, in any order (names without case).</summary>
		public static bool CompareParamLists(TStrings List1, TStrings List2)
		{
			if ((List1 == null ? 0 : List1.Count) != (List2 == null ? 0 : List2.Count))
				return false;
			for (int i = 0; List1 != null && i < List1.Count; i++)
			{
				string line = List1.get_Strings(i);
				int eq = line.IndexOf('=');
				string name = eq < 0 ? line : line.Substring(0, eq);
				int j = List2.IndexOfName(name);
				if (eq < 0 ? List2.IndexOf(line) < 0 : j < 0 || List2.get_Strings(j).Substring(name.Length) != line.Substring(name.Length))
					return false;
			}
			return true;
		}
	}
}
