using System;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.Parsing.Sql;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.XGrid;
using JallaRel.XData;
using JallaRel.XEditors;
using JallaRel.XBars;
using JallaRel.XUtils;
using JallaRel.XCollections;
using JallaRel.MySql;
using System.Data.Common;
#if VS
using JallaRel.DbTools.MySql.Vs;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
#endif
using JallaRel.DbTools.CommonRes;
using Crownwood.DotNetMagic.Controls;
using VelneNo.Editor;
using VelneNo.Syntax;
using VelneNo.Common;

namespace JallaRel.DbTools.MySql
{
	/// <summary>
	/// Description of the New Object from... there is no duplicity :-)
	/// </summary>
	internal class NewMySqlObjectForm : NewObjectForm
	{
#region NewMySqlObjectForm command handler
		/// <summary>
		/// Static object creator. Shows form NewForm.
		/// </summary>
		public static void CreateObject(IDataConnectionSupport connectionSupport, string type, string database)
		{
			try
			{
				NewMySqlObjectForm form = new NewMySqlObjectForm(connectionSupport, type, database);
				if (form.ShowDialog() == DialogResult.OK)
					form.CreateNewObject();
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex);
			}
		}
#endregion

		/// <summary>
		/// Konstruktor, nastavenie dostupnych objektov
		/// </summary>
		public NewMySqlObjectForm(IDataConnectionSupport connectionSupport, string type, string database) 
		: base(connectionSupport, type, database)
		{
			timer.Interval = 150;

			this.SuspendLayout();
			// 
			// NewMySqlObjectForm
			// 
			this.Name = "NewMySqlObjectForm";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Init object types
		/// </summary>
		protected override void InitObjectTypes()
		{
			if (connectionSupport.IsSupported("SupportsEvents"))
			{
				objectTypes = new string[] {
					GlossaryRes.Table, GlossaryRes.View, GlossaryRes.Procedure, 
					GlossaryRes.Function, GlossaryRes.Trigger, GlossaryRes.Event,
					MySqlSR.NewMySqlObjectForm_Udf};
				imageConsts = new int[] { 2, 3, 10, 11, 9, 33, 11};
				defaultPrefixes = new string[] { "table", 
					"view", "procedure", "function", "trigger", "event", "udf" };
			}
			else if (connectionSupport.IsSupported("SupportsTriggers"))
			{
				objectTypes = new string[] {
					GlossaryRes.Table, GlossaryRes.View, GlossaryRes.Procedure, 
					GlossaryRes.Function, GlossaryRes.Trigger, MySqlSR.NewMySqlObjectForm_Udf};
				imageConsts = new int[] { 2, 3, 10, 11, 9, 11};
				defaultPrefixes = new string[] { "table", 
					"view", "procedure", "function", "trigger", "udf" };
			}
			else if (connectionSupport.IsSupported("SupportsStoredProcs"))
			{
				objectTypes = new string[] {
					GlossaryRes.Table, GlossaryRes.View, GlossaryRes.Procedure, 
					GlossaryRes.Function, MySqlSR.NewMySqlObjectForm_Udf};
				imageConsts = new int[] { 2, 3, 10, 11, 11};
				defaultPrefixes = new string[] { "table", 
					"view", "procedure", "function", "udf" };
			}
			else
			{
				objectTypes = new string[] {
					GlossaryRes.Table, MySqlSR.NewMySqlObjectForm_Udf};
				imageConsts = new int[] { 2, 11};
				defaultPrefixes = new string[] { "table", "udf" };
			}
		}

		protected override void InitRootNode(Crownwood.DotNetMagic.Controls.Node root)
		{
			// Nastavenie jedneho databazoveho servera
			MySqlConnectionStringBuilder newcs = new MySqlConnectionStringBuilder(
				connectionSupport.ConnectionString);
			root.Text = newcs.Host;
			if (root.Text == "")
			{
				root.Text = "localhost";
			}
			if (newcs.Port != 3306)
			{
				root.Text += ":" + newcs.Port;
			}
		}

		/// <summary>
		/// Vrati SQL selectu pre nacitanie existujucich mien objektov zadaneho typu
		/// </summary>
		public static string GetSqlForDefNames(IDataConnectionSupport connectionSupport,
			string objectType, string databaseName, string objectName)
		{
			bool informationSchema = connectionSupport.IsSupported(
				"SupportsInformationSchema");

			if (objectType == MySqlSR.Database)
			{
				return "SHOW DATABASES";
			}
			else if	(objectType == GlossaryRes.Table || objectType == GlossaryRes.View)
			{
				if (informationSchema)
				{
					return String.Format("SELECT table_name FROM " +
						"information_schema.tables WHERE LOWER(table_schema) = LOWER('{0}') " +
						"ORDER BY table_name",
						MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
				}
				else
				{
					return String.Format("SHOW TABLE STATUS FROM {0}",
						MySqlNameConverter.Instance.Validate(databaseName,
						ValidateOptions.Unicode | ValidateOptions.Internals));
				}
			}
			else if (objectType == GlossaryRes.Procedure)
			{
				if (informationSchema)
				{
					return String.Format("SELECT ROUTINE_NAME FROM " +
						"information_schema.routines WHERE ROUTINE_TYPE = 'PROCEDURE' " +
						"AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') " +
						"ORDER BY ROUTINE_NAME",
						MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
				}
				else
				{
					return String.Format("SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND " +
						"LOWER(db) = LOWER('{0}') ORDER BY name",
						MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
				}
			}
			else if (objectType == GlossaryRes.Function)
			{
				if (informationSchema)
				{
					return String.Format("SELECT ROUTINE_NAME FROM " +
						"information_schema.routines WHERE ROUTINE_TYPE = 'FUNCTION' " +
						"AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') " +
						"ORDER BY ROUTINE_NAME",
						MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
				}
				else
				{
					return String.Format("SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND " +
						"LOWER(db) = LOWER('{0}') ORDER BY name",
						MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
				}
			}
			else if (objectType == GlossaryRes.Trigger)
			{
				return String.Format("SELECT trigger_name FROM " +
					"information_schema.triggers WHERE " +
					"LOWER(trigger_schema) = LOWER('{0}') ORDER BY trigger_name",
					MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
			}
			else if (objectType == GlossaryRes.Event)
			{
				return String.Format("SELECT event_name FROM " +
					"information_schema.events WHERE " +
					"LOWER(event_schema) = LOWER('{0}') ORDER BY event_name",
					MySqlNameConverter.Instance.DoubleStringQuote(databaseName));
			}
			else
			{
				return "SELECT name FROM mysql.func ORDER BY name";
			}
		}

		protected override string GetSql(string objectType, string databaseName, string prefix)
		{
			return GetSqlForDefNames(connectionSupport, objectType, databaseName, prefix);
		}

		/// <summary>
		/// Vrati SQL selectu pre overenie jedinecnosti pod zadanym menom a typom
		/// </summary>
		protected override string GetSqlUnique(string objectType,
			string databaseName, string objectName)
		{
			bool informationSchema = connectionSupport.IsSupported(
				"SupportsInformationSchema");

			MySqlNameConverter conv = MySqlNameConverter.Instance;
			if (objectType == MySqlSR.Database)
			{
				if (informationSchema)
				{
					return String.Format("SELECT schema_name FROM information_schema.schemata " +
						"WHERE LOWER(schema_name) = LOWER('{0}')",
						conv.DoubleStringQuote(objectName));
				}
				else
				{
					return String.Format("SHOW DATABASES LIKE '{0}'",
						conv.DoubleStringQuote(objectName));
				}
			}
			else if (objectType == GlossaryRes.Table || objectType == GlossaryRes.View)
			{
				if (informationSchema)
				{
					return String.Format("SELECT table_name FROM " +
						"information_schema.tables WHERE LOWER(table_schema) = LOWER('{0}') AND " +
						"LOWER(table_name) = LOWER('{1}')",
						conv.DoubleStringQuote(databaseName), conv.DoubleStringQuote(objectName));
				}
				else
				{
					return String.Format("SHOW TABLE STATUS FROM {0} " +
						"LIKE '{1}'",
						conv.Validate(databaseName),
						conv.DoubleStringQuote(objectName));
				}
			}
			else if (objectType == GlossaryRes.Procedure)
			{
				if (informationSchema)
				{
					return String.Format("SELECT ROUTINE_NAME FROM " +
						"information_schema.routines WHERE ROUTINE_TYPE = 'PROCEDURE' " +
						"AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') AND " +
						"LOWER(ROUTINE_NAME) = LOWER('{1}')",
						conv.DoubleStringQuote(databaseName), conv.DoubleStringQuote(objectName));
				}
				else
				{
					return String.Format("SELECT * FROM mysql.proc WHERE type = 'PROCEDURE' AND " +
						"LOWER(db) = LOWER('{0}') AND LOWER(name) = LOWER('{1}')",
						conv.DoubleStringQuote(databaseName), conv.DoubleStringQuote(objectName));
				}
			}
			else if (objectType == GlossaryRes.Function)
			{
				if (informationSchema)
				{
					return String.Format("SELECT ROUTINE_NAME FROM " +
						"information_schema.routines WHERE ROUTINE_TYPE = 'FUNCTION' " +
						"AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') AND " +
						"LOWER(ROUTINE_NAME) = LOWER('{1}')",
						conv.DoubleStringQuote(databaseName), conv.DoubleStringQuote(objectName));
				}
				else
				{
					return String.Format("SELECT * FROM mysql.proc WHERE type = 'FUNCTION' AND " +
						"LOWER(db) = LOWER('{0}') AND LOWER(name) = LOWER('{1}')",
						conv.DoubleStringQuote(databaseName), conv.DoubleStringQuote(objectName));
				}
			}
			else if (objectType == GlossaryRes.Trigger)
			{
				return String.Format("SELECT trigger_name FROM information_schema.triggers WHERE " +
					"LOWER(trigger_schema) = LOWER('{0}') AND LOWER(trigger_name) = LOWER('{1}')",
					conv.DoubleStringQuote(databaseName), conv.DoubleStringQuote(objectName));
			}
			else if (objectType == GlossaryRes.Event)
			{
				return String.Format("SELECT event_name FROM information_schema.events WHERE " +
					"LOWER(event_schema) = LOWER('{0}') AND LOWER(event_name) = LOWER('{1}')",
					conv.DoubleStringQuote(databaseName), conv.DoubleStringQuote(objectName));
			}
			else
			{
				return String.Format("SELECT * FROM mysql.func WHERE LOWER(name) = LOWER('{0}')",
					conv.DoubleStringQuote(objectName));
			}
		}

#region Databazove objekty z datoveho spojenia
		private MySqlDatabase GetMySqlDatabase(string name)
		{
			return ((MySqlDataConnectionSupport)connectionSupport).GetDatabase(name);
		}
#endregion

		/// <summary>
		/// Zistenie dostupnosti vytvorenia noveho objektu
		/// </summary>
		protected override bool CanCreateNewObject()
		{
			string databaseName = tvLocation.SelectedNode.Text;
			// Databaza
			bool result = GetMySqlDatabase(databaseName) != null;
			if (!result)
			{
				ServiceManager.Messages.ShowError(null,
					MySqlSR.NewMySqlObjectForm_UnknownDatabase, databaseName);
			}

			return result;
		}

		public static void CreateNewObject(string name, MySqlDatabase database, string objectType)
		{
			DbObject dbo = null;
			if (database == null)
			{
				throw new DbToolsException(MySqlSR.DatabaseDoesNotExist);
			}

			if (objectType == GlossaryRes.Table)
			{
				dbo = database.NewTable(name);
			}
			else if (objectType == GlossaryRes.Procedure)
			{
				dbo = database.NewProcedure(name);
			}
			else if (objectType == GlossaryRes.Function)
			{
				dbo = database.NewFunction(name);
			}
			else if (objectType == GlossaryRes.View)
			{
				dbo = database.NewView(name);
			}
			else if (objectType == GlossaryRes.Trigger)
			{
				dbo = database.NewTrigger(name);
			}
			else if (objectType == GlossaryRes.Event)
			{
				dbo = database.NewEvent(name);
			}
			else if (objectType == MySqlSR.NewMySqlObjectForm_Udf)
			{
				dbo = MySqlDatabase.NewUdf(name);
			}

			if (dbo != null)
			{
				DocumentUtils.EditAndSave(null, dbo);
			}
		}

		public override void CreateNewObject()
		{
			MySqlDatabase database = GetMySqlDatabase(tvLocation.SelectedNode.Text);
			string currentType = lvObjectType.SelectedItems[0].Text;
			CreateNewObject(edName.Text, database, currentType);
		}
	}
}
