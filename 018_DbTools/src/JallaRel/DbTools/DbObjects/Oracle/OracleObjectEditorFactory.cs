using System;

using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Security.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Built-in implementation of IDbObjectEditorFactory.
	/// </summary>
	public class OracleObjectEditorFactory : IDbObjectEditorFactory
	{
		#region Fields

		private static OracleObjectEditorFactory _instance;

		#endregion

		#region Constructors

		public static OracleObjectEditorFactory Instance
		{
			get
			{
				// Created on first read and then reused.
				if (_instance == null)
					_instance = new OracleObjectEditorFactory();
				return _instance;
			}
		}

		/// <summary>
		/// Private so that Instance is the only way to obtain the factory.
		/// </summary>
		private OracleObjectEditorFactory()
		{
		}

		#endregion

		#region IDbObjectEditorFactory Members

		/// <summary>
		/// Matching is exact and case-sensitive; a null or unlisted type returns null instead of
		/// throwing, so callers must check the result.
		/// </summary>
		public IDbObjectEditor CreateEditor(string objectType)
		{
			switch (objectType)
			{
				case "Table":
					return new OracleTableEditor();
				case "Xml Table":
					return new OracleXmlTableEditor();
				case "Object Table":
					return new OracleObjectTableEditor();
				case "Cluster":
					return new OracleClusterEditor();
				case "Materialized View":
					return new OracleMaterializedViewEditor();
				case "View":
					return new OracleViewEditor();
				case "Sequence":
					return new OracleSequenceEditor();
				case "Synonym":
					return new OracleSynonymEditor();
				case "Database Link":
					return new OracleDbLinkEditor();
				// Both collection kinds share one editor.
				case "Array Type":
				case "Table Type":
					return new OracleCollectionTypeEditor();
				case "Trigger":
					return new OracleTriggerEditor();
				case "XmlSchema":
					return new OracleXmlSchemaEditor();
#if TABLE_EDITORS // The materialized-view log editor stands nowhere (see the csproj): null, as for an unlisted type.
				case "Materialized View Log":
					return new MaterializedViewLogEditor();
#endif
			}

			return null;
		}

		/// <summary>
		/// Only the three listed names produce an editor; anything else returns null.
		/// </summary>
		public IDbSecurityEditor CreateSecurityEditor(string objectType, ISecurityManager securityManager)
		{
			switch (objectType)
			{
				case "User":
					return new OracleUserSecurityEditor(securityManager);
				case "Role":
					return new OracleRoleSecurityEditor(securityManager);
				case "Profile":
					return new OracleProfileSecurityEditor(securityManager);
			}

			return null;
		}

		/// <summary>
		/// Unlisted types return null, as in CreateEditor.
		/// </summary>
		public IDbObjectCollectionViewer CreateCollectionViewer(string objectType)
		{
			switch (objectType)
			{
				case "User":
					return new OracleUserCollectionViewer();
				case "Role":
					return new OracleRoleCollectionViewer();
				case "Profile":
					return new OracleProfileCollectionViewer();
			}

			return null;
		}

		/// <summary>
		/// Unlike the other factory methods, an unlisted type throws NotSupportedException here
		/// rather than returning null.
		/// </summary>
		public IDbObjectEditorForm CreateEditorForm(string objectType, string ownerType)
		{
			switch (objectType)
			{
				case "Column":
					// Only the owner "Cluster" gets the plain column editor; any other owner,
					// including null, gets the table column form.
					if (ownerType == "Cluster")
						return new OracleColumnClusterEditorForm();
					else
						return new OracleColumnTableEditorForm();
				case "ForeignKey":
					return new OracleForeignKeyEditorForm();
				case "Index":
					return new OracleIndexEditorForm();
				case "UniqueKey":
					return new OracleUniqueKeyEditorForm();
				case "CheckConstraint":
					return new OracleCheckConstraintEditorForm();
			}

			throw new NotSupportedException(String.Format(
				ErrorsRes.ObjectEditorFactory_NotSupported, objectType));
		}

		#endregion
	}
}
