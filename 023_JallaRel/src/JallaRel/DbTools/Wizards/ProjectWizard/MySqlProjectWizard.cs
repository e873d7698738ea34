/*
 * Sets up the MySQL flavour of the project wizard, which hides the options page, maps each object
 * type key to its folder name and lists databases through the given connection. When objects go
 * into separate files, generation first writes a pre-deployment script that saves and switches off
 * foreign key checks and a post-deployment script that restores them. After the base generation it
 * puts these two scripts first and last in the deploy order. A single-script import wraps its one
 * script in the same two statements instead.
 */
using System;
using System.Collections;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.MySql;
using System.IO;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	internal class MySqlProjectWizard : ProjectWizard
	{
        public MySqlProjectWizard()
            : base(typeof(MySqlProviderModule).GUID)
        {
            this.hideOptionsPage = true;
        }

        public MySqlProjectWizard(string projectPath)
            : this()
        {
            this.Project.ProjectPath = projectPath;
        }

		protected override void InitObjectTypes()
		{
			this.objectDirectories = new Hashtable();
			this.objectDirectories["Table"] = GlossaryRes.Tables;
			this.objectDirectories["View"] = GlossaryRes.Views;
			this.objectDirectories["Udf"] = GlossaryRes.Udfs;
			this.objectDirectories["Trigger"] = GlossaryRes.Triggers;
			this.objectDirectories["Function"] = GlossaryRes.Functions;
			this.objectDirectories["Procedure"] = GlossaryRes.Procedures;
			this.objectDirectories["Event"] = GlossaryRes.Events;
		}

		/// <summary>
		/// With no connection the base list is returned; otherwise the connection support supplies
		/// the names.
		/// </summary>
		public override string[] GetDatabases(IDataConnection connection)
		{
			if (connection != null)
				return connection.ConnectionSupport.GetDatabaseNames(false);
			return base.GetDatabases(connection);
		}

		/// <summary>
		/// Overwrites any existing file of that name in the project file's directory, then adds it
		/// under the first child of the project hierarchy's root.
		/// </summary>
		private ProjectFile AddStaticFile(string fileName, string text)
		{
			ProjectNode projectNode = (ProjectNode)((IHierarchy)Project).GetChild(null, 0);
			string path = Path.Combine(Path.GetDirectoryName(Project.ProjectPath), fileName);
			using (StreamWriter w = new StreamWriter(path, false))
			{
				w.Write(text);
			}
			// The lower-cased path is recorded in the same set of used file names as the base
			// wizard's files.
			usedFileNames.Add(path.ToLower());
			ProjectFile item = projectNode.AddFileItem(path);
			return item;
		}

		protected override void PrepareAndGenerate()
		{
			ProjectFile firstFile = null;
			ProjectFile lastFile = null;
			if (!ImportIntoSingleScript)
			{
				// Trim removes the surrounding line breaks, so each file holds just its one
				// statement.
				firstFile = AddStaticFile("PreDeployment.sql", "/*!40014 SET @OLD_FOREIGN_KEY_CHECKS=@@FOREIGN_KEY_CHECKS, FOREIGN_KEY_CHECKS=0 */;\r\n\r\n".Trim());
				lastFile = AddStaticFile("PostDeployment.sql", "\r\n/*!40014 SET FOREIGN_KEY_CHECKS=@OLD_FOREIGN_KEY_CHECKS */;".Trim());
			}
			// Placing the scripts after the base has run puts the pre-script ahead of, and the
			// post-script behind, whatever the base put in DeployOrder.
			base.PrepareAndGenerate();
			if (!ImportIntoSingleScript)
			{
				((ProjectHierarchy)Project).DeployOrder.Insert(0, firstFile);
				((ProjectHierarchy)Project).DeployOrder.Add(lastFile);
			}
		}

		protected override void WriteSingleFile(string fileName, string ddlScript)
		{
			base.WriteSingleFile(fileName, "/*!40014 SET @OLD_FOREIGN_KEY_CHECKS=@@FOREIGN_KEY_CHECKS, FOREIGN_KEY_CHECKS=0 */;\r\n\r\n" + ddlScript + "\r\n\r\n/*!40014 SET FOREIGN_KEY_CHECKS=@OLD_FOREIGN_KEY_CHECKS */;");
		}
	}
}
