/*
 * Oracle version of the schema export wizard. It lists schemas as the databases, builds an
 * OracleDataHierarchy for the chosen schema, writes DDL through OracleDump and turns dump progress
 * into output lines. Group and subgroup keys in that progress are shown by display name through a
 * table filled once in the constructor, and unknown keys are shown as they are.
 */
namespace JallaRel.DbTools.Wizards.SchemaExport
{
	using System;
	using System.Collections;
	using JallaRel.DbTools;
	using JallaRel.DbTools.Data;
	using JallaRel.DbTools.Data.Oracle;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.DbTools.Oracle;
	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.Wizards;
	using JallaRel.DbTools.Wizards.Ddl;
	using JallaRel.DbTools.Wizards.ProjectWizard;

	internal class OracleSchemaExportWizard : SchemaExportWizard
	{
		private Hashtable objectNames;

		public OracleSchemaExportWizard()
		{
			provider = typeof(OracleProviderModule).GUID;
			dump = new OracleDump();
			optionsPageType = typeof(DdlOptionsPage);
			InitializeObjectNames();
		}

		public override string OptionGroupName
		{
			get { return "OracleBackupWizard"; }
		}

		public override string[] GetDatabases(IDataConnection connection)
		{
			// Without a connection, the base list is returned.
			if (connection != null)
				return ((OracleDataConnectionSupport)connection.ConnectionSupport).GetSchemaNames();
			else
				return base.GetDatabases(connection);
		}

		public override DataHierarchy CreateDataHierarchy(IDataConnectionSupport connectionSupport, string databaseName)
		{
			OracleDataHierarchy hierarchy = new OracleDataHierarchy(connectionSupport, databaseName);

			return hierarchy;
		}

		protected override string GetOutput(DumpProgressEventArgs e)
		{
			string msg;
			// An IndexTo above zero marks a range of items; the zero-based bounds are shown
			// one-based, so IndexFrom 0 and IndexTo 9 appear as 1 and 10.
			if (e.IndexTo > 0)
				msg = string.Format(OracleSR.ShemaExportWizardDdlOutputWithRegion, GetName(e.GroupName),
					GetName(e.SubGroupName), e.IndexFrom + 1, e.IndexTo + 1);
			else
				msg = string.Format(OracleSR.ShemaExportWizardDdlOutput, GetName(e.GroupName),
					GetName(e.SubGroupName));

			return msg;
		}

		private void InitializeObjectNames()
		{
			// Entries come from the project wizard's table, and several detail keys are then
			// mapped to one heading; for example, every partition-related key shows as the
			// partition info name.
			objectNames = OracleProjectWizard.ObjectNames;

			objectNames["IndexOrganizationInfo"] = GlossaryRes.IndexOrganizationInfo;
			objectNames["IndexOrganizationStorage"] = GlossaryRes.IndexOrganizationInfo;
			objectNames["PartitionInfo"] = GlossaryRes.PartitionInfo;
			objectNames["PartitionColumn"] = GlossaryRes.PartitionInfo;
			objectNames["SubPartitionColumn"] = GlossaryRes.PartitionInfo;
			objectNames["Template"] = GlossaryRes.PartitionInfo;
			objectNames["Partition"] = GlossaryRes.PartitionInfo;
			objectNames["ViewOptions"] = GlossaryRes.ViewOptions;

			objectNames["Comment"] = GlossaryRes.Comments;
			objectNames["Index"] = GlossaryRes.Indexes;
			objectNames["Constraint"] = GlossaryRes.Constraints;
			objectNames["Column"] = GlossaryRes.Columns;
			objectNames[ConfigRes.Text] = GlossaryRes.Texts;

		}

		private string GetName(string key)
		{
			if (objectNames[key] != null)
				return (string)objectNames[key];
			else
				return key;
		}
	}

}
