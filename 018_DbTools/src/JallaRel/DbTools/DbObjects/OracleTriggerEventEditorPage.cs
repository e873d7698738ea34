/*
 * Edits the timing and triggering events of an Oracle trigger, using one of two layouts picked by
 * BaseObjectType: pnTable for TABLE and VIEW triggers (owner and name, BEFORE/AFTER/INSTEAD OF,
 * for each row, REFERENCING aliases, INSERT/UPDATE/DELETE and update columns), or pnSchema for
 * DATABASE and SCHEMA triggers (before/after event radios plus event check boxes whose Tag holds
 * the keyword). LoadToControls parses the trigger's Type, Event and ReferencingNames text into the
 * controls. UpdateTrigger works the other way, rebuilding Type and Event from the controls. Other
 * handlers write owner, table, columns and aliases straight into the trigger and then call
 * OnDbObjectChanged. UpdateControls shows the right panel and enables, and sometimes clears, the
 * controls the current timing allows; most handlers do nothing while the inherited loading flag is
 * set.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.XBars;
using JallaRel.XEditors;
using JallaRel.XGrid;
using JallaRel.XUtils;

using DbConnectionSupport = JallaRel.DbTools.ConnectionSupport;
using XBars = JallaRel.XBars;
using XEditors = JallaRel.XEditors;
using XUtil = JallaRel.XUtils;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Summary description for OracleTriggerEventEditorPage.
	/// </summary>
	internal class OracleTriggerEventEditorPage : DbTriggerEventEditorPage
	{
#region " Controls "

		private CheckBox chkEachRow;
		private Label lbNew;
		private TextBox edNew;
		private Label lbOld;
		private TextBox edOld;
		private GroupBox gbReferencing;
		private CheckedListBox lbxColumns;
		private OracleObjectNameControl dmlObjectName;

		private Panel pnSchema;
		private OracleObjectNameControl schemaObjectName;

		private GroupBox gbDdlEvents;
		private CheckBox chkAlter;
		private CheckBox chkAnalyze;
		private CheckBox chkAssociateStat;
		private CheckBox chkAudit;
		private CheckBox chkComment;
		private CheckBox chkCreate;
		private CheckBox chkDisassociateStat;
		private CheckBox chkDrop;
		private CheckBox chkGrant;
		private CheckBox chkNoAudit;
		private CheckBox chkRename;
		private CheckBox chkRevoke;
		private CheckBox chkTruncate;
		private CheckBox chkDdl;
		private GroupBox gbDatabaseEvents;
		private CheckBox chkServerError;
		private CheckBox chkLogon;
		private CheckBox chkLogoff;
		private CheckBox chkStartup;
		private CheckBox chkShutdown;
		private CheckBox chkSuspend;

		private RadioButton rbAfterEvent;
		private RadioButton rbBeforeEvent;

#endregion

#region " Fields "

		/// <summary>
		/// Lowest page width OnResize lays out for; it becomes 700 (400 + 20 * 15) once the DDL
		/// check boxes overflow their group.
		/// </summary>
		private int mDefaultWidth = 400;
		/// <summary>
		/// Right margin added after the name combo when computing the page width, and the
		/// multiplier for the widened default.
		/// </summary>
		private int WIDTH_OFFSET = 20;
		/// <summary>
		/// Set through TriggerUpdateRequired; LoadToControls then rebuilds Type and Event through
		/// UpdateTrigger, and OnShow clears it once the page is Valid.
		/// </summary>
		private bool mTriggerUpdateRequired = false;
		private System.ComponentModel.Container components = null;

#endregion

#region " Initialization "

		public OracleTriggerEventEditorPage( DbObjectEditor editor ) : base( editor )
		{
			InitializeComponent();
			LoadResource();

			// Picking a table or view refills the column list and drops previously chosen update
			// columns.
			dmlObjectName.cbName.SelectedIndexChanged += new EventHandler( chkName_SelectedIndexChanged );
			// Owner picked in the table/view layout is written to TableOwner.
			dmlObjectName.cbOwner.SelectedIndexChanged += new EventHandler( schemaObjectName_OwnerChanged );
			// Owner picked in the schema layout is written to TableOwner, except for DATABASE
			// triggers.
			schemaObjectName.cbOwner.SelectedIndexChanged += new EventHandler( chkOwner_SelectedIndexChanged );
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();

			base.Dispose (disposing);
		}

#endregion

#region " Properties "

		public bool TriggerUpdateRequired
		{
			set { mTriggerUpdateRequired = value; }
		}

		/// <summary>
		/// Every method dereferences this cast without a null check, so the edited object must be
		/// an OracleTrigger.
		/// </summary>
		private OracleTrigger LocalTrigger
		{
			get { return LocalObject as OracleTrigger; }
		}

#endregion

#region " Methods "

		public override void LoadToControls( DbObject localObject )
		{
			base.LoadToControls( localObject );

			// Owner and name can be chosen only while the trigger has not yet been created.
			dmlObjectName.ReadOnly = !LocalTrigger.IsNotCreated;
			schemaObjectName.ReadOnly = !LocalTrigger.IsNotCreated;

			dmlObjectName.ConnectionSupport = LocalTrigger.ConnectionSupport;
			schemaObjectName.ConnectionSupport = LocalTrigger.ConnectionSupport;

			dmlObjectName.cbOwner.Text = LocalTrigger.TableOwner;
			if( LocalTrigger.TableName != string.Empty )
			{
				dmlObjectName.SetDefaultObjectName( LocalTrigger.TableName );
				// If the name did not give the picker an object type and it is editable, the type
				// is taken from BaseObjectType with ReadOnly set to true for the assignment and
				// then restored.
				if( dmlObjectName.ObjectType == "" && !dmlObjectName.ReadOnly )
				{
					dmlObjectName.ReadOnly = true;
					dmlObjectName.ObjectType = LocalTrigger.BaseObjectType;
					dmlObjectName.ReadOnly = false;
				}
			}
			else
				dmlObjectName.cbName.SelectedIndex = -1;

			// Type holds the text UpdateTrigger builds, such as "AFTER EACH ROW", "BEFORE
			// STATEMENT", "INSTEAD OF" or "BEFORE EVENT"; only its first two words are read.
			string [] strTriggeringTimeParts = LocalTrigger.Type.Split( ' ' );
			if( strTriggeringTimeParts.Length > 0 )
			{
				string [] strEventParts = LocalTrigger.Event.Split( ' ' );
				StringBuilder sb = new StringBuilder();
				// Regroups the words of Event into whole event names, since some names contain a
				// space: "ASSOCIATE STATISTICS OR DDL" becomes "ASSOCIATE STATISTICS|DDL" and
				// splits into two entries.
				for( int ei = 0; ei < strEventParts.Length; ei++ )
				{
					if( strEventParts[ei] == "OR" )
						sb.Append( '|' );
					else
					{
						sb.Append( strEventParts[ei] );
						if( ei + 1 < strEventParts.Length &&
						    strEventParts[ei + 1] != "OR" )
							sb.Append( " " );
					}
				}
				strEventParts = sb.ToString().Split( '|' );

				if( LocalTrigger.BaseObjectType == "DATABASE" ||
				    LocalTrigger.BaseObjectType == "SCHEMA" )
				{
					// Any first word other than AFTER selects the before radio.
					if( strTriggeringTimeParts[0] == "AFTER" )
						rbAfterEvent.Checked = true;
					else
						rbBeforeEvent.Checked = true;

					for( int i = 0; i < strEventParts.Length; i++ )
					{
						// Each event name is matched against the Tag of the check boxes in both
						// groups; the first box with that Tag is checked.
						foreach( Control ctrl in gbDdlEvents.Controls )
						{
							CheckBox chk = ctrl as CheckBox;
							if( chk != null && (string)chk.Tag == strEventParts[i] )
							{
								chk.Checked = true;
								break;
							}
						}
						foreach( Control ctrl in gbDatabaseEvents.Controls )
						{
							CheckBox chk = ctrl as CheckBox;
							if( chk != null && (string)chk.Tag == strEventParts[i] )
							{
								chk.Checked = true;
								break;
							}
						}
					}
				}
				else
				{
					// "INSTEAD OF" leaves both radios unchecked here; UpdateControls later checks
					// rbInstead for views.
					if( strTriggeringTimeParts[0] == "AFTER" )
						rbAfter.Checked = true;
					else if( strTriggeringTimeParts[0] == "BEFORE" )
						rbBefore.Checked = true;

					if( strTriggeringTimeParts.Length > 1 )
					{
						// "EACH" as the second word marks a row trigger; "STATEMENT" or "OF"
						// clears the box.
						chkEachRow.Checked = strTriggeringTimeParts[1] == "EACH";

						if( LocalTrigger.ReferencingNames != "" )
						{
							string strNames = LocalTrigger.ReferencingNames.ToLower();
							// The text is searched lower-cased but cut from the original, so alias
							// case is kept. The +8 skips " new as ". The slicing expects "new as"
							// to come before "old as", the order referencing_TextChanged writes.
							// A clause that is missing leaves its field empty.
							int iPos = strNames.IndexOf( " new as " );
							int iNext = strNames.IndexOf( " old as " );
							if( iPos >= 0 )
							{
								iPos += 8;
								// For "REFERENCING NEW AS n OLD AS o", " new as " is at 11 and "
								// old as " at 20, so edNew gets Substring(19, 1) = "n" and edOld
								// gets Substring(28, 1) = "o".
								edNew.Text = LocalTrigger.ReferencingNames.Substring( iPos, ( iNext >= 0 ? iNext : LocalTrigger.ReferencingNames.Length ) - iPos );
							}
							else
								edNew.Text = "";
							if( iNext >= 0 )
							{
								iNext += 8;
								edOld.Text = LocalTrigger.ReferencingNames.Substring( iNext, LocalTrigger.ReferencingNames.Length - iNext );
							}
							else
								edOld.Text = "";
						}
					}

					for( int i = 0; i < strEventParts.Length; i++ )
					{
						// Any part that is neither INSERT nor UPDATE checks Delete.
						if( strEventParts[i] == "INSERT" )
							chkInsert.Checked = true;
						else if( strEventParts[i] == "UPDATE" )
							chkUpdate.Checked = true;
						else
							chkDelete.Checked = true;
					}
				}
			}

			// The column list must hold the current table's columns before the stored update
			// columns can be checked in it.
			FillColumnList();
			// IndexOf gives -1 for a stored column the current table no longer lists; such a
			// column is skipped.
			for( int i = 0; i < LocalTrigger.UpdateColumns.Count; i++ )
			{
				int iColumn = lbxColumns.Items.IndexOf( LocalTrigger.UpdateColumns[i] );
				if( iColumn >= 0 )
					lbxColumns.SetItemChecked( iColumn, true );
			}

			UpdateControls();

			// Rebuilding Type and Event here writes the trigger from the control state just
			// loaded.
			if( mTriggerUpdateRequired )
				UpdateTrigger( null );
		}

		public override Control CheckStartFocus( Control startFocus )
		{
			// Focus sent to either event radio moves to whichever one is checked.
			if( startFocus == rbAfterEvent ||
			    startFocus == rbBeforeEvent )
			{
				if( rbAfterEvent.Checked )
					startFocus = rbAfterEvent;
				else if( rbBeforeEvent.Checked )
					startFocus = rbBeforeEvent;
			}

			return base.CheckStartFocus( startFocus );
		}

		public override void BeforeApplyChanges()
		{
			base.BeforeApplyChanges();
			if( LocalTrigger.BaseObjectType == "VIEW" ||
			    LocalTrigger.BaseObjectType == "TABLE" )
			{
				// A TABLE or VIEW trigger cannot be applied without a table name; the exception
				// stops the apply.
				if( LocalTrigger.TableName == string.Empty )
					throw new DbToolsException( ErrorsRes.DbTriggerEditor_EmptyTableName );
			}
		}

		public override void UpdateControls()
		{
			base.UpdateControls();

			if( LocalTrigger.BaseObjectType == "TABLE" ||
			    LocalTrigger.BaseObjectType == "VIEW" )
			{
				bool isTable = LocalTrigger.BaseObjectType == "TABLE";

				pnTable.Show();
				pnSchema.Hide();

				chkEachRow.Enabled = !isTable;
				if( isTable )
					dmlObjectName.lbName.Text = OracleSR.OracleTriggerEditor_Table;
				else
					dmlObjectName.lbName.Text = OracleSR.OracleTriggerEditor_View;

				// Outside loading, the owner picked in the schema layout is carried over to the
				// table/view owner combo.
				if( !editor.Loading && !loading && schemaObjectName.cbOwner.SelectedIndex > -1 )
					dmlObjectName.cbOwner.SelectedItem = schemaObjectName.cbOwner.SelectedItem;

				// Views allow only INSTEAD OF, so it is forced on; a table that had INSTEAD OF
				// falls back to BEFORE.
				rbBefore.Enabled = isTable;
				rbAfter.Enabled = isTable;
				rbInstead.Enabled = !isTable;
				if( rbInstead.Enabled )
					rbInstead.Checked = true;
				else if( rbInstead.Checked )
					rbBefore.Checked = true;

				chkEachRow.Enabled = isTable;

				// Aliases apply only to row triggers on tables; clearing the boxes fires
				// referencing_TextChanged, which empties ReferencingNames when not loading.
				gbReferencing.Enabled = isTable && chkEachRow.Checked;
				if( !gbReferencing.Enabled )
				{
					edNew.Text = "";
					edOld.Text = "";
				}

				// Column choice applies only to UPDATE triggers on tables.
				lbxColumns.Enabled = chkUpdate.Checked && LocalTrigger.BaseObjectType != "VIEW";
			}
			else
			{
				pnTable.Hide();
				pnSchema.Show();

				bool isDatabase = LocalTrigger.BaseObjectType == "DATABASE";

				if( !rbAfterEvent.Checked && !rbBeforeEvent.Checked )
					rbBeforeEvent.Checked = true;

				bool after = rbAfterEvent.Checked;

				// Each event box is enabled only for the timing that allows it and is unchecked
				// when disabled: after allows SERVERERROR, LOGON, SUSPEND and STARTUP, before
				// allows LOGOFF and SHUTDOWN, and STARTUP and SHUTDOWN need a DATABASE trigger.
				chkServerError.Enabled = after;
				chkServerError.Checked = chkServerError.Checked && chkServerError.Enabled;
				chkLogon.Enabled = after;
				chkLogon.Checked = chkLogon.Checked && chkLogon.Enabled;
				chkLogoff.Enabled = !after;
				chkLogoff.Checked = chkLogoff.Checked && chkLogoff.Enabled;
				chkStartup.Enabled = after && isDatabase;
				chkStartup.Checked = chkStartup.Checked && chkStartup.Enabled;
				chkShutdown.Enabled = !after && isDatabase;
				chkShutdown.Checked = chkShutdown.Checked && chkShutdown.Enabled;
				chkSuspend.Enabled = after;
				chkSuspend.Checked = chkSuspend.Checked && chkSuspend.Enabled;

				// A DATABASE trigger has no owner selection; otherwise TableOwner is selected, or
				// none if the list lacks it.
				schemaObjectName.cbOwner.SelectedIndex = isDatabase ? -1 : schemaObjectName.cbOwner.Items.IndexOf( LocalTrigger.TableOwner );
				schemaObjectName.ReadOnly = isDatabase || !GetDbObject().IsNotCreated;
			}
		}

		public void OnShow()
		{
			// Runs its work once: the flag is cleared so later shows leave ObjectType alone.
			if( Valid && mTriggerUpdateRequired )
			{
				mTriggerUpdateRequired = false;
				if( LocalTrigger.BaseObjectType == "TABLE" ||
				    LocalTrigger.BaseObjectType == "VIEW" )
					dmlObjectName.ObjectType = LocalTrigger.BaseObjectType;
			}
		}

		/// <summary>
		/// Example for a table: After, each row, Insert and Delete give Type "AFTER EACH ROW" and
		/// Event "INSERT OR DELETE"; with neither After nor Before checked Type is "INSTEAD OF".
		/// Schema events list the database group before the DDL group, each in Controls order,
		/// joined by " OR ".
		/// </summary>
		protected override bool UpdateTrigger( object sender )
		{
			string strEvent = "";
			string strTime = "";
			if( LocalTrigger.BaseObjectType == "TABLE" ||
			    LocalTrigger.BaseObjectType == "VIEW" )
			{
				if( rbAfter.Checked )
					strTime = "AFTER";
				else if( rbBefore.Checked )
					strTime = "BEFORE";

				if( strTime != "" )
				{
					if( chkEachRow.Checked )
						strTime += " EACH ROW";
					else
						strTime += " STATEMENT";
				}
				else
					strTime = "INSTEAD OF";

				if( chkInsert.Checked )
					strEvent += "INSERT";
				if( chkUpdate.Checked )
				{
					if( strEvent != "" )
						strEvent += " OR ";
					strEvent += "UPDATE";
				}
				if( chkDelete.Checked )
				{
					if( strEvent != "" )
						strEvent += " OR ";
					strEvent += "DELETE";
				}
			}
			else
			{
				if( rbAfterEvent.Checked )
					strTime = "AFTER";
				else
					strTime = "BEFORE";
				strTime += " EVENT";
				foreach( Control ctrl in gbDatabaseEvents.Controls )
				{
					CheckBox chk = ctrl as CheckBox;
					if( chk != null && chk.Checked )
					{
						if( strEvent != "" )
							strEvent += " OR ";
						strEvent += (string)chk.Tag;
					}
				}

				foreach( Control ctrl in gbDdlEvents.Controls )
				{
					CheckBox chk = ctrl as CheckBox;
					if( chk != null && chk.Checked )
					{
						if( strEvent != "" )
							strEvent += " OR ";
						strEvent += (string)chk.Tag;
					}
				}
			}
			LocalTrigger.Type = strTime;
			LocalTrigger.Event = strEvent;

			return true;
		}

		private void FillColumnList()
		{
			// Cleared first so a failed query leaves only the rows read before the error.
			lbxColumns.Items.Clear();

			IDataReader reader = null;
			try
			{
				// Single quotes in owner and name are doubled to keep them inside the SQL string
				// literals; only column_name is put into the list.
				reader = QueryHelper.ExecuteReader( LocalTrigger.ConnectionSupport,
					string.Format( "SELECT column_name, data_type, data_length, data_precision, data_scale \r\nFROM sys.all_tab_columns WHERE owner = '{0}' AND table_name = '{1}'",
					dmlObjectName.cbOwner.Text.Replace( "'", "''" ), dmlObjectName.cbName.Text.Replace( "'", "''" ) ) );
				if( reader != null )
				{
					while( reader.Read() )
						lbxColumns.Items.Add( reader.GetString( 0 ) );
					reader.Close();
				}
			}
			catch( Exception e )
			{
				// Query errors are shown to the user rather than thrown.
				ServiceManager.Messages.ShowError( this, e );
			}
		}

		public override void ResetControls()
		{
			base.ResetControls();
			rbBefore.Checked = true;
			edNew.Text = "";
			edOld.Text = "";
			chkEachRow.Checked = false;
			foreach( Control ctrl in gbDatabaseEvents.Controls )
				if( ctrl is CheckBox ) ((CheckBox)ctrl).Checked = false;
			foreach( Control ctrl in gbDdlEvents.Controls )
				if( ctrl is CheckBox ) ((CheckBox)ctrl).Checked = false;
		}

		protected override void OnResize( EventArgs e )
		{
			base.OnResize (e);

			if( Parent != null )
			{
				// Widens a label to about 7 or 8 pixels per character of its text, never narrower
				// than it already is.
				chkNoAudit.Width = Math.Max( chkNoAudit.Text.Length * 8, chkNoAudit.Width );
				chkGrant.Width = Math.Max( chkGrant.Text.Length * 7, chkGrant.Width );
				chkRename.Width = Math.Max( chkRename.Text.Length * 8, chkRename.Width );
				chkRevoke.Width = Math.Max( chkRevoke.Text.Length * 8, chkRevoke.Width );
				chkLogoff.Width = Math.Max( chkLogoff.Text.Length * 8, chkLogoff.Width );

				// A positive value means the Revoke box reaches past the DDL group's right edge.
				int oldRight = chkRevoke.Width + chkRevoke.Left - gbDdlEvents.Width;
				if( oldRight > 0 )
				{
					mDefaultWidth = 400 + (WIDTH_OFFSET * 15);
					int leftMove = 100;
					chkDrop.Left = chkDrop.Left - leftMove;
					chkGrant.Left = chkGrant.Left - leftMove;
					chkNoAudit.Left = chkNoAudit.Left - leftMove;
					chkRename.Left = chkRename.Left - leftMove;
					chkRevoke.Left = chkRevoke.Left - leftMove;
					chkTruncate.Left = chkTruncate.Left - leftMove;
					chkDdl.Left = chkDdl.Left - leftMove;
				}

				int pageWidth = Width > mDefaultWidth ? Width : mDefaultWidth;
				int schemaLeft = dmlObjectName.cbName.Left + dmlObjectName.Left;
				// Splits the width about 62 to 38: with Width 1000 and a default of 400, 1000 /
				// 2.62 * 1.62 gives 618, so schemaWidth is 618 minus schemaLeft and pageWidth
				// becomes 638.
				int schemaWidth = (int)( pageWidth / 2.62 * 1.62 ) - schemaLeft;
				pageWidth = schemaLeft + schemaWidth + WIDTH_OFFSET;
				if( pageWidth < mDefaultWidth )
					pageWidth = mDefaultWidth;

				pnTable.Width = pageWidth;
				dmlObjectName.cbName.Width = schemaWidth;
				dmlObjectName.cbOwner.Width = schemaWidth;
				// With pageWidth 638 the event group starts at 323 and is 307 wide; the timing and
				// referencing groups take the same width.
				gbEvent.Left = pageWidth / 2 + 4;
				gbEvent.Width = pageWidth / 2 - 12;
				gbTriggeringTime.Width = gbEvent.Width;
				gbReferencing.Width = gbEvent.Width;

				pnSchema.Width = pageWidth;
				schemaObjectName.cbName.Width = schemaWidth;
				schemaObjectName.cbOwner.Width = schemaWidth;
				// With pageWidth 638 the database group is (614 / 3.1) = 198 wide, and the DDL
				// group starts at 214 with width 416.
				gbDatabaseEvents.Width = (int)((pageWidth - 24)/ 3.1);
				gbDdlEvents.Left = gbDatabaseEvents.Width + 16;
				gbDdlEvents.Width = pageWidth - gbDatabaseEvents.Width - 24;
			}
		}

#endregion

#region " Windows Form Designer generated code "

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbReferencing = new System.Windows.Forms.GroupBox();
			this.edNew = new System.Windows.Forms.TextBox();
			this.lbOld = new System.Windows.Forms.Label();
			this.edOld = new System.Windows.Forms.TextBox();
			this.lbNew = new System.Windows.Forms.Label();
			this.chkEachRow = new System.Windows.Forms.CheckBox();
			this.dmlObjectName = new JallaRel.DbTools.DbObjects.Oracle.OracleObjectNameControl();
			this.lbxColumns = new System.Windows.Forms.CheckedListBox();
			this.pnSchema = new System.Windows.Forms.Panel();
			this.schemaObjectName = new JallaRel.DbTools.DbObjects.Oracle.OracleObjectNameControl();
			this.gbDdlEvents = new System.Windows.Forms.GroupBox();
			this.chkDdl = new System.Windows.Forms.CheckBox();
			this.chkTruncate = new System.Windows.Forms.CheckBox();
			this.chkRevoke = new System.Windows.Forms.CheckBox();
			this.chkRename = new System.Windows.Forms.CheckBox();
			this.chkNoAudit = new System.Windows.Forms.CheckBox();
			this.chkGrant = new System.Windows.Forms.CheckBox();
			this.chkDrop = new System.Windows.Forms.CheckBox();
			this.chkDisassociateStat = new System.Windows.Forms.CheckBox();
			this.chkCreate = new System.Windows.Forms.CheckBox();
			this.chkComment = new System.Windows.Forms.CheckBox();
			this.chkAudit = new System.Windows.Forms.CheckBox();
			this.chkAssociateStat = new System.Windows.Forms.CheckBox();
			this.chkAnalyze = new System.Windows.Forms.CheckBox();
			this.chkAlter = new System.Windows.Forms.CheckBox();
			this.gbDatabaseEvents = new System.Windows.Forms.GroupBox();
			this.chkSuspend = new System.Windows.Forms.CheckBox();
			this.chkShutdown = new System.Windows.Forms.CheckBox();
			this.chkStartup = new System.Windows.Forms.CheckBox();
			this.chkLogoff = new System.Windows.Forms.CheckBox();
			this.chkLogon = new System.Windows.Forms.CheckBox();
			this.chkServerError = new System.Windows.Forms.CheckBox();
			this.rbAfterEvent = new System.Windows.Forms.RadioButton();
			this.rbBeforeEvent = new System.Windows.Forms.RadioButton();
			this.pnTable.SuspendLayout();
			this.gbTriggeringTime.SuspendLayout();
			this.gbEvent.SuspendLayout();
			this.gbReferencing.SuspendLayout();
			this.pnSchema.SuspendLayout();
			this.gbDdlEvents.SuspendLayout();
			this.gbDatabaseEvents.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnTable
			// 
			this.pnTable.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.dmlObjectName,
			this.gbReferencing,
			this.chkEachRow});
			// 
			// gbTriggeringTime
			// 
			this.gbTriggeringTime.Location = new System.Drawing.Point(8, 68);
			this.gbTriggeringTime.Size = new System.Drawing.Size(188, 84);
			this.gbTriggeringTime.TabIndex = 1;
			// 
			// rbBefore
			// 
			this.rbBefore.Visible = true;
			// 
			// gbEvent
			// 
			this.gbEvent.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.lbxColumns});
			this.gbEvent.Location = new System.Drawing.Point(204, 68);
			this.gbEvent.Size = new System.Drawing.Size(188, 194);
			this.gbEvent.TabIndex = 2;
			// 
			// chkUpdate
			// 
			this.chkUpdate.Size = new System.Drawing.Size(152, 20);
			this.chkUpdate.CheckedChanged += new System.EventHandler(this.chkUpdate_CheckedChanged);
			// 
			// gbReferencing
			// 
			this.gbReferencing.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.edOld,
			this.lbOld,
			this.edNew,
			this.lbNew});
			this.gbReferencing.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbReferencing.Location = new System.Drawing.Point(8, 186);
			this.gbReferencing.Name = "gbReferencing";
			this.gbReferencing.Size = new System.Drawing.Size(188, 76);
			this.gbReferencing.TabIndex = 4;
			this.gbReferencing.TabStop = false;
			// 
			// edNew
			// 
			this.edNew.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.edNew.Location = new System.Drawing.Point(72, 18);
			this.edNew.Name = "edNew";
			this.edNew.Size = new System.Drawing.Size(92, 20);
			this.edNew.TabIndex = 1;
			this.edNew.Text = "";
			this.edNew.TextChanged += new System.EventHandler(this.referencing_TextChanged);
			// 
			// lbOld
			// 
			this.lbOld.AutoSize = true;
			this.lbOld.Location = new System.Drawing.Point(8, 48);
			this.lbOld.Name = "lbOld";
			this.lbOld.Size = new System.Drawing.Size(0, 16);
			this.lbOld.TabIndex = 2;
			// 
			// edOld
			// 
			this.edOld.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.edOld.Location = new System.Drawing.Point(72, 44);
			this.edOld.Name = "edOld";
			this.edOld.Size = new System.Drawing.Size(92, 20);
			this.edOld.TabIndex = 3;
			this.edOld.Text = "";
			this.edOld.TextChanged += new System.EventHandler(this.referencing_TextChanged);
			// 
			// lbNew
			// 
			this.lbNew.AutoSize = true;
			this.lbNew.Location = new System.Drawing.Point(8, 22);
			this.lbNew.Name = "lbNew";
			this.lbNew.Size = new System.Drawing.Size(0, 16);
			this.lbNew.TabIndex = 0;
			// 
			// chkEachRow
			// 
			this.chkEachRow.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkEachRow.Location = new System.Drawing.Point(16, 160);
			this.chkEachRow.Name = "chkEachRow";
			this.chkEachRow.Size = new System.Drawing.Size(150, 24);
			this.chkEachRow.TabIndex = 3;
			this.chkEachRow.CheckedChanged += new System.EventHandler(this.chkEachRow_CheckedChanged);
			// 
			// dmlObjectName
			// 
			this.dmlObjectName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.dmlObjectName.Location = new System.Drawing.Point(16, 8);
			this.dmlObjectName.Name = "dmlObjectName";
			this.dmlObjectName.ObjectType = "";
			this.dmlObjectName.ReadOnly = false;
			this.dmlObjectName.ShowDataTypes = false;
			this.dmlObjectName.Size = new System.Drawing.Size(368, 54);
			this.dmlObjectName.TabIndex = 0;
			// 
			// lbxColumns
			// 
			this.lbxColumns.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.lbxColumns.CheckOnClick = true;
			this.lbxColumns.IntegralHeight = false;
			this.lbxColumns.Location = new System.Drawing.Point(8, 82);
			this.lbxColumns.Name = "lbxColumns";
			this.lbxColumns.Size = new System.Drawing.Size(172, 104);
			this.lbxColumns.TabIndex = 3;
			this.lbxColumns.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lbxColumns_ItemCheck);
			// 
			// pnSchema
			// 
			this.pnSchema.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.schemaObjectName,
			this.gbDdlEvents,
			this.gbDatabaseEvents,
			this.rbAfterEvent,
			this.rbBeforeEvent});
			this.pnSchema.Location = new System.Drawing.Point(0, 0);
			this.pnSchema.Name = "pnSchema";
			this.pnSchema.Size = new System.Drawing.Size(400, 270);
			this.pnSchema.TabIndex = 1;
			// 
			// schemaObjectName
			// 
			this.schemaObjectName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
				| AnchorStyles.Right)));
			this.schemaObjectName.Location = new System.Drawing.Point(16, 8);
			this.schemaObjectName.Name = "schemaObjectName";
			this.schemaObjectName.ObjectType = "";
			this.schemaObjectName.ReadOnly = true;
			this.schemaObjectName.ShowDataTypes = false;
			this.schemaObjectName.Size = new System.Drawing.Size(368, 26);
			this.schemaObjectName.TabIndex = 0;
			// 
			// gbDdlEvents
			// 
			this.gbDdlEvents.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.chkDdl,
			this.chkTruncate,
			this.chkRevoke,
			this.chkRename,
			this.chkNoAudit,
			this.chkGrant,
			this.chkDrop,
			this.chkDisassociateStat,
			this.chkCreate,
			this.chkComment,
			this.chkAudit,
			this.chkAssociateStat,
			this.chkAnalyze,
			this.chkAlter});
			this.gbDdlEvents.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbDdlEvents.Location = new System.Drawing.Point(136, 68);
			this.gbDdlEvents.Name = "gbDdlEvents";
			this.gbDdlEvents.Size = new System.Drawing.Size(256, 172);
			this.gbDdlEvents.TabIndex = 4;
			this.gbDdlEvents.TabStop = false;
			// 
			// chkDdl
			// 
			this.chkDdl.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.chkDdl.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDdl.Location = new System.Drawing.Point(168, 141);
			this.chkDdl.Name = "chkDdl";
			this.chkDdl.Size = new System.Drawing.Size(80, 20);
			this.chkDdl.TabIndex = 13;
			this.chkDdl.Tag = "DDL";
			this.chkDdl.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkTruncate
			// 
			this.chkTruncate.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.chkTruncate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkTruncate.Location = new System.Drawing.Point(168, 121);
			this.chkTruncate.Name = "chkTruncate";
			this.chkTruncate.Size = new System.Drawing.Size(80, 20);
			this.chkTruncate.TabIndex = 12;
			this.chkTruncate.Tag = "TRUNCATE";
			this.chkTruncate.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkRevoke
			// 
			this.chkRevoke.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.chkRevoke.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRevoke.Location = new System.Drawing.Point(168, 101);
			this.chkRevoke.Name = "chkRevoke";
			this.chkRevoke.Size = new System.Drawing.Size(80, 20);
			this.chkRevoke.TabIndex = 11;
			this.chkRevoke.Tag = "REVOKE";
			this.chkRevoke.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkRename
			// 
			this.chkRename.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.chkRename.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkRename.Location = new System.Drawing.Point(168, 81);
			this.chkRename.Name = "chkRename";
			this.chkRename.Size = new System.Drawing.Size(80, 20);
			this.chkRename.TabIndex = 10;
			this.chkRename.Tag = "RENAME";
			this.chkRename.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkNoAudit
			// 
			this.chkNoAudit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.chkNoAudit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkNoAudit.Location = new System.Drawing.Point(168, 61);
			this.chkNoAudit.Name = "chkNoAudit";
			this.chkNoAudit.Size = new System.Drawing.Size(80, 20);
			this.chkNoAudit.TabIndex = 9;
			this.chkNoAudit.Tag = "NOAUDIT";
			this.chkNoAudit.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkGrant
			// 
			this.chkGrant.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.chkGrant.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkGrant.Location = new System.Drawing.Point(168, 41);
			this.chkGrant.Name = "chkGrant";
			this.chkGrant.Size = new System.Drawing.Size(80, 20);
			this.chkGrant.TabIndex = 8;
			this.chkGrant.Tag = "GRANT";
			this.chkGrant.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkDrop
			// 
			this.chkDrop.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.chkDrop.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDrop.Location = new System.Drawing.Point(168, 21);
			this.chkDrop.Name = "chkDrop";
			this.chkDrop.Size = new System.Drawing.Size(80, 20);
			this.chkDrop.TabIndex = 7;
			this.chkDrop.Tag = "DROP";
			this.chkDrop.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkDisassociateStat
			// 
			this.chkDisassociateStat.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkDisassociateStat.Location = new System.Drawing.Point(16, 140);
			this.chkDisassociateStat.Name = "chkDisassociateStat";
			this.chkDisassociateStat.Size = new System.Drawing.Size(152, 20);
			this.chkDisassociateStat.TabIndex = 6;
			this.chkDisassociateStat.Tag = "DISASSOCIATE STATISTICS";
			this.chkDisassociateStat.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkCreate
			// 
			this.chkCreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkCreate.Location = new System.Drawing.Point(16, 120);
			this.chkCreate.Name = "chkCreate";
			this.chkCreate.Size = new System.Drawing.Size(80, 20);
			this.chkCreate.TabIndex = 5;
			this.chkCreate.Tag = "CREATE";
			this.chkCreate.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkComment
			// 
			this.chkComment.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkComment.Location = new System.Drawing.Point(16, 100);
			this.chkComment.Name = "chkComment";
			this.chkComment.Size = new System.Drawing.Size(120, 20);
			this.chkComment.TabIndex = 4;
			this.chkComment.Tag = "COMMENT";
			this.chkComment.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkAudit
			// 
			this.chkAudit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAudit.Location = new System.Drawing.Point(16, 80);
			this.chkAudit.Name = "chkAudit";
			this.chkAudit.Size = new System.Drawing.Size(120, 20);
			this.chkAudit.TabIndex = 3;
			this.chkAudit.Tag = "AUDIT";
			this.chkAudit.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkAssociateStat
			// 
			this.chkAssociateStat.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAssociateStat.Location = new System.Drawing.Point(16, 60);
			this.chkAssociateStat.Name = "chkAssociateStat";
			this.chkAssociateStat.Size = new System.Drawing.Size(152, 20);
			this.chkAssociateStat.TabIndex = 2;
			this.chkAssociateStat.Tag = "ASSOCIATE STATISTICS";
			this.chkAssociateStat.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkAnalyze
			// 
			this.chkAnalyze.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAnalyze.Location = new System.Drawing.Point(16, 40);
			this.chkAnalyze.Name = "chkAnalyze";
			this.chkAnalyze.Size = new System.Drawing.Size(100, 20);
			this.chkAnalyze.TabIndex = 1;
			this.chkAnalyze.Tag = "ANALYZE";
			this.chkAnalyze.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkAlter
			// 
			this.chkAlter.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkAlter.Location = new System.Drawing.Point(16, 20);
			this.chkAlter.Name = "chkAlter";
			this.chkAlter.Size = new System.Drawing.Size(100, 20);
			this.chkAlter.TabIndex = 0;
			this.chkAlter.Tag = "ALTER";
			this.chkAlter.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// gbDatabaseEvents
			// 
			this.gbDatabaseEvents.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.chkSuspend,
			this.chkShutdown,
			this.chkStartup,
			this.chkLogoff,
			this.chkLogon,
			this.chkServerError});
			this.gbDatabaseEvents.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbDatabaseEvents.Location = new System.Drawing.Point(8, 68);
			this.gbDatabaseEvents.Name = "gbDatabaseEvents";
			this.gbDatabaseEvents.Size = new System.Drawing.Size(120, 172);
			this.gbDatabaseEvents.TabIndex = 3;
			this.gbDatabaseEvents.TabStop = false;
			// 
			// chkSuspend
			// 
			this.chkSuspend.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSuspend.Location = new System.Drawing.Point(16, 120);
			this.chkSuspend.Name = "chkSuspend";
			this.chkSuspend.Size = new System.Drawing.Size(100, 20);
			this.chkSuspend.TabIndex = 5;
			this.chkSuspend.Tag = "SUSPEND";
			this.chkSuspend.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkShutdown
			// 
			this.chkShutdown.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShutdown.Location = new System.Drawing.Point(16, 100);
			this.chkShutdown.Name = "chkShutdown";
			this.chkShutdown.Size = new System.Drawing.Size(88, 20);
			this.chkShutdown.TabIndex = 4;
			this.chkShutdown.Tag = "SHUTDOWN";
			this.chkShutdown.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkStartup
			// 
			this.chkStartup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkStartup.Location = new System.Drawing.Point(16, 80);
			this.chkStartup.Name = "chkStartup";
			this.chkStartup.Size = new System.Drawing.Size(88, 20);
			this.chkStartup.TabIndex = 3;
			this.chkStartup.Tag = "STARTUP";
			this.chkStartup.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkLogoff
			// 
			this.chkLogoff.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkLogoff.Location = new System.Drawing.Point(16, 60);
			this.chkLogoff.Name = "chkLogoff";
			this.chkLogoff.Size = new System.Drawing.Size(140, 20);
			this.chkLogoff.TabIndex = 2;
			this.chkLogoff.Tag = "LOGOFF";
			this.chkLogoff.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkLogon
			// 
			this.chkLogon.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkLogon.Location = new System.Drawing.Point(16, 40);
			this.chkLogon.Name = "chkLogon";
			this.chkLogon.Size = new System.Drawing.Size(100, 20);
			this.chkLogon.TabIndex = 1;
			this.chkLogon.Tag = "LOGON";
			this.chkLogon.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// chkServerError
			// 
			this.chkServerError.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkServerError.Location = new System.Drawing.Point(16, 20);
			this.chkServerError.Name = "chkServerError";
			this.chkServerError.Size = new System.Drawing.Size(120, 20);
			this.chkServerError.TabIndex = 0;
			this.chkServerError.Tag = "SERVERERROR";
			this.chkServerError.CheckedChanged += new System.EventHandler(this.ddlEvents_CheckedChanged);
			// 
			// rbAfterEvent
			// 
			this.rbAfterEvent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbAfterEvent.Location = new System.Drawing.Point(80, 40);
			this.rbAfterEvent.Name = "rbAfterEvent";
			this.rbAfterEvent.Size = new System.Drawing.Size(65, 20);
			this.rbAfterEvent.TabIndex = 2;
			this.rbAfterEvent.CheckedChanged += new System.EventHandler(this.rbEvent_CheckedChanged);
			// 
			// rbBeforeEvent
			// 
			this.rbBeforeEvent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbBeforeEvent.Location = new System.Drawing.Point(16, 40);
			this.rbBeforeEvent.Name = "rbBeforeEvent";
			this.rbBeforeEvent.Size = new System.Drawing.Size(64, 20);
			this.rbBeforeEvent.TabIndex = 1;
			this.rbBeforeEvent.CheckedChanged += new System.EventHandler(this.rbEvent_CheckedChanged);
			// 
			// OracleTriggerEventEditorPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.pnSchema});
			this.Name = "OracleTriggerEventEditorPage";
			this.pnTable.ResumeLayout(false);
			this.gbTriggeringTime.ResumeLayout(false);
			this.gbEvent.ResumeLayout(false);
			this.gbReferencing.ResumeLayout(false);
			this.pnSchema.ResumeLayout(false);
			this.gbDdlEvents.ResumeLayout(false);
			this.gbDatabaseEvents.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

#region " Controls Loading "

		/// <summary>
		/// Only the visible texts come from resources; the Tag keywords that go into Event stay
		/// fixed.
		/// </summary>
		private void LoadResource()
		{
			gbReferencing.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_gbReferencingText;
			lbOld.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_lbOldText;
			lbNew.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_lbNewText;
			chkEachRow.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkEachRowText;
			gbDdlEvents.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_gbDdlEventsText;
			chkDdl.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkDdlText;
			chkTruncate.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkTruncateText;
			chkRevoke.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkRevokeText;
			chkRename.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkRenameText;
			chkNoAudit.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkNoAuditText;
			chkGrant.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkGrantText;
			chkDrop.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkDropText;
			chkDisassociateStat.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkDisassociateStatText;
			chkCreate.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkCreateText;
			chkComment.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkCommentText;
			chkAudit.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkAuditText;
			chkAssociateStat.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkAssociateStatText;
			chkAnalyze.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkAnalyzeText;
			chkAlter.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkAlterText;
			gbDatabaseEvents.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_gbDatabaseEventsText;
			chkSuspend.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkSuspendText;
			chkShutdown.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkShutdownText;
			chkStartup.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkStartupText;
			chkLogoff.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkLogoffText;
			chkLogon.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkLogonText;
			chkServerError.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_chkServerErrorText;
			rbAfterEvent.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_rbAfterEventText;
			rbBeforeEvent.Text = OracleObjectEditorsRes.OracleTriggerEventEditorPage_rbBeforeEventText;
		}
#endregion

#region " Controls Event "

		private void lbxColumns_ItemCheck( object sender, ItemCheckEventArgs e )
		{
			if( !loading )
			{
				// NewValue is used because the item's checked state has not changed yet when
				// ItemCheck fires.
				if( e.NewValue == CheckState.Checked )
					LocalTrigger.UpdateColumns.Add( (string)lbxColumns.Items[e.Index] );
				else
					LocalTrigger.UpdateColumns.Remove( (string)lbxColumns.Items[e.Index] );
				OnDbObjectChanged();
			}
		}

		private void schemaObjectName_OwnerChanged( object sender, EventArgs e )
		{
			if( !loading )
			{
				// Reads the owner from the table/view combo.
				LocalTrigger.TableOwner = (string)dmlObjectName.cbOwner.SelectedItem;
				OnDbObjectChanged();
			}
		}

		private void chkOwner_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Skipped for DATABASE triggers, whose owner selection UpdateControls resets to none,
			// so TableOwner is not overwritten then.
			if( !loading && LocalTrigger.BaseObjectType != "DATABASE" )
			{
				LocalTrigger.TableOwner = (string)schemaObjectName.cbOwner.SelectedItem;
				OnDbObjectChanged();
			}
		}

		private void chkName_SelectedIndexChanged(object sender, EventArgs e)
		{
			if( !loading )
			{
				// No selection stores an empty name, which BeforeApplyChanges rejects for tables
				// and views.
				if( dmlObjectName.cbName.SelectedItem == null )
					LocalTrigger.TableName = string.Empty;
				else
					LocalTrigger.TableName = (string)dmlObjectName.cbName.SelectedItem;
				// Chosen columns belong to the previous table, so they are dropped before the list
				// is refilled.
				LocalTrigger.UpdateColumns.Clear();
				FillColumnList();
				OnDbObjectChanged();
			}
		}

		private void chkEachRow_CheckedChanged( object sender, EventArgs e )
		{
			if( !loading )
			{
				// Controls are refreshed first so the referencing group is enabled or cleared
				// before Type is rebuilt.
				UpdateControls();
				UpdateTrigger( sender );
				OnDbObjectChanged();
			}
		}

		private void referencing_TextChanged( object sender, EventArgs e )
		{
			if( !loading )
			{
				// Either alias may be missing; for only an old alias "o" this yields "REFERENCING
				// OLD AS o", and both empty yield an empty string.
				string strReferencing = "";
				if( edNew.Text != "" )
					strReferencing = "NEW AS " + edNew.Text;
				if( edOld.Text != "" )
				{
					if( strReferencing != "" )
						strReferencing += " ";
					strReferencing += "OLD AS " + edOld.Text;
				}
				if( strReferencing != "" )
					strReferencing = "REFERENCING " + strReferencing;
				LocalTrigger.ReferencingNames = strReferencing;
				OnDbObjectChanged();
			}
		}

		private void rbEvent_CheckedChanged( object sender, EventArgs e )
		{
			// Switching radios raises this for both buttons; acting only on the newly checked one
			// runs the update once.
			if( !loading && ((RadioButton)sender).Checked )
			{
				UpdateControls();
				UpdateTrigger( sender );
				OnDbObjectChanged();
			}
		}

		private void ddlEvents_CheckedChanged( object sender, EventArgs e )
		{
			// Shared by every check box in both event groups, so any change rebuilds the whole
			// Event text.
			if( !loading )
			{
				UpdateTrigger( sender );
				OnDbObjectChanged();
			}
		}

		private void chkUpdate_CheckedChanged( object sender, System.EventArgs e )
		{
			// Not guarded by loading, so the column list's enabled state follows Update during
			// loading too.
			lbxColumns.Enabled = chkUpdate.Checked && LocalTrigger.BaseObjectType != "VIEW";
		}

#endregion

	}
}
