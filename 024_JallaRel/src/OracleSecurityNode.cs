/*
 * Provides the security branch of an Oracle connection's object tree, backed by an OracleSecurity
 * built from the same owner. Asking for the property DbObjectPrivilegesHierarchy returns a new
 * ObjectPrivilegesHierarchy over the object-privileges list; all other names go to the base class.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle.DbEditors;
using JallaRel.DbTools.Security.Oracle;
using JallaRel.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.XBars;
using JallaRel.Oracle.Net;

using System.Collections;

internal class OracleSecurityNode : SecurityHierarchy {
	public OracleSecurityNode(IDataConnectionSupport a_owner)
		: base(a_owner) {
		this.Security = new OracleSecurity(a_owner);
	}

	public override object GetProperty(string propertyName) {
		if (propertyName == "DbObjectPrivilegesHierarchy")
			return new ObjectPrivilegesHierarchy(GetDbObjectPrivilegesList());
		else
			return base.GetProperty(propertyName);
	}

  protected override System.Collections.IList CreateChildren(
    object nodeObject, bool force, IAsyncOperation asyncOperation)
  {
    try
    {
      return base.CreateChildren(nodeObject, force, asyncOperation);
    }
    catch(JallaRel.Oracle.OracleException ex)
    {
      // Oracle error 942 while loading children clears NeedsRefresh and is rethrown as a
      // DbToolsException with the no-privileges message. Any other Oracle error is rethrown
      // unchanged.
      if(ex.ErrorCode == 942)
      {
        NeedsRefresh = false;
        throw new DbToolsException(ErrorsRes.NoPrivilegesToManageSecurityObjects, ex);
      }
      throw;
    }
  }
}
