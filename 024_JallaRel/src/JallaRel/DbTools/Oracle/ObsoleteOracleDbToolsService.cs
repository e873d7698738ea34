/*
 * Exposes one lazily created ObsoleteOracleDbToolsService through the static Instance property,
 * typed as its OracleDbToolsService base, with the class made visible to COM under a fixed Guid.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.DbTools;

namespace JallaRel.DbTools.Oracle
{
    [Guid("6244D51C-2431-4929-9BDC-F334C9ABD111"), ComVisible(true)]
    public class ObsoleteOracleDbToolsService :OracleDbToolsService
	{
		/// <summary>
		/// Singleton implementation
		/// </summary>
		public static OracleDbToolsService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ObsoleteOracleDbToolsService();
				}
                
				return instance;
			}
		}

        private static ObsoleteOracleDbToolsService instance;
				
	}
}
