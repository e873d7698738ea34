/*
 * Shared static lookup state: two hashtables that the static constructor creates empty before
 * first use, and consecutive integer resource ids from 10001 to 10007.
 */
using System.Resources;

namespace JallaRel.Common
{
	internal class ResourceTables
	{
		// Methods
		static ResourceTables()
		{
			Resources = new System.Collections.Hashtable();
			LocalizedResources = new System.Collections.Hashtable();
		}

		// Fields
		public const int ResourceId1 = 10001;
		public const int ResourceId2 = 10002;
		public const int ResourceId3 = 10003;
		public const int ResourceId4 = 10004;
		public const int ResourceId5 = 10005;
		public const int ResourceId6 = 10006;
		public const int ResourceId7 = 10007;
		/// <summary>
		/// These fields are public, static and writable, so every caller in the process shares
		/// these tables and can replace them.
		/// </summary>
		public static System.Collections.Hashtable Resources;
		public static System.Collections.Hashtable LocalizedResources;
	}

}
