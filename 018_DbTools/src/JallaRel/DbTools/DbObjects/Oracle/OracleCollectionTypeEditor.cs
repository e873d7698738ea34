/*
 * Edits an Oracle collection type, either a table type or an array type: its element type and
 * owner, the REF modifier, length, precision or scale, and the array upper bound. LoadToControls
 * copies LocalType into the controls while the base `loading` flag is set. The event handlers then
 * write user edits back to LocalType and call OnDbObjectChanged. cbName_SelectedValueChanged
 * decides which specification boxes are shown and lays them out again. Typing sets
 * DisableApplyChangings, so edSpecification_Validated parses, range-checks and stores the text, or
 * restores the old value if that fails. BeforeApplyChanges checks the element type and string
 * length before the base apply runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Summary description for OracleCollectionTypeEditor.
	/// </summary>
	internal class OracleCollectionTypeEditor : DbObjectEditor
	{
		private System.ComponentModel.IContainer components = null;
		private OracleObjectNameControl objectNameControl;
		private System.Windows.Forms.Label lbSpecification1;
		private DevExpress.XtraEditors.TextEdit edSpecification1;
		private System.Windows.Forms.Label lbSpecification2;
		private DevExpress.XtraEditors.TextEdit edSpecification2;
		private System.Windows.Forms.CheckBox cbRef;
		private DevExpress.XtraEditors.TextEdit edUpperBound;
		private System.Windows.Forms.Label lbUpperBound;
		private System.Windows.Forms.GroupBox gbDatatype;

		/// <summary>
		/// Set only while cbOwner_SelectedIndexChanged clears cbRef, so cbRef_CheckedChanged still
		/// resets ElemTypeMod but raises no extra change notification; onCtrlTextChanged skips
		/// notifying while it is set.
		/// </summary>
		private bool dontChangeRef = false;
		/// <summary>
		/// Set by onCtrlTextChanged when the user types and cleared in the finally block of
		/// edSpecification_Validated, so leaving a box whose text did not change writes nothing
		/// back to the model.
		/// </summary>
		private bool DisableApplyChangings;

		/// <summary>
		/// True while the upper-bound row is hidden and the group's other controls have been
		/// shifted up for a table type; it lets LoadToControls shift them only once and shift them
		/// back for an array type.
		/// </summary>
		private bool isallSetVisibleState = false;

		public OracleCollectionTypeEditor() : base()
		{
			#region Designer generated code
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//This call is required by the localization software.
			InitResource();
			// WinUtils.SystemHasLargeFonts - сделано только для страницы проперти, поскольку там ошибки 
			//в расположении элементов управления при включении режима большого шрифта для системы
			if (WinUtils.SystemHasLargeFonts)
			{
				cbRef.Width += 10;
			}
			#endregion Designer generated code


			this.objectNameControl.cbOwner.Anchor = (AnchorStyles.Left | 
				AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom);
			this.objectNameControl.cbName.Anchor = objectNameControl.cbOwner.Anchor;
			this.objectNameControl.cbOwner.SelectedIndexChanged +=
				new EventHandler(cbOwner_SelectedIndexChanged);
			this.objectNameControl.cbName.SelectedValueChanged +=
				new EventHandler(cbName_SelectedValueChanged);

			this.objectNameControl.DataTypeAdding += 
				new DataTypeAddingHandler(objectNameControl_DataTypeAdding);

			tpGeneral.Tag = HelpKeywords.CollectionTypeEditor;

			objectCreated = OracleSR.OracleTypeEditor_TypeCreated;
			objectAltered = OracleSR.OracleTypeEditor_TypeAltered;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// A direct cast, so a LocalObject of any other type throws InvalidCastException instead of
		/// yielding null.
		/// </summary>
		private OracleCollectionType LocalType
		{
			get
			{
				return (OracleCollectionType)LocalObject;
			}
		}

		public override void Initialize(IDbObject dbObject, IDbObjectDocument document)
		{
			base.Initialize(dbObject, document);
			if ((dbObject as DbObject).IsNotCreated) OnDbObjectChanged(); // marks the document modified
		}
		protected override void BeforeApplyChanges()
		{
			// An empty element type name moves focus to the name box and aborts the apply by
			// throwing.
			if(MiscUtils.IsEmpty(LocalType.ElemTypeName))
			{
				this.objectNameControl.cbName.Focus();
				throw new DbToolsException(OracleSR.OracleType_TypeMisses);
			}

			OracleColumnType elemType;
			// A new document takes the element type from the name combo text; an existing one
			// takes it from the stored ElemTypeName.
			if (document.IsNew)
			{
				// В случае, если тип только что добавлен впервые, то еще нет никакой информации
				// из БД и единственный источник - то, что выбрали в объектнейм контроле
				elemType = (OracleColumnType)this.objectNameControl.cbName.Text;
			}
			else
			{
				elemType = (OracleColumnType)LocalType.ElemTypeName;
			}
			if (elemType.IsString)
			{
				// For string element types, a non-empty box whose value differs from Length is
				// parsed and stored, an empty box aborts the apply, and an unchanged value is left
				// as it is.
				if (this.edSpecification1.Text != string.Empty &&
					LocalType.Length != int.Parse(this.edSpecification1.Text))
				{
					LocalType.Length = int.Parse(this.edSpecification1.Text);
				}
				else if (this.edSpecification1.Text == null || this.edSpecification1.Text == string.Empty)
				{
					throw new DbToolsException(OracleSR.CreateTableTypeStringLengthErrorMessage);
				}
			}
			// The base apply runs only after both checks above have passed.
			base.BeforeApplyChanges ();
		}
		protected override void LoadToControls(DbObject dbObject)
		{
			// Read before the base call, so it reflects whether an object was already loaded by an
			// earlier call.
			bool isLocalObjectExist = LocalObject != null;
			base.LoadToControls (dbObject);

			// The upper bound can only be edited when the object type is "Array Type".
			this.edUpperBound.Enabled = ((DbObject)LocalType).ObjectType.Equals("Array Type");
			objectNameControl.ConnectionSupport = ((DbObject)LocalType).
				ConnectionSupport;
			if (isLocalObjectExist && dbObject.IsNotCreated)
			{
				objectNameControl.ShowDataTypes = false;
			}

			int diffY;

			// For a table type, the upper-bound row is hidden and every other group control moves
			// up by that row's height plus the gap between the two specification boxes. With the
			// designer sizes this is 21 + (138 - 131) = 28, so the group shrinks from 200 to 172.
			if (((DbObject)LocalType).ObjectType.Equals("Table Type") && !isallSetVisibleState)
			{
				this.edUpperBound.Hide();
				this.lbUpperBound.Hide();
				int controlHeight = this.edUpperBound.Height;

				diffY = controlHeight + (this.edSpecification2.Bounds.Top - this.edSpecification1.Bounds.Bottom);

				foreach (Control control in this.gbDatatype.Controls)
				{
					if (control != this.edUpperBound && control != this.lbUpperBound)
					{
						control.Top = control.Top - diffY;
					}
				}

				this.gbDatatype.Height = this.gbDatatype.Height - diffY;



				isallSetVisibleState = true;
			}
			else if(isallSetVisibleState && ((DbObject)LocalType).ObjectType.Equals("Array Type"))
			{
				int controlHeight = this.edUpperBound.Height;
				
				diffY = controlHeight + (this.edSpecification2.Bounds.Top - this.edSpecification1.Bounds.Bottom);

				foreach (Control control in this.gbDatatype.Controls)
				{
					if (control != this.edUpperBound && control != this.lbUpperBound)
					{
						control.Top = control.Top + diffY;
					}
				}

				this.gbDatatype.Height = this.gbDatatype.Height + diffY;

				this.edUpperBound.Show();
				this.lbUpperBound.Show();

				isallSetVisibleState = false;

			}

			if (edUpperBound.Enabled)
				edUpperBound.Text = Convert.ToString(LocalType.UpperBound);
			// cbRef is checked only when ElemTypeMod is exactly "REF".
			cbRef.Checked = LocalType.ElemTypeMod == "REF";
			this.objectNameControl.ShowDataTypes = true;
			// An owner that is not in the list gives index -1, which cbOwner_SelectedIndexChanged
			// turns back into 0.
			if (LocalType.ElemTypeOwner != null && LocalType.ElemTypeOwner != "")
			{
				this.objectNameControl.cbOwner.SelectedIndex =
					this.objectNameControl.cbOwner.Items.IndexOf(LocalType.ElemTypeOwner);
			}
			else
			{
				this.objectNameControl.cbOwner.SelectedIndex = 0;
			}
			// When no element type is stored yet, the model adopts whatever the name combo
			// currently shows.
			if (LocalType.ElemTypeName != null)
			{
				this.objectNameControl.SetDefaultObjectName(LocalType.ElemTypeName);
			}
			else if (dbObject.IsNotCreated || LocalType.ElemTypeName == null)
			{
				LocalType.ElemTypeName = this.objectNameControl.cbName.Text;
			}

			// Length is shown for strings, RAW and UROWID, and Precision is shown for numeric and
			// interval types; a stored value of 0 appears as an empty box.
			if (OnWhichPageControlShouldBeLocated(LocalType.ElemTypeName))
			{
				this.edSpecification1.Text = (LocalType.Length == 0) ? string.Empty :
					Convert.ToString(LocalType.Length);
			}
			else if (OnWhichPageControlShouldBeLocatedTwo(LocalType.ElemTypeName))
			{
				this.edSpecification1.Text = (LocalType.Precision == 0) ? string.Empty:
					Convert.ToString(LocalType.Precision);
			}

			// Scale belongs to the second box only for NUMBER, timestamps and INTERVAL DAY TO
			// SECOND.
			if (OnWhichPageControlShouldBeLocatedThree(LocalType.ElemTypeName))
			{
				this.edSpecification2.Text = (LocalType.Scale == 0) ? string.Empty :
					Convert.ToString(LocalType.Scale);
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			if (objectNameControl == null)
			{
				return;
			}

			// The group width follows edName's right edge plus 16 pixels and never drops below
			// 400. For example, Left 88 and Width 152 give 256, which is raised to 400.
			int value = edName.Left + edName.Width + 16;
			if (value < 400) value = 400;

			gbDatatype.Width = value;
			edUpperBound.Width = edName.Width;
			edSpecification1.Width = edUpperBound.Width;
			edSpecification2.Width = edUpperBound.Width;
			objectNameControl.cbName.Width = edUpperBound.Width;
			objectNameControl.cbOwner.Width = edUpperBound.Width;

			// Height spans from the top of the owner combo to the bottom of the name combo.
			objectNameControl.Height = objectNameControl.cbName.Top +
				objectNameControl.cbName.Height - objectNameControl.cbOwner.Top;
		}

		/// <summary>
		/// True for types whose first specification is a length: strings, RAW and UROWID.
		/// </summary>
		private bool OnWhichPageControlShouldBeLocated(string dataType)
		{
			OracleColumnType type = (OracleColumnType)dataType;
			return type.IsString || dataType == "RAW" || dataType == "UROWID";
		}
		/// <summary>
		/// True for types whose first specification is a precision: numeric and interval types.
		/// </summary>
		private bool OnWhichPageControlShouldBeLocatedTwo(string dataType)
		{
			OracleColumnType type = (OracleColumnType)dataType;
			return (type.IsNumeric || type.IsInterval);
		}
		/// <summary>
		/// True for types that use the second specification box.
		/// </summary>
		private bool OnWhichPageControlShouldBeLocatedThree(string dataType)
		{
			OracleColumnType type = (OracleColumnType)dataType;
			return ( (dataType == "NUMBER") || type.IsTimeStamp ||
				dataType == "INTERVAL DAY TO SECOND");
		}
		/// <summary>
		/// The checks are made in order and the first match wins. Timestamps only relabel the
		/// second box as Precision and leave the first label as it was; INTERVAL DAY TO SECOND uses
		/// Day and Second; every other type gets Precision and Scale.
		/// </summary>
		private void SetSpecifications1And2Texts(OracleColumnType dataType)
		{
			if(dataType.IsString || ((string)dataType == "RAW") ||
				(string)dataType == "UROWID")
			{
				this.lbSpecification1.Text = GlossaryRes.Length;
				this.lbSpecification2.Text = GlossaryRes.Scale;
				return;
			}
			if((string)dataType == "INTERVAL DAY TO SECOND")
			{
				this.lbSpecification1.Text = GlossaryRes.Day;
				this.lbSpecification2.Text = GlossaryRes.Second;
				return;
			}
			if(dataType.IsTimeStamp)
			{
				this.lbSpecification2.Text = GlossaryRes.Precision;
				return;
			}
			this.lbSpecification1.Text = GlossaryRes.Precision;
			this.lbSpecification2.Text = GlossaryRes.Scale;
			return;
		}

		#region Designer generated code
		/// <summary>
		/// Do not modify the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{			
			this.objectNameControl = new OracleObjectNameControl();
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
			this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.gbDatatype});
			// 
			// cbOwner
			// 
			this.cbOwner.DropDownWidth = 184;
			// 
			// objectNameControl
			// 
			this.objectNameControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.objectNameControl.Location = new System.Drawing.Point(8, 53);
			this.objectNameControl.Name = "objectNameControl";
			this.objectNameControl.ObjectType = "TYPE";
			this.objectNameControl.ReadOnly = false;
			this.objectNameControl.ShowDataTypes = false;
			this.objectNameControl.Size = new System.Drawing.Size(240, 50);
			this.objectNameControl.TabIndex = 6;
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
			this.gbDatatype.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.edUpperBound,
																					 this.lbUpperBound,
																					 this.edSpecification2,
																					 this.lbSpecification2,
																					 this.edSpecification1,
																					 this.lbSpecification1,
																					 this.objectNameControl,
																					 this.cbRef});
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
			this.edUpperBound.TextChanged += new System.EventHandler(this.onCtrlTextChanged);
			this.edUpperBound.Validated += new System.EventHandler(this.edSpecification_Validated);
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
			this.edSpecification2.TextChanged += new System.EventHandler(this.onCtrlTextChanged);
			this.edSpecification2.Validated += new System.EventHandler(this.edSpecification_Validated);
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
			this.edSpecification1.TextChanged += new System.EventHandler(this.onCtrlTextChanged);
			this.edSpecification1.Validated += new System.EventHandler(this.edSpecification_Validated);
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
			this.Controls.AddRange(new System.Windows.Forms.Control[] {									
																		  this.tabControl});
			this.Name = "OracleCollectionTypeEditor";
			this.tabControl.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.gbDatatype.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void InitResource()
		{
			this.cbRef.Text = OracleObjectEditorsRes.OracleCollectionTypeEditor_cbRefText;
			this.gbDatatype.Text = OracleObjectEditorsRes.OracleCollectionTypeEditor_gbDatatypeText;
			this.lbUpperBound.Text = OracleObjectEditorsRes.OracleCollectionTypeEditor_lbUpperBoundText;
			this.objectNameControl.lbName.Text = OracleObjectEditorsRes.
				OracleCollectionTypeEditor_objectNameControllbNameText;
		}

		#endregion Designer generated code

		/// <summary>
		/// While loading, checkbox changes leave the model untouched.
		/// </summary>
		private void cbRef_CheckedChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				if (cbRef.Checked)
					LocalType.ElemTypeMod = "REF";
				else
					LocalType.ElemTypeMod = "";
				if (!dontChangeRef)
					OnDbObjectChanged();
			}
		}

		private void cbOwner_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A negative index is reset to 0 and the method returns; that assignment raises this
			// event again, and the second call does the actual work.
			if(objectNameControl.cbOwner.SelectedIndex < 0)
			{
				objectNameControl.cbOwner.SelectedIndex = 0;
				return;
			}

			bool noneSchema = objectNameControl.cbOwner.Text ==
				OracleObjectNameControl.noneSchema;

			// REF is allowed with a real schema, and also for XMLTYPE without one.
			if (objectNameControl.cbName.Text == "XMLTYPE" && noneSchema)
				cbRef.Enabled = true;
			else
				cbRef.Enabled = !noneSchema;
			dontChangeRef = true;			
			if (noneSchema)
				cbRef.Checked = false;
			dontChangeRef = false;
			if(!loading)
			{
				// Choosing no schema stores the owner as an empty string.
				if(noneSchema)
					this.LocalType.ElemTypeOwner = "";
				else
					this.LocalType.ElemTypeOwner = objectNameControl.cbOwner.Text;
				OnDbObjectChanged();
			}
		}

		/// <summary>
		/// Runs on every name change, including during loading. It stores the name only when not
		/// loading, then sets which boxes are visible, fills in their values and moves cbRef and
		/// the group bottom.
		/// </summary>
		private void cbName_SelectedValueChanged(object sender, EventArgs e)
		{
			
			if (!loading)
			{
				LocalType.ElemTypeName = objectNameControl.cbName.Text;
				OnDbObjectChanged();
			}
			OracleColumnType datatype;
			if (document.IsNew)
			{
				datatype = (OracleColumnType)objectNameControl.cbName.Text;
			}
			else
			{
				datatype = (OracleColumnType)LocalType.ElemTypeName;
			}
			if ((string)datatype == "XMLTYPE")
			{
				cbRef.Enabled = true;
			}
			
			
			bool showSpecif1 = OnWhichPageControlShouldBeLocated((string)datatype);
			bool showSpecif2 = OnWhichPageControlShouldBeLocatedTwo((string)datatype);
			bool showSpecif3 = OnWhichPageControlShouldBeLocatedThree((string)datatype);
			
			
			bool enableSpec1 = showSpecif1 || showSpecif2;
			lbSpecification1.Visible = edSpecification1.Visible = enableSpec1;

			SetSpecifications1And2Texts(datatype);

			if (!enableSpec1)
			{
				if (showSpecif1)
				{
					LocalType.Length = 0;
				}
				else if (showSpecif2)
				{
					LocalType.Precision = 0;
				}
			}
				
			else
			{
				if (showSpecif1)
				{
					// A string type with no stored length defaults to 20, in both the box and the
					// model.
					if (LocalType.Length == 0) 
					{
						edSpecification1.Text = "20";
						LocalType.Length = (int)20;
					}
					else
					{
						edSpecification1.Text = LocalType.Length.ToString();
					}
				}
				else if (showSpecif2)
				{
					edSpecification1.Text = LocalType.Precision == 0 ? string.Empty :
						Convert.ToString(LocalType.Precision);
				}
			}
			// enableSpec1 is reused here to mean that the second box is visible.
			enableSpec1 = showSpecif3;
			lbSpecification2.Visible = edSpecification2.Visible = enableSpec1;

			// For NUMBER the scale box is enabled only once a precision has been entered; any
			// other type that shows the second box has it enabled.
			edSpecification2.Enabled = lbSpecification2.Enabled = (datatype.IsNumber &&
				!(edSpecification1.Text.Equals(string.Empty))) || (!datatype.IsNumber && enableSpec1);
			// A hidden second box resets Scale to 0.
			if (!enableSpec1)
			{
				LocalType.Scale = 0;
			}
			else
			{
				edSpecification2.Text = LocalType.Scale == 0 ? string.Empty :
					Convert.ToString(LocalType.Scale);
			}
						
			// Each visible specification row takes the edit height plus 7 pixels. With the
			// designer sizes, NUMBER shows two rows, so 2 × 28 = 56, which puts cbRef at 53 + 50 +
			// 56 + 7 = 166 and makes the group height 190 + 10 = 200.
			int someValue = edSpecification1.Height + 7;

			// When the first row is hidden, the second box moves up into its slot.
			this.edSpecification2.Top = 
				(showSpecif1 || showSpecif2) ? this.edSpecification1.Bottom + 7 : this.edSpecification1.Top;

			this.lbSpecification2.Top = 
				(showSpecif1 || showSpecif2) ? this.edSpecification2.Top + 4 : this.lbSpecification1.Top;

			someValue = ((showSpecif1 || showSpecif2) ? someValue : 0) + 
				((showSpecif3) ? (someValue) : 0);

			this.cbRef.Top = objectNameControl.Top + objectNameControl.Height +
				((showSpecif1 || showSpecif2 || showSpecif3) ? someValue : 0) + 7;
			gbDatatype.Height = cbRef.Bottom + 10;
		}
		/// <summary>
		/// User edits mark the document changed and arm validation. The scale box's enabled state
		/// is worked out with the same rule as in cbName_SelectedValueChanged.
		/// </summary>
		private void onCtrlTextChanged(object sender, EventArgs e)
		{
			if (!loading && !dontChangeRef)
			{
				OnDbObjectChanged();
				DisableApplyChangings = true;
			}
			OracleColumnType datatype;
			if (document.IsNew)
			{
				datatype = (OracleColumnType)objectNameControl.cbName.Text;
			}
			else
			{
				datatype = (OracleColumnType)LocalType.ElemTypeName;
			}
			
			edSpecification2.Enabled = lbSpecification2.Enabled = 
				(datatype.IsNumber && !(edSpecification1.Text.Equals(string.Empty))) ||
				((!datatype.IsNumber && OnWhichPageControlShouldBeLocatedThree((string)datatype)));		
		}

		private void edSpecification_Validated(object sender, EventArgs e)
		{
			// Nothing is parsed unless onCtrlTextChanged armed the flag after a real edit.
			if (!DisableApplyChangings) return;
			DevExpress.XtraEditors.TextEdit ctrl = (DevExpress.XtraEditors.TextEdit)sender;
			int initialValue = 0;

			OracleColumnType datatype;

			if (document.IsNew)
			{
				datatype = (OracleColumnType)objectNameControl.cbName.Text;
			}
			else
			{
				datatype = (OracleColumnType)LocalType.ElemTypeName;
			}
			
			// initialValue holds the model's current value, so it can be restored if parsing or
			// range checks fail.
			if (sender == this.edUpperBound)
			{
				initialValue = LocalType.UpperBound;
			} 
			else if (sender == this.edSpecification1)
			{
				initialValue = OnWhichPageControlShouldBeLocated((string)datatype) ?
					LocalType.Length : LocalType.Precision;
			}
			else if (sender == this.edSpecification2)
			{
				if (OnWhichPageControlShouldBeLocatedThree((string)datatype))
				{
					initialValue = LocalType.Scale;
				}
			}
			
			int result = 0;
			try 
			{
				// An empty box gives 0. The first specification must lie between 1 and 32767;
				// anything outside that range is sent to the catch as an OverflowException.
				if (ctrl.Text != "")
				{
					if (sender == this.edSpecification1)
					{
						int t = Convert.ToInt32(ctrl.Text);
						if (t < 1 || t > 32767)
							throw new OverflowException();
						result = t;
					}
					else
						result = Convert.ToInt32(ctrl.Text);
				}

				if (sender == this.edUpperBound)
				{
					// The upper bound must be positive, so an empty box or 0 also fails and
					// restores the previous value.
					if (result <= 0) 
					{
						throw new DbToolsException(OracleSR.OracleCollectionType_SizeError);
					}
					LocalType.UpperBound = result;
				} 
				else if (sender == this.edSpecification1)
				{
					if (OnWhichPageControlShouldBeLocated((string)datatype))
					{
						LocalType.Length = result;
					}
					else if (OnWhichPageControlShouldBeLocatedTwo((string)datatype))
					{
						LocalType.Precision = result;
					}
				}
				else if (sender == this.edSpecification2)
				{
					if (OnWhichPageControlShouldBeLocatedThree((string)datatype))
					{
						LocalType.Scale = result;
					}
				}
			} 
			catch
			{
				// Any failure, including the DbToolsException above, leaves the model unchanged
				// and puts the previous value back in the box, or clears it when that value was 0.
				if (initialValue != 0)
					ctrl.Text = initialValue.ToString();
				else
					ctrl.Text = "";
			}
			finally
			{
				// Runs on success and failure alike, so the flag is always disarmed after a
				// validation.
				if (!loading)
					OnDbObjectChanged();
				DisableApplyChangings = false;
			}
		}
		private void objectNameControl_DataTypeAdding(object sender, DataTypeAddingEventArgs e)
		{
			OracleColumnType type = new OracleColumnType();
			type.Name = e.DataType;
			// Cancels LOB types other than XMLTYPE, and also ROWID and UROWID, so they cannot be
			// chosen as the element type.
			if (e.DataType != "XMLTYPE" && type.IsBlob || e.DataType == "ROWID" || e.DataType == "UROWID")
			{
				e.Cancel = true;
			}
		}
	}
}
