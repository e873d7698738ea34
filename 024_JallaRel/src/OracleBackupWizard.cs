/*
 * Oracle flavour of the schema export wizard. The constructor sets the wizard id, an
 * OracleDumpSession engine and the final page type, then builds a table of display labels.
 * GetDatabases and CreateDataHierarchy supply Oracle database names and schema containers.
 * GetOutput turns dump progress into a progress line, translating group and subgroup keys through
 * the label table.
 */
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

/// <summary>
/// Summary description for OracleBackupWizard.
/// </summary>
internal class OracleBackupWizard : SchemaExportWizardBase
{
	#region Fields
	/// <summary>
	/// Maps object-type keys to display labels; several detail keys share one label, such as all
	/// the partition keys.
	/// </summary>
	private Hashtable pages;
	#endregion

	#region Constructors
	public OracleBackupWizard()
	{
		wizardId = typeof(JallaRel.DbTools.Oracle.OracleProviderModule).GUID;
		dumpEngine = new OracleDumpSession();
		finalPageType = typeof(JallaRel.DbTools.Wizards.Ddl.DdlOptionsPage);

		InitPages();
	}
	#endregion
	#region Properties
	public override string OptionGroupName { get { return "OracleBackupWizard"; } }
	#endregion
	#region Abstract Method Impelementations
	public override string[] GetDatabases(JallaRel.DbTools.IDataConnection connection)
	{
		// A null connection falls back to the base implementation. Otherwise the cast to
		// OracleDataConnectionSupport throws InvalidCastException for other providers.
		return connection == null? base.GetDatabases(connection) : ((JallaRel.DbTools.Oracle.OracleDataConnectionSupport)connection.ConnectionSupport).DatabaseNames;
	}

	public override DbNodeFactoryBase CreateDataHierarchy(JallaRel.DbTools.IDataConnectionSupport connectionSupport, string databaseName)
	{
		return new OracleSchemaContainer(connectionSupport, databaseName);
	}

	#endregion
	#region Private Methods

	protected override string GetOutput(JallaRel.DbTools.Data.DumpProgressEventArgs e)
	{
		// IndexTo > 0 selects the range format with 1-based numbers, so IndexFrom 0 and IndexTo 99
		// print as 1 and 100. IndexTo 0 gives the plain format even when IndexFrom is nonzero.
		return e.IndexTo > 0 ? 
			string.Format(WizardText.ProgressRangeFormat(), GetDisplayName(e.GroupName), GetDisplayName(e.SubGroupName), e.IndexFrom + 1, e.IndexTo + 1)
			: string.Format(WizardText.ProgressFormat(), GetDisplayName(e.GroupName), GetDisplayName(e.SubGroupName));
	}

	private void InitPages()
	{
		// Starts from the general object-type labels, then adds or overwrites the entries below.
		pages = OracleProjectFactory.ObjectTypeLabels();
		pages["IndexOrganizationInfo"] = GlossaryRes.IndexOrganizationInfo;
		pages["IndexOrganizationStorage"] = GlossaryRes.IndexOrganizationInfo;
		pages["PartitionInfo"] = GlossaryRes.PartitionInfo;
		pages["PartitionColumn"] = GlossaryRes.PartitionInfo;
		pages["SubPartitionColumn"] = GlossaryRes.PartitionInfo;
		pages["Template"] = GlossaryRes.PartitionInfo;
		pages["Partition"] = GlossaryRes.PartitionInfo;
		pages["ViewOptions"] = GlossaryRes.ViewOptions;
		pages["Comment"] = GlossaryRes.Comments;
		pages["Index"] = GlossaryRes.Indexes;
		pages["Constraint"] = GlossaryRes.Constraints;
		pages["Column"] = GlossaryRes.Columns;
		pages[ConfigRes.Text] = GlossaryRes.Texts;
	}

	private string GetDisplayName(string objectName)
	{
		// Keys without a label are returned unchanged, because the Hashtable indexer yields null
		// for a missing key.
		return pages[objectName] != null ? (string)pages[objectName] : objectName;
	}
	#endregion
}
