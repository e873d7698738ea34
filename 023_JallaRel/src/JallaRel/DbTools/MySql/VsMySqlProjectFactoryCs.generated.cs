/*
 * Supplies Visual Studio with the MySQL database project type. It reports the GUID of
 * MySqlProviderModule as its provider. It reads its file filter and its extension from the
 * package's string resources on first use and caches them. It builds VsMySqlProject instances that
 * share the service provider given to the constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using JallaRel.DbTools.Vs;


namespace JallaRel.DbTools.MySql
{
	#region VsMySqlProjectFactory
	/// <summary>
	/// This is a DatabaseProject factory of visual studio .net
	/// </summary>
	[Guid("DD36D964-F183-4927-A747-45F9DB4ECE02")]
	public class VsMySqlProjectFactory : VsProjectFactory
	{
		private System.IServiceProvider sp;
		private string filter = string.Empty;
		private string extension = string.Empty;

		public VsMySqlProjectFactory(System.IServiceProvider sp)
		{
			this.sp = sp;
		}

		public override Guid Provider
		{
			get { return typeof(MySqlProviderModule).GUID; }
		}

		public override string Filter
		{
			get 
			{ 
				if (filter == string.Empty)
					filter = VsDatabasePackage.ReadNullTerminatedString(55);

				return filter;
			}
		}

		public override string Extension
		{
			get
			{
				// A leading dot is added to the resource text, so callers get an extension of the
				// form ".ext".
				if (extension == string.Empty)
					extension = "." + VsDatabasePackage.ReadNullTerminatedString(56);

				return extension;
			}
		}

		public override VsProject CreateVsProject(string filename, bool load)
		{
			return new VsMySqlProject(sp, this, filename, load);
		}
    }
	#endregion

}
