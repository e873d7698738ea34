/*
 * Provides a Windows Forms editor for an Oracle XML table, built on the object table editor. It
 * hides the inherited column grid, column list, type box and primary checkbox, drops the index and
 * partition tabs, and adds an element combo box and a storage group with two radio buttons.
 * Loading copies the table's storage type and element name into these controls. Changing the name
 * queries the server for root elements to refill the combo. The radio and combo handlers write
 * back to the local object, and apply is refused until the name, owner and element are filled.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using ServiceManager = JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.Oracle;
using JallaRel.Oracle;
using ODP = JallaRel.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleXmlTableEditor: OracleObjectTableEditor
	{
		public OracleXmlTableEditor()
		{
			InitializeComponent();
			InitializeLanguage();

			// disable Grid and list
			dgColumns.Visible = lbColumns.Visible = false;

			// remove unused pages
			RemoveTab(tpIndexes);
			RemoveTab(tpPartition);

			// general tab
			tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(25); // the XML table image
			tpGeneral.Tag = HelpKeywords.TableEditorGeneralXml;

			// hide type
			gbType.Visible = lbType.Visible = false;

			// set object type
			objectNameControl.ObjectType = OracleObjectNameControl.XmlSchema;

			objectNameControl.lbName.Text = GlossaryRes.XmlSchema + ":";

			chkPrimary.Visible = false;
		}

		/// <summary>
		/// Throws InvalidCastException if localObject is not an OracleXmlTable.
		/// </summary>
		private OracleXmlTable LocalXmlTable
		{
			get
			{ return (OracleXmlTable)localObject; }
		}

		protected override void LoadToControls(DbObject dbObject)
		{
			base.LoadToControls(dbObject);

			// remove unused pages
			RemoveTab(tpPartition);

			cbxElement.Left = objectNameControl.Left + objectNameControl.cbName.Left;

			// Element and storage can only be chosen before the object exists in the database;
			// after that they are read-only.
			lbElement.Enabled = cbxElement.Enabled = gbStore.Enabled = dbObject.IsNotCreated;

			// Any other value, including null or empty, selects the defined storage radio.
			if (LocalXmlTable.StorageType == "CLOB")
				rbClob.Checked = true;
			else
				rbDefined.Checked = true;

			cbxElement.Items.Clear();
			// Until the name changes, the list holds only the stored element, or nothing if none
			// is set.
			if (LocalXmlTable.ElementName != null && LocalXmlTable.ElementName != String.Empty)
			{
				cbxElement.Items.Add(LocalXmlTable.ElementName);
				cbxElement.SelectedIndex = 0;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			gbObjectName.Top -= 28;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// Skips layout while cbxElement has not yet been assigned by this class's
			// InitializeComponent.
			if (cbxElement != null)
			{
				cbxElement.Width = objectNameControl.cbName.Width;
				gbStore.Width = gbObjectName.Width;

				if (WinUtils.SystemHasLargeFonts)
				{
					gbStore.Location = new Point(8, 185);
					gbStore.Size = new Size(300, 80);

					rbDefined.Location = new Point(8, 20);
					rbClob.Location = new Point(8, 44);
					
					gbObjectName.Height = 104;
				}
			}
		}

		protected override void OnNameChanged()
		{
			// The loading flag keeps LoadToControls from writing control values back into the
			// object.
			if (!loading)
			{
				LocalXmlTable.ObjectName = objectNameControl.cbName.Text;
				LocalXmlTable.ObjectOwner = objectNameControl.cbOwner.Text;

				bool sm = (OracleConnectMode)localObject.ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Default;
				IDataReader reader = null;

				ServiceManager.Wait.Start();
				cbxElement.Items.Clear();
				try
				{
					// Quotes are doubled before formatting into SQL, so a schema named a'b is sent
					// as a''b.
					string sql = String.Format(OracleMetaDataSql.GetXmlSchemaRootElements(LocalXmlTable.ConnectionSupport.ServerVersionNumber, sm), objectNameControl.cbName.Text.Replace("'", "''"));
					reader = QueryHelper.ExecuteReader(LocalXmlTable.ConnectionSupport, sql);
					
					while (reader.Read())
					{
						// The element name is read from column index 1 of each row.
						cbxElement.Items.Add(reader.GetString(1));
					}
				}
				catch (Exception ex)
				{
					// On error the list may be partial or empty, but the change is still signalled
					// below.
					ServiceManager.HandleException(this, ex);
				}
				finally
				{
					ServiceManager.Wait.Stop();

					if (reader != null)
						reader.Close();
				}

				OnDbObjectChanged();
			}
		}

		protected override void BeforeApplyChanges()
		{
			base.BeforeApplyChanges();
			// проверяем, чтобы необходимые поля были в наличии
			if (objectNameControl.cbName.Text == String.Empty || objectNameControl.cbOwner.Text == String.Empty || cbxElement.Text == String.Empty)
			{
				// Switches to the General tab so the user sees which field is missing.
				tabControl.SelectedTab = tpGeneral;
				throw new DbToolsException(OracleSR.XmlTableEditor_FieldNotSelected);
			}
		}

		/// <summary>
		/// Left empty because this editor does not show columns.
		/// </summary>
		public override void RefreshColumns()
		{
		}

		#region Event Handlers
		private void OnStorageChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				// An unchecked CLOB radio stores an empty string, which LoadToControls maps back
				// to defined storage. Only rbClob's CheckedChanged is wired, but because the two
				// radios share a group, choosing rbDefined also unchecks rbClob and runs this
				// handler.
				LocalXmlTable.StorageType = rbClob.Checked ? "CLOB" : String.Empty;
				OnDbObjectChanged();
			}
		}

		private void OnMemberSelectionChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				// SelectionChangeCommitted fires only on user selection, so setting SelectedIndex
				// in LoadToControls does not reach here.
				LocalXmlTable.ElementName = cbxElement.Text;
				OnDbObjectChanged();
			}
		}
		#endregion

		#region Language
		private void InitializeLanguage()
		{
			lbElement.Text = OracleObjectEditorsRes.OracleXmlTableEditor_lbElementText;
			gbStore.Text = OracleObjectEditorsRes.OracleXmlTableEditor_gbStoreText;
			rbDefined.Text = OracleObjectEditorsRes.OracleXmlTableEditor_rbDefinedText;
			rbClob.Text = OracleObjectEditorsRes.OracleXmlTableEditor_rbClobText;
			gbObjectName.Text = OracleObjectEditorsRes.OracleXmlTableEditor_gbObjectNameText;
		}
		#endregion
		#region Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		protected System.Windows.Forms.ComboBox cbxElement;
		protected System.Windows.Forms.Label lbElement;
		private System.Windows.Forms.GroupBox gbStore;
		private System.Windows.Forms.RadioButton rbDefined;
		private System.Windows.Forms.RadioButton rbClob;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbxElement = new System.Windows.Forms.ComboBox();
			this.lbElement = new System.Windows.Forms.Label();
			this.gbStore = new System.Windows.Forms.GroupBox();
			this.rbDefined = new System.Windows.Forms.RadioButton();
			this.rbClob = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			//  tpGeneral
			// 
			this.tpGeneral.Controls.Add(this.gbStore);
			// 
			//  lbElement
			// 
			this.lbElement.Location = new System.Drawing.Point(8, 76);
			this.lbElement.Size = new System.Drawing.Size(70, 14);
			this.lbElement.Name = "lbElement";
			this.lbElement.AutoSize = false;
			this.lbElement.TabIndex = 5;
			// 
			//  cbxElement
			// 
			this.cbxElement.Location = new System.Drawing.Point(58, 72);
			this.cbxElement.Size = new System.Drawing.Size(200, 21);
			this.cbxElement.Name = "cbxElement";
			this.cbxElement.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxElement.TabIndex = 6;
			this.cbxElement.SelectionChangeCommitted += new System.EventHandler(this.OnMemberSelectionChanged);
			// 
			//  gbStore
			// 
			this.gbStore.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbStore.Location = new System.Drawing.Point(8, 181);
			this.gbStore.Size = new System.Drawing.Size(300, 75);
			this.gbStore.Name = "gbStore";
			this.gbStore.TabIndex = 9;
			this.gbStore.Controls.Add(this.rbDefined);
			this.gbStore.Controls.Add(this.rbClob);
			// 
			//  rbDefined
			// 
			this.rbDefined.Location = new System.Drawing.Point(8, 16);
			this.rbDefined.Size = new System.Drawing.Size(200, 21);
			this.rbDefined.Name = "rbDefined";
			this.rbDefined.Checked = true;
			this.rbDefined.TabIndex = 0;
			// 
			//  rbClob
			// 
			this.rbClob.Location = new System.Drawing.Point(8, 40);
			this.rbClob.Size = new System.Drawing.Size(200, 21);
			this.rbClob.Name = "rbClob";
			this.rbClob.Checked = false;
			this.rbClob.TabIndex = 1;
			this.rbClob.CheckedChanged += new System.EventHandler(this.OnStorageChanged);
			// 
			//  lbColumns
			// 
			this.lbColumns.TabIndex = 7;
			// 
			//  dgColumns
			// 
			this.dgColumns.TabIndex = 8;
			// 
			//  gbObjectName
			// 
			this.gbObjectName.Height = 100;
			this.gbObjectName.Controls.Add(this.lbElement);
			this.gbObjectName.Controls.Add(this.cbxElement);
			// 
			//  OracleXmlTableEditor
			// 
			this.Name = "OracleXmlTableEditor";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
