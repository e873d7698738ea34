/*
 * Edits the parameters of an IDbCommand in place. The user can add, remove, rename and reorder
 * them, and set each one's type, direction, value, size and source mapping. The list view mirrors
 * command.Parameters index for index. FillControls rebuilds the list, each selection change calls
 * SelectedParameterChanged to load the detail controls, and the change handlers write edits back
 * to the selected parameter and set Modified. While controls are filled from a parameter,
 * loadingParam is raised so those handlers do not write back. Virtual members let a subclass
 * supply its own type and direction lists, type get/set and value editor.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

namespace JallaRel.Common.Design 
{
	internal class ParametersFrame : EditorFrame
	{
		/// <summary>
		/// Hides a base member of the same name; GetDefaultParameterName appends a number to it,
		/// giving Param1, Param2 and so on.
		/// </summary>
		new private const string PARAM_NAME = "Param";
		/// <summary>
		/// Formatted with the rejected label when a rename would duplicate an existing parameter
		/// name.
		/// </summary>
		private const string PARAM_EXISTS = "Parameter with name '{0}' already exists.";
		private const string ERROR = "Error";
		
		private System.Windows.Forms.Button btMoveDown;
		private System.Windows.Forms.Button btMoveUp;
		public System.Windows.Forms.ListView lvParamName;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		protected System.Windows.Forms.Button btRemove;
		protected System.Windows.Forms.Button btAdd;
		protected System.Windows.Forms.Label lbParameterName;
		protected System.Windows.Forms.GroupBox panel1;
		public System.Windows.Forms.Label lbSourceVersion;
		public System.Windows.Forms.Label lbSourceColumn;
		public System.Windows.Forms.ComboBox cbSourceVersion;
		public System.Windows.Forms.ComboBox cbSourceColumn;
		protected System.Windows.Forms.Label lbSize;
		protected System.Windows.Forms.TextBox edSize;
		protected System.Windows.Forms.CheckBox cbNull;
		protected System.Windows.Forms.Label lbValue;
		private System.Windows.Forms.Label lbDataType;
		protected System.Windows.Forms.Label lbDirection;
		protected System.Windows.Forms.TextBox edValue;
		protected System.Windows.Forms.ComboBox cbDirection;
		private System.Windows.Forms.ComboBox cbDataType;
		private System.Windows.Forms.ContextMenu cmParameters;
		private System.Windows.Forms.MenuItem miAdd;
		private System.Windows.Forms.MenuItem miEdit;
		private System.Windows.Forms.MenuItem miRemove;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem miMoveUp;
		private System.Windows.Forms.MenuItem miMoveDown;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;		
		/// <summary>
		/// The command whose Parameters collection is changed directly by every handler.
		/// FillControls reads it without a null check, so it must be set first.
		/// </summary>
		private IDbCommand command = null;
		private System.Windows.Forms.ImageList images;
		protected System.Windows.Forms.Button btValue;
		/// <summary>
		/// True while controls are being loaded from a parameter; the TextChanged and
		/// SelectedIndexChanged handlers return early so loading is not taken as a user edit.
		/// </summary>
		protected bool loadingParam = false;
		private bool editableCollection = true;
		/// <summary>
		/// Index last loaded by SelectedParameterChanged. EnabledEditing falls back to it while the
		/// list momentarily has no selection.
		/// </summary>
		private int lastSelected = -1;

		public ParametersFrame()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The combo items are the boxed enum values themselves, so SelectedParameterChanged
			// can find a parameter's type or direction with Items.IndexOf.
			Array values = this.GetDbTypeValues();
			for (int i=0;i<values.Length;i++) 
				this.cbDataType.Items.Add(values.GetValue(i));

			values = this.GetParameterDirection();
			for (int i=0;i<values.Length;i++) 
				this.cbDirection.Items.Add(values.GetValue(i));			

			values = Enum.GetValues(typeof(DataRowVersion));
			for (int i=0;i<values.Length;i++) 
				this.cbSourceVersion.Items.Add(values.GetValue(i));

		}

		/// <summary>
		/// Override to offer a provider-specific type enum; SetDbType and GetDbType must use the
		/// same enum.
		/// </summary>
		protected virtual Array GetDbTypeValues() 
		{
			return Enum.GetValues(typeof(System.Data.DbType));
		}

		protected virtual Array GetParameterDirection() 
		{
			return Enum.GetValues(typeof(System.Data.ParameterDirection));
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Properites
		public IDbCommand Command 
		{
			get { return command; }
			set { command = value; }
		}
		/// <summary>
		/// Returns null when no command is set; an out-of-range index fails in the parameters
		/// collection.
		/// </summary>
		public IDbDataParameter this[int index] 
		{
			get { return command == null ? null :(IDbDataParameter) command.Parameters[index] ; }
		}
		public IDbDataParameter SelectedParameter 
		{
			get 
			{ 
				if (lvParamName.SelectedIndices.Count > 0) 
				{
					return this[lvParamName.SelectedIndices[0]];
				} 
				else 
				{
					return null;
				}
			}
		}
		public IDbDataParameter LastSelectedParameter 
		{
			get 
			{
				// The range check keeps a stale index from failing after parameters were removed;
				// in that case it yields null.
				return  (command != null && lastSelected < command.Parameters.Count && lastSelected > -1) ? 
					this[lastSelected] : null;
			}
		}
		public int SelectedParamIndex 
		{
			get 
			{ 
				if (lvParamName.SelectedIndices.Count > 0) 
				{
					return lvParamName.SelectedIndices[0];
				} else 
				{
					return -1;
				}
			}
			// The setter clears the selection first, so -1 leaves nothing selected. Selecting an
			// item raises SelectedIndexChanged, which loads the detail controls.
			set 
			{
				lvParamName.SelectedItems.Clear();
				if (value != -1) 
				{
					lvParamName.Items[value].Selected = true;
					lvParamName.Items[value].Focused = true;
				}
			}
		}
		//Database specific
		protected virtual Enum GetDbType(int paramIndex) 
		{
			return (Enum)this[paramIndex].DbType;
		}
		//Database specific
		protected virtual void SetDbType(int paramIndex, Enum dbType) 
		{
			this[paramIndex].DbType = (DbType)dbType;
		}

		/// <summary>
		/// Turns adding, renaming and the context menu on or off. Remove and the move buttons are
		/// recomputed from this flag on each selection change and in FillControls.
		/// </summary>
		public bool EditableCollection 
		{
			get { return editableCollection; }
			set 
			{
				editableCollection = value;
				btAdd.Enabled = value;
				lvParamName.LabelEdit = value;
				if (value) 
					lvParamName.ContextMenu = cmParameters;
				else 
					lvParamName.ContextMenu = null;
			}
		}
		#endregion Properites

		#region Methods
		public override void FillControls() 
		{
			// If the old selection index still fits the new count it is kept; otherwise the first
			// parameter is selected. For example, index 2 with only two parameters left falls back
			// to 0.
			int prevSelected = this.SelectedParamIndex;

			this.lvParamName.Items.Clear();

			bool enabled = this.command.Parameters.Count > 0;
			this.EnableControls(enabled);
			this.btRemove.Enabled = enabled && EditableCollection;

			if (enabled) 
			{
				for (int i=0;i<this.command.Parameters.Count;i++) 
				{
					this.lvParamName.Items.Add(this[i].ParameterName);
				}

				if (prevSelected >= 0 && prevSelected < this.command.Parameters.Count) 
				{
					this.SelectedParamIndex = prevSelected;
				}
				else
				{
					this.SelectedParamIndex = 0;
				}

			}
			else
			{
				// With no parameters left, the detail controls are blanked under loadingParam so
				// the handlers do not write to a missing SelectedParameter.
				this.loadingParam = true;
				try
				{
					this.cbDataType.SelectedIndex = -1;
					this.cbDirection.SelectedIndex = -1;
					this.edValue.Text = "";
					this.edSize.Text = "";
					this.cbNull.Checked = false;
					this.cbSourceColumn.Text = "";
					this.cbSourceVersion.SelectedIndex = -1;				
				}
				finally
				{
					this.loadingParam = false;
				}
			}
		}

		public override void GetFromControls() 
		{

		}

		/// <summary>
		/// After the direction rule is applied, the value controls follow the type alone:
		/// DbType.Object disables them. Size is always disabled here, even though EnableControls
		/// enabled it; subclasses may override this.
		/// </summary>
		protected virtual void ParameterDbTypeChanged(Enum dbType) 
		{
			this.SetEnabled(this.EnabledEditing);		

			this.edValue.Enabled = ((DbType)dbType != DbType.Object);
			this.btValue.Enabled = this.edValue.Enabled;
			this.lbValue.Enabled = this.edValue.Enabled;
			this.cbNull.Enabled = this.edValue.Enabled;

			this.lbSize.Enabled = false;
			this.edSize.Enabled = false;
		}

		protected virtual void EnableControls(bool enable) 
		{
			// Value controls stay off for output-only parameters even when enable is true.
			this.SetEnabled(this.EnabledEditing && enable);		

			this.cbDataType.Enabled = enable;
			this.lbDataType.Enabled = enable;

			this.cbDirection.Enabled = enable;
			this.lbDirection.Enabled = enable;

			this.edSize.Enabled = enable;
			this.lbSize.Enabled = enable;


			this.btRemove.Enabled = enable;
			this.btMoveUp.Enabled = enable;
			this.btMoveDown.Enabled = enable;
			

			this.cbSourceColumn.Enabled = enable;
			this.lbSourceColumn.Enabled = enable;
			this.cbSourceVersion.Enabled = enable;
			this.lbSourceVersion.Enabled = enable;
			
		}

		/// <summary>
		/// Loads one parameter into the controls. The type is handled first because
		/// ParameterDbTypeChanged sets cbNull.Enabled, which the null checkbox step below reads.
		/// The final SetEnabled then reapplies the direction rule.
		/// </summary>
		protected virtual void SelectedParameterChanged(int index) 
		{
			this.loadingParam = true;
			this.lastSelected = index;
			try
			{
				// IndexOf gives -1 for a type missing from the list, which leaves the combo blank.
				this.cbDataType.SelectedIndex = this.cbDataType.Items.IndexOf(this.GetDbType(index));
				this.ParameterDbTypeChanged(this.GetDbType(index));

				this.cbDirection.SelectedIndex = this.cbDirection.Items.IndexOf(this[index].Direction);
				this.DisplayValue(this[index]);

				// A size of 0 shows as blank; edSize_Leave maps blank back to 0.
				if (this[index].Size == 0) this.edSize.Text = ""; else this.edSize.Text = this[index].Size.ToString();
				if (this.cbNull.Enabled) 
					this.cbNull.Checked = Utils.IsNull(this[index].Value); 
				else 
					this.cbNull.Checked = false;
	

				this.cbSourceColumn.Text = this[index].SourceColumn;
				this.cbSourceVersion.SelectedItem = this[index].SourceVersion;

				this.SetEnabled(this.EnabledEditing);
			}
			finally
			{
				this.loadingParam = false;
			}

		}

		protected virtual System.Windows.Forms.Form CreateParamValueEditor() 
		{
			return new ParameterValueEditorForm();
		}

		/// <summary>
		/// Searches for the first free name. Each collision bumps the number and restarts the scan,
		/// because the search is not ordered. With Param1 and Param3 present, 1 collides, 2 is
		/// free, and the result is Param2.
		/// </summary>
		private string GetDefaultParameterName() 
		{
			int i = 1;
			int j;
			bool changed;
			do
			{
				changed = false;
				for (j=0;j<this.command.Parameters.Count;j++) 
				{
					if (this[j].ParameterName == PARAM_NAME + i.ToString()) 
					{
						changed = true;
						i++;
						break;
					}
				}
			}while (changed);
			return PARAM_NAME + i.ToString();
		}

		/// <summary>
		/// Shows a null value as empty text. Array elements are joined with "; ", including a
		/// trailing one, and null elements are shown as "(null)": {1, null} becomes "1; (null); ".
		/// </summary>
		protected virtual void DisplayValue(IDbDataParameter parameter) 
		{
			object val = parameter.Value;
			if (Utils.IsNull(val)) 
			{
				this.edValue.Text = String.Empty;
			}
			else
				if (val.GetType().IsArray) 
				{
					StringBuilder sb = new StringBuilder(256);
					foreach(object elem in (Array)val) 
					{
						if (Utils.IsNull(elem)) 
						{
							sb.Append("(null)");
						}
						else 
						{
							sb.Append(elem.ToString());
						}
						sb.Append("; ");
					}
					this.edValue.Text = sb.ToString();
				}
			else
				this.edValue.Text = val.ToString();
		}

		#endregion Methods

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ParametersFrame));
			this.btMoveDown = new System.Windows.Forms.Button();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.btMoveUp = new System.Windows.Forms.Button();
			this.lvParamName = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.btRemove = new System.Windows.Forms.Button();
			this.btAdd = new System.Windows.Forms.Button();
			this.lbParameterName = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.GroupBox();
			this.btValue = new System.Windows.Forms.Button();
			this.cbSourceVersion = new System.Windows.Forms.ComboBox();
			this.cbSourceColumn = new System.Windows.Forms.ComboBox();
			this.edSize = new System.Windows.Forms.TextBox();
			this.cbNull = new System.Windows.Forms.CheckBox();
			this.edValue = new System.Windows.Forms.TextBox();
			this.cbDirection = new System.Windows.Forms.ComboBox();
			this.cbDataType = new System.Windows.Forms.ComboBox();
			this.lbDataType = new System.Windows.Forms.Label();
			this.lbDirection = new System.Windows.Forms.Label();
			this.lbValue = new System.Windows.Forms.Label();
			this.lbSize = new System.Windows.Forms.Label();
			this.lbSourceColumn = new System.Windows.Forms.Label();
			this.lbSourceVersion = new System.Windows.Forms.Label();
			this.cmParameters = new System.Windows.Forms.ContextMenu();
			this.miAdd = new System.Windows.Forms.MenuItem();
			this.miEdit = new System.Windows.Forms.MenuItem();
			this.miRemove = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.miMoveUp = new System.Windows.Forms.MenuItem();
			this.miMoveDown = new System.Windows.Forms.MenuItem();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btMoveDown
			// 
			this.btMoveDown.Enabled = false;
			this.btMoveDown.ImageIndex = 1;
			this.btMoveDown.ImageList = this.images;
			this.btMoveDown.Location = new System.Drawing.Point(169, 52);
			this.btMoveDown.Name = "btMoveDown";
			this.btMoveDown.Size = new System.Drawing.Size(23, 23);
			this.btMoveDown.TabIndex = 17;
			this.btMoveDown.TabStop = false;
			this.btMoveDown.Click += new System.EventHandler(this.btMoveDown_Click);
			// 
			// images
			// 
			this.images.ImageSize = new System.Drawing.Size(16, 16);
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// btMoveUp
			// 
			this.btMoveUp.Enabled = false;
			this.btMoveUp.ImageIndex = 0;
			this.btMoveUp.ImageList = this.images;
			this.btMoveUp.Location = new System.Drawing.Point(169, 24);
			this.btMoveUp.Name = "btMoveUp";
			this.btMoveUp.Size = new System.Drawing.Size(23, 23);
			this.btMoveUp.TabIndex = 16;
			this.btMoveUp.TabStop = false;
			this.btMoveUp.Click += new System.EventHandler(this.btMoveUp_Click);
			// 
			// lvParamName
			// 
			this.lvParamName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.lvParamName.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.columnHeader1});
			this.lvParamName.FullRowSelect = true;
			this.lvParamName.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvParamName.HideSelection = false;
			this.lvParamName.Location = new System.Drawing.Point(8, 24);
			this.lvParamName.MultiSelect = false;
			this.lvParamName.Name = "lvParamName";
			this.lvParamName.Size = new System.Drawing.Size(152, 160);
			this.lvParamName.TabIndex = 11;
			this.lvParamName.View = System.Windows.Forms.View.Details;
			this.lvParamName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvParamName_MouseDown);
			this.lvParamName.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvParamName_MouseUp);
			this.lvParamName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvParamName_KeyUp);
			this.lvParamName.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvParamName_AfterLabelEdit);
			this.lvParamName.SelectedIndexChanged += new System.EventHandler(this.lvParamName_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Parameter Name";
			this.columnHeader1.Width = 148;
			// 
			// btRemove
			// 
			this.btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btRemove.BackColor = System.Drawing.SystemColors.Control;
			this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btRemove.Location = new System.Drawing.Point(88, 195);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(73, 23);
			this.btRemove.TabIndex = 13;
			this.btRemove.Text = "Remove";
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// btAdd
			// 
			this.btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btAdd.BackColor = System.Drawing.SystemColors.Control;
			this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAdd.Location = new System.Drawing.Point(8, 195);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(73, 23);
			this.btAdd.TabIndex = 12;
			this.btAdd.Text = "Add";
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// lbParameterName
			// 
			this.lbParameterName.AutoSize = true;
			this.lbParameterName.Location = new System.Drawing.Point(8, 8);
			this.lbParameterName.Name = "lbParameterName";
			this.lbParameterName.Size = new System.Drawing.Size(88, 17);
			this.lbParameterName.TabIndex = 15;
			this.lbParameterName.Text = "Parameter Name";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.btValue);
			this.panel1.Controls.Add(this.cbSourceVersion);
			this.panel1.Controls.Add(this.cbSourceColumn);
			this.panel1.Controls.Add(this.edSize);
			this.panel1.Controls.Add(this.cbNull);
			this.panel1.Controls.Add(this.edValue);
			this.panel1.Controls.Add(this.cbDirection);
			this.panel1.Controls.Add(this.cbDataType);
			this.panel1.Controls.Add(this.lbDataType);
			this.panel1.Controls.Add(this.lbDirection);
			this.panel1.Controls.Add(this.lbValue);
			this.panel1.Controls.Add(this.lbSize);
			this.panel1.Controls.Add(this.lbSourceColumn);
			this.panel1.Controls.Add(this.lbSourceVersion);
			this.panel1.Location = new System.Drawing.Point(201, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(272, 212);
			this.panel1.TabIndex = 14;
			this.panel1.TabStop = false;
			// 
			// btValue
			// 
			this.btValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btValue.BackColor = System.Drawing.SystemColors.Control;
			this.btValue.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btValue.Location = new System.Drawing.Point(235, 79);
			this.btValue.Name = "btValue";
			this.btValue.Size = new System.Drawing.Size(27, 21);
			this.btValue.TabIndex = 7;
			this.btValue.Text = "...";
			this.btValue.Click += new System.EventHandler(this.btValue_Click);
			// 
			// cbSourceVersion
			// 
			this.cbSourceVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbSourceVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSourceVersion.Location = new System.Drawing.Point(152, 175);
			this.cbSourceVersion.Name = "cbSourceVersion";
			this.cbSourceVersion.Size = new System.Drawing.Size(110, 21);
			this.cbSourceVersion.TabIndex = 14;
			this.cbSourceVersion.SelectedIndexChanged += new System.EventHandler(this.cbSourceVersion_SelectedIndexChanged);
			// 
			// cbSourceColumn
			// 
			this.cbSourceColumn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cbSourceColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.cbSourceColumn.Location = new System.Drawing.Point(8, 175);
			this.cbSourceColumn.Name = "cbSourceColumn";
			this.cbSourceColumn.Size = new System.Drawing.Size(136, 21);
			this.cbSourceColumn.TabIndex = 12;
			this.cbSourceColumn.TextChanged += new System.EventHandler(this.edSize_TextChanged);
			this.cbSourceColumn.Leave += new System.EventHandler(this.cbSourceColumn_Leave);
			// 
			// edSize
			// 
			this.edSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.edSize.Enabled = false;
			this.edSize.Location = new System.Drawing.Point(152, 126);
			this.edSize.Name = "edSize";
			this.edSize.Size = new System.Drawing.Size(110, 21);
			this.edSize.TabIndex = 10;
			this.edSize.Text = "";
			this.edSize.TextChanged += new System.EventHandler(this.edSize_TextChanged);
			this.edSize.Leave += new System.EventHandler(this.edSize_Leave);
			// 
			// cbNull
			// 
			this.cbNull.Location = new System.Drawing.Point(8, 116);
			this.cbNull.Name = "cbNull";
			this.cbNull.Size = new System.Drawing.Size(96, 32);
			this.cbNull.TabIndex = 8;
			this.cbNull.Text = "Null Value";
			this.cbNull.Click += new System.EventHandler(this.cbNull_Click);
			// 
			// edValue
			// 
			this.edValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.edValue.Location = new System.Drawing.Point(8, 79);
			this.edValue.Name = "edValue";
			this.edValue.Size = new System.Drawing.Size(222, 21);
			this.edValue.TabIndex = 6;
			this.edValue.Text = "";
			this.edValue.TextChanged += new System.EventHandler(this.edValue_TextChanged);
			this.edValue.Leave += new System.EventHandler(this.edValue_Leave);
			// 
			// cbDirection
			// 
			this.cbDirection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDirection.DropDownWidth = 72;
			this.cbDirection.Location = new System.Drawing.Point(152, 31);
			this.cbDirection.Name = "cbDirection";
			this.cbDirection.Size = new System.Drawing.Size(110, 21);
			this.cbDirection.TabIndex = 4;
			this.cbDirection.SelectedIndexChanged += new System.EventHandler(this.cbDirection_SelectedIndexChanged);
			// 
			// cbDataType
			// 
			this.cbDataType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDataType.DropDownWidth = 182;
			this.cbDataType.Location = new System.Drawing.Point(8, 31);
			this.cbDataType.Name = "cbDataType";
			this.cbDataType.Size = new System.Drawing.Size(136, 21);
			this.cbDataType.TabIndex = 2;
			this.cbDataType.SelectedIndexChanged += new System.EventHandler(this.cbDataType_SelectedIndexChanged);
			// 
			// lbDataType
			// 
			this.lbDataType.AutoSize = true;
			this.lbDataType.Location = new System.Drawing.Point(8, 14);
			this.lbDataType.Name = "lbDataType";
			this.lbDataType.Size = new System.Drawing.Size(56, 17);
			this.lbDataType.TabIndex = 1;
			this.lbDataType.Text = "Data Type";
			// 
			// lbDirection
			// 
			this.lbDirection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbDirection.AutoSize = true;
			this.lbDirection.Location = new System.Drawing.Point(152, 15);
			this.lbDirection.Name = "lbDirection";
			this.lbDirection.Size = new System.Drawing.Size(49, 17);
			this.lbDirection.TabIndex = 3;
			this.lbDirection.Text = "Direction";
			// 
			// lbValue
			// 
			this.lbValue.AutoSize = true;
			this.lbValue.Location = new System.Drawing.Point(8, 62);
			this.lbValue.Name = "lbValue";
			this.lbValue.Size = new System.Drawing.Size(32, 17);
			this.lbValue.TabIndex = 5;
			this.lbValue.Text = "Value";
			// 
			// lbSize
			// 
			this.lbSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbSize.AutoSize = true;
			this.lbSize.Location = new System.Drawing.Point(152, 111);
			this.lbSize.Name = "lbSize";
			this.lbSize.Size = new System.Drawing.Size(24, 17);
			this.lbSize.TabIndex = 9;
			this.lbSize.Text = "Size";
			// 
			// lbSourceColumn
			// 
			this.lbSourceColumn.AutoSize = true;
			this.lbSourceColumn.Location = new System.Drawing.Point(8, 158);
			this.lbSourceColumn.Name = "lbSourceColumn";
			this.lbSourceColumn.Size = new System.Drawing.Size(79, 17);
			this.lbSourceColumn.TabIndex = 11;
			this.lbSourceColumn.Text = "Source Column";
			// 
			// lbSourceVersion
			// 
			this.lbSourceVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbSourceVersion.AutoSize = true;
			this.lbSourceVersion.Location = new System.Drawing.Point(152, 159);
			this.lbSourceVersion.Name = "lbSourceVersion";
			this.lbSourceVersion.Size = new System.Drawing.Size(79, 17);
			this.lbSourceVersion.TabIndex = 13;
			this.lbSourceVersion.Text = "Source Version";
			// 
			// cmParameters
			// 
			this.cmParameters.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.miAdd,
																						 this.miEdit,
																						 this.miRemove,
																						 this.menuItem4,
																						 this.miMoveUp,
																						 this.miMoveDown});
			this.cmParameters.Popup += new System.EventHandler(this.cmParameters_Popup);
			// 
			// miAdd
			// 
			this.miAdd.Index = 0;
			this.miAdd.Text = "Add";
			this.miAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// miEdit
			// 
			this.miEdit.Index = 1;
			this.miEdit.Text = "Edit";
			this.miEdit.Click += new System.EventHandler(this.miEdit_Click);
			// 
			// miRemove
			// 
			this.miRemove.Index = 2;
			this.miRemove.Text = "Remove";
			this.miRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 3;
			this.menuItem4.Text = "-";
			// 
			// miMoveUp
			// 
			this.miMoveUp.Index = 4;
			this.miMoveUp.Text = "Move Up";
			this.miMoveUp.Click += new System.EventHandler(this.btMoveUp_Click);
			// 
			// miMoveDown
			// 
			this.miMoveDown.Index = 5;
			this.miMoveDown.Text = "Move Down";
			this.miMoveDown.Click += new System.EventHandler(this.btMoveDown_Click);
			// 
			// ParametersFrame
			// 
			this.Controls.Add(this.btMoveDown);
			this.Controls.Add(this.btMoveUp);
			this.Controls.Add(this.lvParamName);
			this.Controls.Add(this.btRemove);
			this.Controls.Add(this.btAdd);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lbParameterName);
			this.Name = "ParametersFrame";
			this.Load += new System.EventHandler(this.ParametersFrame_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvParamName_MouseUp);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void lvParamName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// While the selection moves, the ListView can report no selection even though items
			// exist; that case is ignored so the panel keeps the last parameter.
			if (this.SelectedParamIndex == -1 && this.lvParamName.Items.Count > 0) return;
			if (this.SelectedParamIndex != -1)
				this.SelectedParameterChanged(this.SelectedParamIndex);
			// Move Up needs a parameter above the selected one, and Move Down needs one below it.
			this.btMoveUp.Enabled = this.EditableCollection && this.SelectedParamIndex > 0;
			this.btMoveDown.Enabled = this.EditableCollection && this.SelectedParamIndex >= 0 && this.SelectedParamIndex < this.lvParamName.Items.Count-1;
			this.btRemove.Enabled = this.EditableCollection && this.SelectedParamIndex >= 0;
		}

		/// <summary>
		/// Applies a new type to the selected parameter. If the provider rejects the type, it
		/// reports this and stops before the value is touched. Otherwise the current text is
		/// assigned again, and a value the parameter rejects is cleared to null.
		/// </summary>
		private void cbDataType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.loadingParam) return;

			IDataParameter param = SelectedParameter;
			Enum dbType = (Enum)this.cbDataType.Items[this.cbDataType.SelectedIndex];
			
			try 
			{
				SetDbType(SelectedParamIndex, dbType);
			}
			catch (System.NotSupportedException ex) 
			{
				MessageBox.Show("Type is not supported by current provider: " + ex.Message, "Not supported type",
					MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				return;
			}

			try 
			{
				if (this.edValue.Text == "") param.Value = null;
				else
					if (this.edValue.Enabled) param.Value = this.edValue.Text;
			}
			catch {param.Value = null; this.edValue.Text = "";}
			this.ParameterDbTypeChanged(dbType);
			this.cbNull.Checked = Utils.IsNull(param.Value);
			this.Modified = true;
		}

		/// <summary>
		/// Values are editable only for Input and InputOutput parameters. With nothing selected it
		/// checks the last selected parameter, and with none at all it allows editing.
		/// </summary>
		private bool EnabledEditing 
		{
			get 
			{
				if (this.SelectedParameter != null) 
				{
					return this.SelectedParameter.Direction == ParameterDirection.Input ||  
						this.SelectedParameter.Direction == ParameterDirection.InputOutput;
				}
				else 
				{
					return this.LastSelectedParameter == null || 
						(this.LastSelectedParameter.Direction == ParameterDirection.Input ||  
						 this.LastSelectedParameter.Direction == ParameterDirection.InputOutput);
				}
			}
		}

		private void SetEnabled(bool value) 
		{
			// The direction rule is always ANDed in, so callers can only narrow what
			// EnabledEditing allows.
			bool val = value && this.EnabledEditing;
			this.edValue.Enabled = val;
			this.lbValue.Enabled = val;
			
			this.btValue.Enabled = val;
			this.cbNull.Enabled = val;

		}
		private void cbDirection_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.loadingParam) return;

			// Changing the direction immediately re-evaluates whether the value can be edited.
			this.SelectedParameter.Direction = (ParameterDirection)this.cbDirection.Items[this.cbDirection.SelectedIndex];
			this.SetEnabled(this.EnabledEditing);
			this.Modified = true;
		}

		private void edValue_TextChanged(object sender, System.EventArgs e)
		{
			if (this.loadingParam) return;
			// Typing a value unchecks Null. The value itself is written to the parameter only in
			// edValue_Leave.
			if (this.cbNull.Checked && this.edValue.Text != "") 
				this.cbNull.Checked = false;
			this.Modified = true;
		}

		private void edValue_Leave(object sender, System.EventArgs e)
		{
			if (this.edValue.Text == "") 
			{
				// Empty text becomes null; anything else is stored as the raw string, not
				// converted to the parameter's type.
				this.SelectedParameter.Value = null;
			}
			else
			{
				this.SelectedParameter.Value = this.edValue.Text;
			}
		}

		private void cbNull_Click(object sender, System.EventArgs e)
		{
			// Only checking the box acts. It clears the value and reloads the controls so the text
			// box empties; unchecking changes nothing.
			if (this.cbNull.Checked) 
			{
				this.SelectedParameter.Value = null;
				this.SelectedParameterChanged(this.SelectedParamIndex);
			}
		}

		/// <summary>
		/// Also wired to cbSourceColumn.TextChanged; it only marks the frame modified.
		/// </summary>
		private void edSize_TextChanged(object sender, System.EventArgs e)
		{
			if (this.loadingParam) return;
			this.Modified = true;
		}

		private void edSize_Leave(object sender, System.EventArgs e)
		{
			// Blank text stores 0; Convert.ToInt32 throws FormatException on non-numeric text.
			if (Utils.IsEmpty(this.edSize.Text)) this.SelectedParameter.Size = 0; 
			else this.SelectedParameter.Size = Convert.ToInt32(this.edSize.Text);
		}

		private void cbSourceColumn_Leave(object sender, System.EventArgs e)
		{
			if (this.SelectedParamIndex >= 0)
				this.SelectedParameter.SourceColumn = this.cbSourceColumn.Text;

		}

		private void cbSourceVersion_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.loadingParam) return;
			if (this.SelectedParamIndex >= 0)
				this.SelectedParameter.SourceVersion = (DataRowVersion)this.cbSourceVersion.SelectedItem;
			this.Modified = true;
		}

		/// <summary>
		/// Creates the parameter through the command so it has the provider's type, appends it with
		/// a free default name, selects it and opens its label for renaming.
		/// </summary>
		private void btAdd_Click(object sender, System.EventArgs e)
		{
			IDataParameter param = command.CreateParameter();
			param.ParameterName = GetDefaultParameterName();
			command.Parameters.Add(param);
			ListViewItem item = this.lvParamName.Items.Add(param.ParameterName);
			this.EnableControls(true);
			
			// The new parameter is last, so it can move up only if another parameter exists.
			this.btMoveUp.Enabled = this.command.Parameters.Count > 1;
			item.Selected = true;
			item.Focused = true;
			this.SelectedParameterChanged(item.Index);

			item.BeginEdit();
			this.Modified = true;
		}

		/// <summary>
		/// After removing the parameter, the one before it is selected, or the new first one when
		/// index 0 was removed: removing index 2 of 4 selects 1. Removing the last parameter
		/// rebuilds through FillControls, which clears the panel.
		/// </summary>
		private void btRemove_Click(object sender, System.EventArgs e)
		{
			int index = this.SelectedParamIndex;
			this.command.Parameters.RemoveAt(index);

			if (this.command.Parameters.Count > 0) 
			{
				this.lvParamName.Items.RemoveAt(index);
				if (index > 0) 
					this.SelectedParamIndex = index - 1;
				else
					this.SelectedParamIndex = index;
			}
			else
				this.FillControls();

			this.Modified = true;

		}

		/// <summary>
		/// Inserts a copy of the item one place higher, then removes the original, which the insert
		/// pushed to index + 1. With A,B,C and B selected, insert at 0 gives B,A,B,C, then removing
		/// 2 gives B,A,C.
		/// </summary>
		private void btMoveUp_Click(object sender, System.EventArgs e)
		{
			IDataParameter param = SelectedParameter;
			int index = SelectedParamIndex;

			this.command.Parameters.Remove(param);
			this.command.Parameters.Insert(index - 1, param);

			this.lvParamName.Items.Insert(index - 1, param.ParameterName);
			this.lvParamName.Items.RemoveAt(index + 1);

			this.SelectedParamIndex = index - 1;

			this.Modified = true;
		}

		/// <summary>
		/// Inserts at index + 2, after the next item, then removes the original still at index.
		/// With A,B,C and B selected, insert at 3 gives A,B,C,B, then removing 1 gives A,C,B, and
		/// index 2 is selected.
		/// </summary>
		private void btMoveDown_Click(object sender, System.EventArgs e)
		{
			IDataParameter param = this.SelectedParameter;
			int index = this.SelectedParamIndex;

			this.command.Parameters.Remove(param);
			this.command.Parameters.Insert(index + 1, param);

			this.lvParamName.Items.Insert(index + 2, param.ParameterName);
			this.lvParamName.Items.RemoveAt(index);
			
			this.SelectedParamIndex = index + 1;

			this.Modified = true;
		}

		/// <summary>
		/// Also wired to the frame's own MouseUp. A release inside the list bounds but not over an
		/// item selects the last parameter, so the panel does not go empty.
		/// </summary>
		private void lvParamName_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Y < this.lvParamName.Height + this.lvParamName.Top && 
				e.Y > this.lvParamName.Top && 
				e.X < this.lvParamName.Width + this.lvParamName.Left && 
				e.X > this.lvParamName.Left &&
				this.lvParamName.Items.Count > 0) 
			{
				Point pt = this.lvParamName.PointToClient(Cursor.Position);
				if (this.lvParamName.GetItemAt(pt.X, pt.Y) == null)
					this.SelectedParamIndex = this.lvParamName.Items.Count-1;
			}
		}

		private void lvParamName_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// An empty name is refused silently; a name that IndexOf already finds in the
			// collection is refused with a warning.
			if (Utils.IsEmpty(e.Label)) 
			{
				e.CancelEdit = true;
				return;
			}

			if (this.command.Parameters.IndexOf(e.Label) != -1) 
			{
				MessageBox.Show(string.Format(PARAM_EXISTS, e.Label), ERROR,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				e.CancelEdit = true;
				return;
			}
			((IDataParameter)this.command.Parameters[e.Item]).ParameterName = e.Label;
			this.Modified = true;
		}

		/// <summary>
		/// F2 renames, Delete removes and Insert adds. Delete and Insert go through the buttons so
		/// their Enabled state gates the shortcuts.
		/// </summary>
		private void lvParamName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F2 && this.SelectedParamIndex >= 0 && this.lvParamName.LabelEdit) 
			{
				this.lvParamName.Items[this.SelectedParamIndex].BeginEdit();
				e.Handled = true;
				return;				
			}
			if (e.KeyCode == Keys.Delete && this.btRemove.Enabled) 
			{
				this.btRemove.PerformClick();
				e.Handled = true;
				return;				
			}
			if (e.KeyCode == Keys.Insert && this.btAdd.Enabled) 
			{
				this.btAdd.PerformClick();
				e.Handled = true;
			}
		}

		private void cmParameters_Popup(object sender, System.EventArgs e)
		{
			miEdit.Enabled = SelectedParamIndex >= 0;
			miRemove.Enabled = miEdit.Enabled;
			// The move items copy the buttons' state, which lvParamName_SelectedIndexChanged
			// computed.
			miMoveDown.Enabled = btMoveDown.Enabled;
			miMoveUp.Enabled = btMoveUp.Enabled;
		}

		private void miEdit_Click(object sender, System.EventArgs e)
		{
			this.lvParamName.Items[this.SelectedParamIndex].BeginEdit();
		}

		private void btValue_Click(object sender, System.EventArgs e)
		{
			// The factory result is cast to ParameterValueEditorForm, so an override of
			// CreateParamValueEditor must return that type or a subclass of it. After OK only the
			// displayed text is refreshed.
			ParameterValueEditorForm editor = (ParameterValueEditorForm)this.CreateParamValueEditor();			
			editor.Parameter = this.SelectedParameter;
			if (editor.ShowDialog() == DialogResult.OK) 
			{
				this.DisplayValue(this.SelectedParameter);
			}
		}

		private void lvParamName_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Moves focus to the list on press, so any pending Leave handler writes its field back
			// first.
			this.lvParamName.Select();
		}

		private void ParametersFrame_Load(object sender, System.EventArgs e)
		{
		
		}
		#endregion

	}
}
