/*
 * Models an Oracle stored procedure or function, either standalone or declared inside a package,
 * for a database object tree. Whether `m_package` is set decides the path almost every member
 * takes: which reader columns are loaded, which dictionary rows describe the arguments, how the
 * name is qualified, where source navigation lands and which context menu is built. Rows from the
 * caller's reader fill the object through `LoadFromReader`. Argument rows come from the Oracle
 * `*_arguments` views and become `DbParameter` entries. For package members, `m_overload` selects
 * one overload both in the queries and in the editor search.
 */
#region using

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.ServiceManager;

#endregion using

namespace JallaRel.DbTools.DbObjects.Oracle
{
	#region using internal

    using IDataConnectionSupport = JallaRel.DbTools.IDataConnectionSupport;
    using OracleDataConnectionSupport = JallaRel.DbTools.Oracle.OracleDataConnectionSupport;

	#endregion using internal

	internal partial class OracleProcedure : DbStoredProcedure
	{
		#region construction
		
		public OracleProcedure(IDataReader A_0, OracleSchema A_1, bool A_2, IDataConnectionSupport A_3): this(string.Empty, A_1, A_2, A_3)
		{
			// The chained constructor leaves `m_package` unset, so this row is read with the
			// standalone column layout.
			LoadFromReader(A_0);
		}

        public OracleProcedure(IDataReader A_0, OraclePackage A_1, OracleSchema A_2, bool A_3, IDataConnectionSupport A_4) : this(string.Empty, A_2, A_3, A_4)
		{
			// `m_package` must be set before `LoadFromReader`, because that method picks the
			// package column layout only when a package is present.
			m_package = A_1;
			LoadFromReader(A_0);
		}
		#endregion construction

		#region properties
		
		[ReadOnly(true)]
		public DateTime Created
		{
			get
			{
				return m_created;
			}
			set
			{
				m_created = value;
			}
		}
		
		[ReadOnly(true)]
		public DateTime Modified
		{
			get
			{
				// When the modification time equals the creation time, the object counts as never
				// modified and `MinValue` is returned instead.
				if(DateTime.Compare(m_modified,m_created) == 0)
				{
					return DateTime.MinValue;
				}
				return m_modified;
			}
			set
			{
				m_modified = value;
			}
		}
		
		[ReadOnly(true)]
		public string Status
		{
			get
			{
				return m_sStatus;
			}
			set
			{
				// Setting the status also picks the tree icon: the exact string "VALID" clears the
				// image index to -1, and any other status, including null, uses 130.
				m_sStatus = value;

				ImageIndex = m_sStatus == "VALID" ? 
					-1 : 
					130;
			}
		}

		public override string Path
		{
			get
			{
				// For package members the base path is rebuilt by inserting two segments between
				// its second and third parts. For example, "A\B\C" becomes "A\B\<u() text>\PKG\C".
				// Only the first three segments are kept, and at least three are assumed.
				string sPath = base.Path;
				if(m_package == null)
					return sPath;

				string[] a = sPath.Split('\\');
				return string.Format(
					"{0}\\{1}\\{2}\\{3}\\{4}",a[0], a[1], UiStrings.u(), m_package.Name, a[2]);
			}
		}
		#endregion properties

		#region functions

		/// <summary>
		/// Doubles single quotes so a value can sit inside a quoted SQL literal; for example O'Neil
		/// becomes O''Neil. Null passes through unchanged.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		protected override void LoadParameters(IList A_0)
		{
			IDataReader reader = null;
			try
			{
				// The schema mode picks the dictionary view. `AllObjects` and `CustomUser` query
				// `all_arguments` filtered by owner, while `CurrentUser` queries `user_arguments`,
				// which needs no owner filter. Any other mode leaves `reader` null, so nothing is
				// added.
				SchemaType schemaType = ((OracleDataConnectionSupport)this.ConnectionSupport).SchemaType;
				switch(schemaType)
				{
					case SchemaType.AllObjects:
					case SchemaType.CustomUser:
					{
						// Standalone objects are matched with package_name IS NULL so that a
						// same-named package member is excluded. `data_level = 0` keeps only
						// top-level arguments and drops nested attributes of composite types. For
						// functions, DECODE renames the position-0 row, the return value, to
						// 'Result'.
						if(m_package == null)
							if(IsFunction)
								reader = ConnectionSupport.ExecuteReader(
									"SELECT DECODE(position, 0, 'Result', argument_name) AS argument_name, data_type, " + 
									"in_out, data_length, data_precision, data_scale, default_value " +
									string.Format("FROM sys.all_arguments WHERE object_name = '{0}' AND owner = '{1}' AND data_level = 0 AND package_name IS NULL ORDER BY 1", EscapeLiteral(Name), EscapeLiteral(Owner)));
							else
								reader = ConnectionSupport.ExecuteReader(
									"SELECT argument_name, data_type, in_out, data_length, data_precision, data_scale, default_value " +
									string.Format("FROM sys.all_arguments WHERE object_name = '{0}' AND owner = '{1}' AND data_level = 0 AND package_name IS NULL ORDER BY 1", EscapeLiteral(Name), EscapeLiteral(Owner)));
						else
						{
							// The argument order must follow the placeholders {0}..{3}: owner,
							// package, name, overload. Rows with a null overload also match, which
							// covers package members that are not overloaded.
							string[] args = new string[]{ EscapeLiteral(Owner), EscapeLiteral(m_package.Name), EscapeLiteral(this.Name), EscapeLiteral(this.m_overload) };
							if(IsFunction)
								reader = ConnectionSupport.ExecuteReader(
									"SELECT DECODE(position, 0, 'Result', argument_name) AS argument_name, data_type, " + 
									"in_out, data_length, data_precision, data_scale, default_value, position, sequence " +
									string.Format("FROM sys.all_arguments WHERE owner = '{0}' AND package_name = '{1}' AND object_name = '{2}' AND (overload IS NULL OR overload = '{3}') AND data_level = 0", args));
							else
							{
								// Package procedures also drop rows with a null data_type, so a
								// procedure with no arguments adds no placeholder parameter.
								reader = ConnectionSupport.ExecuteReader(
									"SELECT argument_name, data_type, in_out, data_length, data_precision, data_scale, default_value, position, sequence " +
									string.Format("FROM sys.all_arguments WHERE owner = '{0}' AND package_name = '{1}' AND object_name = '{2}' AND data_type IS NOT NULL AND (overload IS NULL OR overload = '{3}') AND data_level = 0", args));
							}
						}
						break;
					}

					case SchemaType.CurrentUser:
                    {
                        if (m_package == null)
                            if (IsFunction)
                                reader = ConnectionSupport.ExecuteReader(
                                    "SELECT DECODE(position, 0, 'Result', argument_name) AS argument_name, data_type, " +
                                    "in_out, data_length, data_precision, data_scale, default_value " +
                                    string.Format("FROM sys.user_arguments WHERE object_name = '{0}' AND data_level = 0 AND package_name IS NULL", EscapeLiteral(this.Name)));
                            else
                                reader = ConnectionSupport.ExecuteReader(
                                    "SELECT argument_name, data_type, in_out, data_length, data_precision, data_scale, default_value " +
                                    string.Format("FROM sys.user_arguments WHERE object_name = '{0}' AND data_level = 0 AND package_name IS NULL", EscapeLiteral(this.Name)));
                        else
                        {
                            // In this array the package comes first and the name second, so the
                            // format strings below use {1} for object_name and {0} for
                            // package_name.
                            string[] args = new string[] { EscapeLiteral(m_package.Name), EscapeLiteral(this.Name), EscapeLiteral(this.m_overload) };
                            if (IsFunction)
                                reader = ConnectionSupport.ExecuteReader(
                                    "SELECT DECODE(position, 0, 'Result', argument_name) AS argument_name, data_type, " +
                                    "in_out, data_length, data_precision, data_scale, default_value, position, sequence " +
                                    string.Format("FROM sys.user_arguments WHERE object_name = '{1}' AND package_name = '{0}' AND (overload IS NULL OR overload = '{2}') AND data_level = 0", args));
                            else
                                reader = ConnectionSupport.ExecuteReader(
                                    "SELECT argument_name, data_type, in_out, data_length, data_precision, data_scale, default_value, position, sequence " +
                                    string.Format("FROM sys.user_arguments WHERE object_name = '{1}' AND package_name = '{0}' AND data_type IS NOT NULL AND (overload IS NULL OR overload = '{2}') AND data_level = 0", args));
                        }
                        break;
                    }
				}

				// Each row becomes one `DbParameter` built from the reader's current row, in the
				// order the query returns them.
				if(reader != null)
				{
					while (reader.Read())
                    {
						DbParameter arg = new DbParameter(reader, ConnectionSupport);
						A_0.Add(arg);
					}
					reader.Close();
				}
			}
            catch (Exception e)
            {
                // Any failure is shown to the user and swallowed, so the caller may receive a
                // partially filled or empty list.
                Messages.ShowError(null, e);
            }
		}


        protected override void PrepareCommand(IDbCommand A_0)
		{
            ((CommandAccessor)A_0).CreateParameters();
            // When the object belongs to the connection's own schema and is not in a package, the
            // command text becomes the bare name instead of a qualified one.
            if (Owner == ((OracleDataConnectionSupport)this.ConnectionSupport).Database && this.m_package == null)
                A_0.CommandText = this.Name;
		}

		protected override void LoadFromReader(IDataReader A_0)
		{	
			// Column layout for standalone rows: 0 name, 1 status, 2 created, 3 modified, 4 object
			// id, 5 owner. For package rows: 0 name, 2 overload, 3 owner. The direct casts require
			// non-null date values.
			Name = A_0.GetString(0);
			if(m_package == null)
			{
				Owner = A_0.GetString(5);
				// This goes through the `Status` setter, so the icon index is updated as well.
				Status = A_0.GetString(1);
				
				object value = A_0.GetValue(2);
				Created = (DateTime)value;
				
				value = A_0.GetValue(3);
				Modified = (DateTime)value;

				m_objectId = A_0.GetInt32(4);
			}
			else
			{
				Owner = A_0.GetString(3);
				m_overload = A_0.GetString(2);
			}
		}

		protected override void LoadWithDbmsOutput()
		{
			// `Wait.Stop` runs in the finally block, so the wait state ends even when execution
			// throws.
			Wait.Start();
            try
            {
                base.LoadWithDbmsOutput();

                if (ConnectionSupport.IsOpen && ((OracleDataConnectionSupport)ConnectionSupport).EnableDbmsOutput)
                {
                    // A message is only fetched when the connection is open and output capture is
                    // enabled. The first `Environment.NewLine.Length` characters of the text are
                    // removed before it is written.
                    string sMessage = OracleDataConnectionSupport.a(((OracleDataConnectionSupport)ConnectionSupport).InternalConnection);
                    if (sMessage != null)
                        Output.OutputString(sMessage.Remove(0, Environment.NewLine.Length));
                }
            }
            finally
            {
                Wait.Stop();
            }
		}	

		public override void CopyTo(DbObject A_0)
		{
			OracleProcedure oraFunction = (OracleProcedure)A_0;

			base.CopyTo(oraFunction);

			// The status is copied into the field directly, bypassing the setter, so the target's
			// image index is not recomputed here.
			oraFunction.m_sStatus = this.m_sStatus;
		}

		public override string GetCreateScript()
		{
			// The result is either the described source text or the skeleton from
			// `BuildSourceTemplate`, with "CREATE OR REPLACE " placed in front.
			return "CREATE OR REPLACE " + this.BuildSourceTemplate();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override string QualifiedName()
		{
			IdentifierQuoter identifier = IdentifierQuoter.a();
			if(m_package == null)
			{
				return identifier.c(Owner) + "." + identifier.c(Name);
			}
			else
			{
                // A non-empty overload is appended unquoted after a colon. For example, overload
                // "2" of P in package PKG gives `OWNER.PKG.P:2`.
                if(m_overload != null && m_overload != string.Empty)
					return
						identifier.c(Owner) + "." + 
						identifier.c(m_package.Name) + "." +
						identifier.c(Name) + 
						":" + m_overload;
				else
					return 
						identifier.c(Owner) + "." + 
						identifier.c(m_package.Name) + "." +
						identifier.c(Name);
			}
		}

		public override void Describe()
		{
			Wait.Start();
            try
            {
                // The raw source from the schema is passed through `DbScriptHelper.a` together
                // with the owner and connection, and the result replaces `m_sourceText`.
                m_sourceText = m_schema.GetSourceText(this.GetObjectNameKeyword(), Name, Owner);
                m_sourceText = DbScriptHelper.a(m_sourceText, Owner, ConnectionSupport);
            }
            finally
            {
                Wait.Stop();
            }
		}			
		
		public override bool Exists()
		{
			IDataReader reader = null;
			bool result = false;
			try
			{
				// The owner must match exactly, but the name is compared in lower case on both
				// sides, so MyProc and MYPROC both match. Any returned row makes the result true.
				if(IsFunction)
								reader = ConnectionSupport.ExecuteReader(string.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", EscapeLiteral(this.Owner), "FUNCTION", EscapeLiteral(this.Name.ToLower())));							
				else
					reader = ConnectionSupport.ExecuteReader(string.Format("SELECT object_name FROM sys.all_objects o WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", EscapeLiteral(this.Owner), "PROCEDURE", EscapeLiteral(this.Name.ToLower())));							
				while(reader.Read())
					result = true;
			}
			finally
			{
				if(reader != null)
					reader.Close();
			}

			return result;
		}
		
		public override void NavigateToSource()
		{
			if(m_package != null)
			{
				// Package members are located by searching source text. The body is preferred when
				// the package reports a body name; otherwise the spec is searched.
				if(m_package.BodyName != null && m_package.BodyName != string.Empty)
					this.NavigateInPackageBody();
				else
	                this.NavigateInPackageSpec();
				return;
			}
			base.NavigateToSource();
		}

        protected override string BuildSourceTemplate()
		{
            // An empty `m_sourceText` falls through to a skeleton. For a function named X it
            // produces the keyword and "X (<arguments>)", then "  RETURN <type>", then "AS",
            // "BEGIN", a blank line and "END;", each on its own line.
            if (m_sourceText != "")
                return m_sourceText;

            StringBuilder defaultText = new StringBuilder(256);
            defaultText.AppendFormat(
                "{0} {1} (<arguments>){2}", GetObjectNameKeyword(), this.FullName, Environment.NewLine);
			if (IsFunction)
                defaultText.AppendFormat("  RETURN <type>{0}", Environment.NewLine);
            defaultText.AppendFormat("AS{0}BEGIN{0}{0}END;", Environment.NewLine);

			return defaultText.ToString();
		}

		private void NavigateInPackageBody()
		{
			OraclePackageBody body = m_package.GetBody();
			if(body != null)
			{
				body.OpenDocument();
				SourceEditor editor = Documents.ActiveDocument.Views[ObjectTypes.b8].Control as SourceEditor;
				
				// The pattern matches the keyword, whitespace and the name, ignoring case, so
				// every declaration of that name in the body is found in text order.
				string keyword = this.IsFunction ? "function\\s+" + this.Name : "procedure\\s+" + this.Name; 
				MatchCollection matches = Regex.Matches(editor.Text, keyword, RegexOptions.IgnoreCase);
                
				int itemIndex = 0;
				// The overload number is treated as a 1-based position among those matches; for
				// example, overload "3" selects the third match. Text that is not a number falls
				// back to the first match.
				if(m_overload != null && m_overload != string.Empty)
				{
					try
					{
						itemIndex = Convert.ToInt32(m_overload) - 1;
					}
					catch
					{
						itemIndex = 0;
					}
				}

				// If the computed position is past the last match, the editor is left where it
				// was.
				if(itemIndex < matches.Count)
					editor.a(matches[itemIndex].Index);
			}
		}

        private void NavigateInPackageSpec()
        {
            if (m_package != null)
            {
                m_package.OpenDocument();
                // This repeats the body search, but runs it against the package specification
                // document.
                SourceEditor editor = Documents.ActiveDocument.Views[ObjectTypes.b8].Control as SourceEditor;

                string keyword = this.IsFunction ? "function\\s+" + this.Name : "procedure\\s+" + this.Name;
                MatchCollection matches = Regex.Matches(editor.Text, keyword, RegexOptions.IgnoreCase);

                int itemIndex = 0;
                if (m_overload != null && m_overload != string.Empty)
                {
                    try
                    {
                        itemIndex = Convert.ToInt32(m_overload) - 1;
                    }
                    catch
                    {
                        itemIndex = 0;
                    }
                }

                if (itemIndex < matches.Count)
                    editor.a(matches[itemIndex].Index);
            }
        }

		private void OnOpenPackageBody(object sender, EventArgs e)
		{
			NavigateInPackageBody();
		}

		private void OnOpenPackageSpec(object sender, EventArgs e)
		{
            NavigateInPackageSpec();
		}

		private void OnScriptObject(object sender, EventArgs e)
		{
			// The script command passes this object and its keyword to `DbScriptHelper.a`.
			DbScriptHelper.a(this, GetObjectNameKeyword());
		}

		public override object Clone()
		{
            // The copy is built with the standalone constructor's arguments, and the remaining
            // state is then copied by `CopyTo2`.
            OracleProcedure newFunction = new OracleProcedure(
                this.Name, m_schema, this.IsFunction, ConnectionSupport);
			
			CopyTo2(newFunction);

			return newFunction;
		}

		public override ContextMenuItem[] GetContextMenuItems()
		{
			if(m_package == null)
			{
				ContextMenuItem[] menuItems = base.GetContextMenuItems();
				int count = menuItems.Length;
				// The array has exactly one spare slot, for the script item inserted directly
				// after the base item whose text equals `ResourceStrings.kq()`. Base items are
				// cloned rather than shared.
				ContextMenuItem[] cloneItems = new ContextMenuItem[count+1];
			
				int index = 0;
				foreach(ContextMenuItem item in menuItems)
				{
					cloneItems[index++] = item.CloneMenu();
					if(item.Text == ResourceStrings.kq())
						cloneItems[index++] = new ContextMenuItem(UiStrings.aq(), new EventHandler(OnScriptObject));
				}
				return cloneItems;
			}
			else
			{
				// Package members get a fixed three-item menu. The second and third items are
				// enabled only when the package has a body name.
				ContextMenuItem[] menuItems = new ContextMenuItem[3];
                menuItems[0] = new ContextMenuItem(UiStrings.t(), new EventHandler(this.OnOpenPackageSpec));
                menuItems[1] = new ContextMenuItem(UiStrings.s(), new EventHandler(this.OnOpenPackageBody));
				menuItems[1].Enabled = (m_package.BodyName != null && m_package.BodyName != string.Empty);
				menuItems[2] = new ContextMenuItem(ResourceStrings.em(), new EventHandler(d));
				menuItems[2].Enabled = (m_package.BodyName != null && m_package.BodyName != string.Empty);
				return menuItems;
			}
		}

		public override void OnDelete()
		{
			Wait.Start();
            try
            {
                string objectName;
                if (this.IsFunction)
                    objectName = "FUNCTION";
                else
                    objectName = "PROCEDURE";

                // The object is dropped first. If the statement throws, the state change, base
                // deletion, change event and output message that follow are all skipped.
                this.ConnectionSupport.ExecuteNonQuery("DROP " + objectName.ToUpper() + " " + this.FullName);

                this.IsNotCreated = true;

                base.OnDelete();

                DbObjectEvents.OnDbObjectChanged(this);

                Output.OutputString(string.Format(ResourceStrings.f6(), this.FullName));
            }
            finally
            {
                Wait.Stop();
            }
		}

        [System.Runtime.CompilerServices.SpecialName]
        public override string DisplayName()
        {
            // Only in `AllObjects` mode, and only for standalone objects, is the owner prefixed to
            // the name. For example, owner SCOTT and name P display as "SCOTT.P".
            if (((OracleDataConnectionSupport)this.ConnectionSupport).SchemaType == SchemaType.AllObjects && m_package == null)
                return this.Owner + "." + base.Name;
            else
                return base.Name;
        }
		#endregion functions
	}
}
