/*
 * Edits an Oracle collection type, either an array type or a table type, whose element data type
 * is picked through an owner/name combo pair. LoadToControls copies the local object into the
 * controls, and it collapses or restores the upper-bound row to match the object type. The combo,
 * checkbox and text-edit handlers write user edits back into LocalObject and raise
 * OnDbObjectChanged unless the inherited loading flag is set. Spec_TextChanged sets wasChanged, so
 * Spec_Validated parses and range-checks a number only after a real edit and restores the previous
 * value on failure. BeforeApplyChanges checks the element type and string length before the base
 * apply runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;

internal class OracleCollectionTypeEditor : DbObjectEditor
{
	private OracleObjectNameControl nameControl;
	private System.Windows.Forms.Label lbSpecification1;
	private TextEdit edSpecification1;
	private System.Windows.Forms.Label lbSpecification2;
	private TextEdit edSpecification2;
	private CheckBox cbRef;
	private TextEdit edUpperBound;
	private System.Windows.Forms.Label lbUpperBound;
	private GroupBox gbDatatype;
	private System.ComponentModel.IContainer components;
	/// <summary>
	/// Set only while cbTypeOwner_SelectedIndexChanged unchecks cbRef in code, so that
	/// cbRef_CheckedChanged and Spec_TextChanged do not report that change as a user edit.
	/// </summary>
	private bool alwaysUndone;
	/// <summary>
	/// Records whether the upper-bound row is collapsed, so LoadToControls shifts the group's
	/// controls once per switch between table and array type, not on every reload.
	/// </summary>
	private bool upperBoundHidden;
	/// <summary>
	/// Set by Spec_TextChanged and cleared by Spec_Validated, so validation only does work after
	/// the text actually changed.
	/// </summary>
	private bool wasChanged;

	/// <summary>
	/// Stretches both combos with the name control and wires the element-type handlers. It also
	/// sets the help keyword and the created/altered messages used by the base editor.
	/// </summary>
	public OracleCollectionTypeEditor()
	{
		InitializeComponent();
		InitLocalizedStrings();
		if (WinUtils.SystemHasLargeFonts)
		{
			cbRef.Width += 10;
		}
		nameControl.OwnerComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom |
			AnchorStyles.Left | AnchorStyles.Right;
		nameControl.NameComboBox.Anchor = nameControl.OwnerComboBox.Anchor;
		nameControl.OwnerComboBox.SelectedIndexChanged += new System.EventHandler(cbTypeOwner_SelectedIndexChanged);
		nameControl.NameComboBox.SelectedValueChanged += new System.EventHandler(cbTypeName_SelectedValueChanged);
		nameControl.AddNameValidating(new UserActionHandler(OnNameValidating));
		tpGeneral.Tag = OracleHelpKeywords.CollectionTypeEditorKeyword;
		objectCreated = EditorMessages.DbObjectCreated();
		objectAltered = EditorMessages.DbObjectAltered();
	}

	protected override void Dispose(bool disposing)
	{
		if(disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	
	/// <summary>
	/// Typed view of the inherited localObject; the cast throws if the editor is given a different
	/// kind of object.
	/// </summary>
	new private OracleCollectionType LocalObject
	{
		get { return (OracleCollectionType) localObject; }
	}
	
	/// <summary>
	/// A type not yet created in the database starts as modified, so it can be applied without any
	/// further edit.
	/// </summary>
	public override void Initialize(IDbObject dbObject, IDbObjectDocument document)
	{
		base.Initialize(dbObject, document);
		(document as IDocument).Modified = (dbObject as DbObject).IsNotCreated;
	}

	/// <summary>
	/// The element type must be chosen; otherwise focus moves to the name combo and the apply is
	/// aborted with an exception.
	/// </summary>
	protected override void BeforeApplyChanges()
	{
		if (MiscUtils.IsEmpty(LocalObject.ElemTypeName))
		{
			nameControl.NameComboBox.Focus();
			throw new DbToolsException(EditorMessages.DataTypeNotSpecified());
		}
		OracleColumnType elemType;
		// A new document reads the type from the combo text, and an existing one reads it from the
		// stored element name.
		if (document.IsNew)
			elemType = (OracleColumnType)nameControl.NameComboBox.Text;
		else
			elemType = (OracleColumnType)LocalObject.ElemTypeName;

		// String element types need a length: a non-empty box is copied into Length, and an empty
		// box aborts the apply.
		if (elemType.IsString)
		{
			if (edSpecification1.Text != string.Empty)
			{
				if (LocalObject.Length != int.Parse(edSpecification1.Text))
					LocalObject.Length = int.Parse(edSpecification1.Text);
			}
			else if (edSpecification1.Text == null || edSpecification1.Text == string.Empty)
				throw new DbToolsException(EditorMessages.StringDataLengthNotSpecified());
		}
		base.BeforeApplyChanges();
	}
	
	protected override void LoadToControls(DbObject dbObject)
	{
		// Captured before the base call, which assigns LocalObject, so it tells a reload apart
		// from the first load.
		bool isExisting = base.LocalObject != null;
		base.LoadToControls(dbObject);
		
		edUpperBound.Enabled = LocalObject.ObjectType.Equals("Array Type");
		nameControl.UpdateConnection(LocalObject.ConnectionSupport);
		if (isExisting && dbObject.IsNotCreated)
		{
			nameControl.SetShowTypes(false);
		}
		
		// A table type has no upper bound, so its row is hidden and every other control moves up
		// by the row height plus the spec-box gap. With the designer sizes that is 21 + (138 -
		// 131) = 28 pixels.
		if(LocalObject.ObjectType.Equals("Table Type") && !upperBoundHidden)
		{							
			edUpperBound.Hide();
			lbUpperBound.Hide();
			int edUpper = edUpperBound.Height +
				(edSpecification2.Bounds.Top - edSpecification1.Bounds.Bottom);
			foreach(System.Windows.Forms.Control c in gbDatatype.Controls)
			{
				if(c!=edUpperBound && c!=lbUpperBound)
					c.Top -= edUpper;
			}				
			gbDatatype.Height -= edUpper;
			upperBoundHidden = true;
		}
		else if(upperBoundHidden && LocalObject.ObjectType.Equals("Array Type"))
		{
			int edUpper = edUpperBound.Height +
				(edSpecification2.Bounds.Top - edSpecification1.Bounds.Bottom);
			foreach(System.Windows.Forms.Control c in gbDatatype.Controls)
			{
				if(c!=edUpperBound && c!=lbUpperBound)
					c.Top += edUpper;
			}				
			gbDatatype.Height += edUpper;
			edUpperBound.Show();
			lbUpperBound.Show();
			upperBoundHidden = false;
		}
		if (edUpperBound.Enabled)
		{
			edUpperBound.Text = Convert.ToString(LocalObject.UpperBound);
		}
		cbRef.Checked =  LocalObject.ElemTypeMod == "REF";
		nameControl.SetShowTypes(true);
		// With no owner, index 0 is selected. An owner missing from the list gives IndexOf -1,
		// which cbTypeOwner_SelectedIndexChanged turns into 0.
		if (LocalObject.ElemTypeOwner != null && LocalObject.ElemTypeOwner != "")
		{
			nameControl.OwnerComboBox.SelectedIndex = nameControl.OwnerComboBox.Items.IndexOf(LocalObject.ElemTypeOwner);
		}
		else
			nameControl.OwnerComboBox.SelectedIndex = 0;
		// A missing element name is filled from whatever the name combo currently shows.
		if (LocalObject.ElemTypeName != null)
		{
			nameControl.SelectObjectName(LocalObject.ElemTypeName);
		}
		else if (dbObject.IsNotCreated || LocalObject.ElemTypeName == null)
		{
			LocalObject.ElemTypeName = nameControl.NameComboBox.Text;
		}
		// Box 1 holds the length for string, RAW and UROWID types, and the precision for numeric
		// and interval types; a zero is shown as an empty box.
		if (DataLengthNeeded(LocalObject.ElemTypeName))
		{
			edSpecification1.Text = LocalObject.Length == 0 ?
				string.Empty : Convert.ToString(LocalObject.Length);
		}
		else if (DataPrecisionNeeded(LocalObject.ElemTypeName))
		{
			edSpecification1.Text = LocalObject.Precision == 0 ?
					string.Empty : Convert.ToString(LocalObject.Precision);
		}
		if (DataScaleNeeded(LocalObject.ElemTypeName))
		{
			edSpecification2.Text = LocalObject.Scale == 0 ?
				string.Empty : Convert.ToString(LocalObject.Scale);

		}
	}
	
	/// <summary>
	/// The group box spans to edName's right edge plus 16 pixels, with a minimum of 400. All the
	/// editors take edName's width so their columns line up.
	/// </summary>
	protected override void OnResize(System.EventArgs e)
	{
		base.OnResize(e);
		
		if (nameControl == null)
			return;
				
		int gwidth = edName.Left + edName.Width + 16;
		if (gwidth < 400) gwidth = 400;
		gbDatatype.Width = gwidth;
		edUpperBound.Width = edName.Width;
		edSpecification1.Width = edUpperBound.Width;
		edSpecification2.Width = edUpperBound.Width;
		nameControl.NameComboBox.Width = edUpperBound.Width;
		nameControl.OwnerComboBox.Width = edUpperBound.Width;
		nameControl.Height = nameControl.NameComboBox.Top + nameControl.NameComboBox.Height - nameControl.OwnerComboBox.Top;
	}

	private bool DataLengthNeeded(string dataTypeName)
	{ 
		OracleColumnType colType = (OracleColumnType)dataTypeName;
		return colType.IsString || dataTypeName == "RAW" || dataTypeName == "UROWID";
	}

	private bool DataPrecisionNeeded(string dataTypeName)
	{
		OracleColumnType colType = (OracleColumnType)dataTypeName;
		return colType.IsNumeric || colType.IsInterval;
	}

	private bool DataScaleNeeded(string dataTypeName)
	{
		OracleColumnType colType = (OracleColumnType)dataTypeName;
		// Only these types have a second value: the scale for NUMBER, the fractional precision for
		// timestamps, and the seconds part for INTERVAL DAY TO SECOND.
		return dataTypeName == "NUMBER" || colType.IsTimeStamp || dataTypeName == "INTERVAL DAY TO SECOND";
	}
	
	/// <summary>
	/// For timestamps only the second caption changes, because box 1 is hidden for them.
	/// </summary>
	private void InitDatatypeGroupCaption(OracleColumnType dataType)
	{
		if (dataType.IsString || dataType == "RAW" || dataType == "UROWID")
		{
			lbSpecification1.Text = GlossaryRes.Length;
			lbSpecification2.Text = GlossaryRes.Scale;
		}
		else if (dataType == "INTERVAL DAY TO SECOND")
		{
			lbSpecification1.Text = GlossaryRes.Day;
			lbSpecification2.Text = GlossaryRes.Second;
		}
		else if (dataType.IsTimeStamp)
			lbSpecification2.Text = GlossaryRes.Precision;
		else
		{
			lbSpecification1.Text = GlossaryRes.Precision;
			lbSpecification2.Text = GlossaryRes.Scale;
		}
	}
	
	/// <summary>
	/// Designer layout; the masks limit the upper bound and both spec boxes to at most ten digits.
	/// </summary>
	private void InitializeComponent()
	{
		this.nameControl = new OracleObjectNameControl();
		this.cbRef = new System.Windows.Forms.CheckBox();
		this.gbDatatype = new System.Windows.Forms.GroupBox();
		this.edUpperBound = new DevExpress.XtraEditors.TextEdit();
		this.lbUpperBound = new System.Windows.Forms.Label();
		this.edSpecification2 = new DevExpress.XtraEditors.TextEdit();
		this.lbSpecification2 = new System.Windows.Forms.Label();
		this.edSpecification1 = new DevExpress.XtraEditors.TextEdit();
		this.lbSpecification1 = new System.Windows.Forms.Label();
		this.tabControl.SuspendLayout();
		this.tpGeneral.SuspendLayout();
		this.gbDatatype.SuspendLayout();
		this.SuspendLayout();
		// 
		// tpGeneral
		// 
		this.tpGeneral.Controls.Add(this.gbDatatype);
		// 
		// cbOwner
		// 
		this.cbOwner.DropDownWidth = 184;
		// 
		// nameControl
		// 
		this.nameControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
		this.nameControl.Location = new System.Drawing.Point(8, 53);
		this.nameControl.Name = "objectNameControl";
		this.nameControl.SetObjectType("TYPE");
		this.nameControl.SetBusy(false);
		this.nameControl.SetShowTypes(false);
		this.nameControl.Size = new System.Drawing.Size(240, 50);
		this.nameControl.TabIndex = 6;
		// 
		// cbRef
		// 
		this.cbRef.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.cbRef.Location = new System.Drawing.Point(88, 166);
		this.cbRef.Name = "cbRef";
		this.cbRef.Size = new System.Drawing.Size(280, 24);
		this.cbRef.TabIndex = 11;
		this.cbRef.CheckedChanged += new System.EventHandler(this.cbRef_CheckedChanged);
		// 
		// gbDatatype
		// 
		this.gbDatatype.Controls.Add(this.edUpperBound);
		this.gbDatatype.Controls.Add(this.lbUpperBound);
		this.gbDatatype.Controls.Add(this.edSpecification2);
		this.gbDatatype.Controls.Add(this.lbSpecification2);
		this.gbDatatype.Controls.Add(this.edSpecification1);
		this.gbDatatype.Controls.Add(this.lbSpecification1);
		this.gbDatatype.Controls.Add(this.nameControl);
		this.gbDatatype.Controls.Add(this.cbRef);
		this.gbDatatype.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this.gbDatatype.Location = new System.Drawing.Point(8, 64);
		this.gbDatatype.Name = "gbDatatype";
		this.gbDatatype.Size = new System.Drawing.Size(256, 200);
		this.gbDatatype.TabIndex = 7;
		this.gbDatatype.TabStop = false;
		// 
		// edUpperBound
		// 
		this.edUpperBound.Location = new System.Drawing.Point(88, 24);
		this.edUpperBound.Name = "edUpperBound";
		this.edUpperBound.Size = new System.Drawing.Size(152, 21);
		this.edUpperBound.TabIndex = 5;
		this.edUpperBound.Text = "";
		this.edUpperBound.Properties.Mask.EditMask = "\\d{0,10}";
		this.edUpperBound.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edUpperBound.Properties.Mask.ShowPlaceHolders = false;
		this.edUpperBound.TextChanged += new System.EventHandler(this.Spec_TextChanged);
		this.edUpperBound.Validated += new System.EventHandler(this.Spec_Validated);
		// 
		// lbUpperBound
		// 
		this.lbUpperBound.AutoSize = true;
		this.lbUpperBound.Location = new System.Drawing.Point(8, 28);
		this.lbUpperBound.Name = "lbUpperBound";
		this.lbUpperBound.Size = new System.Drawing.Size(28, 14);
		this.lbUpperBound.TabIndex = 4;
		// 
		// edSpecification2
		// 
		this.edSpecification2.Location = new System.Drawing.Point(88, 138);
		this.edSpecification2.Name = "edSpecification2";
		this.edSpecification2.Size = new System.Drawing.Size(152, 21);
		this.edSpecification2.TabIndex = 10;
		this.edSpecification2.Text = "";
		this.edSpecification2.Properties.Mask.EditMask = "\\d{0,10}";
		this.edSpecification2.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edSpecification2.Properties.Mask.ShowPlaceHolders = false;
		this.edSpecification2.TextChanged += new System.EventHandler(this.Spec_TextChanged);
		this.edSpecification2.Validated += new System.EventHandler(this.Spec_Validated);
		// 
		// lbSpecification2
		// 
		this.lbSpecification2.AutoSize = true;
		this.lbSpecification2.Location = new System.Drawing.Point(8, 141);
		this.lbSpecification2.Name = "lbSpecification2";
		this.lbSpecification2.Size = new System.Drawing.Size(52, 14);
		this.lbSpecification2.TabIndex = 9;
		// 
		// edSpecification1
		// 
		this.edSpecification1.Location = new System.Drawing.Point(88, 110);
		this.edSpecification1.Name = "edSpecification1";
		this.edSpecification1.Size = new System.Drawing.Size(152, 21);
		this.edSpecification1.TabIndex = 8;
		this.edSpecification1.Text = "";
		this.edSpecification1.Properties.Mask.EditMask = "\\d{0,10}";
		this.edSpecification1.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
		this.edSpecification1.Properties.Mask.ShowPlaceHolders = false;
		this.edSpecification1.TextChanged += new System.EventHandler(this.Spec_TextChanged);
		this.edSpecification1.Validated += new System.EventHandler(this.Spec_Validated);
		// 
		// lbSpecification1
		// 
		this.lbSpecification1.AutoSize = true;
		this.lbSpecification1.Location = new System.Drawing.Point(8, 113);
		this.lbSpecification1.Name = "lbSpecification1";
		this.lbSpecification1.Size = new System.Drawing.Size(42, 14);
		this.lbSpecification1.TabIndex = 7;
		// 
		// OracleCollectionTypeEditor
		// 
		this.Controls.Add(this.tabControl);
		this.Name = "OracleCollectionTypeEditor";
		this.tabControl.ResumeLayout(false);
		this.tpGeneral.ResumeLayout(false);
		this.gbDatatype.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	
	private void InitLocalizedStrings()
	{
		cbRef.Text = ResourceStrings.CollectionTypeEditorRefCheck();
		gbDatatype.Text = ResourceStrings.CollectionTypeEditorDatatypeGroup();
		lbUpperBound.Text = ResourceStrings.CollectionTypeEditorUpperBoundLabel();
		nameControl.NameLabel.Text = ResourceStrings.CollectionTypeEditorObjectNameLabel();
	}
	
	/// <summary>
	/// Stores "REF" or an empty modifier. Changes made from the owner handler are not reported.
	/// </summary>
	private void cbRef_CheckedChanged(object sender, System.EventArgs e)
	{
		if (!loading)
		{
			if (cbRef.Checked)
			{
				LocalObject.ElemTypeMod = "REF";
			}
			else
			{
				LocalObject.ElemTypeMod = "";
			}
			if(!alwaysUndone)
				OnDbObjectChanged();
		}
	}
	
	/// <summary>
	/// A negative index is reset to 0, which raises this handler again, so the current call returns
	/// at once.
	/// </summary>
	private void cbTypeOwner_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if (nameControl.OwnerComboBox.SelectedIndex < 0)
		{
			nameControl.OwnerComboBox.SelectedIndex = 0;
			return;
		}
		// The all-owners entry stands for built-in types: REF is disabled and cleared there,
		// except for XMLTYPE, and the owner is stored as empty.
		bool sysType = nameControl.OwnerComboBox.Text == OracleObjectNameControl.AllOwnersLabel;
		if(nameControl.NameComboBox.Text == "XMLTYPE")
			cbRef.Enabled = true;
		else			
			cbRef.Enabled = !sysType; 
		alwaysUndone = true;
		if (sysType)
		{
			cbRef.Checked = false;
		}
		alwaysUndone = false;
		
		if (!loading)
		{
			if (sysType)
			{
				LocalObject.ElemTypeOwner = "";
			}
			else
			{
				LocalObject.ElemTypeOwner = nameControl.OwnerComboBox.Text;
			}
			OnDbObjectChanged();
		}
	}

	/// <summary>
	/// Stores the new element name, then rebuilds boxes, captions and layout for that type even
	/// while loading.
	/// </summary>
	private void cbTypeName_SelectedValueChanged(object sender, System.EventArgs e)
	{
		if (!loading)
		{
			LocalObject.ElemTypeName = nameControl.NameComboBox.Text;
			OnDbObjectChanged();
		}

		OracleColumnType elemType;
		if (document.IsNew)
			elemType = (OracleColumnType)nameControl.NameComboBox.Text;
		else
			elemType = (OracleColumnType)LocalObject.ElemTypeName;
		
		if (elemType == "XMLTYPE")
		   cbRef.Enabled = true;

		bool isStringType = DataLengthNeeded(elemType);
		bool isNumericType = DataPrecisionNeeded(elemType);
		bool IsNumberType = DataScaleNeeded(elemType);
		bool enabled;

		enabled = (isStringType || isNumericType);
		edSpecification1.Visible = enabled;
		lbSpecification1.Visible = enabled;
		InitDatatypeGroupCaption(elemType);
		if (!enabled)
		{
			if (isStringType)
				LocalObject.Length = 0;
			else if (isNumericType)
				LocalObject.Precision = 0;
		}
		else if (isStringType)
		{
			// A string type with no length yet gets a default of 20 in both the box and the
			// object.
			if (LocalObject.Length == 0)	
			{
				edSpecification1.Text = "20";
				LocalObject.Length = 20;
			}
			else
				edSpecification1.Text = LocalObject.Length.ToString();
		}
		else if (isNumericType)
			edSpecification1.Text = LocalObject.Precision == 0 ?
				string.Empty : Convert.ToString(LocalObject.Precision);

		enabled = IsNumberType;
		edSpecification2.Visible = enabled;
		lbSpecification2.Visible = enabled;
		// The scale box for NUMBER is enabled only once a precision is entered; other types that
		// need a second value enable it whenever it is shown.
		edSpecification2.Enabled = lbSpecification2.Enabled = elemType.IsNumber &&
			!edSpecification1.Text.Equals(string.Empty)
			|| (elemType.IsNumber ? false : enabled);
		if (!enabled)
		{
			LocalObject.Scale = 0;
		}
		else
			edSpecification2.Text = LocalObject.Scale == 0 ?
				string.Empty : Convert.ToString(LocalObject.Scale);

		// Each visible row adds its height plus 7 pixels. With both boxes visible that is 2 × 28 =
		// 56, so cbRef sits 63 pixels below the name control, and the group box ends 10 pixels
		// below cbRef.
		int delta = edSpecification1.Height + 7;
		edSpecification2.Top = (isStringType || isNumericType) ?
			edSpecification1.Bottom + 7 : edSpecification1.Top;
		lbSpecification2.Top = (isStringType || isNumericType) ?
			edSpecification2.Top + 4 : lbSpecification1.Top;
		delta = (isStringType || isNumericType ? delta : 0) + (IsNumberType ? delta : 0);
		cbRef.Top = nameControl.Top + nameControl.Height + delta + 7;
		gbDatatype.Height = cbRef.Bottom + 10;
	}
	
	private void Spec_TextChanged(object sender, System.EventArgs e)
	{
		if (!loading && !alwaysUndone)
		{
			OnDbObjectChanged();
			wasChanged = true;
		}
		OracleColumnType elemType;
		if (document.IsNew)
			elemType = (OracleColumnType)nameControl.NameComboBox.Text;
		else
			elemType = (OracleColumnType)LocalObject.ElemTypeName;

		// Repeats the scale-enable rule so that clearing the precision of a NUMBER disables the
		// scale box at once.
		edSpecification2.Enabled = lbSpecification2.Enabled = elemType.IsNumber &&
			!edSpecification1.Text.Equals(string.Empty) ||
			(!elemType.IsNumber && DataScaleNeeded(elemType));
	}
	
	/// <summary>
	/// Parses the box that lost focus into UpperBound, Length, Precision or Scale, depending on the
	/// sender and the element type.
	/// </summary>
	private void Spec_Validated(object sender, System.EventArgs e)
	{
		if (!wasChanged)
			return;
		TextEdit edit = (TextEdit)sender;
		// The previous stored value, restored if parsing or a range check fails.
		int oldValue = 0;
		OracleColumnType elemType;
		if (document.IsNew)
			elemType = (OracleColumnType)nameControl.NameComboBox.Text;
		else
			elemType = (OracleColumnType)LocalObject.ElemTypeName;

		if (sender == edUpperBound)
		{
			oldValue = LocalObject.UpperBound;
		}
		else if (sender == edSpecification1)
		{
			oldValue = DataLengthNeeded(elemType) ? LocalObject.Length : LocalObject.Precision;
		}
		else if (sender == edSpecification2 && DataScaleNeeded(elemType))
		{
			oldValue = LocalObject.Scale;
		}
		int val = 0;
		try
		{
			if (edit.Text != "")
			{
				if (sender == edSpecification1)
				{
					int spec1value = Convert.ToInt32(edit.Text);
					// Length or precision must be 1..32767; otherwise an OverflowException takes
					// the restore path, so typing 40000 over a length of 20 puts "20" back.
					if (spec1value < 1 || spec1value > 32767)
						throw new OverflowException();
					val = spec1value;
				}
				else
				{
					val = Convert.ToInt32(edit.Text);
				}
			}
			if (sender == edUpperBound)
			{
				// An empty or zero upper bound is rejected, because val stays 0.
				if (val <= 0)
					throw new DbToolsException(EditorMessages.IncorrectArraySize());
				LocalObject.UpperBound = val;
			}
			else if (sender == edSpecification1) 
			{
				if (DataLengthNeeded(elemType))
				{
					LocalObject.Length = val;
				}
				else if (DataPrecisionNeeded(elemType))
				{
					LocalObject.Precision = val;
				}
			}
			else if (sender == edSpecification2 && DataScaleNeeded(elemType))
			{
				LocalObject.Scale = val;
			}
		}

		catch
		{
			// Any exception restores the old value, or clears the box when the old value was 0.
			if (oldValue != 0)
				edit.Text = oldValue.ToString();
			else
				edit.Text = "";
		}
		finally
		{
			if (!loading)
				OnDbObjectChanged();
			// Runs even after a failure, so the next validation needs a fresh text change.
			wasChanged = false;
		}
	}

	/// <summary>
	/// Rejects BLOB-like types other than XMLTYPE, and ROWID and UROWID, as element types.
	/// </summary>
	private void OnNameValidating(object sender, NameValidatingEventArgs e)
	{
		OracleColumnType type = new OracleColumnType();
		type.Name = e.GetName();
		if ((e.GetName() != "XMLTYPE" && type.IsBlob) ||
			e.GetName() == "ROWID" || e.GetName() == "UROWID")
			e.Cancel = true;
	}
}
