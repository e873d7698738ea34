/*
 * Represents one Oracle package as an explorer node: Describe reads its row from the data
 * dictionary, passes it to LoadFromReader, loads the source text and raises a change event.
 * Whether the dictionary queries use the user_* or all_* views, and whether they filter by owner,
 * follows from the connection's SchemaType. The package body is a separate object, created on
 * first demand by GetBody or EnsureBody. bodyName is the shared switch for that: the body menu
 * items, the body lookup and dropping the body all depend on whether it is empty. The context menu
 * handlers lead to editing, creating or dropping the body, refreshing, and dropping the package.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Collections;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Defines an Oracle specific package.
	/// </summary>
	internal partial class OraclePackage : DbSchemaObject
	{
		/// <summary>
		/// Empty when the package has no body; GetBody, EnsureBody and the body menu items all test
		/// it.
		/// </summary>
		private string bodyName;
		private DateTime created;
		private DateTime modified;
		private string status;

		/// <summary>
		/// The name passed to the chained constructor is empty; LoadFromReader then sets it, so the
		/// reader must already be on a row laid out like the Describe query.
		/// </summary>
		public OraclePackage(IDataReader reader, OracleSchema schema, IDataConnectionSupport connection)
			: this(string.Empty, schema, connection)
		{
			LoadFromReader(reader);
		}

		[ReadOnly(true)]
		public string BodyName
		{
			get { return bodyName; }
			set { bodyName = value; }
		}

		private string bodyStatus;
		[ReadOnly(true)]
		public string BodyStatus
		{
			get { return bodyStatus; }
			set { bodyStatus = value; }
		}

		[ReadOnly(true)]
		public DateTime Created
		{
			get { return created; }
			set { created = value; }
		}

		[ReadOnly(true)]
		public DateTime Modified
		{
			// When the last DDL time equals the creation time, MinValue is returned, so a package
			// never altered after creation shows no modified time.
			get { return DateTime.Compare(modified, created) == 0 ? DateTime.MinValue : modified; }
			set { modified = value; }
		}

		public override string Path
		{
			get { return String.Format(@"{0}\{1}\{2}", ((INode)ServiceManager.Connections.GetConnection(ConnectionSupport)).Text, Owner, UiStrings.Packages()); }
		}

		[Browsable(false)]
		public SchemaType SchemaType
		{
			get { return ((OracleDataConnectionSupport)ConnectionSupport).SchemaType; }
		}

		[ReadOnly(true)]
		public string Status
		{
			get { return status; }
			set
			{
				status = value;
				
				// Only the exact text "VALID" clears the image index to -1; any other value,
				// including null or a lower-case "valid", sets the fixed index 130.
				if (status == "VALID")
					ImageIndex = -1;
				else
					ImageIndex = 130;
			}
		}

		/// <summary>
		/// Doubles single quotes so that names can sit inside SQL string literals, e.g. O'Brien
		/// becomes O''Brien; null stays null and is formatted as empty text.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			if (value == null)
				return null;

			return value.Replace("'", "''");
		}

		public override void Describe()
		{
			ServiceManager.Wait.Start();
			IDataReader reader = null;

			try
			{
			    IDbCommand cmd = (IDbCommand)this.ConnectionSupport.CreateCommand(String.Empty);
				SchemaType schemaType = ((OracleDataConnectionSupport)ConnectionSupport).SchemaType;

				// In current-user mode the query selects `user` as column 6, so LoadFromReader
				// gets an owner from the same column in both queries; the (+) outer join keeps the
				// package row even when no body exists, with NULL body columns.
				if (schemaType == SchemaType.CurrentUser)
					cmd.CommandText = String.Format("SELECT p.object_name, p.status, p.created, p.last_ddl_time, b.object_name AS BODY, b.status AS BODYSTATUS, user FROM sys.user_objects p,  (SELECT object_name, status FROM sys.user_objects WHERE object_type = 'PACKAGE BODY' AND object_name = '{0}') b WHERE p.object_type = 'PACKAGE' AND p.object_name = '{0}' AND b.object_name(+) = p.object_name", EscapeLiteral(Name));
				else
					cmd.CommandText = String.Format("SELECT p.object_name, p.status, p.created, p.last_ddl_time, b.object_name AS BODY, b.status AS BODYSTATUS, p.owner FROM sys.all_objects p,  (SELECT object_name, status FROM sys.all_objects WHERE owner = '{0}' AND object_type = 'PACKAGE BODY' AND object_name = '{1}') b WHERE p.owner = '{0}' AND p.object_type = 'PACKAGE' AND p.object_name = '{1}' AND b.object_name(+) = p.object_name", EscapeLiteral(Owner), EscapeLiteral(Name));

				try
				{
					ConnectionSupport.Open();
					reader = cmd.ExecuteReader();
					// Only the first row is loaded; if nothing matches, the fields keep their
					// previous values, yet the source is still reloaded and the change event still
					// fires.
					if (reader.Read())
						LoadFromReader(reader);
				}
				finally
				{
					if (reader != null && reader.IsClosed == false)
						reader.Close();
				}

				// Runs after LoadFromReader because it looks up the source by Name and Owner,
				// which that call may just have changed.
				LoadSourceCode();
				ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		public override bool Exists()
		{
			IDataReader reader = null;
			bool exists = false;
		
			try
			{
				// Always queries all_objects, whatever the SchemaType; the name is matched
				// case-insensitively through LOWER on both sides, while the owner must match
				// exactly.
				reader = ConnectionSupport.ExecuteReader(String.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'",
					EscapeLiteral(Owner), "PACKAGE", EscapeLiteral(Name.ToLower())));
				// Drains every row; any single match makes the result true.
				while (reader.Read())
					exists = true;
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
			return exists;
		}

		/// <summary>
		/// Loads the procedures of this package.
		/// </summary>
		/// <param name="functions"></param>
		protected void LoadProcedures(IList functions)
		{
			IDataReader reader = null;

			try
			{
				// The NOT EXISTS drops every object with a position-0, unnamed argument (a
				// function's return value), so this list gets only procedures; SchemaType values
				// other than the three listed leave the reader null and add nothing.
				switch (this.SchemaType)
				{
					case SchemaType.AllObjects:
					case SchemaType.CustomUser:
						reader = ConnectionSupport.ExecuteReader(String.Format("SELECT DISTINCT object_name, package_name, overload, owner FROM sys.all_arguments a WHERE owner = '{0}' AND package_name = '{1}' AND NOT EXISTS(SELECT object_name FROM sys.all_arguments a1 WHERE owner = '{0}' AND package_name = '{1}' AND argument_name IS NULL AND position = 0 AND a.object_name = a1.object_name) ORDER BY 1", EscapeLiteral(Owner), EscapeLiteral(Name)));
						break;

					case SchemaType.CurrentUser:
						reader = ConnectionSupport.ExecuteReader(String.Format("SELECT DISTINCT object_name, package_name, overload, user FROM sys.user_arguments a WHERE package_name = '{0}' AND NOT EXISTS(SELECT object_name FROM sys.user_arguments a1 WHERE package_name = '{0}' AND argument_name IS NULL AND position = 0 AND a.object_name = a1.object_name) ORDER BY 1", EscapeLiteral(Name)));
						break;
				}

				if (reader != null)
				{
					while (reader.Read())
					{
						// The false flag marks rows from this query, as opposed to the true passed
						// by LoadProcedureHeaders for functions.
						OracleProcedure proc = new OracleProcedure(reader, this, dbSchema, false, ConnectionSupport);
						functions.Add(proc);
					}
					reader.Close();
				}
			}
			catch (Exception e)
			{
				// Errors are shown, not rethrown, so items already added before the failure remain
				// in the list.
				ServiceManager.Messages.ShowError(null, e);
			}
		}

		/// <summary>
		/// Loads the functions of this package.
		/// </summary>
		/// <param name="procedures"></param>
		protected void LoadProcedureHeaders(IList procedures)
		{
			IDataReader reader = null;

			try
			{
				switch (this.SchemaType)
				{
					case SchemaType.AllObjects:
					case SchemaType.CustomUser:
						// Keeps only objects that have an unnamed position-0 argument, i.e.
						// functions with a return value, the complement of LoadProcedures.
						reader = ConnectionSupport.ExecuteReader(String.Format(
							"SELECT DISTINCT object_name, package_name, overload, owner FROM sys.all_arguments WHERE owner = '{0}' AND package_name = '{1}' AND (argument_name IS NULL AND position = 0) ORDER BY 1", EscapeLiteral(Owner), EscapeLiteral(Name)));
						break;

					case SchemaType.CurrentUser:
						reader = ConnectionSupport.ExecuteReader(String.Format("SELECT DISTINCT object_name, package_name, overload, user FROM sys.user_arguments WHERE package_name = '{0}' AND (argument_name IS NULL AND position = 0) ORDER BY 1", EscapeLiteral(Name)));
						break;
				}

				if (reader != null)
				{
					while (reader.Read())
					{
						OracleProcedure proc = new OracleProcedure(reader, this, dbSchema, true, ConnectionSupport);
						procedures.Add(proc);
					}
					reader.Close();
				}
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(null, e);
			}
		}

		/// <summary>
		/// Column order must match the Describe query: 0 name, 1 status, 2 created, 3 last DDL
		/// time, 4 body name, 5 body status, 6 owner.
		/// </summary>
		protected override void LoadFromReader(IDataReader reader)
		{
			Name = reader.GetString(0);
			// The owner comes from column 6 of the query, which is the user for the current-user view.
			Owner = reader.GetString(6);
			Status = reader.GetString(1);
			object value = reader.GetValue(2);
			Created = (DateTime)value;
			value = reader.GetValue(3);
			Modified = (DateTime)value;
			// The body columns are NULL when the outer join found no body; they become empty
			// strings so the emptiness tests elsewhere work.
			BodyName = reader.IsDBNull(4) ? string.Empty : reader.GetString(4);
			BodyStatus = reader.IsDBNull(5) ? string.Empty : reader.GetString(5);
		}

		protected override string BuildSpecification()
		{
			// Loaded source text wins; otherwise a skeleton is built, e.g. for a package named X:
			// "PACKAGE <FullName> AS", two line breaks, then "END" followed by X quoted by
			// IdentifierQuoter and a semicolon.
			if (sourceCode != "")
				return sourceCode;

			return String.Format("PACKAGE {0} AS{1}{1}END {2};", FullName, Environment.NewLine,
				 IdentifierQuoter.GetInstance().Quote(Name));
		}

		#region Source Code Operations

		/// <summary>
		/// Returns a CREATE statement with source code.
		/// </summary>
		public override string GetCreateScript()
		{
			return "CREATE OR REPLACE " + this.BuildSpecification();
		}

		#endregion

		#region Body Operations

		/// <summary>
		/// Returns a package body object.
		/// </summary>
		/// <returns></returns>
		public OraclePackageBody GetBody()
		{
			// The body object is created once and cached; with no body name and no cached body
			// this returns null.
			if (StringUtil.IsEmptyString(BodyName) == false && oraclePackageBody == null)
			{
				oraclePackageBody = new OraclePackageBody(BodyName, dbSchema, ConnectionSupport);
				oraclePackageBody.SetPackage(this);
			}

			return oraclePackageBody;
		}

		/// <summary>
		/// Opens code editor to create or modify a package body.
		/// </summary>
		public void EnsureBody()
		{
			// When no body exists yet, a placeholder named after the package is flagged
			// IsNotCreated, so the editor opens for creating rather than altering it.
			oraclePackageBody = GetBody();
			
			if (oraclePackageBody == null)
			{
				oraclePackageBody = new OraclePackageBody(Name, dbSchema, ConnectionSupport);
				oraclePackageBody.SetPackage(this);
				oraclePackageBody.IsNotCreated = true;
			}
        
			if (oraclePackageBody != null)
				oraclePackageBody.OpenDocument();
		}

		private void editBodyMenu_Click(object sender, EventArgs e)
		{
			EnsureBody();
		}

		private void editMenu_Click(object sender, EventArgs e)
		{
			OpenDocument();
		}

		private void LoadSourceCode()
		{
			// The fetched text is passed through DequoteSource with the owner before being stored.
			sourceCode = dbSchema.GetSourceText(GetFullType(), Name, Owner);
			sourceCode = DbScriptHelper.DequoteSource(sourceCode, Owner, sourceOwnerType);
		}

		#endregion

		#region Common

		public override void CopyTo(DbObject dbObject)
		{
			// Fields are copied directly and the child lists are cleared, then filled with clones,
			// so the target never shares procedure objects with this package.
			base.CopyTo (dbObject);

			OraclePackage target = (OraclePackage)dbObject;
			target.bodyName = bodyName;
			target.created = created;
			target.modified = modified;
			target.status = status;
			target.Owner = Owner;
			target.Name = Name;
			target.bodyStatus = BodyStatus;

			target.procedures.Clear();
			foreach (OracleProcedure proc in procedures)
				target.procedures.Add((OracleProcedure)proc.Clone());

			target.functions.Clear();
			foreach (OracleProcedure func in functions)
				target.functions.Add((OracleProcedure)func.Clone());
		}

		public override object Clone()
		{
			// Built with the current name and then fully overwritten by CopyTo.
			OraclePackage result = new OraclePackage(Name, dbSchema, ConnectionSupport);
			CopyTo(result);
			return result;
		}

		public override void Refresh()
		{
			ServiceManager.Wait.Start();
			try
			{
				// EnsureCreated comes before Describe; Describe starts and stops its own wait
				// indicator nested inside this one.
				EnsureCreated();
				Describe();
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void CreateFullPackageOperation_Click(object sender, EventArgs e)
		{
			DbScriptHelper.CreateSourceOperation(this, GetFullType());
		}

		private void dropBodyMenu_Click(object sender, EventArgs e)
		{
			// The confirmation names the body, and the active window is reactivated whatever the
			// answer.
			bool drop = ServiceManager.Messages.AskQuestionFormatted(
				(Control)ServiceManager.Explorer, 
				UiStrings.DropPackageBodyConfirm(),
				BodyName);

			ServiceManager.Windows.ActiveWindow.Activate();

			if (drop)
			{
				ServiceManager.Wait.Start();

				try
				{
					// The body shares the package's name, so FullName of the package identifies
					// it; BodyName is saved before it is cleared so the output message can still
					// name it.
					ConnectionSupport.ExecuteNonQuery("DROP PACKAGE BODY " + FullName);
					string droppedName = BodyName;
					// Clearing these fields and the cached body makes the menu offer Create Body
					// instead of Edit/Drop Body.
					BodyName = "";
					BodyStatus = "";
					oraclePackageBody = null;
					ServiceManager.DbObjectEvents.OnDbObjectChanged(this);

					ServiceManager.Output.OutputString(
						string.Format(ResourceStrings.ObjectDroppedSuccessfully(), droppedName));
				}
				finally
				{
					ServiceManager.Wait.Stop();
				}
			}
		}

		public override string GetDisplayName()
		{
			// The owner prefix appears only in AllObjects mode.
			if (this.SchemaType == SchemaType.AllObjects)
				return (this.Owner + "." + base.Name);

			return base.Name;
		}

		public override bool CanDeleteNode()
		{
			return true;
		}

		public override INode[] GetChildNodes()
		{
			// A package not yet created has no children; otherwise the procedures node comes
			// first, then the functions node.
			if (IsNotCreated)
				return new INode[0];


			INode[] result = new INode[2];
			result[0] = procedures;
			result[1] = functions;

			return result;
		}

		/// <summary> 
		/// Returns a data object that contains data regarding this package. 
		/// </summary>
		/// <returns>Data Object which contains information about the object in several formats.</returns>
		public override IDataObject GetDataObject()
		{
			IDataObject result = base.CreateDataObject();
			IDataObject toAdd = null;
			
			// The script generator may fill toAdd; if it does, every format of the base or
			// designer data object is copied into it and it is returned instead.
			ScriptGenerator builder = (ScriptGenerator)ConnectionSupport.Factory.CreateObject(ObjectTypes.ScriptGenerator);
			builder.GetObjectScript(ConnectionSupport.ConnectionString, Name, ref toAdd);


			IFormDesignerService service = ServiceManager.FormDesigner;
			// When the form designer can serialize, the serialized toolbox item replaces the base
			// data object entirely.
			if (service != null && service.CanSerialize)
				result = service.SerializeToolboxItem(new QueryCommandCreator(ConnectionSupport, this));

			if (toAdd != null)
			{
				String[] formats = result.GetFormats();
				foreach (string format in formats)
					toAdd.SetData(format, false, result.GetData(format));

				return toAdd;
			}

			return result;
		}

		public override ContextMenuItem[] GetContextMenuItems()
		{
			ContextMenuItem[] currMenuItems = base.GetContextMenuItems();
			
			// The five package entries take slots 0 to 4 and the base items follow from slot 5,
			// where a group separator starts.
			ContextMenuItem[] theMenuItems = new ContextMenuItem[currMenuItems.Length + 5];
			currMenuItems.CopyTo(theMenuItems, 5);
			
			theMenuItems[0] = new ContextMenuItem(UiStrings.Edit(), new EventHandler(editMenu_Click));
			theMenuItems[0].DefaultItem = true;
			
			theMenuItems[1] = new ContextMenuItem(UiStrings.MenuEditBody(), new EventHandler(this.editBodyMenu_Click));
			// Edit Body and Drop Body show only when a body exists and Create Body only when it
			// does not; both Edit Body and Create Body go through EnsureBody.
			theMenuItems[1].Visible = (BodyName != null && BodyName != string.Empty);
			theMenuItems[2] = new ContextMenuItem(UiStrings.MenuCreateBody(), new EventHandler(this.editBodyMenu_Click));
			theMenuItems[2].Visible = (BodyName == null || BodyName == string.Empty);
      
			theMenuItems[3] = new ContextMenuItem(UiStrings.Refresh(), new EventHandler(delegate(object sender, EventArgs e) { Refresh(); }));
			theMenuItems[4] = new ContextMenuItem(UiStrings.MenuDropBody(), new EventHandler(dropBodyMenu_Click));
			theMenuItems[4].Visible = (BodyName != null && BodyName != string.Empty);
			theMenuItems[5].BeginGroup = true;

			return theMenuItems;
		}

		public override bool CanCopy()
		{
			return true;
		}

		public override bool CanMove()
		{
			return false;
		}

		public override void OnDelete()
		{
			ServiceManager.Wait.Start();
			
			try
			{
				// If the DROP fails, the object is not marked as not created, no event is raised
				// and only the wait indicator is stopped.
				ConnectionSupport.ExecuteNonQuery("DROP PACKAGE " + FullName);
				this.IsNotCreated = true;
				base.OnDelete();
				ServiceManager.DbObjectEvents.OnDbObjectChanged(this);

				ServiceManager.Output.OutputString(
					string.Format(ResourceStrings.ObjectDroppedSuccessfully(), FullName));
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Double-clicking does the same as the Edit menu item.
		/// </summary>
		public override void OnDoubleClick()
		{
			OpenDocument();
		}

		#endregion
	}
}
