/*
 * Three Oracle editor forms: one for columns, one for foreign keys and one for unique keys. Each
 * extends a shared base editor by overriding its hooks, such as CreateWorkingCopy, CanApply and
 * UpdateOkState, and keeps the edited object in the base field curObject. The column editor adds
 * object-type support: ticking chkAdt opens a schema combo, and choosing a schema fetches that
 * owner's type names from sys.all_types into a per-owner cache, which then refills cbType. The
 * base flag filling separates loading stored values from user edits, and the locks counter stops
 * the schema handler from reacting while the combos are refilled in code. The key editors add
 * Oracle SQL for referenced constraints, constraint options and a name-availability check on
 * rename.
 */
using System;
using System.Data;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.Controls;

/// <summary>
/// Oracle column editor. CurColumn casts curObject, so this form works only while the edited object
/// is an OracleColumn.
/// </summary>
internal class OracleColumnEditorForm : ColumnEditorBase
{
	public OracleColumnEditorForm() : base()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
		InitializeLocale();
		editorKind = EditorKind.Column;
	}

	protected override void Dispose( bool disposing )
	{
		if (disposing)
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	/// <summary>
	/// Acts only on a real state change. It toggles the four Oracle-only controls together with the
	/// base controls, and when leaving read-only it re-enables them even if later checks would
	/// disable them.
	/// </summary>
	public override void SetReadOnly(bool state)
	{
		if(readOnly != state)
		{
			base.SetReadOnly (state);
			cbSchema.Enabled = !state;
			lbSchema.Enabled = !state;
			chkRef.Enabled = !state;
			chkAdt.Enabled = !state;
		}
	}

	private OracleColumn CurColumn
	{
		get {return (OracleColumn)curObject;}
	}

	/// <summary>
	/// Lazily created cache from owner name to an object[] of type names, filled by FetchDataTypes.
	/// Entries are never removed, so each owner's types are queried at most once per form after a
	/// successful fetch.
	/// </summary>
	private Hashtable dataTypeOwners
	{
		get
		{
			if(m_dataTypeOwners == null)
			{
				m_dataTypeOwners = new Hashtable();
			}
			return m_dataTypeOwners;
		}
	}

	/// <summary>
	/// Ticking chkAdt for a column that has a type owner raises chkAdt_CheckedChanged, which fills
	/// the schema and type combos. Existing columns that belong to a cluster become read-only; all
	/// other columns go through UpdateOkState.
	/// </summary>
	protected override void CreateWorkingCopy ()
	{
		base.CreateWorkingCopy ();
		if ((CurColumn.DataTypeOwner != null) && (CurColumn.DataTypeOwner != ""))
		{
			chkAdt.Checked = true;
		}
		chkRef.Checked = CurColumn.Reference;
		if (!EditedObject.ObjectIsNew && !Utils.IsEmpty(CurColumn.ClusterName)) 
		{
			SetReadOnly(true);
		}
		else
		{
			UpdateOkState();
		}
	}

	/// <summary>
	/// An empty type name can arise when picking a schema clears a built-in type name in
	/// cbSchema_SelectedIndexChanged before any object type is chosen.
	/// </summary>
	protected override bool CanApply()
	{
		if (DataTypeHelper.GetTypeName(CurColumn.DataType) == String.Empty)
		{
			Messages.ShowWarning(this, ResourceStrings.SpecifyDataType);
			cbType.Focus();
			return false;
		}
		return base.CanApply ();
	}

	/// <summary>
	/// All three spinners are first reset to 0..1000 and then narrowed by type name; unlisted types
	/// keep 0..1000. Defaults are written only outside filling, so stored values survive loading.
	/// Example: NUMBER gives precision 1..38 with default 38 and scale -84..127, while the scale
	/// value itself is left untouched.
	/// </summary>
	protected override void SetUpDown()
	{
		udLength.Properties.MinValue = 0;
		udLength.Properties.MaxValue = 1000;
		udPrecision.Properties.MinValue = 0;
		udPrecision.Properties.MaxValue = 1000;
		udScale.Properties.MinValue = 0;
		udScale.Properties.MaxValue = 1000;

		switch (DataTypeHelper.GetTypeName(CurColumn.DataType))
		{
				/// CHAR
			case "CHAR":

				/// NCHAR
			case "NCHAR":

				udLength.Properties.MaxValue = 2000;
				udLength.Properties.MinValue = 1;
				if(!filling)
				{
					udLength.Value = 20;
				}
				break;

				/// VARCHAR2
			case "VARCHAR2":

				/// NVARCHAR2
			case "NVARCHAR2":

				udLength.Properties.MaxValue = 4000;
				udLength.Properties.MinValue = 1;
				if(!filling)
				{
					udLength.Value = 20;
				}
				break;

				/// FLOAT
			case "FLOAT":

				udPrecision.Properties.MinValue = 0;
				udPrecision.Properties.MaxValue = 126;
				if(!filling)
				{
					udPrecision.Value = 0;
				}
				break;

				/// NUMBER
			case "NUMBER":

				udPrecision.Properties.MinValue = 1;
				udPrecision.Properties.MaxValue = 38;
				if(!filling)
				{
					udPrecision.Value = 38;
				}
				udScale.Properties.MinValue = -84;
				udScale.Properties.MaxValue = 127;
				break;

				/// UROWID
			case "UROWID":

				udLength.Properties.MaxValue = 4000;
				udLength.Properties.MinValue = 1;
				if(!filling)
				{
					udLength.Value = 4000;
				}
				break;

				/// RAW
			case "RAW":

				udLength.Properties.MaxValue = 2000;
				udLength.Properties.MinValue = 0;
				if(!filling)
				{
					udLength.Value = 1;
				}
				break;

				/// INTERVAL DAY TO SECOND
			case "INTERVAL DAY TO SECOND":

				udPrecision.Properties.MaxValue = 9;
				udPrecision.Properties.MinValue = 0;
				if(!filling)
				{
					udPrecision.Value = 2;
				}
				udScale.Properties.MaxValue = 9;
				udScale.Properties.MinValue = 0;
				if(!filling)
				{
					udScale.Value = 6;
				}
				break;

				/// INTERVAL YEAR TO MONTH
			case "INTERVAL YEAR TO MONTH":

				udPrecision.Properties.MaxValue = 9;
				udPrecision.Properties.MinValue = 0;
				if(!filling)
				{
					udPrecision.Value = 2;
				}
				break;

				/// TIMESTAMP
			case "TIMESTAMP":

				/// TIMESTAMP WITH LOCAL TIME ZONE
			case "TIMESTAMP WITH LOCAL TIME ZONE":

				/// TIMESTAMP WITH TIME ZONE
			case "TIMESTAMP WITH TIME ZONE":

				udScale.Properties.MaxValue = 9;
				udScale.Properties.MinValue = 0;
				if(!filling)
				{
					udScale.Value = 6;
				}
				break;
		}
	}
    /// <summary>
    /// 设置控件状态
    /// </summary>
    /// <param name="type"></param>
	protected override void SetEnabled(DbDataType type)
	{
		base.SetEnabled (type);
		// Length applies only to built-in types (no type owner) that report a length, plus RAW and
		// UROWID named explicitly. During user edits a disabled length is zeroed.
		lbLength.Enabled = !IsReadOnly && Utils.IsEmpty(CurColumn.DataTypeOwner) && (type.HasLength() || DataTypeHelper.GetTypeName(type) == "RAW" || DataTypeHelper.GetTypeName(type) == "UROWID");
		udLength.Enabled = lbLength.Enabled;
		if(!udLength.Enabled && !filling)
		{
			udLength.Value = 0;
		}

		// NOT NULL can be changed on complex types only while the column is new.
		chkNotNull.Enabled = !IsReadOnly && (EditedObject.ObjectIsNew || !type.IsComplexDataType());
		lbDefault.Enabled = !IsReadOnly && !type.IsComplexDataType() && Utils.IsEmpty(CurColumn.DataTypeOwner);
		tbDefault.Enabled = lbDefault.Enabled;
		if (!lbDefault.Enabled) tbDefault.Text = "";

		// The |= keeps whatever base.SetEnabled decided and only adds numeric built-in types on
		// top.
		lbPrecision.Enabled |= !IsReadOnly && ((OracleColumnType)type).IsNumeric() && Utils.IsEmpty(CurColumn.DataTypeOwner);
		udPrecision.Enabled = lbPrecision.Enabled;

		// Types with scale, and INTERVAL DAY TO SECOND, get scale unless read-only. Otherwise
		// scale stays on only if base already enabled it, the type is not FLOAT and there is no
		// owner, and during user edits its value drops to 0.
		if(((OracleColumnType)type).HaveScale() || type.GetTypeName() == "INTERVAL DAY TO SECOND")
		{
			lbScale.Enabled = !IsReadOnly;
		}
		else
		{
			lbScale.Enabled = !IsReadOnly && udScale.Enabled && DataTypeHelper.GetTypeName(type) != "FLOAT" && Utils.IsEmpty(CurColumn.DataTypeOwner);
			if(!filling)
			{
				udScale.Value = 0;
			}
		}
		udScale.Enabled = lbScale.Enabled;

		// A type is standard when its name is in the built-in list. REF makes sense only for user
		// types, so it is cleared here, and during user edits the schema falls back to index 0,
		// the "<None>" entry.
		bool standardType = IsStandardType(type.GetTypeName());
		if(standardType)
		{
			chkRef.Enabled = false;
			chkRef.Checked = false;
		}
		else
		{
			chkRef.Enabled = !IsReadOnly; 
		}

		if(!filling)
		{
			if(standardType)
			{
				if(cbSchema.SelectedIndex > 0)
				{
					cbSchema.SelectedIndex = 0;
				}
			}
		}
		UpdateTypeDependentControls();
	}

	/// <summary>
	/// Existing columns cannot change encryption, except when the parent is a new Oracle object
	/// table. Object-type columns are never encrypted, so the box is both cleared and disabled.
	/// </summary>
	protected override void UpdateOptions()
	{
		base.UpdateOptions();
		if (!EditedObject.ObjectIsNew)
		{
			chkEncrypted.Enabled = false;
		}
		if (EditedObject.Parent is OracleObjectTable && curObject.Parent.ObjectIsNew)
		{
			chkEncrypted.Enabled = true;
		}
		if (chkAdt.Checked)
		{
			chkEncrypted.Checked = chkEncrypted.Enabled = false;
		}
	}

	/// <summary>
	/// Primary key is blocked when the form is read-only, the column is an object type, or an
	/// existing parent table already has a stored primary key. Otherwise it is allowed for
	/// non-complex types other than TIMESTAMP WITH TIME ZONE.
	/// </summary>
	protected void UpdateTypeDependentControls()
	{
		if (IsReadOnly || chkAdt.Checked
			|| (!EditedObject.Parent.ObjectIsNew && CurColumn.Parent is DbTable
				&& ((DbTable)CurColumn.Parent).PrimaryKey != null
				&& !((DbTable)CurColumn.Parent).PrimaryKey.ObjectIsNew))
		{
			chkPrimaryKey.Enabled = false;
			return;
		}
		chkPrimaryKey.Enabled = !CurColumn.DataType.IsComplexDataType() && CurColumn.DataType.GetTypeName() != "TIMESTAMP WITH TIME ZONE";
	}

	/// <summary>
	/// Returns at once unless filling is set. Label states are copied into locals, narrowed, and
	/// written back at the end to each label and its input together, so the pairs stay in step. The
	/// ADT handling runs only when ServerVersionNumber is at least 80000.
	/// </summary>
	protected override void UpdateOkState()
	{
		if(!filling) return;
		bool nameEnabled = lbName.Enabled;
		bool typeEnabled = lbType.Enabled;
		bool lengthEnabled = lbLength.Enabled;
		bool precisionEnabled = lbPrecision.Enabled;
		bool scaleEnabled = lbScale.Enabled;

		if (((OracleDataConnectionSupport)CurColumn.Connection).ServerVersionNumber >= 80000)
		{
			chkAdt.Enabled = EditedObject.ObjectIsNew && !IsReadOnly;
			// For an existing column whose parent is missing or already stored, every type-related
			// control is locked once the column has a type owner, and REF is always locked.
			if (!EditedObject.ObjectIsNew && (EditedObject.Parent == null || !EditedObject.Parent.ObjectIsNew))
			{
				bool enabled = !IsReadOnly && Utils.IsEmpty(CurColumn.DataTypeOwner);
				typeEnabled = enabled;
				lengthEnabled &= enabled;
				precisionEnabled &= enabled;
				scaleEnabled &= enabled;
				lbDefault.Enabled &= enabled;
				tbDefault.Enabled = lbDefault.Enabled;
				chkPrimaryKey.Enabled &= enabled;
				chkNotNull.Enabled &= enabled;
				chkEncrypted.Enabled &= enabled;
				chkRef.Enabled = false;
			}
		}
		UpdateTypeDependentControls();

		// Columns of an object table keep name, type and size fixed.
		if (CurColumn.Parent is OracleObjectTable)
		{
			nameEnabled = false;
			typeEnabled = false;
			lengthEnabled = false;
			precisionEnabled = false;
			scaleEnabled = false;
		}
		// New columns in a cluster cannot change type or size, nor switch to object or REF types.
		if (EditedObject.ObjectIsNew && !Utils.IsEmpty(CurColumn.ClusterName))
		{
			lengthEnabled = false;
			precisionEnabled = false;
			typeEnabled = false;
			chkRef.Enabled = chkAdt.Enabled = false;
		}

		lbName.Enabled = nameEnabled;
		tbName.Enabled = nameEnabled;
		lbType.Enabled = typeEnabled;
		cbType.Enabled = typeEnabled;
		lbLength.Enabled = lengthEnabled;
		udLength.Enabled = lengthEnabled;
		lbPrecision.Enabled = precisionEnabled;
		udPrecision.Enabled = precisionEnabled;
		lbScale.Enabled = scaleEnabled;
		udScale.Enabled = scaleEnabled;
	}

	/// <summary>
	/// Exact, case-sensitive match against the built-in names that the column's data type reports.
	/// </summary>
	private bool IsStandardType(string typeName)
	{
		string[] names = CurColumn.DataType.GetDataTypeNames();
		return Array.IndexOf(names, typeName) != -1;
	}

	/// <summary>
	/// Index 0 is kept as "&lt;None&gt;", which means no owner everywhere in this form; it is
	/// prepended only if the list is non-empty and does not already start with it. Outside filling,
	/// REF and primary key are cleared and the owner is selected, or index 0 if it is not found.
	/// While filling, the owner's index is used directly, so a missing owner leaves no selection.
	/// </summary>
	private void FillSchemaNames()
	{
		cbSchema.Items.Clear();
		OracleDataConnectionSupport vdConnection = (OracleDataConnectionSupport)CurColumn.Connection;
		cbSchema.Items.AddRange((object[])vdConnection.GetUserNames(false));
		if (cbSchema.Items.Count > 0 && (string)cbSchema.Items[0] != "<None>")
		{
			cbSchema.Items.Insert(0, "<None>");
		}

		if (!filling)
		{
			chkRef.Checked = false;
			int typeOwnerIndex = Utils.IsEmpty(CurColumn.DataTypeOwner) ?
				-1:cbSchema.Items.IndexOf(CurColumn.DataTypeOwner);
			cbSchema.SelectedIndex = (typeOwnerIndex == -1 ? 0 : typeOwnerIndex);
			chkPrimaryKey.Checked = false;
		}
		else
		{
			chkRef.Checked = CurColumn.Reference;
			cbSchema.SelectedIndex = cbSchema.Items.IndexOf(CurColumn.DataTypeOwner);
		}
	}

	/// <summary>
	/// Skips owners already cached. Only the first column, type_name, is read, in name order, and
	/// quotes in the owner are doubled. If the query fails the error is shown and nothing is
	/// cached, so the next selection of that schema retries. Wait.Stop runs in finally.
	/// </summary>
	private void FetchDataTypes(string owner)
	{
		if(dataTypeOwners.Contains(owner)) return;
		Wait.Start();
		IDataReader rdr = null;
		try
		{
			rdr = DataReaderHelper.OpenReader(CurColumn.Connection, String.Format("SELECT o.type_name, t.coll_type, o.typecode "+
				"FROM sys.all_types o,"+
				"      (SELECT type_name, coll_type FROM sys.all_coll_types" +
				"       WHERE owner = '{0}' AND (coll_type != UPPER('Table') OR coll_type IS NULL)) t " +
				"WHERE o.owner = '{0}' AND o.type_name = t.type_name(+) " +
				"ORDER BY o.type_name", owner.Replace("'", "''")));
			if (rdr != null)
			{
				ArrayList names = new ArrayList();
				while (rdr.Read())
				{
					names.Add(rdr.GetString(0));
				}
				dataTypeOwners.Add(owner, names.ToArray());
			}
		}
		catch (Exception e)
		{
			Messages.ShowError(this, e);
		}
		finally
		{
			if(rdr != null) rdr.Close();
			Wait.Stop();
		}
	}

	private void InitializeComponent()
	{
		this.chkAdt = new System.Windows.Forms.CheckBox();
		this.chkRef = new System.Windows.Forms.CheckBox();
		this.cbSchema = new System.Windows.Forms.ComboBox();
		this.lbSchema = new System.Windows.Forms.Label();

		this.SuspendLayout();

		((System.ComponentModel.ISupportInitialize)(this.udPrecision.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.udScale.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).BeginInit();

		// 
		// lbName
		// 
		this.lbName.Visible = true;
		// 
		// tbName
		// 
		this.tbName.Size = new System.Drawing.Size(304, 21);
		this.tbName.Visible = true;
		// 
		// lbType
		// 
		this.lbType.Location = new System.Drawing.Point(8, 56);
		this.lbType.TabIndex = 5;
		this.lbType.Visible = true;
		// 
		// cbType
		// 
		this.cbType.DropDown += new System.EventHandler(this.cbType_DropDown);
		this.cbType.DropDownWidth = 160;
		this.cbType.ItemHeight = 13;
		this.cbType.Location = new System.Drawing.Point(8, 72);
		this.cbType.Size = new System.Drawing.Size(208, 21);
		this.cbType.TabIndex = 6;
		this.cbType.Visible = true;
		// 
		// lbLength
		// 
		this.lbLength.Location = new System.Drawing.Point(224, 104);
		this.lbLength.TabIndex = 11;
		this.lbLength.Visible = true;
		// 
		// lbPrecision
		// 
		this.lbPrecision.Location = new System.Drawing.Point(224, 152);
		this.lbPrecision.TabIndex = 13;
		this.lbPrecision.Visible = true;
		// 
		// chkNotNull
		// 
		this.chkNotNull.Location = new System.Drawing.Point(8, 112);
		this.chkNotNull.TabIndex = 7;
		this.chkNotNull.Visible = true;
		// 
		// chkEncrypted
		// 
		this.chkEncrypted.Location = new System.Drawing.Point(8, 136);
		this.chkEncrypted.TabIndex = 8;
		this.chkEncrypted.Visible = true;
		// 
		// lbDefault
		// 
		this.lbDefault.Location = new System.Drawing.Point(8, 200);
		this.lbDefault.TabIndex = 17;
		this.lbDefault.Visible = true;
		// 
		// tbDefault
		// 
		this.tbDefault.Location = new System.Drawing.Point(8, 216);
		this.tbDefault.Size = new System.Drawing.Size(392, 21);
		this.tbDefault.TabIndex = 18;
		this.tbDefault.Visible = true;
		// 
		// lbScale
		// 
		this.lbScale.Location = new System.Drawing.Point(320, 152);
		this.lbScale.TabIndex = 15;
		this.lbScale.Visible = true;
		// 
		// chkPrimaryKey
		// 
		this.chkPrimaryKey.Location = new System.Drawing.Point(8, 160);
		this.chkPrimaryKey.TabIndex = 9;
		this.chkPrimaryKey.Visible = true;
		// 
		// udPrecision
		// 
		this.udPrecision.EditValue = new decimal(new int[] {
															   0,
															   0,
															   0,
															   0});
		this.udPrecision.Location = new System.Drawing.Point(224, 168);
		this.udPrecision.Name = "udPrecision";
		this.udPrecision.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
		this.udPrecision.Size = new System.Drawing.Size(84, 20);
		this.udPrecision.TabIndex = 14;
		// 
		// udScale
		// 
		this.udScale.EditValue = new decimal(new int[] {
														   0,
														   0,
														   0,
														   0});
		this.udScale.Location = new System.Drawing.Point(316, 168);
		this.udScale.Name = "udScale";
		this.udScale.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
		this.udScale.Size = new System.Drawing.Size(84, 20);
		this.udScale.TabIndex = 16;
		// 
		// udLength
		// 
		this.udLength.EditValue = 0;
		this.udLength.Location = new System.Drawing.Point(224, 120);
		this.udLength.Name = "udLength";
		this.udLength.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
		this.udLength.Size = new System.Drawing.Size(176, 20);
		this.udLength.TabIndex = 12;
		// 
		// btnApply
		// 
		this.btnApply.Location = new System.Drawing.Point(325, 254);
		this.btnApply.Visible = true;
		// 
		// btnOk
		// 
		this.btnOk.Location = new System.Drawing.Point(245, 254);
		this.btnOk.Visible = true;
		// 
		// btnCancel
		// 
		this.btnCancel.Location = new System.Drawing.Point(165, 254);
		this.btnCancel.Visible = true;
		// 
		// chkAdt
		// 
		this.chkAdt.FlatStyle = FlatStyle.System;
		this.chkAdt.Enabled = false;
		this.chkAdt.Location = new System.Drawing.Point(328, 27);
		this.chkAdt.Name = "chkAdt";
		this.chkAdt.Size = new System.Drawing.Size(80, 16);
		this.chkAdt.TabIndex = 2;
		this.chkAdt.CheckedChanged += new System.EventHandler(this.chkAdt_CheckedChanged);

		// 
		// chkRef
		// 
		this.chkRef.FlatStyle = FlatStyle.System;
		this.chkRef.Enabled = false;
		this.chkRef.Location = new System.Drawing.Point(124, 112);
		this.chkRef.Name = "chkRef";
		this.chkRef.Size = new System.Drawing.Size(50, 16);
		this.chkRef.TabIndex = 10;
		this.chkRef.CheckedChanged += new System.EventHandler(this.chkRef_CheckedChanged);
		// 
		// cbSchema
		// 
		this.cbSchema.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbSchema.Enabled = false;
		this.cbSchema.Location = new System.Drawing.Point(224, 72);
		this.cbSchema.Name = "cbSchema";
		this.cbSchema.Size = new System.Drawing.Size(176, 21);
		this.cbSchema.TabIndex = 4;
		this.cbSchema.SelectedIndexChanged += new System.EventHandler(this.cbSchema_SelectedIndexChanged);
		this.cbSchema.DropDown += new System.EventHandler(this.cbSchema_DropDown);

		// 
		// lbSchema
		// 
		this.lbSchema.AutoSize = true;
		this.lbSchema.Enabled = false;
		this.lbSchema.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.lbSchema.Location = new System.Drawing.Point(224, 56);
		this.lbSchema.Name = "lbSchema";
		this.lbSchema.Size = new System.Drawing.Size(43, 14);
		this.lbSchema.TabIndex = 3;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.ClientSize = new System.Drawing.Size(408, 288);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnApply,
																	  this.btnOk,
																	  this.btnCancel,
																	  this.tbDefault,
																	  this.udLength,
																	  this.chkEncrypted,
																	  this.chkNotNull,
																	  this.udScale,
																	  this.udPrecision,
																	  this.cbType,
																	  this.tbName,
																	  this.chkPrimaryKey,
																	  this.chkAdt,
																	  this.chkRef,
																	  this.cbSchema,
																	  this.lbName,
																	  this.lbType,
																	  this.lbSchema,
																	  this.lbLength,
																	  this.lbPrecision,
																	  this.lbScale,
																	  this.lbDefault
																  });
		this.Name = "OracleColumnEditorForm";
		((System.ComponentModel.ISupportInitialize)(this.udPrecision.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.udScale.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).EndInit();
		this.ResumeLayout(false);
	}

	private void InitializeLocale()
	{
		chkAdt.Text = CaptionResources.SpecifyObjectType;
		chkRef.Text = CaptionResources.ReferenceType;
		lbSchema.Text = CaptionResources.Schema;
	}

	/// <summary>
	/// Ignored while locks is above 0. Picking a real schema (index above 0) sets the owner, blanks
	/// a built-in type name and fetches that owner's types. Then cbType is rebuilt from the cache
	/// or from the built-in list. Example: returning to "&lt;None&gt;" outside filling with an
	/// object type selected picks VARCHAR2; IndexOf returning -1 clears the selection.
	/// </summary>
	private void cbSchema_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if (locks > 0)
		{
			return;
		}
		if (cbSchema.SelectedIndex > 0)
		{
			CurColumn.DataTypeOwner = cbSchema.Text;
			if (IsStandardType(CurColumn.DataType.GetTypeName()))
			{
				CurColumn.DataType.SetTypeName("");
			}
			FetchDataTypes(cbSchema.Text);
		}
		else
		{
			CurColumn.DataTypeOwner = "";
		}

		cbType.Items.Clear();
		if (cbSchema.SelectedIndex > 0)
		{
			object[] types = (object[])dataTypeOwners[cbSchema.Text];
			if (types != null)
			{
				cbType.Items.AddRange(types);
			}
		}
		else
		{
			cbType.Items.AddRange((object[])CurColumn.DataType.GetDataTypeNames());
		}
		if (!filling && cbSchema.SelectedIndex <= 0 
			&& !IsStandardType(CurColumn.DataType.GetTypeName()))
		{
			cbType.SelectedIndex = cbType.Items.IndexOf("VARCHAR2");
		}
		else
		{
			cbType.SelectedIndex = cbType.Items.IndexOf(CurColumn.DataType.GetTypeName());
		}
	}

	private void chkAdt_CheckedChanged(object sender, System.EventArgs e)
	{
		if (EditedObject.ObjectIsNew)
		{
			// This flips the schema controls relative to their current state rather than following
			// Checked, and only for new columns.
			lbSchema.Enabled = !IsReadOnly && !lbSchema.Enabled;
			cbSchema.Enabled = lbSchema.Enabled;
		}
		if (!chkAdt.Checked)
		{
			// Setting -1 raises cbSchema_SelectedIndexChanged with an index of 0 or less, which
			// clears the type owner.
			cbSchema.SelectedIndex = -1;
			return;
		}
		// For existing columns, or when both owner and type are already set, only that single
		// owner and type are shown. locks keeps the schema handler from clearing the type or
		// fetching while they are set.
		if ((!EditedObject.ObjectIsNew && (EditedObject.Parent == null || !EditedObject.Parent.ObjectIsNew))
			|| (!Utils.IsEmpty(CurColumn.DataTypeOwner) && !Utils.IsEmpty(CurColumn.DataType.GetTypeName())))
		{
			locks++;
			cbSchema.Items.Clear();
			cbSchema.Items.Add(CurColumn.DataTypeOwner);
			cbSchema.SelectedIndex = 0;
			cbType.Items.Clear();
			cbType.Items.Add(CurColumn.DataType.GetTypeName());
			cbType.SelectedIndex = 0;
			locks--;
		}
		else
		{
			FillSchemaNames();
		}
	}

	/// <summary>
	/// The flag is stored on the column only outside filling. Ticking REF clears the primary key;
	/// UpdateOptions is skipped when the primary key was checked before.
	/// </summary>
	private void chkRef_CheckedChanged(object sender, System.EventArgs e)
	{
		if (!filling)
		{
			CurColumn.Reference = chkRef.Checked;
		}
		bool needFill = true;
		if (chkRef.Checked)
		{
			needFill = !chkPrimaryKey.Checked;
			chkPrimaryKey.Checked = false;
		}
		if (needFill)
		{
			UpdateOptions();
		}
		UpdateTypeDependentControls();
	}

	/// <summary>
	/// A single entry other than "&lt;None&gt;" is the one-owner list that chkAdt_CheckedChanged
	/// sets. Opening either dropdown then loads the full schema list on demand.
	/// </summary>
	private void cbSchema_DropDown(object sender, System.EventArgs e)
	{
		if (cbSchema.Items.Count == 1 && cbSchema.Items[0].ToString() != "<None>")
		{
			FillSchemaNames();
		}
	}

	private void cbType_DropDown(object sender, System.EventArgs e)
	{
		if (cbSchema.Items.Count == 1 && cbSchema.Items[0].ToString() != "<None>")
		{
			FillSchemaNames();
		}
	}

	private System.Windows.Forms.CheckBox chkAdt;
	private System.Windows.Forms.CheckBox chkRef;
	private System.Windows.Forms.ComboBox cbSchema;
	private System.Windows.Forms.Label lbSchema;
	private System.ComponentModel.IContainer components;

	private Hashtable m_dataTypeOwners;
}

/// <summary>
/// Oracle foreign key editor. The referenced schema and table come from an ObjectNameControl, and
/// the base referenced-table and type-name combos are hidden.
/// </summary>
internal class OracleForeignKeyEditorForm : ForeignKeyEditorForm
{
	public OracleForeignKeyEditorForm() : base()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
		InitializeLocale();
		tabGeneral.Tag = EditorKind.ForeignKeyGeneral;
		tabOptions.Tag = EditorKind.ForeignKeyOptions;
		LayoutNameControl();
		constrControl.BringToFront();
		lbReftable.Visible = false;
		cbReftable.Visible = false;
		lbReftypename.Visible = false;
		cbReftypename.Visible = false;
	}

	protected override void Dispose( bool disposing )
	{
		base.Dispose( disposing );
	}

	private OracleForeignKey CurFK
	{
		get {return (OracleForeignKey)curObject;}
	}

	/// <summary>
	/// Lists the primary ('P') and unique ('U') constraints of the chosen table as candidate
	/// referenced constraints, with single quotes doubled.
	/// </summary>
	protected override string ReferencedColumnsSql
	{
		get
		{
			return String.Format("SELECT constraint_name FROM sys.all_constraints "
				+"WHERE (constraint_type = 'P' OR constraint_type = 'U') "
				+"AND owner = '{0}' AND table_name = '{1}'",
				constrControl.cbSchema.Text.Replace("'", "''"), constrControl.cbTable.Text.Replace("'", "''"));
		}
	}

	/// <summary>
	/// Returns the columns of the selected referenced constraint in key position order.
	/// </summary>
	protected override string ReferenceColumnSql
	{
		get
		{
			return String.Format("SELECT column_name FROM sys.all_cons_columns col "
				+"WHERE owner = '{0}' and table_name = '{1}' and constraint_name = '{2}' ORDER BY col.position",
				constrControl.cbSchema.Text.Replace("'", "''"), constrControl.cbTable.Text.Replace("'", "''"), cbReference.Text.Replace("'", "''"));
		}
	}

	protected override ComboBox ReferencedTableCombo
	{
		get {return constrControl.cbTable;}
	}

	/// <summary>
	/// The order matters because each list depends on the choice before it: schemas, then schema,
	/// then table, then constraint. Stored keys keep their columns, tables and reference locked.
	/// </summary>
	protected override void CreateWorkingCopy()
	{
		base.CreateWorkingCopy();
		constrControl.FillSchemaNames(CurFK.Connection);
		if(CurFK.ReferencedSchema != null)
		{
			constrControl.cbSchema.SelectedIndex = 
				constrControl.cbSchema.Items.IndexOf(CurFK.ReferencedSchema);
		}
		if(CurFK.ReferencedTable != null)
		{
			constrControl.ChangeTable(CurFK.ReferencedTable);
		}

		ocOptions.ChangedConstraint(CurFK);
		ocOptions.SetTableOptionsEnabled(EditedObject.ObjectIsNew);

		if(CurFK.ReferencedConstraint != null)
		{
			cbReference.SelectedIndex = 
				cbReference.Items.IndexOf(CurFK.ReferencedConstraint);
		}
		cbReference.Enabled = EditedObject.ObjectIsNew;
		lbReference.Enabled = cbReference.Enabled;

		pnlColumns.SetReadOnly(!EditedObject.ObjectIsNew);
		constrControl.SetReadOnly(!EditedObject.ObjectIsNew);
		cbTableName.Enabled = EditedObject.ObjectIsNew;
		lbTableName.Enabled = cbTableName.Enabled;
		lstColumns.Enabled = EditedObject.ObjectIsNew;
		lbColumns.Enabled = lstColumns.Enabled;

		UpdateOkState();
	}

	private void LayoutNameControl()
	{
		constrControl.lbSchema.Location = new System.Drawing.Point(0, 0);
		constrControl.cbSchema.Location = new System.Drawing.Point(0, 16);
		constrControl.cbSchema.Width = 152;
		constrControl.lbTable.Location = new System.Drawing.Point(0, 40);
		constrControl.cbTable.Location = new System.Drawing.Point(0, 56);
		constrControl.cbTable.Width = constrControl.cbSchema.Width;
		// These handlers are attached here, after the designer setup, so they sit on the inner
		// combos of constrControl.
		constrControl.cbSchema.SelectedIndexChanged += new System.EventHandler(this.constrControl_SelectedIndexChanged);
		constrControl.cbTable.SelectedIndexChanged += new System.EventHandler(this.OnReferencedTableChanged);
	}

	protected override void ReadConstraintRow(IDataReader reader)
	{
		lstColumns.Items.Add(reader.GetString(0));
	}

	/// <summary>
	/// Outside filling, the new schema is recorded and the column lists are cleared because they
	/// described the previous schema.
	/// </summary>
	private void constrControl_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if(!filling)
		{
			CurFK.ReferencedSchema = constrControl.cbSchema.Text;
			ClearColumnLists();
		}
	}

	/// <summary>
	/// The name check runs only when the comparer finds the name changed, and it runs before the
	/// base checks.
	/// </summary>
	protected override bool CanApply()
	{
		if (!((IdentifierQuoter)ComparerProvider.GetComparer()).NamesEqual(EditedObject.Name, curObject.Name))
		{
			OracleCheckConstraintEditorForm.EnsureConstraintNameAvailable(curObject.Connection, curObject.Name);
		}
		return base.CanApply ();
	}

	private void InitializeComponent()
	{
		this.constrControl = new ObjectNameControl();
		this.ocOptions = new ConstraintOptionsControl();

		this.tabControl1.BeginUpdate();
		this.tabGeneral.SuspendLayout();
		this.tabOptions.SuspendLayout();
		this.SuspendLayout();
		// 
		// cbTableName
		// 
		this.cbTableName.ItemHeight = 13;
		this.cbTableName.Visible = true;
		// 
		// pnlColumns
		// 
		this.pnlColumns.Size = new System.Drawing.Size(336, 112);
		this.pnlColumns.Visible = true;
		// 
		// cbReftable
		// 
		this.cbReftable.ItemHeight = 13;
		this.cbReftable.Location = new System.Drawing.Point(80, 192);
		this.cbReftable.Visible = true;
		// 
		// lbTableName
		// 
		this.lbTableName.Visible = true;
		// 
		// lbReftable
		// 
		this.lbReftable.Location = new System.Drawing.Point(8, 196);
		this.lbReftable.Visible = true;
		// 
		// tabControl1
		// 
		this.tabControl1.Size = new System.Drawing.Size(352, 314);
		this.tabControl1.Visible = true;
		// 
		// tabGeneral
		// 
		this.tabGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.constrControl});
		this.tabGeneral.Size = new System.Drawing.Size(352, 289);
		this.tabGeneral.SetActive(true);
		// 
		// tabOptions
		// 
		this.tabOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																			 this.ocOptions});
		this.tabOptions.Size = new System.Drawing.Size(352, 289);
		// 
		// lbReference
		// 
		this.lbReference.Visible = true;
		// 
		// lstColumns
		// 
		this.lstColumns.Size = new System.Drawing.Size(150, 102);
		this.lstColumns.Visible = true;
		// 
		// constrControl
		// 
		this.constrControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.constrControl.Location = new System.Drawing.Point(8, 160);
		this.constrControl.Name = "nameControl";
		this.constrControl.SetObjectTypeName("TABLES");
		this.constrControl.SetReadOnly(false);
		this.constrControl.ShowSelection(false);
		this.constrControl.Size = new System.Drawing.Size(152, 82);
		this.constrControl.TabIndex = 3;
		// 
		// ocOptions
		// 
		this.ocOptions.ChangedConstraint(null);
		this.ocOptions.Location = new System.Drawing.Point(0, 56);
		this.ocOptions.Name = "ocOptions";
		this.ocOptions.Size = new System.Drawing.Size(280, 72);
		this.ocOptions.TabIndex = 4;
		// 
		// OracleForeignKeyEditorForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.ClientSize = new System.Drawing.Size(354, 351);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.btnApply,
																	  this.btnOk,
																	  this.btnCancel,
																	  this.tabControl1});
		this.Name = "OracleForeignKeyEditorForm";
		this.tabControl1.EndUpdate(false);
		this.tabGeneral.ResumeLayout(false);
		this.tabOptions.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	private void InitializeLocale()
	{
		constrControl.lbSchema.Text = CaptionResources.ReferencedSchema;
		constrControl.lbTable.Text = CaptionResources.ReferencedTable;
		this.Text = CaptionResources.ForeignKeyEditor;
	}

	private ObjectNameControl constrControl;
	private ConstraintOptionsControl ocOptions;
}

/// <summary>
/// Oracle unique key editor. It limits the name to 30 characters and adds constraint options.
/// </summary>
internal class OracleUniqueKeyEditorForm : UniqueKeyEditorForm
{
	public OracleUniqueKeyEditorForm() : base()
	{
		InitializeComponent();
		tbName.MaxLength = 30;
		editorKind = EditorKind.UniqueKey;
	}

	protected override void Dispose( bool disposing )
	{
		if (disposing)
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	private OracleUniqueKey UniqueKey
	{
		get {return (OracleUniqueKey)curObject;}
	}

	/// <summary>
	/// More than 32 key columns is rejected before any name check; exactly 32 passes.
	/// </summary>
	protected override bool CanApply()
	{
		if (((ICollection)UniqueKey.Columns).Count > 32)
		{
			Messages.ShowError(this, ApplicationInfo.TooManyKeyColumns);
			return false;
		}

		if (!((IdentifierQuoter)ComparerProvider.GetComparer()).NamesEqual(EditedObject.Name, curObject.Name))
		{
			OracleCheckConstraintEditorForm.EnsureConstraintNameAvailable(curObject.Connection, curObject.Name);
		}
		return base.CanApply ();
	}

	protected override void CreateWorkingCopy()
	{
		base.CreateWorkingCopy ();
		pnlColumns.SetReadOnly(!EditedObject.ObjectIsNew);
		ocOptions.ChangedConstraint(UniqueKey);
		ocOptions.SetTableOptionsEnabled(EditedObject.ObjectIsNew);
		// An existing key with no columns gets a read-only name, with Cancel kept available.
		if (!EditedObject.ObjectIsNew && ((ICollection)UniqueKey.Columns).Count == 0)
		{
			btnCancel.Enabled = true;
			tbName.ReadOnly = true;
		}
	}

	private void InitializeComponent()
	{
		this.ocOptions = new ConstraintOptionsControl();
		this.SuspendLayout();
		// 
		// ocOptions
		// 
		this.ocOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.ocOptions.ChangedConstraint(null);
		this.ocOptions.Location = new System.Drawing.Point(0, 180);
		this.ocOptions.Name = "ocOptions";
		this.ocOptions.Size = new System.Drawing.Size(280, 72);
		this.ocOptions.TabIndex = 3;
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.ocOptions});
		this.Name = "OracleUniqueKeyEditorForm";
		this.ResumeLayout(false);
	}

	private ConstraintOptionsControl ocOptions;
	private System.ComponentModel.IContainer components;
}
