/*
 * Oracle ADO.NET provider support that reaches the provider's types by reflection and adds package
 * handling. It builds anonymous PL/SQL blocks for procedure calls and creates package components.
 * For a designer component of the package type, it either opens the matching database object's
 * document or shows that object in the explorer. TryGetPackageObject decides whether a component
 * is a package and resolves it, and both overrides fall back to the base behaviour for any other
 * component.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.Oracle;
using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

[Guid("5C120EAE-EE25-4d31-8929-3CB1ADBCD828")]
internal class OracleDirectProvider : AdoNetProviderBase
{
	/// <summary>
	/// The shared instance is given the Oracle provider module as its object factory when it is
	/// first created.
	/// </summary>
	public static OracleDirectProvider GetInstance()
	{
		if (OracleDirectProvider.instance == null)
		{
			OracleDirectProvider.instance = new OracleDirectProvider();
			OracleDirectProvider.instance.ObjectFactory = OracleProviderModule.Instance;
		}
		return OracleDirectProvider.instance;
	}

	private OracleDirectProvider()
	{
		// Registers two candidate assemblies, each with its type name.
		this.AddAssemblyCandidate("Devart.Data.Oracle", "Devart.Data.Oracle.Oracle");
		this.AddAssemblyCandidate("JallaRel.Oracle", "JallaRel.Oracle.Oracle");
		this.ProviderId = new Guid("0BD2B57F-BED8-441D-A0D2-1999C7F41123");
	}

	protected override IDbDataParameter CreateParameter()
	{
		return new OracleParameter();
	}

	/// <summary>
	/// Builds a PL/SQL block that calls CommandText with each parameter bound by name. A
	/// return-value parameter is assigned through :Result, inserted just after BEGIN. For
	/// parameters [return, p1, p2] and text PKG.F this gives "BEGIN\r\n  :Result := PKG.F(:p1,
	/// :p2);\r\nEND;". The comma rule leaves out the comma before the first argument by treating a
	/// return value, if any, as the parameter at index 0.
	/// </summary>
	public override string CreateProcCall(IDbCommand command)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("BEGIN\r\n  ");
		int length = stringBuilder.Length;
		stringBuilder.Append(command.CommandText);
		stringBuilder.Append('(');
		bool flag = false;
		for (int i = 0; i < command.Parameters.Count; i++)
		{
			IDataParameter dataParameter = (IDataParameter)command.Parameters[i];
			if (dataParameter.Direction == ParameterDirection.ReturnValue)
			{
				stringBuilder.Insert(length, ":Result := ");
				flag = true;
			}
			else
			{
				if ((flag && i > 1) || (!flag && i > 0))
				{
					stringBuilder.Append(", ");
				}
				stringBuilder.Append(":");
				stringBuilder.Append(dataParameter.ParameterName);
			}
		}
		stringBuilder.Append(");\r\nEND;");
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Creates the provider's Package type by reflection and sets its PackageName and Connection
	/// properties. Returns null when the assembly does not load, and shows a warning as well when
	/// the type is missing.
	/// </summary>
	public object CreatePackage(IDbConnection connection, string packageName)
	{
		Assembly assembly = this.LoadProviderAssembly();
		if (assembly != null)
		{
			Type type = assembly.GetType(this.GetTypePrefix() + "Package");
			if (type != null)
			{
				object obj = Activator.CreateInstance(type);
				obj.GetType().GetProperty("PackageName").SetValue(obj, packageName, null);
				obj.GetType().GetProperty("Connection").SetValue(obj, connection, null);
				return obj;
			}
			ServiceManager.Messages.ShowWarning(null, string.Format(ResourceStrings2.ag7(), "OraclePackage"));
		}
		return null;
	}

	/// <summary>
	/// Returns true when component has a site and is of the provider's Package type, even if
	/// dbObject stays null because no connection or package was found; each of those cases shows a
	/// warning. A false result tells callers to use the base handling.
	/// </summary>
	private bool TryGetPackageObject(IComponent component, ref DbObject dbObject)
	{
		bool flag = false;
		dbObject = null;
		ISite site = component.Site;
		if (site != null)
		{
			Assembly assembly = this.LoadProviderAssembly();
			if (assembly != null)
			{
				Type type = assembly.GetType(this.GetTypePrefix() + "Package");
				flag = (type == component.GetType());
				if (flag)
				{
					IDataConnection dataConnection = this.ResolveDataConnection(this.GetConnectionFromComponent(component), true);
					if (dataConnection != null)
					{
						string text = (string)type.GetProperty("PackageName").GetValue(component, null);
						dbObject = (DbObject)((OracleDataConnectionSupport)dataConnection.ConnectionSupport).DescribeDatabaseObject(text, false, new string[]
						{
							"Package"
						});
						if (dbObject == null)
						{
							ServiceManager.Messages.ShowWarning(null, WizardText.ab(), new object[]
							{
								text
							});
						}
					}
					else
					{
						ServiceManager.Messages.ShowWarning(null, ResourceStrings2.m1());
					}
				}
			}
		}
		return flag;
	}

	public override void EditDatabaseObject(IComponent component)
	{
		DbObject dbObject = null;
		if (this.TryGetPackageObject(component, ref dbObject))
		{
			if (dbObject != null)
			{
				// A null node makes OpenDbObjectDocument validate the object itself and, when no
				// project is open, place the document under the connection's hierarchy.
				DocumentHelper.OpenDbObjectDocument(null, dbObject);
			}
		}
		else
		{
			base.EditDatabaseObject(component);
		}
	}

	public override void SynchronizeWithExplorer(IComponent component)
	{
		DbObject dbObject = null;
		if (this.TryGetPackageObject(component, ref dbObject))
		{
			if (dbObject != null)
			{
				((DbObjectHierarchy)dbObject.ConnectionSupport.Hierarchy).ExpandPath(dbObject.GetPath() + "\\" + dbObject.Name, false, true);
				// The explorer window is activated only after the path to the package node, its
				// parent path plus its name, has been expanded.
				ServiceManager.Explorer.Window.Activate();
			}
		}
		else
		{
			base.SynchronizeWithExplorer(component);
		}
	}

	private static OracleDirectProvider instance;
}
