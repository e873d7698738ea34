using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using JallaRel.DbTools.Connections;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Oracle
{
	/// <summary>
	/// Defines support for the OraDirect data access provider.
	/// </summary>
	[System.Runtime.InteropServices.Guid("5C120EAE-EE25-4d31-8929-3CB1ADBCD828")]
	internal class OraDirectSupport : AdoNetProviderSupport
	{
		/// <summary>
		/// Created lazily by Instance on first access and not locked, so the first access is
		/// expected on a single thread.
		/// </summary>
		private static OraDirectSupport instance;

		/// <summary>
		/// Gets an instance of the <see cref="OraDirectSupport"/> class (singleton).
		/// </summary>
		public static OraDirectSupport Instance
		{
			get 
			{ 
				if(instance == null)
				{
					instance = new OraDirectSupport();
					// Factory is set right after construction so that every caller of Instance
					// sees a support object already tied to the Oracle provider module.
					instance.Factory = OracleProviderModule.Instance as IProviderModuleFactory;
				}
				return instance; 
			}
		}

		private OraDirectSupport()
		{
			assemblyName = "JallaRel.Oracle";
			namespascePrefix = "JallaRel.Oracle.Oracle";
			DdexProvider = new Guid("0BD2B57F-BED8-441D-A0D2-1999C7F41123");
		}

		/// <summary>
		/// Creates a parameter of specified type.
		/// </summary>
		/// <returns>Created parameter object.</returns>
		protected override IDbDataParameter CreateParameter()
		{
			return new JallaRel.Oracle.OracleParameter();
		}

		/// <summary>
		/// Gets command text with call to Oracle stored procedure.
		/// </summary>
		/// <param name="command">Database command that represents call to stored procedure.</param>
		/// <returns>Generated command text.</returns>
		public override string CreateProcCall(IDbCommand command)
		{
			StringBuilder text = new StringBuilder();
			text.Append("BEGIN\r\n  ");
			// Remembers where the call starts so a ":Result := " prefix can be inserted there
			// later, once a ReturnValue parameter is found.
			int resultIndex = text.Length;

			text.Append(command.CommandText);

			text.Append('(');

			bool isFunc = false;
			IDbDataParameter param;
			for (int i = 0; i < command.Parameters.Count; i++)
			{
				param = (IDbDataParameter)command.Parameters[i];
				if (param.Direction == ParameterDirection.ReturnValue)
				{
					// The return value is assigned rather than passed, so it never appears in the
					// argument list; for a function F(A) this gives "BEGIN F's result := F(:A);"
					// in the form ":Result := F(:A)".
					text.Insert(resultIndex, ":Result := ");
					isFunc = true;
				}
				else
				{
					// Separators assume the ReturnValue parameter, if any, sits at index 0: with
					// it, the first real argument is at index 1 and takes no comma; if the return
					// value comes later, the argument before it has already been written without
					// one.
					if ((isFunc && i > 1) || (!isFunc && i > 0))
						text.Append(", ");
					text.Append(':');
					text.Append(param.ParameterName);
				}
			}
			// With no parameters the text still gets empty parentheses, for example "BEGIN\r\n
			// P();\r\nEND;".
			text.Append(");\r\nEND;");
			return text.ToString();
		}

		/// <summary>
		/// Creates an instance of Package class.
		/// </summary>
		/// <param name="connection">OraDirect connection.</param>
		/// <param name="packageName">Name of package.</param>
		/// <returns>Instance of package class.</returns>
		public object CreatePackage(IDbConnection connection, string packageName)
		{
			Assembly assembly = GetRuntimeAssembly();
			if (assembly != null)
			{
				// The package type is looked up by name in the runtime assembly, so no
				// compile-time reference to it is needed; properties are then set through
				// reflection.
				Type packageType = assembly.GetType(namespascePrefix + "Package");
				if (packageType != null)
				{
					object package = Activator.CreateInstance(packageType);
					package.GetType().GetProperty("PackageName").SetValue(package, packageName, null);
					package.GetType().GetProperty("Connection").SetValue(package, connection, null);
					return package;
				}
				// Reached only when the runtime assembly loads but has no Package type; null is
				// also returned without a message when the assembly itself is missing.
				ServiceManager.Messages.ShowWarning(null, string.Format(SR.AdoNetProviderSupport_UnknownType, "OraclePackage"));
			}
			return null;
		}

		/// <summary>
		/// Returns true when the component is a runtime Package, whether or not a database object
		/// was found, so callers know not to fall back to the base handling. databaseObj is
		/// non-null only when the package could be described.
		/// </summary>
		private bool EditPackageIf(IComponent component, ref DbObject databaseObj)
		{
			bool correctType = false;
			databaseObj = null;
			ISite site = component.Site;
			if (site != null)
			{
				Assembly assembly = GetRuntimeAssembly();
				if (assembly != null)
				{
                    Type packageType = assembly.GetType(namespascePrefix + "Package");
                    // Exact type match: subclasses of the package type are not handled here and go
                    // to the base implementation.
                    correctType = packageType == component.GetType();
					if (correctType)
					{
						IDataConnection dataConnection = GetDataConnection(GetComponentConnection(component), true);
						if (dataConnection != null)
						{
                            string packageName = (string)packageType.GetProperty("PackageName").GetValue(component, null);
							//Find database object and show editor for it
							databaseObj = (DbObject)((OracleDataConnectionSupport)dataConnection.ConnectionSupport).DescribeDatabaseObject(packageName, false, "Package");
							if (databaseObj == null)
								ServiceManager.Messages.ShowWarning(null, OracleSR.UnknownPackage, packageName);
						}
						else
							ServiceManager.Messages.ShowWarning(null, SR.NoConnection);
					}
				}
			}
			return correctType;
		}

		/// <summary>
		/// Show database object editor for the specified package.
		/// </summary>
		/// <param name="component">TSqlPackage or OraclePackage component.</param>
		public override void EditDatabaseObject(IComponent component)
		{
			DbObject databaseObj = null;
			// A found package with no database object only shows a warning; falling back to base
			// handling would treat it as a different kind of component.
			if (EditPackageIf(component, ref databaseObj))
			{
				if (databaseObj != null)
					DocumentUtils.EditDbObject(null, databaseObj);
			}
			else
				base.EditDatabaseObject(component);
		}

		/// <summary>
		/// Highlight specified via component node in the <see cref="NetDbObjectExplorer"/>.
		/// </summary>
		/// <param name="component">TSqlPackage or OraclePackage component.</param>
		public override void SynchronizeWithExplorer(IComponent component)
		{
			DbObject databaseObj = null;
			if (EditPackageIf(component, ref databaseObj))
			{
				if (databaseObj != null)
				{
					((DataConnectionHierarchy)databaseObj.ConnectionSupport.Hierarchy).ExpandPath(databaseObj.GetPath() +
						"\\" + databaseObj.Name, false, true);
					ServiceManager.Explorer.Window.Activate();
				}
			}
			else
				base.SynchronizeWithExplorer(component);
		}
	}
}
