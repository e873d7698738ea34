/*
 * Oracle project factory: it loads its file filter and extension lazily from package string
 * resources 55 and 56 and creates VsOracleProject instances bound to the service provider given at
 * construction.
 */
using System;
using System.Runtime.InteropServices;

using JallaRel.DbTools.Vs;

namespace JallaRel.DbTools.Oracle
{
	[Guid("CC3EE7D7-6ECC-4941-8CAB-F9C27E436506")]
	public class VsOraProjectFactory : VsProjectFactory
	{

		#region Constructors
		public VsOraProjectFactory(IServiceProvider sp)
		{
			mServiceProvider = sp;
		}
		#endregion

		#region Abstract properties implementation
		public override Guid Provider
		{
			get{ return typeof(OracleProviderModule).GUID; }
		}

		public override string Filter
		{
			get{
				// An empty cached value means not yet loaded, so an empty resource result is
				// requested again on every get.
				if(mFilter == string.Empty)
				{
					mFilter = VsDatabasePackage.LoadPackageString(55);
				}
				return mFilter;
			}
		}

		public override string Extension
		{
			get{
				if(mExtension == string.Empty)
				{
					// The leading dot keeps the cached value non-empty, so this loads once.
					mExtension = "." + VsDatabasePackage.LoadPackageString(56);
				}
				return mExtension;
			}
		}

		public override VsProject CreateVsProject(string filename, bool load)
		{
			return new VsOracleProject(mServiceProvider, this, filename, load);
		}
		#endregion

		#region Data members
		private IServiceProvider mServiceProvider;
		private string	mFilter = System.String.Empty;
		private string	mExtension = System.String.Empty;
		#endregion
	}
}
