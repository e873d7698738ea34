/*
 * Lets a user view and edit the parameter collection of the IDbCommand assigned through Command.
 * FillControls rebuilds the name list from Command.Parameters and selects a row, and each
 * selection copies that parameter's type, direction, value, size, source column and source version
 * into the detail controls. Edits flow back to the selected parameter either at once in change
 * handlers or when a text box loses focus, and set Modified. The loadingParam flag is raised while
 * controls are filled from a parameter, so their change handlers do not write the loaded values
 * back. Command must be set before FillControls or the add, remove and move handlers run, since
 * they use it without a null check.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Win32;

namespace JallaRel.Common.Design
{
    public class ParametersFrame : EditorFrame
    {
		/// <summary>
		/// Prefix for generated names; GetDefaultParameterName appends a counter starting at 1.
		/// </summary>
		private const string PARAM_NAME = "newParam";
		/// <summary>
		/// The {0} placeholder receives the rejected label text.
		/// </summary>
		private const string PARAM_EXISTS = "Parameter with name '{0}' already exists.";
		private const string ERROR = "Error";

		private System.Windows.Forms.Button btMoveDown;
		private System.Windows.Forms.Button btMoveUp;
		/// <summary>
		/// Holds one item per parameter, in the same order as Command.Parameters, so a list index
		/// is also a collection index; every handler that adds, removes or moves keeps both in
		/// step.
		/// </summary>
		public System.Windows.Forms.ListView lvParamName;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Button btRemove;
		private System.Windows.Forms.Button btAdd;
		private System.Windows.Forms.Label lbParameterName;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label lbSourceVersion;
		private System.Windows.Forms.Label lbSourceColumn;
		private System.Windows.Forms.ComboBox cbSourceVersion;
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
		private System.Windows.Forms.ImageList imageList;
		private System.Data.IDbCommand command;
		private System.ComponentModel.IContainer components = null;
		private bool editableCollection = true;
		/// <summary>
		/// True while controls are filled in code; change handlers return early so loading does not
		/// mark the frame modified or overwrite the parameter.
		/// </summary>
		private bool loadingParam;

		public ParametersFrame()
        {
          InitializeComponent();

		  // Items are boxed enum values, so later IndexOf lookups match by value, not by display
		  // text.
		  Array values = this.GetDbTypeValues();
		  for (int i = 0; i < values.Length; i++)
			  this.cbDataType.Items.Add(values.GetValue(i));

		  values = Enum.GetValues(typeof(System.Data.ParameterDirection));
		  for (int i = 0; i < values.Length; i++)
			  this.cbDirection.Items.Add(values.GetValue(i));

		  values = Enum.GetValues(typeof(System.Data.DataRowVersion));
		  for (int i = 0; i < values.Length; i++)
			  this.cbSourceVersion.Items.Add(values.GetValue(i));
        }

		/// <summary>
		/// Derived frames can supply a provider-specific type enum here; GetDbType, SetDbType and
		/// ParameterDbTypeChanged cast to DbType and must then be overridden to match.
		/// </summary>
		protected virtual Array GetDbTypeValues()
		{
		  return Enum.GetValues(typeof(System.Data.DbType));
		}

        protected override void Dispose( bool disposing )
        {
            if( disposing ) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

	    public IDbCommand Command
	    {
		    get { return this.command; }
		    set { command = value; }
	    }

        /// <summary>
        /// Returns null only when Command is null; the index is passed to the collection indexer
        /// unchecked, so -1 or an out-of-range value fails there.
        /// </summary>
        public IDbDataParameter GetParameter(int index)
        {
            if (Command != null)
                return (IDbDataParameter)Command.Parameters[index];
            else 
                return null;
        }

		protected virtual Enum GetDbType(int paramIndex)
		{
			return (Enum)this.GetParameter(paramIndex).DbType;
		}
		
		protected virtual void SetDbType(int paramIndex, Enum dbType)
		{
			this.GetParameter(paramIndex).DbType = (DbType)dbType;
		}

		/// <summary>
		/// Only Add, label editing and the context menu follow this setter; Remove and Move buttons
		/// pick up the new value the next time FillControls or a selection change recomputes them.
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

        /// <summary>
        /// -1 means no row is selected; the setter expects a valid index or -1.
        /// </summary>
        public int SelectedParamIndex
        {
			get
			{
				if (lvParamName.SelectedIndices.Count > 0)
					return lvParamName.SelectedIndices[0];
				else
					return -1;
			}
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

        public override void FillControls()
        {
			// Read before Items.Clear, which drops the selection.
			int curIndex = SelectedParamIndex;
            lvParamName.Items.Clear();
            bool enab = Command.Parameters.Count > 0;
			EnableControls(enab);
            btRemove.Enabled = enab && EditableCollection;

            if (enab)
            {
                for (int i = 0; i < Command.Parameters.Count; i++)
                    lvParamName.Items.Add(GetParameter(i).ParameterName);
				// Restores the old row if it still exists, else the first; e.g. old index 3 with
				// two parameters left selects 0.
				if ((curIndex >= 0) && (curIndex < Command.Parameters.Count))
					SelectedParamIndex = curIndex;
				else
					SelectedParamIndex = 0;
            }
			else
			{
				// Clearing the combos and text boxes raises change events; the flag keeps them
				// from touching a parameter when none exists.
				loadingParam = true;
				try
				{
					cbDataType.SelectedIndex = -1;
					cbDirection.SelectedIndex = -1;
					edValue.Text = "";
					edSize.Text = "";
					cbNull.Checked = false;
					cbSourceColumn.Text = "";
					cbSourceVersion.SelectedIndex = -1;
				}
				finally
				{
					loadingParam = false;
				}
			}
        }

        /// <summary>
        /// Empty because every edit is written to the parameter directly by the event handlers.
        /// </summary>
        public override void GetFromControls()
        {
        }

		/// <summary>
		/// Type Object disables value, null and direction entry; the size controls are disabled
		/// whatever the type.
		/// </summary>
		protected virtual void ParameterDbTypeChanged(Enum dbType)
		{
			edValue.Enabled = (DbType)dbType != DbType.Object;
			lbValue.Enabled = edValue.Enabled;
			cbNull.Enabled = edValue.Enabled;
			lbDirection.Enabled = edValue.Enabled;
			cbDirection.Enabled = edValue.Enabled;
			lbSize.Enabled = false;
			edSize.Enabled = false;
		}
        
		private void EnableControls(bool enable)
        {
            cbDataType.Enabled = enable;
            lbDataType.Enabled = enable;

            cbDirection.Enabled = enable;
            lbDirection.Enabled = enable;

            edValue.Enabled = enable;
            lbValue.Enabled = enable;
            cbNull.Enabled = enable;
            lbSize.Enabled = enable;
            edSize.Enabled = enable;

            btRemove.Enabled = enable;
            btMoveUp.Enabled = enable;
            btMoveDown.Enabled = enable;

            cbSourceColumn.Enabled = enable;
            lbSourceColumn.Enabled = enable;
            cbSourceVersion.Enabled = enable;
            lbSourceVersion.Enabled = enable;
        }

        /// <summary>
        /// Copies every property of the parameter at index into the detail controls.
        /// </summary>
        private void SelectedParameterChanged(int index)
        {
			loadingParam = true;
			try
			{
				// IndexOf gives -1 when the parameter's type is not among the items, which leaves
				// the combo empty.
				cbDataType.SelectedIndex = cbDataType.Items.IndexOf(GetDbType(index));
				ParameterDbTypeChanged(GetDbType(index));
				// The combo is filled from Enum.GetValues(ParameterDirection) in value order, and
				// the enum values are not contiguous, so the item is looked up by its value rather
				// than derived from it.
				cbDirection.SelectedIndex = cbDirection.Items.IndexOf(GetParameter(index).Direction);
				if (this.GetParameter(index).Value == null)
					edValue.Text = string.Empty;
				else
					edValue.Text = GetParameter(index).Value.ToString();
				// A size of 0 is shown blank; edSize_Leave maps blank back to 0.
				if (this.GetParameter(index).Size == 0)
				  edSize.Text = "";
				else
				  edSize.Text = GetParameter(index).Size.ToString();
				// Depends on ParameterDbTypeChanged above having set cbNull.Enabled, so those two
				// steps must stay in this order.
				if (cbNull.Enabled)
					cbNull.Checked = this.GetParameter(index).Value == null || this.GetParameter(index).Value == System.DBNull.Value;
				else
					cbNull.Checked = false;
				cbSourceColumn.Text = GetParameter(index).SourceColumn;
				cbSourceVersion.SelectedItem = GetParameter(index).SourceVersion; 
			}
			finally
			{
				loadingParam = false;
			}
    	}

		/// <summary>
		/// Finds the lowest free newParamN. E.g. with newParam1 and newParam2 present: 1 matches,
		/// index becomes 2 and the scan restarts; 2 matches, index 3; no match, so newParam3 is
		/// returned. The full rescan is needed because names can be in any order.
		/// </summary>
		private string GetDefaultParameterName()
		{
			bool found;
			int i, index = 1;
			
			do
			{
				found = false;
				for (i = 0; i < Command.Parameters.Count; i++)
					if (this.GetParameter(i).ParameterName == PARAM_NAME + index.ToString()) 
					{
						found = true;
						index++;
						break;
					}
			} while (found);
			
			return PARAM_NAME + index.ToString();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ParametersFrame));
			this.btMoveDown = new System.Windows.Forms.Button();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.btMoveUp = new System.Windows.Forms.Button();
			this.lvParamName = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.btRemove = new System.Windows.Forms.Button();
			this.btAdd = new System.Windows.Forms.Button();
			this.lbParameterName = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lbSourceVersion = new System.Windows.Forms.Label();
			this.lbSourceColumn = new System.Windows.Forms.Label();
			this.cbSourceVersion = new System.Windows.Forms.ComboBox();
			this.cbSourceColumn = new System.Windows.Forms.ComboBox();
			this.lbSize = new System.Windows.Forms.Label();
			this.edSize = new System.Windows.Forms.TextBox();
			this.cbNull = new System.Windows.Forms.CheckBox();
			this.lbValue = new System.Windows.Forms.Label();
			this.lbDataType = new System.Windows.Forms.Label();
			this.lbDirection = new System.Windows.Forms.Label();
			this.edValue = new System.Windows.Forms.TextBox();
			this.cbDirection = new System.Windows.Forms.ComboBox();
			this.cbDataType = new System.Windows.Forms.ComboBox();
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
			this.btMoveDown.Image = ((System.Drawing.Bitmap)(resources.GetObject("btMoveDown.Image")));
			this.btMoveDown.ImageIndex = 1;
			this.btMoveDown.ImageList = this.imageList;
			this.btMoveDown.Location = new System.Drawing.Point(169, 52);
			this.btMoveDown.Name = "btMoveDown";
			this.btMoveDown.Size = new System.Drawing.Size(23, 23);
			this.btMoveDown.TabIndex = 17;
			this.btMoveDown.TabStop = false;
			this.btMoveDown.Click += new System.EventHandler(this.btMoveDown_Click);
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.White;
			// 
			// btMoveUp
			// 
			this.btMoveUp.Enabled = false;
			this.btMoveUp.Image = ((System.Drawing.Bitmap)(resources.GetObject("btMoveUp.Image")));
			this.btMoveUp.ImageIndex = 0;
			this.btMoveUp.ImageList = this.imageList;
			this.btMoveUp.Location = new System.Drawing.Point(169, 24);
			this.btMoveUp.Name = "btMoveUp";
			this.btMoveUp.Size = new System.Drawing.Size(23, 23);
			this.btMoveUp.TabIndex = 16;
			this.btMoveUp.TabStop = false;
			this.btMoveUp.Click += new System.EventHandler(this.btMoveUp_Click);
			// 
			// lvParamName
			// 
			this.lvParamName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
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
			this.lvParamName.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvParamName_MouseUp);
			this.lvParamName.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvParamName_AfterLabelEdit);
			this.lvParamName.SelectedIndexChanged += new System.EventHandler(this.lvParamName_SelectedIndexChanged);
			this.lvParamName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvParamName_KeyUp);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Parameter Name";
			this.columnHeader1.Width = 148;
			// 
			// btRemove
			// 
			this.btRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btRemove.Location = new System.Drawing.Point(88, 195);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(73, 25);
			this.btRemove.TabIndex = 13;
			this.btRemove.Text = "Remove";
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// btAdd
			// 
			this.btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btAdd.Location = new System.Drawing.Point(8, 195);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(73, 25);
			this.btAdd.TabIndex = 12;
			this.btAdd.Text = "Add";
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// lbParameterName
			// 
			this.lbParameterName.AutoSize = true;
			this.lbParameterName.Location = new System.Drawing.Point(8, 8);
			this.lbParameterName.Name = "lbParameterName";
			this.lbParameterName.Size = new System.Drawing.Size(88, 14);
			this.lbParameterName.TabIndex = 15;
			this.lbParameterName.Text = "Parameter Name";
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.cbSourceVersion,
																				 this.cbSourceColumn,
																				 this.edSize,
																				 this.cbNull,
																				 this.edValue,
																				 this.cbDirection,
																				 this.cbDataType,
																				 this.lbDataType,
																				 this.lbDirection,
																				 this.lbValue,
																				 this.lbSize,
																				 this.lbSourceColumn,
																				 this.lbSourceVersion});
			this.panel1.Location = new System.Drawing.Point(201, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(272, 212);
			this.panel1.TabIndex = 14;
			// 
			// lbSourceVersion
			// 
			this.lbSourceVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbSourceVersion.AutoSize = true;
			this.lbSourceVersion.Location = new System.Drawing.Point(152, 165);
			this.lbSourceVersion.Name = "lbSourceVersion";
			this.lbSourceVersion.Size = new System.Drawing.Size(79, 14);
			this.lbSourceVersion.TabIndex = 12;
			this.lbSourceVersion.Text = "Source Version";
			// 
			// lbSourceColumn
			// 
			this.lbSourceColumn.AutoSize = true;
			this.lbSourceColumn.Location = new System.Drawing.Point(8, 165);
			this.lbSourceColumn.Name = "lbSourceColumn";
			this.lbSourceColumn.Size = new System.Drawing.Size(79, 14);
			this.lbSourceColumn.TabIndex = 11;
			this.lbSourceColumn.Text = "Source Column";
			// 
			// cbSourceVersion
			// 
			this.cbSourceVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbSourceVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSourceVersion.Location = new System.Drawing.Point(152, 181);
			this.cbSourceVersion.Name = "cbSourceVersion";
			this.cbSourceVersion.Size = new System.Drawing.Size(110, 21);
			this.cbSourceVersion.TabIndex = 9;
			this.cbSourceVersion.SelectedIndexChanged += new System.EventHandler(this.cbSourceVersion_SelectedIndexChanged);
			// 
			// cbSourceColumn
			// 
			this.cbSourceColumn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbSourceColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.cbSourceColumn.Location = new System.Drawing.Point(8, 181);
			this.cbSourceColumn.Name = "cbSourceColumn";
			this.cbSourceColumn.Size = new System.Drawing.Size(136, 21);
			this.cbSourceColumn.TabIndex = 8;
			this.cbSourceColumn.TextChanged += new System.EventHandler(this.edSize_TextChanged);
			this.cbSourceColumn.Leave += new System.EventHandler(this.cbSourceColumn_Leave);
			// 
			// lbSize
			// 
			this.lbSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbSize.AutoSize = true;
			this.lbSize.Location = new System.Drawing.Point(152, 104);
			this.lbSize.Name = "lbSize";
			this.lbSize.Size = new System.Drawing.Size(24, 14);
			this.lbSize.TabIndex = 8;
			this.lbSize.Text = "Size";
			// 
			// edSize
			// 
			this.edSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.edSize.Enabled = false;
			this.edSize.Location = new System.Drawing.Point(152, 120);
			this.edSize.Name = "edSize";
			this.edSize.Size = new System.Drawing.Size(110, 21);
			this.edSize.TabIndex = 7;
			this.edSize.Text = "";
			this.edSize.TextChanged += new System.EventHandler(this.edSize_TextChanged);
			this.edSize.Leave += new System.EventHandler(this.edSize_Leave);
			// 
			// cbNull
			// 
			this.cbNull.Location = new System.Drawing.Point(8, 112);
			this.cbNull.Name = "cbNull";
			this.cbNull.Size = new System.Drawing.Size(80, 32);
			this.cbNull.TabIndex = 6;
			this.cbNull.Text = "Null Value";
			this.cbNull.Click += new System.EventHandler(this.cbNull_Click);
			// 
			// lbValue
			// 
			this.lbValue.AutoSize = true;
			this.lbValue.Location = new System.Drawing.Point(8, 56);
			this.lbValue.Name = "lbValue";
			this.lbValue.Size = new System.Drawing.Size(32, 14);
			this.lbValue.TabIndex = 5;
			this.lbValue.Text = "Value";
			// 
			// lbDataType
			// 
			this.lbDataType.AutoSize = true;
			this.lbDataType.Location = new System.Drawing.Point(8, 8);
			this.lbDataType.Name = "lbDataType";
			this.lbDataType.Size = new System.Drawing.Size(56, 14);
			this.lbDataType.TabIndex = 4;
			this.lbDataType.Text = "Data Type";
			// 
			// lbDirection
			// 
			this.lbDirection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbDirection.AutoSize = true;
			this.lbDirection.Location = new System.Drawing.Point(152, 8);
			this.lbDirection.Name = "lbDirection";
			this.lbDirection.Size = new System.Drawing.Size(49, 14);
			this.lbDirection.TabIndex = 3;
			this.lbDirection.Text = "Direction";
			// 
			// edValue
			// 
			this.edValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.edValue.Location = new System.Drawing.Point(8, 72);
			this.edValue.Name = "edValue";
			this.edValue.Size = new System.Drawing.Size(254, 21);
			this.edValue.TabIndex = 5;
			this.edValue.Text = "";
			this.edValue.TextChanged += new System.EventHandler(this.edValue_TextChanged);
			this.edValue.Leave += new System.EventHandler(this.edValue_Leave);
			// 
			// cbDirection
			// 
			this.cbDirection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDirection.DropDownWidth = 72;
			this.cbDirection.Location = new System.Drawing.Point(152, 24);
			this.cbDirection.Name = "cbDirection";
			this.cbDirection.Size = new System.Drawing.Size(110, 21);
			this.cbDirection.TabIndex = 4;
			this.cbDirection.SelectedIndexChanged += new System.EventHandler(this.cbDirection_SelectedIndexChanged);
			// 
			// cbDataType
			// 
			this.cbDataType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDataType.DropDownWidth = 182;
			this.cbDataType.Location = new System.Drawing.Point(8, 24);
			this.cbDataType.Name = "cbDataType";
			this.cbDataType.Size = new System.Drawing.Size(136, 21);
			this.cbDataType.TabIndex = 3;
			this.cbDataType.SelectedIndexChanged += new System.EventHandler(this.cbDataType_SelectedIndexChanged);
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
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(481, 228);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btMoveDown,
																		  this.btMoveUp,
																		  this.lvParamName,
																		  this.btRemove,
																		  this.btAdd,
																		  this.panel1,
																		  this.lbParameterName});
			this.Name = "ParametersFrame";
			this.Text = "ParametersFrame";
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvParamName_MouseUp);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Events

		private void lvParamName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// While items exist but none is selected, as between deselecting one row and selecting
			// another, nothing is updated; with an empty list the buttons below are still
			// disabled.
			if (this.SelectedParamIndex == -1 && lvParamName.Items.Count > 0) return;
			if (this.SelectedParamIndex != -1)
				this.SelectedParameterChanged(this.SelectedParamIndex);
			// Up needs a row above, Down needs a row below the selection.
			btMoveUp.Enabled = EditableCollection && (SelectedParamIndex > 0);
			btMoveDown.Enabled = EditableCollection && (SelectedParamIndex >= 0) && (SelectedParamIndex < lvParamName.Items.Count - 1);
			btRemove.Enabled = EditableCollection && !(SelectedParamIndex < 0);
		}

        private void cbDataType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			if (loadingParam) return;
            IDataParameter param = this.GetParameter(this.SelectedParamIndex);
			// The type is set before the value is reassigned so the parameter converts the text
			// under the new type.
			Enum dbType = (Enum)this.cbDataType.Items[cbDataType.SelectedIndex];
			SetDbType(SelectedParamIndex, dbType);
            // If the parameter rejects the current text for the new type, both value and text are
            // cleared.
            try
            {
				if (edValue.Text == "")
					param.Value = null;
				else
	                param.Value = edValue.Text;
            }
            catch
            {
                param.Value = null;
                edValue.Text = "";
            }
			ParameterDbTypeChanged(dbType);
			// An empty or rejected value leaves Null checked.
			cbNull.Checked = param.Value == null;
			this.Modified = true;
        }

        private void cbDirection_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			if (loadingParam) return;
            IDataParameter param = this.GetParameter(this.SelectedParamIndex);
            // Items are boxed ParameterDirection values, so the selected item casts straight back.
            param.Direction = (ParameterDirection)cbDirection.Items[cbDirection.SelectedIndex];
            this.Modified = true;
        }
        
        private void edValue_TextChanged(object sender, System.EventArgs e)
        {
			if (loadingParam) return;
			// Typing any text unchecks Null; the value itself is stored only in edValue_Leave.
			if (cbNull.Checked && edValue.Text != "")
				cbNull.Checked = false;
        	this.Modified = true;
        }

        private void edValue_Leave(object sender, System.EventArgs e)
        {
	        IDataParameter param = this.GetParameter(this.SelectedParamIndex);
	        // The text is stored as a string; with Null checked the typed text is discarded.
	        if (!cbNull.Checked)
	        	param.Value = edValue.Text;
        }

        private void cbNull_Click(object sender, System.EventArgs e)
        {
            // Only checking acts: it clears the value and reloads the controls, which blanks
            // edValue. Unchecking changes nothing until text is entered.
            if (cbNull.Checked)
            {
                IDataParameter param = this.GetParameter(this.SelectedParamIndex);
                param.Value = null;
                this.SelectedParameterChanged(this.SelectedParamIndex);
            }
        }

		/// <summary>
		/// Also wired to cbSourceColumn.TextChanged, so source column edits mark the frame modified
		/// too.
		/// </summary>
		private void edSize_TextChanged(object sender, System.EventArgs e)
		{
			if (loadingParam) return;
			this.Modified = true;
		}

		private void edSize_Leave(object sender, System.EventArgs e)
		{
			// Blank means size 0; Convert.ToInt32 throws on non-numeric text.
			if (Utils.IsEmpty(edSize.Text))
				GetParameter(SelectedParamIndex).Size = 0;
			else
				GetParameter(SelectedParamIndex).Size = Convert.ToInt32(edSize.Text);
		}

		private void cbSourceColumn_Leave(object sender, System.EventArgs e)
		{
			if (SelectedParamIndex >= 0)
				GetParameter(SelectedParamIndex).SourceColumn = cbSourceColumn.Text;
		}

		private void cbSourceVersion_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (loadingParam) return;
			if (SelectedParamIndex >= 0)
				GetParameter(SelectedParamIndex).SourceVersion = (DataRowVersion)cbSourceVersion.SelectedItem;
			Modified = true;
		}

        private void btAdd_Click(object sender, System.EventArgs e)
        {
            // The new parameter is appended to both collection and list, so it is last: Move Down
            // stays off and Move Up needs at least one other row.
            IDataParameter param = Command.CreateParameter();
            param.ParameterName = GetDefaultParameterName();
            Command.Parameters.Add(param);

            ListViewItem it = lvParamName.Items.Add(param.ParameterName);

            EnableControls(true);
            btMoveUp.Enabled = Command.Parameters.Count > 1;
            btMoveDown.Enabled = false;
            this.SelectedParamIndex = it.Index;
            this.SelectedParameterChanged(it.Index);
            // Starts renaming at once; the name is validated in lvParamName_AfterLabelEdit.
            it.BeginEdit();
            this.Modified = true;
        }

        private void btRemove_Click(object sender, System.EventArgs e)
        {
            int index = this.SelectedParamIndex;
            // After removal the row above is selected, or row 0 when the first was removed; e.g.
            // removing index 2 of 4 selects 1. Removing the last parameter lets FillControls blank
            // and disable the details.
            Command.Parameters.RemoveAt(index);
            if (Command.Parameters.Count > 0)
            {
                lvParamName.Items.RemoveAt(index);
                if (index > 0)
                    this.SelectedParamIndex = index - 1;
                else
                    this.SelectedParamIndex = index;
            }
            else
				FillControls();
            this.Modified = true;
        }

        private void btMoveUp_Click(object sender, System.EventArgs e)
        {
            IDataParameter param = GetParameter(this.SelectedParamIndex);
            int index = this.SelectedParamIndex;

            Command.Parameters.Remove(param);
            Command.Parameters.Insert(index - 1, param);

            // Inserting at index-1 pushes the original row to index+1, which is then removed; e.g.
            // index 2: insert at 1, remove 3.
            lvParamName.Items.Insert(index - 1, param.ParameterName);
            lvParamName.Items.RemoveAt(index + 1);
            this.SelectedParamIndex = index - 1;
            this.Modified = true;
        }

        private void btMoveDown_Click(object sender, System.EventArgs e)
        {
            IDataParameter param = GetParameter(this.SelectedParamIndex);
            int index = this.SelectedParamIndex;

            Command.Parameters.Remove(param);
            Command.Parameters.Insert(index + 1, param);

            // Inserting at index+2 places the copy after the next row, then the original at index
            // is removed; e.g. index 1: insert at 3, remove 1, leaving the copy at 2.
            lvParamName.Items.Insert(index + 2, param.ParameterName);
            lvParamName.Items.RemoveAt(index);
            this.SelectedParamIndex = index + 1;
            this.Modified = true;
        }

        private void lvParamName_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A click on empty space, in the list or on the frame, selects the last row instead of
            // leaving no selection.
            if (lvParamName.Items.Count > 0) 
            {
                Point p = lvParamName.PointToClient(System.Windows.Forms.Cursor.Position);
                if (lvParamName.GetItemAt(p.X, p.Y) == null) 
                    SelectedParamIndex = lvParamName.Items.Count - 1;
            }
        }

        private void lvParamName_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
            if (Utils.IsEmpty(e.Label))
            	e.CancelEdit = true;
            else 
			{
				// A name already present in the collection is refused and the edit is cancelled,
				// leaving the old label.
				if (Command.Parameters.IndexOf(e.Label) != -1)
				{
					System.Windows.Forms.MessageBox.Show(string.Format(PARAM_EXISTS, e.Label), ERROR, 
						MessageBoxButtons.OK, MessageBoxIcon.Warning);
					e.CancelEdit = true;
				}
				else
				{
					// e.Item is a list index and, by the list and collection order rule, also the
					// collection index.
					IDataParameter param = (IDataParameter)Command.Parameters[e.Item];
					param.ParameterName = e.Label;
            		this.Modified = true;
				}
			}
        }

		private void lvParamName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F2, Delete and Insert reuse the label-edit setting and button enabled state, so keys
			// cannot do what the buttons would not.
			if((e.KeyCode == Keys.F2) && (SelectedParamIndex >= 0) && lvParamName.LabelEdit)
			{
				lvParamName.Items[SelectedParamIndex].BeginEdit();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Delete && btRemove.Enabled)
			{
				btRemove.PerformClick();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Insert && btAdd.Enabled)
			{
				btAdd.PerformClick();
				e.Handled = true;
			}
		}

		private void cmParameters_Popup(object sender, System.EventArgs e)
		{
			// Menu items mirror the current selection and button states each time the menu opens.
			miEdit.Enabled = SelectedParamIndex >= 0;
			miRemove.Enabled = miEdit.Enabled;
			miMoveDown.Enabled = btMoveDown.Enabled;
			miMoveUp.Enabled = btMoveUp.Enabled;
		}

		private void miEdit_Click(object sender, System.EventArgs e)
		{
			lvParamName.Items[SelectedParamIndex].BeginEdit();
		}

        #endregion
    }
}
