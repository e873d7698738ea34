using System.Windows.Forms;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using DevExpress.XtraGrid;
using JallaRel.DbTools.Security.Oracle;


/// <summary>
/// System privileges page of the user and role editors.
/// </summary>
class SystemPrivilegePage : JallaRel.DbTools.Security.DbPrivilegeEditorPage
{
	/// <summary>
	/// Contructor.
	/// </summary>
	public SystemPrivilegePage(JallaRel.DbTools.DbObjects.DbObjectEditor editor): base(editor)
	{
	}

	/// <summary>
	/// Editor's Id property
	/// </summary>
	public override string Id
	{
		get
		{
			return ("PageSystemPrivileges");
		}
	}

	/// <summary>
	/// Overload of LoadToControls method.
	/// </summary>
	/// <param name="localObject">Local object of DbObject type.</param>
	public override void LoadToControls(JallaRel.DbTools.DbObjects.DbObject localObject)
	{
		// The privilege list must be set before the base load, which uses it.
		allPrivileges = ((JallaRel.DbTools.Security.Oracle.OracleSecurity)Hierarchy.GetProperty(ConfigRes.SecurityObject)).AllSystemPrivileges;
		base.LoadToControls(localObject);
	}

	protected override bool PrivilegeExists(string privilege)
	{
		// For a role, SYSDBA, SYSOPER and UNLIMITED TABLESPACE are reported as absent and so are
		// not listed. Users see every privilege.
		return !(LocalObject is OracleRole) || (privilege != "SYSDBA" && privilege != "SYSOPER" && privilege != "UNLIMITED TABLESPACE"); 
	}
}
