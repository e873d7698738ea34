using System;
using System.IO;

namespace JallaRel.DbTools.Projects.MySql
{
	/// <summary>
	/// Creates the MySQL database projects (".mydev" files) of the provider whose module registers
	/// it. Written from MySqlProviderModule's call, as 024's OracleProjectFactory is for Oracle.
	/// </summary>
	public class MySqlProjectFactory : IProjectFactory
	{
		private Guid provider;

		public MySqlProjectFactory(Guid provider)
		{
			this.provider = provider;
		}

		public string Extension
		{
			get { return ".mydev"; }
		}

		public string Filter
		{
			get { return String.Format("MySQL Project (*{0})|*{0}", Extension); }
		}

		public Guid Provider
		{
			get { return provider; }
		}

		/// <summary>Any extension but the factory's (in any case) throws.</summary>
		public IProject CreateProject(string projectPath, bool isNew)
		{
			if (String.Compare(Path.GetExtension(projectPath), Extension, true) == 0)
				return new MySqlProjectHierarchy(this, projectPath, isNew);
			throw new InvalidOperationException(SR.InvalidProjectType);
		}
	}
}
