/*
 * Lets the user view and edit the storage settings of an OracleStorageOptions object and writes
 * each change straight back into that object. SetStorageOptions stores the object and calls
 * LoadOptions, which refills the tablespace list from the database when the connection has
 * changed, then copies every value into the editors with inUpdate raised. The event handlers write
 * user edits back into the same object and notify a DbObjectEditor through OnDbObjectChanged. Text
 * editors are written back only on Validated, through the Text2PosInteger helpers, while OnResize
 * lays out widths from the control's width.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using System;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

/// <summary>
/// Derives from ScalableControl; SetEditor triggers PerformFontScaling, so scaling happens once an
/// editor is attached.
/// </summary>
internal class OracleStorageOptionsControl : ScalableControl
{
	private System.ComponentModel.Container components;
	private Label lbTablespace;
	private ComboBox cbBufferPool;
	private System.Windows.Forms.Label lbInitialExtent;
	private System.Windows.Forms.Label lbNextExtent;
	private System.Windows.Forms.Label lbMinExtents;
	private System.Windows.Forms.Label lbMaxExtents;
	private System.Windows.Forms.Label lbPctFree;
	private System.Windows.Forms.Label lbPctIncrease;
	private Label lbPctUsed;
	private GroupBox gbExtents;
	private GroupBox gbTransactions;
	private Label lbMaxTrans;
	private Label lbIniTrans;
	private ComboBox cbTablespace;
	private TextEdit edMaxExtents;
	private TextEdit edNextExtent;
	private TextEdit edMinExtents;
	private System.Windows.Forms.Label lbFreeListGroups;
	private ComboBox cbInitalExtentUnit;
	private Label lbBufferPool;
	private TextEdit edInitalExtent;
	private ComboBox cbNextExtentUnit;
	private SpinEdit udPctIncrease;
	private SpinEdit udPctUsed;
	private SpinEdit udPctFree;
	private TextEdit edMaxTrans;
	private TextEdit edIniTrans;
	private TextEdit edFreeLists;
	private System.Windows.Forms.Label lbFreeLists;
	private TextEdit edFreeListGroups;
	private RadioButton rbValue;
	private RadioButton rbUnlimited;
	/// <summary>
	/// Options object being edited; handlers write into it directly, so there is no separate apply
	/// step.
	/// </summary>
	private OracleStorageOptions _storageOptions;
	/// <summary>
	/// Raised while LoadOptions pushes values into the controls; each handler checks it so those
	/// programmatic assignments are not written back or reported as user changes.
	/// </summary>
	private bool inUpdate;
	/// <summary>
	/// True when the new options share the previous object's ConnectionSupport, letting LoadOptions
	/// skip re-querying the tablespace list.
	/// </summary>
	private bool _sameObject;
	/// <summary>
	/// Floor width used by OnResize; with large fonts it becomes 430 * 1.29 = 554.7, rounded by
	/// Convert.ToInt32 to 555.
	/// </summary>
	private int MinimumWidth = 430;

	public OracleStorageOptionsControl()
	{
		InitializeComponent();
		InitResources();
		// Item order fixes the index mapping 0 = bytes, 1 = K, 2 = M used by LoadOptions and
		// cbExtentUnit_SelectedIndexChanged.
		cbInitalExtentUnit.Items.AddRange(new object[] {
																										 GlossaryRes.UnitsBytes,
																										 GlossaryRes.UnitsKBytes,
																										 GlossaryRes.UnitsMBytes});
		cbNextExtentUnit.Items.AddRange(new object[] {
																									 GlossaryRes.UnitsBytes,
																									 GlossaryRes.UnitsKBytes,
																									 GlossaryRes.UnitsMBytes});
		// The label is AutoSize and InitResources has just set its localized text, so the combo is
		// placed 10 px past the label's actual width.
		if (lbTablespace != null)
		{
			cbTablespace.Left = lbTablespace.Left + lbTablespace.Width + 10;
		}

		if (WinUtils.SystemHasLargeFonts)
		{
			MinimumWidth = Convert.ToInt32(430 * 1.29f);
		}

		if (!ServiceManager.DesignMode)
		{
			WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
				components.Dispose();
		}
		base.Dispose(disposing);
	}

	public object GetEditor()
	{
		return _editor;
	}

	/// <summary>
	/// The editor's type decides what GetDbObject returns, how isNew is read and whether changes
	/// are reported, so it should be set before SetStorageOptions calls LoadOptions.
	/// </summary>
	public void SetEditor(object value)
	{
		_editor = value;
		base.PerformFontScaling();
	}
	private object _editor;

	public OracleStorageOptions GetStorageOptions()
	{
		return _storageOptions;
	}

	public void SetStorageOptions(OracleStorageOptions value)
	{
		// value must be non-null here because its ConnectionSupport is read before assignment.
		_sameObject = (_storageOptions != null && _storageOptions.ConnectionSupport == value.ConnectionSupport);
		_storageOptions = value;
		LoadOptions();
	}

	public void LoadOptions()
	{
		if (_storageOptions == null)
			return;

		inUpdate = true;

		// The tablespace query runs only when the connection differs from the previous options
		// object's.
		if (!_sameObject)
		{
			cbTablespace.Items.Clear();

			IDataReader reader = null;
			try
			{
				reader = QueryHelper.ExecuteReader(_storageOptions.ConnectionSupport, OracleMetaDataSql.TableSpacesUser);
				if (reader != null)
				{
					while (reader.Read())
					{
						cbTablespace.Items.Add(reader.GetString(0));
					}
				}
			}
			finally
			{
				// The finally block closes the reader even if filling the list throws.
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}
		}
		// A tablespace the query did not return is inserted at the top, so the IndexOf lookup
		// further down still finds and selects it.
		if (cbTablespace.Items.IndexOf(_storageOptions.TablespaceName) < 0)
		{
			cbTablespace.Items.Insert(0, _storageOptions.TablespaceName);
		}

		// Stays false for any other editor type, which locks the fields UpdateEnabledState
		// reserves for new objects.
		bool isNew = false;
		if (_editor is DbObjectEditor)
		{
			isNew = ((DbObjectEditor)_editor).Document.IsNew;
		}
		else if (_editor is DbObjectEditorForm)
		{
			isNew = ((DbObjectEditorForm)_editor).DbObject.IsNotCreated;
		}

		DbObject dbObject = GetDbObject();
		gbExtents.Enabled = true;
		gbTransactions.Enabled = true;
		edInitalExtent.Text = _storageOptions.InitialExtent.ToString();
		// Unit letters map "K" to 1 and "M" to 2; anything else, including empty, selects bytes,
		// the inverse of cbExtentUnit_SelectedIndexChanged.
		switch (_storageOptions.InitialExtentUnit)
		{
			case "K":
				cbInitalExtentUnit.SelectedIndex = 1;
				break;
			case "M":
				cbInitalExtentUnit.SelectedIndex = 2;
				break;
			default:
				cbInitalExtentUnit.SelectedIndex = 0;
				break;
		}

		edNextExtent.Text = _storageOptions.NextExtent.ToString();
		switch (_storageOptions.NextExtentUnit)
		{
			case "K":
				cbNextExtentUnit.SelectedIndex = 1;
				break;
			case "M":
				cbNextExtentUnit.SelectedIndex = 2;
				break;
			default:
				cbNextExtentUnit.SelectedIndex = 0;
				break;
		}

		edMinExtents.Text = _storageOptions.MinExtents.ToString();
		// Values at or above 2147483645 show as unlimited; the 2147483647 written by
		// rbMaxExtents_CheckedChanged passes this test. Changing the radios here fires that
		// handler, which toggles edMaxExtents but writes nothing while inUpdate is set.
		rbUnlimited.Checked = (_storageOptions.MaxExtents >= 2147483645);
		rbValue.Checked = !rbUnlimited.Checked;
		edMaxExtents.Text = _storageOptions.MaxExtents.ToString();
		edMaxExtents.Text = _storageOptions.MaxExtents.ToString();
		udPctIncrease.Value = _storageOptions.PctIncrease;
		udPctFree.Value = _storageOptions.PctFree;
		udPctUsed.Value = _storageOptions.PctUsed;
		edIniTrans.Text = _storageOptions.IniTrans.ToString();
		edMaxTrans.Text = _storageOptions.MaxTrans.ToString();
		cbTablespace.SelectedIndex = cbTablespace.Items.IndexOf(_storageOptions.TablespaceName);
		edFreeLists.Text = _storageOptions.FreeLists.ToString();
		edFreeListGroups.Text = _storageOptions.FreeListGroups.ToString();
		// For server version numbers below 80000 the buffer pool combo is disabled and cleared.
		if (_storageOptions.OwnerObject.ConnectionSupport.ServerVersionNumber < 80000)
		{
			cbBufferPool.Enabled = false;
			cbBufferPool.Text = "";
		}
		else
		{
			cbBufferPool.Text = _storageOptions.BufferPool;
		}
		// Called before inUpdate is cleared, with the isNew computed above.
		UpdateEnabledState(isNew);

		inUpdate = false;
	}

	/// <summary>
	/// PctUsed is enabled for an OracleTable unless its owner's TableMode is Direct, disabled for
	/// an OracleIndex and left as is otherwise. Initial extent, its unit and free list groups are
	/// editable only for new objects; the tablespace for new objects, or for existing tables and
	/// materialized view logs.
	/// </summary>
	public void UpdateEnabledState(bool isNew)
	{
		DbObject dbObject = GetDbObject();

		if (dbObject is OracleTable)
		{
			udPctUsed.Enabled = (((OracleTable)_storageOptions.OwnerObject).TableMode != TableMode.Direct);
		}
		else if (dbObject is OracleIndex)
		{
			udPctUsed.Enabled = false;
		}
		edInitalExtent.Enabled = isNew;
		cbInitalExtentUnit.Enabled = isNew;
		edFreeListGroups.Enabled = isNew;
		cbTablespace.Enabled = isNew || !(dbObject is OracleCluster) && ((dbObject is OracleTable) || (dbObject is OracleMaterializedViewLog));
		edFreeLists.Enabled = true;
	}

	/// <summary>
	/// Maps either max-extents radio to whichever one is checked, e.g. rbValue becomes rbUnlimited
	/// while unlimited is checked; other controls are returned unchanged.
	/// </summary>
	public Control ResolveRadio(Control control)
	{
		if (control == rbUnlimited || control == rbValue)
		{
			if (rbUnlimited.Checked)
			{
				control = rbUnlimited;
			}
			else
			{
				control = rbValue;
			}
		}
		return control;
	}

	/// <summary>
	/// Retorna objeto associado ao editor ou null caso objeto não exista.
	/// </summary>
	private DbObject GetDbObject()
	{
		DbObject dbObject = null;
		if (_editor is DbObjectEditor)
		{
			dbObject = ((DbObjectEditor)_editor).GetDbObject();
		}
		else if (_editor is DbObjectEditorForm)
		{
			dbObject = ((DbObjectEditorForm)_editor).DbObject;
		}
		return dbObject;
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		if (this.Parent != null)
		{
			// x is at least MinimumWidth.
			int x = this.Width > MinimumWidth ? this.Width : MinimumWidth;
			if (x < MinimumWidth)
				x = MinimumWidth;
			// Puts the combo's right edge at 1.62/2.62 (about 62%) of x, truncated: with x = 430
			// and Left 96, 430 / 2.62 * 1.62 = 265.9, giving 265 - 96 = 169.
			cbTablespace.Width = (int)((double)(x / 2.62) * 1.62) - cbTablespace.Left;
			// Continuing the example, 96 + 169 + 16 = 281 is raised to 430, so gbExtents gets 414
			// and gbTransactions 414 / 2 - 8 = 199.
			x = cbTablespace.Left + cbTablespace.Width + 16;
			if (x < MinimumWidth)
				x = MinimumWidth;

			gbExtents.Width = (x - 16);
			gbTransactions.Width = gbExtents.Width / 2 - gbTransactions.Left;
			int labelsLeft;
			int controlsWidth = edFreeLists.Width;

			// The right column starts 12 px past gbTransactions (8 + 199 + 12 = 219); its editors
			// sit 110 px further at 329, width 422 - 329 - 8 = 85.
			lbBufferPool.Left = lbFreeListGroups.Left = lbFreeLists.Left = gbTransactions.Right + 12;
			labelsLeft = lbFreeLists.Left + 110;
			controlsWidth = gbExtents.Right - labelsLeft - 8;

			edFreeListGroups.Left = labelsLeft;
			edFreeListGroups.Width = controlsWidth;
			edFreeLists.Left = labelsLeft;
			edFreeLists.Width = controlsWidth;
			cbBufferPool.Left = labelsLeft;
			cbBufferPool.Width = controlsWidth;

			// Extent edits stretch up to 8 px before their unit combos.
			edInitalExtent.Width = cbInitalExtentUnit.Left - edInitalExtent.Left - 8;
			edNextExtent.Width = cbNextExtentUnit.Left - edNextExtent.Left - 8;
			edMinExtents.Width = edNextExtent.Width;
			// Below 61 px the edits are widened to 61, and the unit combos and edMaxExtents are
			// shifted right and narrowed by the same difference so their right edges stay put.
			if (edInitalExtent.Width < 61)
			{
				int diff = 61 - edInitalExtent.Width;
				edInitalExtent.Width = edNextExtent.Width = edMinExtents.Width = 61;
				cbInitalExtentUnit.Width = cbNextExtentUnit.Width = edMaxExtents.Width = cbInitalExtentUnit.Width - diff;
				cbInitalExtentUnit.Left = cbNextExtentUnit.Left = edMaxExtents.Left = cbInitalExtentUnit.Left + diff;
			}
		}
	}

	/// <summary>
	/// Tenta converter o texto para valor de 4-bytes. Caso ultrapasse o máximo valor do inteiro
	/// configura o texto da Edit para valor máximo.
	/// </summary>
	/// <param name="text">Texto a ser convertido em valor.</param>
	/// <param name="edit">Edit com texto.</param>
	private int Text2PosInteger4Bytes(string text, TextEdit edit)
	{
		// Empty text gives 0. With the 10-digit mask, "9999999999" overflows Int32, so the result
		// is clamped to int.MaxValue and written back into the edit. Other conversion errors
		// propagate to edit_Validated.
		int value = 0;
		if (text != string.Empty)
		{
			try
			{
				value = Convert.ToInt32(text);
			}
			catch (OverflowException)
			{
				value = int.MaxValue;
				edit.Text = value.ToString();
			}
		}

		return value;
	}

	/// <summary>
	/// Tenta converter o texto para valor de 8-bytes. Caso ultrapasse o máximo valor do inteiro
	/// configura o texto da Edit para valor máximo.
	/// </summary>
	/// <param name="text">Texto a ser convertido em valor.</param>
	/// <param name="edit">Edit com texto.</param>
	private long Text2PosInteger8Bytes(string text, TextEdit edit)
	{
		// With the 19-digit mask, twenty nines cannot be typed but nineteen overflow Int64 and are
		// clamped to long.MaxValue.
		long value = 0;
		if (text != string.Empty)
		{
			try
			{
				value = Convert.ToInt64(text);
			}
			catch (OverflowException)
			{
				value = long.MaxValue;
				edit.Text = value.ToString();
			}
		}

		return value;
	}

	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.lbTablespace = new Label();
		this.cbTablespace = new ComboBox();
		this.edFreeLists = new TextEdit();
		this.edFreeListGroups = new TextEdit();
		this.lbFreeListGroups = new Label();
		this.lbFreeLists = new Label();
		this.cbBufferPool = new ComboBox();
		this.lbBufferPool = new Label();
		this.gbExtents = new GroupBox();
		this.rbUnlimited = new RadioButton();
		this.rbValue = new RadioButton();
		this.edMaxExtents = new TextEdit();
		this.edNextExtent = new TextEdit();
		this.edMinExtents = new TextEdit();
		this.cbNextExtentUnit = new ComboBox();
		this.edInitalExtent = new TextEdit();
		this.cbInitalExtentUnit = new ComboBox();
		this.udPctIncrease = new SpinEdit();
		this.udPctUsed = new SpinEdit();
		this.udPctFree = new SpinEdit();
		this.lbMinExtents = new System.Windows.Forms.Label();
		this.lbMaxExtents = new System.Windows.Forms.Label();
		this.lbNextExtent = new System.Windows.Forms.Label();
		this.lbInitialExtent = new System.Windows.Forms.Label();
		this.lbPctIncrease = new System.Windows.Forms.Label();
		this.lbPctUsed = new Label();
		this.lbPctFree = new System.Windows.Forms.Label();
		this.gbTransactions = new GroupBox();
		this.edMaxTrans = new TextEdit();
		this.edIniTrans = new TextEdit();
		this.lbMaxTrans = new Label();
		this.lbIniTrans = new Label();
		this.gbExtents.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.udPctIncrease.Properties).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.udPctUsed.Properties).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.udPctFree.Properties).BeginInit();
		this.gbTransactions.SuspendLayout();
		this.SuspendLayout();
		// 
		// lbTablespace
		// 
		this.lbTablespace.AutoSize = true;
		this.lbTablespace.Location = new System.Drawing.Point(15, 10);
		this.lbTablespace.Name = "lbTablespace";
		this.lbTablespace.Size = new System.Drawing.Size(64, 16);
		this.lbTablespace.TabIndex = 0;
		// 
		// cbTablespace
		// 
		this.cbTablespace.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
		this.cbTablespace.Location = new System.Drawing.Point(96, 8);
		this.cbTablespace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbTablespace.Name = "cbTablespace";
		this.cbTablespace.Size = new System.Drawing.Size(304, 21);
		this.cbTablespace.TabIndex = 1;
		this.cbTablespace.SelectedIndexChanged += new System.EventHandler(this.cbTablespace_SelectedIndexChanged);
		// 
		// edFreeLists
		// 
		this.edFreeLists.Location = new System.Drawing.Point(340, 186);
		this.edFreeLists.Name = "edFreeLists";
		this.edFreeLists.Size = new System.Drawing.Size(74, 20);
		this.edFreeLists.TabIndex = 5;
		this.edFreeLists.Text = "";
		this.edFreeLists.Properties.Mask.EditMask = @"\d{0,19}";
		this.edFreeLists.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edFreeLists.Properties.Mask.ShowPlaceHolders = false;
		this.edFreeLists.Validated += new System.EventHandler(this.edit_Validated);
		this.edFreeLists.TextChanged += new System.EventHandler(this.OptionsChanged);
		// 
		// edFreeListGroups
		// 
		this.edFreeListGroups.Location = new System.Drawing.Point(340, 214);
		this.edFreeListGroups.Name = "edFreeListGroups";
		this.edFreeListGroups.Size = new System.Drawing.Size(74, 20);
		this.edFreeListGroups.TabIndex = 7;
		this.edFreeListGroups.Text = "";
		this.edFreeListGroups.Properties.Mask.EditMask = @"\d{0,19}";
		this.edFreeListGroups.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edFreeListGroups.Properties.Mask.ShowPlaceHolders = false;
		this.edFreeListGroups.Validated += new System.EventHandler(this.edit_Validated);
		this.edFreeListGroups.TextChanged += new System.EventHandler(this.OptionsChanged);
		// 
		// lbFreeListGroups
		// 
		this.lbFreeListGroups.AutoSize = true;
		this.lbFreeListGroups.Location = new System.Drawing.Point(235, 218);
		this.lbFreeListGroups.Name = "lbFreeListGroups";
		this.lbFreeListGroups.Size = new System.Drawing.Size(98, 16);
		this.lbFreeListGroups.TabIndex = 6;
		// 
		// lbFreeLists
		// 
		this.lbFreeLists.AutoSize = true;
		this.lbFreeLists.Location = new System.Drawing.Point(235, 190);
		this.lbFreeLists.Name = "lbFreeLists";
		this.lbFreeLists.Size = new System.Drawing.Size(58, 16);
		this.lbFreeLists.TabIndex = 4;
		// 
		// cbBufferPool
		// 
		this.cbBufferPool.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbBufferPool.Items.AddRange(new object[] {
														"KEEP",
														"RECYCLE",
														"DEFAULT"});
		this.cbBufferPool.Location = new System.Drawing.Point(340, 242);
		this.cbBufferPool.Name = "cbBufferPool";
		this.cbBufferPool.Size = new System.Drawing.Size(74, 21);
		this.cbBufferPool.TabIndex = 9;
		this.cbBufferPool.SelectedIndexChanged += new System.EventHandler(this.cbBufferPool_SelectedIndexChanged);
		// 
		// lbBufferPool
		// 
		this.lbBufferPool.AutoSize = true;
		this.lbBufferPool.Location = new System.Drawing.Point(235, 246);
		this.lbBufferPool.Name = "lbBufferPool";
		this.lbBufferPool.Size = new System.Drawing.Size(64, 16);
		this.lbBufferPool.TabIndex = 8;
		// 
		// gbExtents
		// 
		this.gbExtents.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
		this.gbExtents.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.edMaxExtents,
																				 this.rbValue,
																				 this.rbUnlimited,
																				 this.edNextExtent,
																				 this.edMinExtents,
																				 this.cbNextExtentUnit,
																				 this.edInitalExtent,
																				 this.cbInitalExtentUnit,
																				 this.udPctIncrease,
																				 this.udPctUsed,
																				 this.udPctFree,
																				 this.lbMinExtents,
																				 this.lbMaxExtents,
																				 this.lbNextExtent,
																				 this.lbInitialExtent,
																				 this.lbPctIncrease,
																				 this.lbPctUsed,
																				 this.lbPctFree});
		this.gbExtents.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.gbExtents.Location = new System.Drawing.Point(8, 35);
		this.gbExtents.Name = "gbExtents";
		this.gbExtents.Size = new System.Drawing.Size(406, 144);
		this.gbExtents.TabIndex = 2;
		this.gbExtents.TabStop = false;
		// 
		// rbValue
		// 
		this.rbValue.Checked = true;
		this.rbValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.rbValue.Location = new System.Drawing.Point(80, 115);
		this.rbValue.Name = "rbValue";
		this.rbValue.Size = new System.Drawing.Size(68, 24);
		this.rbValue.TabIndex = 10;
		this.rbValue.TabStop = true;
		this.rbValue.CheckedChanged += new System.EventHandler(this.rbMaxExtents_CheckedChanged);
		// 
		// rbUnlimited
		// 
		this.rbUnlimited.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.rbUnlimited.Location = new System.Drawing.Point(80, 94);
		this.rbUnlimited.Name = "rbUnlimited";
		this.rbUnlimited.Size = new System.Drawing.Size(120, 24);
		this.rbUnlimited.TabIndex = 9;
		this.rbUnlimited.CheckedChanged += new System.EventHandler(this.rbMaxExtents_CheckedChanged);
		// 
		// edMaxExtents
		// 
		this.edMaxExtents.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.edMaxExtents.Location = new System.Drawing.Point(162, 116);
		this.edMaxExtents.Name = "edMaxExtents";
		this.edMaxExtents.Size = new System.Drawing.Size(80, 20);
		this.edMaxExtents.TabIndex = 11;
		this.edMaxExtents.Text = "";
		this.edMaxExtents.Properties.Mask.EditMask = @"\d{0,19}";
		this.edMaxExtents.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edMaxExtents.Properties.Mask.ShowPlaceHolders = false;
		this.edMaxExtents.Validated += new System.EventHandler(this.edit_Validated);
		this.edMaxExtents.TextChanged += new System.EventHandler(this.OptionsChanged);
		// 
		// edNextExtent
		// 
		this.edNextExtent.Location = new System.Drawing.Point(80, 42);
		this.edNextExtent.Name = "edNextExtent";
		this.edNextExtent.Size = new System.Drawing.Size(70, 20);
		this.edNextExtent.TabIndex = 4;
		this.edNextExtent.Text = "";
		this.edNextExtent.Properties.Mask.EditMask = @"\d{0,19}";
		this.edNextExtent.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edNextExtent.Properties.Mask.ShowPlaceHolders = false;
		this.edNextExtent.Validated += new System.EventHandler(this.edit_Validated);
		this.edNextExtent.TextChanged += new System.EventHandler(this.OptionsChanged);
		// 
		// edMinExtents
		// 
		this.edMinExtents.Location = new System.Drawing.Point(80, 68);
		this.edMinExtents.Name = "edMinExtents";
		this.edMinExtents.Size = new System.Drawing.Size(70, 20);
		this.edMinExtents.TabIndex = 7;
		this.edMinExtents.Text = "";
		this.edMinExtents.Properties.Mask.EditMask = @"\d{0,19}";
		this.edMinExtents.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edMinExtents.Properties.Mask.ShowPlaceHolders = false;
		this.edMinExtents.Validated += new System.EventHandler(this.edit_Validated);
		this.edMinExtents.TextChanged += new System.EventHandler(this.OptionsChanged);
		// 
		// cbNextExtentUnit
		// 
		this.cbNextExtentUnit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.cbNextExtentUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbNextExtentUnit.Location = new System.Drawing.Point(162, 41);
		this.cbNextExtentUnit.Name = "cbNextExtentUnit";
		this.cbNextExtentUnit.Size = new System.Drawing.Size(80, 21);
		this.cbNextExtentUnit.TabIndex = 5;
		this.cbNextExtentUnit.Tag = "1";
		this.cbNextExtentUnit.SelectedIndexChanged += new System.EventHandler(this.cbExtentUnit_SelectedIndexChanged);
		// 
		// edInitalExtent
		// 
		this.edInitalExtent.Location = new System.Drawing.Point(80, 16);
		this.edInitalExtent.Name = "edInitalExtent";
		this.edInitalExtent.Size = new System.Drawing.Size(70, 20);
		this.edInitalExtent.TabIndex = 1;
		this.edInitalExtent.Text = "";
		this.edInitalExtent.Properties.Mask.EditMask = @"\d{0,19}";
		this.edInitalExtent.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edInitalExtent.Properties.Mask.ShowPlaceHolders = false;
		this.edInitalExtent.Validated += new System.EventHandler(this.edit_Validated);
		this.edInitalExtent.TextChanged += new System.EventHandler(this.OptionsChanged);
		// 
		// cbInitalExtentUnit
		// 
		this.cbInitalExtentUnit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.cbInitalExtentUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.cbInitalExtentUnit.Location = new System.Drawing.Point(162, 15);
		this.cbInitalExtentUnit.Name = "cbInitalExtentUnit";
		this.cbInitalExtentUnit.Size = new System.Drawing.Size(80, 21);
		this.cbInitalExtentUnit.TabIndex = 2;
		this.cbInitalExtentUnit.Tag = "0";
		this.cbInitalExtentUnit.SelectedIndexChanged += new System.EventHandler(this.cbExtentUnit_SelectedIndexChanged);
		// 
		// udPctIncrease
		// 
		this.udPctIncrease.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.udPctIncrease.EditValue = new decimal(new int[] {
																 0,
																 0,
																 0,
																 0});
		this.udPctIncrease.Location = new System.Drawing.Point(340, 16);
		this.udPctIncrease.Name = "udPctIncrease";
		this.udPctIncrease.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																											   new DevExpress.XtraEditors.Controls.EditorButton()});
		this.udPctIncrease.Properties.EditMask = "d";
		this.udPctIncrease.Properties.IsFloatValue = false;
		this.udPctIncrease.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.udPctIncrease.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.udPctIncrease.Properties.MaxValue = new decimal(new int[] {
																		  65535,
																		  0,
																		  0,
																		  0});
		this.udPctIncrease.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
		this.udPctIncrease.Size = new System.Drawing.Size(55, 20);
		this.udPctIncrease.TabIndex = 13;
		this.udPctIncrease.EditValueChanged += new System.EventHandler(this.udPctIncrease_EditValueChanged);
		// 
		// udPctUsed
		// 
		this.udPctUsed.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.udPctUsed.Location = new System.Drawing.Point(340, 68);
		this.udPctUsed.Name = "udPctUsed";
		this.udPctUsed.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																										 new DevExpress.XtraEditors.Controls.EditorButton()});
		this.udPctUsed.Properties.EditMask = "d";
		this.udPctUsed.Properties.IsFloatValue = false;
		this.udPctUsed.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.udPctUsed.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.udPctUsed.Properties.MaxValue = new decimal(new int[] {
																	 99,
																	 0,
																	 0,
																	 0});
		this.udPctUsed.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
		this.udPctUsed.Size = new System.Drawing.Size(55, 20);
		this.udPctUsed.TabIndex = 17;
		this.udPctUsed.EditValueChanged += new System.EventHandler(this.udPctUsed_EditValueChanged);
		// 
		// udPctFree
		// 
		this.udPctFree.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.udPctFree.Location = new System.Drawing.Point(340, 42);
		this.udPctFree.Name = "udPctFree";
		this.udPctFree.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																										 new DevExpress.XtraEditors.Controls.EditorButton()});
		this.udPctFree.Properties.EditMask = "d";
		this.udPctFree.Properties.IsFloatValue = false;
		this.udPctFree.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.udPctFree.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.udPctFree.Properties.MaxValue = new decimal(new int[] {
																	 99,
																	 0,
																	 0,
																	 0});
		this.udPctFree.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
		this.udPctFree.Size = new System.Drawing.Size(55, 20);
		this.udPctFree.TabIndex = 15;
		this.udPctFree.EditValueChanged += new System.EventHandler(this.udPctFree_EditValueChanged);
		// 
		// lbMinExtents
		// 
		this.lbMinExtents.AutoSize = true;
		this.lbMinExtents.Location = new System.Drawing.Point(8, 72);
		this.lbMinExtents.Name = "lbMinExtents";
		this.lbMinExtents.Size = new System.Drawing.Size(56, 16);
		this.lbMinExtents.TabIndex = 6;
		// 
		// lbMaxExtents
		// 
		this.lbMaxExtents.AutoSize = true;
		this.lbMaxExtents.Location = new System.Drawing.Point(8, 98);
		this.lbMaxExtents.Name = "lbMaxExtents";
		this.lbMaxExtents.Size = new System.Drawing.Size(56, 16);
		this.lbMaxExtents.TabIndex = 8;
		// 
		// lbNextExtent
		// 
		this.lbNextExtent.AutoSize = true;
		this.lbNextExtent.Location = new System.Drawing.Point(8, 46);
		this.lbNextExtent.Name = "lbNextExtent";
		this.lbNextExtent.Size = new System.Drawing.Size(72, 16);
		this.lbNextExtent.TabIndex = 3;
		// 
		// lbInitialExtent
		// 
		this.lbInitialExtent.AutoSize = true;
		this.lbInitialExtent.Location = new System.Drawing.Point(8, 20);
		this.lbInitialExtent.Name = "lbInitialExtent";
		this.lbInitialExtent.Size = new System.Drawing.Size(72, 16);
		this.lbInitialExtent.TabIndex = 0;
		// 
		// lbPctIncrease
		// 
		this.lbPctIncrease.AutoSize = true;
		this.lbPctIncrease.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.lbPctIncrease.Location = new System.Drawing.Point(250, 20);
		this.lbPctIncrease.Name = "lbPctIncrease";
		this.lbPctIncrease.Size = new System.Drawing.Size(76, 16);
		this.lbPctIncrease.TabIndex = 12;
		// 
		// lbPctUsed
		// 
		this.lbPctUsed.AutoSize = true;
		this.lbPctUsed.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.lbPctUsed.Location = new System.Drawing.Point(250, 72);
		this.lbPctUsed.Name = "lbPctUsed";
		this.lbPctUsed.Size = new System.Drawing.Size(64, 16);
		this.lbPctUsed.TabIndex = 16;
		// 
		// lbPctFree
		// 
		this.lbPctFree.AutoSize = true;
		this.lbPctFree.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
		this.lbPctFree.Location = new System.Drawing.Point(250, 46);
		this.lbPctFree.Name = "lbPctFree";
		this.lbPctFree.Size = new System.Drawing.Size(56, 16);
		this.lbPctFree.TabIndex = 14;
		// 
		// gbTransactions
		// 
		this.gbTransactions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.edMaxTrans,
																					  this.edIniTrans,
																					  this.lbMaxTrans,
																					  this.lbIniTrans});
		this.gbTransactions.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.gbTransactions.Location = new System.Drawing.Point(8, 186);
		this.gbTransactions.Name = "gbTransactions";
		this.gbTransactions.Size = new System.Drawing.Size(215, 80);
		this.gbTransactions.TabIndex = 3;
		this.gbTransactions.TabStop = false;
		// 
		// edMaxTrans
		// 
		this.edMaxTrans.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Left);
		this.edMaxTrans.Location = new System.Drawing.Point(128, 51);
		this.edMaxTrans.Name = "edMaxTrans";
		this.edMaxTrans.Size = new System.Drawing.Size(80, 20);
		this.edMaxTrans.TabIndex = 3;
		this.edMaxTrans.Text = "";
		this.edMaxTrans.Properties.Mask.EditMask = @"\d{0,10}";
		this.edMaxTrans.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edMaxTrans.Properties.Mask.ShowPlaceHolders = false;
		this.edMaxTrans.Validated += new System.EventHandler(this.edit_Validated);
		this.edMaxTrans.TextChanged += new System.EventHandler(this.OptionsChanged);
		// 
		// edIniTrans
		// 
		this.edIniTrans.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Left);
		this.edIniTrans.Location = new System.Drawing.Point(128, 19);
		this.edIniTrans.Name = "edIniTrans";
		this.edIniTrans.Size = new System.Drawing.Size(80, 20);
		this.edIniTrans.TabIndex = 1;
		this.edIniTrans.Text = "";
		this.edIniTrans.Properties.Mask.EditMask = @"\d{0,10}";
		this.edIniTrans.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edIniTrans.Properties.Mask.ShowPlaceHolders = false;
		this.edIniTrans.Validated += new System.EventHandler(this.edit_Validated);
		this.edIniTrans.TextChanged += new System.EventHandler(this.OptionsChanged);
		// 
		// lbMaxTrans
		// 
		this.lbMaxTrans.AutoSize = true;
		this.lbMaxTrans.Location = new System.Drawing.Point(8, 55);
		this.lbMaxTrans.Name = "lbMaxTrans";
		this.lbMaxTrans.Size = new System.Drawing.Size(88, 16);
		this.lbMaxTrans.TabIndex = 2;
		// 
		// lbIniTrans
		// 
		this.lbIniTrans.AutoSize = true;
		this.lbIniTrans.Location = new System.Drawing.Point(8, 23);
		this.lbIniTrans.Name = "lbIniTrans";
		this.lbIniTrans.Size = new System.Drawing.Size(88, 16);
		this.lbIniTrans.TabIndex = 0;
		// 
		// OracleStorageOptionsControl
		// 
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  this.gbTransactions,
																	  this.cbTablespace,
																	  this.lbTablespace,
																	  this.cbBufferPool,
																	  this.gbExtents,
																	  this.edFreeLists,
																	  this.edFreeListGroups,
																	  this.lbBufferPool,
																	  this.lbFreeLists,
																	  this.lbFreeListGroups});
		this.AutoScroll = true;
		this.Name = "OracleStorageOptionsControl";
		this.Size = new System.Drawing.Size(430, 272);
		this.gbExtents.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.udPctIncrease.Properties).EndInit();
		((System.ComponentModel.ISupportInitialize)this.udPctUsed.Properties).EndInit();
		((System.ComponentModel.ISupportInitialize)this.udPctFree.Properties).EndInit();
		this.gbTransactions.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion

	#region Métodos

	/// <summary>
	/// Inicializa recursos de internacionalização.
	/// </summary>
	private void InitResources()
	{
		lbTablespace.Text = ResourceStrings.StorageOptionsTablespaceLabel();
		lbFreeListGroups.Text = ResourceStrings.StorageOptionsFreeListGroupsLabel();
		lbFreeLists.Text = ResourceStrings.StorageOptionsFreeListsLabel();
		lbBufferPool.Text = ResourceStrings.StorageOptionsBufferPoolLabel();
		gbExtents.Text = ResourceStrings.StorageOptionsExtentsGroup();
		rbUnlimited.Text = ResourceStrings.StorageOptionsUnlimitedRadio();
		rbValue.Text = ResourceStrings.StorageOptionsValueRadio();
		lbMinExtents.Text = ResourceStrings.StorageOptionsMinExtentsLabel();
		lbMaxExtents.Text = ResourceStrings.StorageOptionsMaxExtentsLabel();
		lbNextExtent.Text = ResourceStrings.StorageOptionsNextExtentLabel();
		lbInitialExtent.Text = ResourceStrings.StorageOptionsInitialExtentLabel();
		lbPctIncrease.Text = ResourceStrings.StorageOptionsPctIncreaseLabel();
		lbPctUsed.Text = ResourceStrings.StorageOptionsPctUsedLabel();
		lbPctFree.Text = ResourceStrings.StorageOptionsPctFreeLabel();
		gbTransactions.Text = ResourceStrings.StorageOptionsTransactionsGroup();
		lbMaxTrans.Text = ResourceStrings.StorageOptionsMaxTransLabel();
		lbIniTrans.Text = ResourceStrings.StorageOptionsIniTransLabel();
	}
	#endregion

	#region Tratamento de Eventos

	private void cbTablespace_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Handlers follow one pattern: write the value, then notify only a DbObjectEditor; a
		// DbObjectEditorForm gets no notification.
		if (_storageOptions != null && !inUpdate)
		{
			_storageOptions.TablespaceName = cbTablespace.Text;
			if (_editor != null && _editor is DbObjectEditor)
			{
				((DbObjectEditor)_editor).OnDbObjectChanged();
			}
		}
	}

	private void rbMaxExtents_CheckedChanged(object sender, EventArgs e)
	{
		// Runs for each radio whose checked state changes; the box is enabled only when the sender
		// is rbValue.
		edMaxExtents.Enabled = (sender == this.rbValue);

		if (_storageOptions != null)
		{
			if (edMaxExtents.Enabled)
			{
				// Returning to a typed value re-reads the edit's current text into MaxExtents
				// through edit_Validated.
				edit_Validated(edMaxExtents, new System.EventArgs());
			}
			else
			{
				if (!inUpdate)
				{
					// Unlimited stores 2147483647, which LoadOptions recognises through its
					// 2147483645 threshold.
					_storageOptions.MaxExtents = 2147483647L;
					if (_editor != null && _editor is DbObjectEditor)
					{
						((DbObjectEditor)_editor).OnDbObjectChanged();
					}
				}
			}
		}
	}

	private void udPctIncrease_EditValueChanged(object sender, EventArgs e)
	{
		if (_storageOptions != null && !inUpdate)
		{
			// PctIncrease is read as Int64; the spin editor caps it at 65535.
			_storageOptions.PctIncrease = Decimal.ToInt64(udPctIncrease.Value);
			if (_editor != null && _editor is DbObjectEditor)
			{
				((DbObjectEditor)_editor).OnDbObjectChanged();
			}
		}
	}

	private void udPctFree_EditValueChanged(object sender, EventArgs e)
	{
		if (_storageOptions != null && !inUpdate)
		{
			_storageOptions.PctFree = Decimal.ToInt32(udPctFree.Value);
			if (_editor != null && _editor is DbObjectEditor)
			{
				((DbObjectEditor)_editor).OnDbObjectChanged();
			}
		}
	}

	private void udPctUsed_EditValueChanged(object sender, EventArgs e)
	{
		if (_storageOptions != null && !inUpdate)
		{
			_storageOptions.PctUsed = Decimal.ToInt32(udPctUsed.Value);
			if (_editor != null && _editor is DbObjectEditor)
			{
				((DbObjectEditor)_editor).OnDbObjectChanged();
			}
		}
	}

	private void cbBufferPool_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_storageOptions != null && !inUpdate)
		{
			_storageOptions.BufferPool = cbBufferPool.Text;
			if (_editor != null && _editor is DbObjectEditor)
			{
				((DbObjectEditor)_editor).OnDbObjectChanged();
			}
		}
	}

	/// <summary>
	/// Text values reach the options object when an edit loses focus, not per keystroke. Dispatch
	/// is by sender identity; on failure the error is reported and focus returns to the offending
	/// edit.
	/// </summary>
	private void edit_Validated(object sender, System.EventArgs e)
	{
		if (_storageOptions == null || inUpdate)
			return;

		try
		{
			string text = ((TextEdit)sender).Text;

			if (sender == edInitalExtent)
			{
				_storageOptions.InitialExtent = Text2PosInteger8Bytes(text, sender as TextEdit);
			}
			else if (sender == edMinExtents)
			{
				_storageOptions.MinExtents = Text2PosInteger8Bytes(text, sender as TextEdit);
			}
			else if (sender == edMaxExtents)
			{
				_storageOptions.MaxExtents = Text2PosInteger8Bytes(text, sender as TextEdit);
			}
			else if (sender == edIniTrans)
			{
				_storageOptions.IniTrans = Text2PosInteger4Bytes(text, sender as TextEdit);
			}
			else if (sender == edMaxTrans)
			{
				_storageOptions.MaxTrans = Text2PosInteger4Bytes(text, sender as TextEdit);
			}
			else if (sender == edFreeLists)
			{
				_storageOptions.FreeLists = Text2PosInteger8Bytes(text, sender as TextEdit);
			}
			else if (sender == edFreeListGroups)
			{
				_storageOptions.FreeListGroups = Text2PosInteger8Bytes(text, sender as TextEdit);
			}
			else if (sender == edNextExtent)
			{
				_storageOptions.NextExtent = Text2PosInteger8Bytes(text, sender as TextEdit);
			}
		}
		catch (Exception ex)
		{
			ServiceManager.HandleException(this, new DbToolsException(ex.Message, ex));
			((Control)sender).Focus();
		}
	}

	private void cbExtentUnit_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (_storageOptions != null && !inUpdate)
		{
			ComboBox cb = (ComboBox)sender;
			string unit = "";
			switch (cb.SelectedIndex)
			{
				case 1:
					unit = "K";
					break;
				case 2:
					unit = "M";
					break;
				default:
					unit = "";	// bytes
					break;
			}
			// Designer tags are "0" for the initial-extent combo and "1" for the next-extent
			// combo; any tag other than "0" updates NextExtentUnit.
			if ((string)cb.Tag == "0")
			{
				_storageOptions.InitialExtentUnit = unit;
			}
			else
			{
				_storageOptions.NextExtentUnit = unit;
			}
			if (_editor != null && _editor is DbObjectEditor)
			{
				((DbObjectEditor)_editor).OnDbObjectChanged();
			}
		}
	}

	/// <summary>
	/// Fires on every keystroke and only marks the object changed; the typed value itself is stored
	/// later by edit_Validated.
	/// </summary>
	private void OptionsChanged(object sender, EventArgs e)
	{
		if (!inUpdate && _editor != null && _editor is DbObjectEditor)
		{
			((DbObjectEditor)_editor).OnDbObjectChanged();
		}
	}
	#endregion
}
