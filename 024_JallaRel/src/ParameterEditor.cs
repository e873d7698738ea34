/*
 * Edits a list of ADO.NET parameters in a WinForms user control. A ListView shows the parameter
 * names in the same order as the Parameters ArrayList, and a details group edits the data type,
 * direction, value and size of the selected parameter. Callers assign Parameters and then call
 * FillControls, which rebuilds the list and picks a selection. SelectedParameterChanged loads the
 * details while IsUpdating is set, so the change handlers do not write back. Edits go straight
 * into the selected parameter object, and adding, removing or moving a parameter changes the
 * ArrayList and the ListView together so their indices stay aligned.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;

internal class ParametersControl : UserControl
{
    private const string ParameterNamePrefix = "Param";
    private DevExpress.XtraEditors.SimpleButton btMoveDown;
    private DevExpress.XtraEditors.SimpleButton btMoveUp;
    public ListView ParameterList;
    ColumnHeader paramNameColumn;
    protected Button RemoveButton;
    protected Button AddButton;
    protected Label ParameterNameLabel;
    protected GroupBox DetailsGroup;
    protected Label lbSize;
    protected DevExpress.XtraEditors.TextEdit edSize;
    protected CheckBox NullCheckBox;
    protected Label ValueLabel;
    private Label lbDataType1;
    protected Label lbDirection;
    protected TextBox ValueTextBox;
    protected ComboBox cbDirection;
    private ComboBox cbDataType1;
    private ContextMenu contextMenu;
    private MenuItem miNew;
    private MenuItem miRename;
    private MenuItem miDelete;
    private MenuItem menuItem5;
    private MenuItem miMoveUp;
    private MenuItem miMoveDown;
    protected Button ValueButton;
    private IContainer components;
    private ToolTip toolTip;
    /// <summary>
    /// Holds the parameter objects in list order; the ListView item at index i shows the name of
    /// element i, and every index-based lookup here relies on that.
    /// </summary>
    private ArrayList fParamArray;
    private bool fEditLocked;
    /// <summary>
    /// Set while controls are filled from code; the combo, text and size change handlers return
    /// early while it is true, so loading a parameter does not write values back into it or set
    /// Modified.
    /// </summary>
    protected bool IsUpdating;
    private bool fOutputMode;
    private bool fLabelEditing;
    /// <summary>
    /// Vertical space taken by the Add/Remove button row, measured once on first use; the list
    /// height grows or shrinks by this amount when the buttons are hidden or shown.
    /// </summary>
    private int buttonsGap;
    protected bool AllowAddRemove;
    private bool fEnableEditing = true;
    private string fStatusText = "";

    public ParametersControl()
        : base()
    {
        InitializeComponent();
        LocalizeComponent();
        this.Font = WinUtils.FontTahoma;

        ParameterNameLabel.SendToBack();

        // The repository image is cloned first so that MakeTransparent changes only this button's
        // copy.
        btMoveUp.Image =
            (Image)ServiceManager.ImageRepository.GetImage(1203).Clone();
        ((Bitmap)btMoveUp.Image).MakeTransparent(Color.Fuchsia);

        btMoveDown.Image =
            (Image)ServiceManager.ImageRepository.GetImage(1202).Clone();
        ((Bitmap)btMoveDown.Image).MakeTransparent(Color.Fuchsia);

        // Combo items come from the virtual GetDbTypeValues, so a derived class can offer a
        // provider-specific enum; GetDbType must return values from the same set or the IndexOf
        // lookup in SelectedParameterChanged finds nothing.
        Array dbTypes = GetDbTypeValues();
        for (int i = 0; i < dbTypes.Length; i++)
            cbDataType1.Items.Add(dbTypes.GetValue(i));

        Array directions = Enum.GetValues(typeof(ParameterDirection));
        for (int i = 0; i < directions.Length; i++)
            cbDirection.Items.Add(directions.GetValue(i));

        ParameterNameLabel.SendToBack();
        ParameterNameLabel.BackColor = Color.Transparent;

        Modified = false;

        WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
        // The field starts as true, so this assignment runs the setter: it hides Add and Remove,
        // removes the context menu and gives their space to the list.
        EditableCollection = false;
    }

    public bool Modified { get; protected set; }

    public bool IsCancelActive()
    {
        // Lets the size editor skip validation when focus has moved to a control named btCancel,
        // so cancelling a dialog does not trigger an error about the size text.
        return ParentForm.ActiveControl != null
            && ParentForm.ActiveControl.Name == "btCancel";
    }

    public IDbConnection Connection { get; set; }

    public bool EditingLabel
    {
        get { return fLabelEditing; }
    }

    public bool AfterExecute
    {
        get { return fOutputMode; }
        set { fOutputMode = value; }
    }

    public ArrayList Parameters
    {
        get { return fParamArray; }
        set { fParamArray = value; }
    }

    /// <summary>
    /// Index is a position in the ArrayList, which matches the ListView position; it returns null
    /// only when no array has been assigned.
    /// </summary>
    public IDbDataParameter GetParameter(int index)
    {
        if (fParamArray != null)
            return (IDbDataParameter)fParamArray[index];
        else
            return null;
    }

    public string HelpKeyword
    {
        get { return fStatusText; }
        set { fStatusText = value; }
    }

    public IDbDataParameter SelectedParameter
    {
        get
        {
            int i = GetSelectedIndex();
            if (i != -1)
                return GetParameter(i);
            else
                return null;
        }
    }

    public int GetSelectedIndex()
    {
        // MultiSelect is off, so the first selected index is the only one.
        if (ParameterList.SelectedIndices.Count > 0)
            return ParameterList.SelectedIndices[0];
        else
            return -1;
    }

    public void SelectIndex(int value)
    {
        ParameterList.SelectedItems.Clear();
        if (value != -1)
        {
            ParameterList.Items[value].Selected = true;
            ParameterList.Items[value].Focused = true;
        }
    }

    public bool EditableCollection
    {
        get { return fEnableEditing; }
        set
        {
            // Runs only on a real change; otherwise the list height would be adjusted twice by the
            // same gap.
            if (fEnableEditing != value)
            {
                fEnableEditing = value;
                ParameterList.LabelEdit = value;
                AddButton.Visible = value;
                RemoveButton.Visible = value;
                if (buttonsGap == 0)
                    buttonsGap = RemoveButton.Height + (RemoveButton.Top - ParameterList.Bottom);

                if (value)
                {
                    ParameterList.ContextMenu = this.contextMenu;
                    ParameterList.Height = ParameterList.Height - buttonsGap;
                }
                else
                {
                    ParameterList.ContextMenu = null;
                    ParameterList.Height = ParameterList.Height + buttonsGap;
                }
            }
        }
    }

    public bool IsEditLocked()
    {
        return fEditLocked;
    }

    public void SetEditLocked(bool value)
    {
        fEditLocked = value;
        // Locking hides the editing UI; if AllowAddRemove is set, the Remove button comes back and
        // the list gives up the gap again to make room for it.
        if (fEditLocked)
        {
            EditableCollection = false;
            if (AllowAddRemove)
            {
                RemoveButton.Enabled = true;
                RemoveButton.Visible = true;
                ParameterList.Height = ParameterList.Height - buttonsGap;
            }
        }
    }

    private bool CanEditParameter()
    {
        // With no selection this counts as editable; otherwise only Input and InputOutput
        // parameters take a user value.
        return (SelectedParameter == null)
            || (SelectedParameter.Direction == ParameterDirection.Input)
            || (SelectedParameter.Direction == ParameterDirection.InputOutput);
    }

    public virtual bool CheckParametersValid()
    {
        return true;
    }

    public virtual void FillControls()
    {
        // The index is read before Items.Clear, because clearing drops the selection.
        int curParam = GetSelectedIndex();

        ParameterList.Items.Clear();
        bool enabled = fParamArray.Count > 0;

        EnableControls(enabled);
        RemoveButton.Enabled = enabled && (EditableCollection
            || (IsEditLocked() && AllowAddRemove));

        if (enabled)
        {
            int firstDirectionIndex = -1;

            for (int i = 0; i < fParamArray.Count; i++)
            {
                ParameterList.Items.Add(GetParameter(i).ParameterName);
                // Keeps the first parameter that suits the mode: after execution the first with an
                // output, in-out or return direction, before it the first with an input or in-out
                // direction. With [Input, Output] and AfterExecute true, index 1 is chosen.
                if (firstDirectionIndex < 0)
                    if (AfterExecute)
                    {
                        if (GetParameter(i).Direction == ParameterDirection.Output ||
                            GetParameter(i).Direction == ParameterDirection.InputOutput ||
                            GetParameter(i).Direction == ParameterDirection.ReturnValue)
                            firstDirectionIndex = i;
                    }
                    else
                        if (GetParameter(i).Direction == ParameterDirection.Input ||
                            GetParameter(i).Direction == ParameterDirection.InputOutput)
                        firstDirectionIndex = i;
            }

            // A previous selection that is still in range wins over the direction-based choice; if
            // neither applies, the first parameter is selected.
            if (curParam >= 0 && curParam < fParamArray.Count)
                firstDirectionIndex = curParam;
            else if (firstDirectionIndex < 0)
                firstDirectionIndex = 0;

            SelectIndex(firstDirectionIndex);
        }
        else
        {
            // With no parameters, the detail editors are blanked under IsUpdating so their change
            // handlers do not act on a missing selection.
            this.IsUpdating = true;
            try
            {
                cbDataType1.SelectedIndex = -1;
                cbDirection.SelectedIndex = -1;
                ValueTextBox.Text = "";
                edSize.Text = "";
                NullCheckBox.Checked = false;
            }
            finally
            {
                this.IsUpdating = false;
            }
        }
    }

    protected virtual Array GetDbTypeValues()
    {
        return Enum.GetValues(typeof(DbType));
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();

        }
        base.Dispose(disposing);
    }

    protected virtual Enum GetDbType(int paramIndex)
    {
        return GetParameter(paramIndex).DbType;
    }

    protected virtual void SetDbType(int paramIndex, Enum dbType)
    {
        GetParameter(paramIndex).DbType = (System.Data.DbType)dbType;
    }

    protected virtual void ParameterDbTypeChanged(Enum dbType)
    {
        bool isReturnValue = false;
        // A return-value parameter never takes an input value, so the value editors are disabled
        // just as they are for DbType.Object. The direction combo follows the same flag, so an
        // Object-typed parameter cannot change direction here.
        if (cbDirection.SelectedIndex > -1)
            isReturnValue =
                (ParameterDirection)cbDirection.Items[cbDirection.SelectedIndex] ==
                    ParameterDirection.ReturnValue;
        ValueTextBox.Enabled = ((DbType)dbType) != DbType.Object && !isReturnValue;
        ValueButton.Enabled = ValueTextBox.Enabled;
        ValueLabel.Enabled = ValueTextBox.Enabled;
        NullCheckBox.Enabled = ValueTextBox.Enabled;
        lbDirection.Enabled = ValueTextBox.Enabled;
        cbDirection.Enabled = ValueTextBox.Enabled;

        // The base class always disables the size editor after a type change; derived classes that
        // use sizes re-enable it in an override.
        lbSize.Enabled = false;
        edSize.Enabled = false;
    }

    protected virtual void EnableControls(bool enable)
    {
        // EnableParamEditor applies CanEditParameter itself as well, so the value editors stay off
        // for output and return parameters even when enable is true.
        EnableParamEditor(enable && CanEditParameter());
        cbDataType1.Enabled = enable;
        lbDataType1.Enabled = enable;

        cbDirection.Enabled = enable;
        lbDirection.Enabled = enable;
        edSize.Enabled = enable;
        lbSize.Enabled = enable;
        RemoveButton.Enabled = enable;
        btMoveUp.Enabled = enable;
        btMoveDown.Enabled = enable;
    }

    protected virtual void SelectedParameterChanged(int index)
    {
        this.IsUpdating = true;
        try
        {
            cbDataType1.SelectedIndex =
                cbDataType1.Items.IndexOf(GetDbType(index));
            cbDirection.SelectedIndex =
                cbDirection.Items.IndexOf(GetParameter(index).Direction);
            DisplayValue(GetParameter(index));

            // A size of 0 is shown as an empty box, and ParseSizeText maps an empty box back to 0.
            if (GetParameter(index).Size == 0)
                edSize.Text = "";
            else
                edSize.Text = GetParameter(index).Size.ToString();

            // Uses the enabled state the check box has before ParameterDbTypeChanged below updates
            // it for the new parameter.
            if (NullCheckBox.Enabled)
                NullCheckBox.Checked = JallaRel.Common.Utils.IsNull(GetParameter(index).Value);
            else
                NullCheckBox.Checked = false;

            ParameterDbTypeChanged(GetDbType(index));
        }
        finally
        {
            this.IsUpdating = false;
        }
    }

    protected virtual Form CreateParamValueEditor()
    {
        return new ParameterValueEditorForm();
    }

    protected virtual void DisplayValue(IDbDataParameter parameter)
    {
        Object value = parameter.Value;
        if (JallaRel.Common.Utils.IsNull(value))
            ValueTextBox.Text = string.Empty;
        else if (value.GetType().IsArray)
        {
            // Array values are shown as one line, each element followed by "; ", with null
            // elements as "(null)": {1, null} becomes "1; (null); ".
            StringBuilder text = new StringBuilder(256);
            Object current;
            for (int i = 0; i < ((Array)value).Length; i++)
            {
                current = ((Array)value).GetValue(i);
                if (JallaRel.Common.Utils.IsNull(current))
                    text.Append("(null)");
                else
                    text.Append(current.ToString());
                text.Append("; ");
            }
            ValueTextBox.Text = text.ToString();
        }
        else
            ValueTextBox.Text = value.ToString();
    }

    protected int ParseSizeText(Control control)
    {
        int res = 0;
        try
        {
            // Empty text yields 0. A non-numeric value, or one outside the Int32 range such as
            // 9999999999 (the mask allows ten digits), makes Convert.ToInt32 throw. The catch then
            // shows an error, sets the parent form's DialogResult to None so it stays open, and
            // puts focus back on the control.
            if (control.Text != string.Empty)
                res = Convert.ToInt32(control.Text);
        }
        catch
        {
            ServiceManager.Messages.ShowError(this, String.Format(
                ParameterEditorStrings.InvalidNumericConstant, control.Text));
            if (this.Parent is System.Windows.Forms.Form)
                ((System.Windows.Forms.Form)this.Parent).DialogResult =
                    DialogResult.None;
            control.Select();
        }
        // Normalises the text: 0 and any failed parse leave the box empty, and "007" becomes "7".
        control.Text = res != 0 ? res.ToString() : "";
        return res;
    }

    protected virtual IDataParameter CreateParameter()
    {
        return null;
    }

    protected virtual void SetValue(IDataParameter param, string newValue)
    {
        param.Value = newValue;
    }


    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        // The list takes a third of the width minus its left margin; at the designer width of 481
        // that gives 160 - 8 = 152. The move buttons sit 9 pixels to the right of it (169), and
        // the details group starts at 201 with width 481 - 201 - 8 = 272.
        ParameterList.Width = this.Width / 3 - ParameterList.Left;
        paramNameColumn.Width = ParameterList.Width - 4;
        btMoveUp.Left = ParameterList.Right + 9;
        btMoveDown.Left = btMoveUp.Left;

        DetailsGroup.Left = ParameterList.Right + 41;
        DetailsGroup.Width = this.Width - DetailsGroup.Left - 8;
    }

    private string GenNewParamName()
    {
        bool exists;
        int num = 1;
        // Tries Param1, Param2, … and, on a case-insensitive match, increments and rescans the
        // whole array, because names can be in any order. With Param2 and Param1 present, the
        // scans end with Param3.
        do
        {
            exists = false;
            for (int i = 0; i < fParamArray.Count; i++)
            {
                if (String.Compare(GetParameter(i).ParameterName,
                    ParameterNamePrefix + num.ToString(), true) == 0)
                {
                    exists = true;
                    num++;
                    break;
                }
            }
        }
        while (exists);
        return ParameterNamePrefix + num.ToString();
    }

    private void EnableParamEditor(bool enable)
    {
        bool enabled = enable && CanEditParameter();
        NullCheckBox.Enabled = enabled;
        ValueTextBox.Enabled = enabled;
        ValueLabel.Enabled = enabled;
        ValueButton.Enabled = enabled;
    }

    private void InitializeComponent()
    {
        this.btMoveDown = new DevExpress.XtraEditors.SimpleButton();
        this.btMoveUp = new DevExpress.XtraEditors.SimpleButton();
        this.ParameterList = new ListView();
        this.paramNameColumn = new ColumnHeader();
        this.RemoveButton = new Button();
        this.AddButton = new Button();
        this.ParameterNameLabel = new Label();
        this.DetailsGroup = new GroupBox();
        this.ValueButton = new Button();
        this.edSize = new DevExpress.XtraEditors.TextEdit();
        this.ValueTextBox = new TextBox();
        this.NullCheckBox = new CheckBox();
        this.cbDirection = new ComboBox();
        this.cbDataType1 = new ComboBox();
        this.lbDataType1 = new Label();
        this.lbDirection = new Label();
        this.ValueLabel = new Label();
        this.lbSize = new Label();
        this.contextMenu = new ContextMenu();
        this.miNew = new MenuItem();
        this.miRename = new MenuItem();
        this.miDelete = new MenuItem();
        this.menuItem5 = new MenuItem();
        this.miMoveUp = new MenuItem();
        this.miMoveDown = new MenuItem();
        this.toolTip = new ToolTip();
        this.DetailsGroup.SuspendLayout();
        this.SuspendLayout();
        // 
        // btMoveDown
        // 
        this.btMoveDown.Enabled = false;
        this.btMoveDown.Location = new Point(169, 54);
        this.btMoveDown.LookAndFeel.Style = LookAndFeelStyle.Style3D;
        this.btMoveDown.LookAndFeel.UseDefaultLookAndFeel = false;
        this.btMoveDown.Name = "btMoveDown";
        this.btMoveDown.Size = new Size(23, 23);
        this.btMoveDown.TabIndex = 17;
        this.btMoveDown.TabStop = false;
        this.btMoveDown.Click += new EventHandler(this.btMoveDown_Click);
        // 
        // btMoveUp
        // 
        this.btMoveUp.Enabled = false;
        this.btMoveUp.Location = new Point(169, 26);
        this.btMoveUp.LookAndFeel.Style = LookAndFeelStyle.Style3D;
        this.btMoveUp.LookAndFeel.UseDefaultLookAndFeel = false;
        this.btMoveUp.Name = "btMoveUp";
        this.btMoveUp.Size = new Size(23, 23);
        this.btMoveUp.TabIndex = 16;
        this.btMoveUp.TabStop = false;
        this.btMoveUp.Click += new EventHandler(this.btMoveUp_Click);
        // 
        // ParameterList
        // 
        this.ParameterList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
        this.ParameterList.Columns.AddRange(new ColumnHeader[] { this.paramNameColumn });
        this.ParameterList.LabelEdit = true;
        this.ParameterList.FullRowSelect = true;
        this.ParameterList.HeaderStyle = ColumnHeaderStyle.None;
        this.ParameterList.HideSelection = false;
        this.ParameterList.Location = new Point(8, 26);
        this.ParameterList.MultiSelect = false;
        this.ParameterList.Name = "lvParamName";
        this.ParameterList.Size = new Size(152, 158);
        this.ParameterList.TabIndex = 1;
        this.ParameterList.View = View.Details;
        this.ParameterList.KeyDown += new KeyEventHandler(this.Param_KeyDown);
        this.ParameterList.MouseDown += new MouseEventHandler(this.ParameterList_MouseDown);
        this.ParameterList.MouseUp += new MouseEventHandler(this.ParameterList_MouseUp);
        this.ParameterList.KeyUp += new KeyEventHandler(this.Param_KeyUp);
        this.ParameterList.AfterLabelEdit += new LabelEditEventHandler(this.ParameterList_AfterLabelEdit);
        this.ParameterList.BeforeLabelEdit += new LabelEditEventHandler(this.ParameterList_BeforeLabelEdit);
        this.ParameterList.MouseMove += new MouseEventHandler(this.itemsList_MouseMove);
        this.ParameterList.SelectedIndexChanged += new EventHandler(this.ParameterList_SelectedIndexChanged);
        // 
        // paramNameColumn
        // 
        this.paramNameColumn.Width = 148;
        // 
        // RemoveButton
        // 
        this.RemoveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.RemoveButton.FlatStyle = FlatStyle.System;
        this.RemoveButton.Location = new Point(88, 195);
        this.RemoveButton.Name = "btRemove";
        this.RemoveButton.Size = new Size(73, 25);
        this.RemoveButton.TabIndex = 4;
        this.RemoveButton.Click += new EventHandler(this.RemoveButton_Click);
        // 
        // AddButton
        // 
        this.AddButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.AddButton.FlatStyle = FlatStyle.System;
        this.AddButton.Location = new Point(8, 195);
        this.AddButton.Name = "btAdd";
        this.AddButton.Size = new Size(73, 25);
        this.AddButton.TabIndex = 3;
        this.AddButton.Click += new EventHandler(this.AddButton_Click);
        // 
        // ParameterNameLabel
        // 
        this.ParameterNameLabel.AutoSize = true;
        this.ParameterNameLabel.Location = new Point(8, 8);
        this.ParameterNameLabel.Name = "lbParameterName";
        this.ParameterNameLabel.Size = new Size(0, 17);
        this.ParameterNameLabel.TabIndex = 0;
        // 
        // DetailsGroup
        // 
        this.DetailsGroup.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
        this.DetailsGroup.Controls.AddRange(new Control[] {
            this.ValueButton,
            this.edSize,
            this.NullCheckBox,
            this.ValueTextBox,
            this.cbDirection,
            this.cbDataType1,
            this.lbDataType1,
            this.lbDirection,
            this.ValueLabel,
            this.lbSize });
        this.DetailsGroup.FlatStyle = FlatStyle.System;
        this.DetailsGroup.Location = new Point(201, 0);
        this.DetailsGroup.Name = "groupBox";
        this.DetailsGroup.Size = new Size(272, 220);
        this.DetailsGroup.TabIndex = 2;
        this.DetailsGroup.TabStop = false;
        // 
        // ValueButton
        // 
        this.ValueButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.ValueButton.FlatStyle = FlatStyle.System;
        this.ValueButton.Location = new Point(240, 85);
        this.ValueButton.Name = "btValue";
        this.ValueButton.Size = new Size(22, 21);
        this.ValueButton.TabIndex = 4;
        this.ValueButton.Click += new EventHandler(this.ValueButton_Click);
        // 
        // edSize
        // 
        this.edSize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.edSize.Enabled = false;
        this.edSize.Location = new Point(152, 130);
        this.edSize.Name = "edSize";
        this.edSize.Size = new Size(110, 21);
        this.edSize.TabIndex = 9;
        this.edSize.Text = "";
        this.edSize.Properties.Mask.EditMask = "\\d{0,10}";
        this.edSize.Properties.Mask.MaskType = MaskType.RegEx;
        this.edSize.Properties.Mask.ShowPlaceHolders = false;
        this.edSize.TextChanged += new EventHandler(this.SizeEdit_TextChanged);
        this.edSize.Leave += new EventHandler(this.SizeEdit_Leave);
        // 
        // ValueTextBox
        // 
        this.ValueTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.ValueTextBox.Location = new Point(8, 85);
        this.ValueTextBox.Name = "edValue";
        this.ValueTextBox.Size = new Size(231, 21);
        this.ValueTextBox.TabIndex = 3;
        this.ValueTextBox.Text = "";
        this.ValueTextBox.Leave += new EventHandler(this.ValueTextBox_Leave);
        this.ValueTextBox.TextChanged += new EventHandler(this.ValueTextBox_TextChanged);
        // 
        // NullCheckBox
        // 
        this.NullCheckBox.FlatStyle = FlatStyle.System;
        this.NullCheckBox.Location = new Point(8, 119);
        this.NullCheckBox.Name = "cbNull";
        this.NullCheckBox.Size = new Size(140, 24);
        this.NullCheckBox.TabIndex = 7;
        this.NullCheckBox.Click += new EventHandler(this.NullCheckBox_Click);
        // 
        // cbDirection
        // 
        this.cbDirection.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.cbDirection.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbDirection.DropDownWidth = 72;
        this.cbDirection.Location = new Point(152, 37);
        this.cbDirection.Name = "cbDirection";
        this.cbDirection.Size = new Size(110, 21);
        this.cbDirection.TabIndex = 2;
        this.cbDirection.SelectedIndexChanged += new EventHandler(this.DirectionComboBox_SelectedIndexChanged);
        // 
        // cbDataType1
        // 
        this.cbDataType1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.cbDataType1.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbDataType1.DropDownWidth = 182;
        this.cbDataType1.Location = new Point(8, 37);
        this.cbDataType1.Name = "cbDataType";
        this.cbDataType1.Size = new Size(136, 21);
        this.cbDataType1.TabIndex = 1;
        this.cbDataType1.SelectedIndexChanged += new EventHandler(this.cbDataType1_SelectedIndexChanged);
        // 
        // lbDataType1
        // 
        this.lbDataType1.AutoSize = true;
        this.lbDataType1.Location = new Point(8, 18);
        this.lbDataType1.Name = "lbDataType";
        this.lbDataType1.Size = new Size(0, 17);
        this.lbDataType1.TabIndex = 0;
        // 
        // lbDirection
        // 
        this.lbDirection.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.lbDirection.AutoSize = true;
        this.lbDirection.Location = new Point(152, 21);
        this.lbDirection.Name = "lbDirection";
        this.lbDirection.Size = new Size(0, 17);
        this.lbDirection.TabIndex = 2;
        // 
        // ValueLabel
        // 
        this.ValueLabel.AutoSize = true;
        this.ValueLabel.Location = new Point(8, 66);
        this.ValueLabel.Name = "lbValue";
        this.ValueLabel.Size = new Size(0, 17);
        this.ValueLabel.TabIndex = 4;
        // 
        // lbSize
        // 
        this.lbSize.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.lbSize.AutoSize = true;
        this.lbSize.Location = new Point(152, 117);
        this.lbSize.Name = "lbSize";
        this.lbSize.Size = new Size(0, 17);
        this.lbSize.TabIndex = 8;
        // 
        // contextMenu
        // 
        this.contextMenu.MenuItems.AddRange(new MenuItem[] {
            this.miNew,
            this.miRename,
            this.miDelete,
            this.menuItem5,
            this.miMoveUp,
            this.miMoveDown });
        this.contextMenu.Popup += new EventHandler(this.enableActions_Popup);
        // 
        // miNew
        // 
        this.miNew.Index = 0;
        this.miNew.Text = "";
        this.miNew.Click += new EventHandler(this.AddButton_Click);
        // 
        // miRename
        // 
        this.miRename.Index = 1;
        this.miRename.Text = "";
        this.miRename.Click += new EventHandler(this.miRename_Click);
        // 
        // miDelete
        // 
        this.miDelete.Index = 2;
        this.miDelete.Text = "";
        this.miDelete.Click += new EventHandler(this.RemoveButton_Click);
        // 
        // menuItem5
        // 
        this.menuItem5.Index = 3;
        this.menuItem5.Text = "";
        // 
        // miMoveUp
        // 
        this.miMoveUp.Index = 4;
        this.miMoveUp.Text = "";
        this.miMoveUp.Click += new EventHandler(this.btMoveUp_Click);
        // 
        // miMoveDown
        // 
        this.miMoveDown.Index = 5;
        this.miMoveDown.Text = "";
        this.miMoveDown.Click += new EventHandler(this.btMoveDown_Click);
        // 
        // ParameterEditor
        // 
        this.Controls.AddRange(new Control[] {
            this.btMoveDown,
            this.btMoveUp,
            this.ParameterNameLabel,
            this.ParameterList,
            this.RemoveButton,
            this.AddButton,
            this.DetailsGroup });
        this.Name = "ParametersControl";
        this.Size = new Size(481, 228);
        this.DetailsGroup.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// The designer leaves every caption empty; they are filled here from the string resources.
    /// </summary>
    private void LocalizeComponent()
    {
        paramNameColumn.Text = ParameterEditorStrings.NameColumn;
        RemoveButton.Text = ParameterEditorStrings.RemoveButton;
        AddButton.Text = ParameterEditorStrings.AddButton;
        ParameterNameLabel.Text = ParameterEditorStrings.ParametersLabel;
        ValueButton.Text = ParameterEditorStrings.ValueButton;
        NullCheckBox.Text = ParameterEditorStrings.NullCheckBox;
        lbDataType1.Text = ParameterEditorStrings.DataTypeLabel;
        lbDirection.Text = ParameterEditorStrings.DirectionLabel;
        ValueLabel.Text = ParameterEditorStrings.ValueLabel;
        lbSize.Text = ParameterEditorStrings.SizeLabel;
        miNew.Text = ParameterEditorStrings.NewMenuItem;
        miRename.Text = ParameterEditorStrings.RenameMenuItem;
        miDelete.Text = ParameterEditorStrings.DeleteMenuItem;
        menuItem5.Text = ParameterEditorStrings.SeparatorMenuItem;
        miMoveUp.Text = ParameterEditorStrings.MoveUpMenuItem;
        miMoveDown.Text = ParameterEditorStrings.MoveDownMenuItem;
    }

    private void ParameterList_SelectedIndexChanged(object sender, EventArgs e)
    {
        // When the selection moves, ListView reports an empty selection first; returning here
        // keeps the buttons from flickering off during that transient state while items exist.
        if (GetSelectedIndex() == -1 && ParameterList.Items.Count > 0)
            return;

        if (GetSelectedIndex() != -1)
            SelectedParameterChanged(GetSelectedIndex());

        // Up needs an item above and Down needs one below; with three items and index 2 selected,
        // only Up is enabled.
        btMoveUp.Enabled = EditableCollection && GetSelectedIndex() > 0;
        btMoveDown.Enabled = EditableCollection && GetSelectedIndex() >= 0 &&
            GetSelectedIndex() < ParameterList.Items.Count - 1;
        RemoveButton.Enabled = (EditableCollection || (IsEditLocked() &&
            AllowAddRemove)) && GetSelectedIndex() >= 0;
    }

    private void cbDataType1_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (IsUpdating)
            return;

        IDataParameter param = SelectedParameter;
        // The new type is stored first, then the current text is passed through SetValue again so
        // an override can convert it to the new type. If that conversion throws, the value and the
        // text box are cleared.
        Enum dbType = (Enum)cbDataType1.Items[cbDataType1.SelectedIndex];
        SetDbType(GetSelectedIndex(), dbType);
        try
        {
            if (ValueTextBox.Text == "")
                SetValue(param, null);
            else if (ValueTextBox.Enabled)
                SetValue(param, ValueTextBox.Text);
        }
        catch
        {
            SetValue(param, null);
            ValueTextBox.Text = "";
        }

        ParameterDbTypeChanged(dbType);
        NullCheckBox.Checked = NullCheckBox.Enabled &&
            JallaRel.Common.Utils.IsNull(param.Value);
        Modified = true;
    }

    private void DirectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (IsUpdating)
            return;

        // Reads the current data type only so that ParameterDbTypeChanged can re-evaluate which
        // editors to enable for the new direction.
        Enum dbType = (Enum)cbDataType1.Items[cbDataType1.SelectedIndex];

        SelectedParameter.Direction = (ParameterDirection)
            cbDirection.Items[cbDirection.SelectedIndex];

        ParameterDbTypeChanged(dbType);

        Modified = true;
    }

    private void ValueTextBox_TextChanged(object sender, EventArgs e)
    {
        if (IsUpdating)
            return;

        if (NullCheckBox.Checked && ValueTextBox.Text != "")
            NullCheckBox.Checked = false;

        // Typing a new value resets the size to 0 and clears the size box. The value itself is
        // stored only when the text box loses focus.
        edSize.Text = "";
        SelectedParameter.Size = 0;

        Modified = true;
    }

    private void ValueTextBox_Leave(object sender, EventArgs e)
    {
        // An empty box is stored as null rather than as an empty string.
        if (ValueTextBox.Text == "")
            SetValue(SelectedParameter, null);
        else
            SetValue(SelectedParameter, ValueTextBox.Text);
    }

    private void SizeEdit_TextChanged(object sender, EventArgs e)
    {
        if (IsUpdating)
            return;
        Modified = true;
    }

    private void SizeEdit_Leave(object sender, EventArgs e)
    {
        if (!IsCancelActive())
            SelectedParameter.Size = ParseSizeText(sender as Control);
    }

    private void NullCheckBox_Click(object sender, EventArgs e)
    {
        // Only checking the box acts: the value is set to null and the details are reloaded, which
        // empties the text box. Unchecking does nothing by itself.
        if (NullCheckBox.Checked)
        {
            this.SetValue(SelectedParameter, null);
            SelectedParameterChanged(GetSelectedIndex());
            Modified = true;
        }
    }

    private void AddButton_Click(object sender, EventArgs e)
    {
        // The new object comes from the overridable CreateParameter and gets a unique ParamN name
        // before it is appended to both the array and the list.
        IDataParameter param = CreateParameter();
        param.ParameterName = GenNewParamName();

        fParamArray.Add(param);

        ListViewItem item = ParameterList.Items.Add(param.ParameterName);
        EnableControls(true);
        // The new item is last, so Up is allowed once there are two or more parameters.
        btMoveUp.Enabled = fParamArray.Count > 1;

        item.Selected = true;
        item.Focused = true;

        SelectedParameterChanged(item.Index);

        // SelectedParameterChanged has just set the type combo from the new parameter, and that
        // selection is written back through SetDbType. Then the label editor opens so the user can
        // rename the parameter at once.
        SetDbType(GetSelectedIndex(), (Enum)cbDataType1.Items[cbDataType1.SelectedIndex]);

        Modified = true;

        item.BeginEdit();
    }

    private void RemoveButton_Click(object sender, EventArgs e)
    {
        int curIndex = GetSelectedIndex();

        // Removing the last parameter falls through to FillControls, which clears the list and
        // disables the editors; Modified is set in both branches.
        fParamArray.RemoveAt(curIndex);
        Modified = true;

        if (fParamArray.Count > 0)
        {
            // The previous item is selected; when index 0 is removed, index 0 now holds the next
            // item. For example, removing A from [A, B] selects B.
            ParameterList.Items.RemoveAt(curIndex);
            if (curIndex > 0)
                SelectIndex(curIndex - 1);
            else
                SelectIndex(curIndex);

            Modified = true;
        }
        else
            FillControls();
    }

    private void btMoveUp_Click(object sender, EventArgs e)
    {
        IDataParameter child = SelectedParameter;
        int curIndex = GetSelectedIndex();

        fParamArray.Remove(child);
        fParamArray.Insert(curIndex - 1, child);

        // A copy of the item is inserted above and the old item is dropped from its shifted
        // position: for [A, B, C] with B at index 1, inserting at 0 gives [B, A, B, C], and
        // RemoveAt(2) leaves [B, A, C].
        ParameterList.Items.Insert(curIndex - 1, child.ParameterName);
        ParameterList.Items.RemoveAt(curIndex + 1);

        SelectIndex(curIndex - 1);

        Modified = true;
    }

    private void btMoveDown_Click(object sender, EventArgs e)
    {
        IDataParameter child = SelectedParameter;
        int curIndex = GetSelectedIndex();

        fParamArray.Remove(child);
        fParamArray.Insert(curIndex + 1, child);

        // For [A, B, C] with A at index 0, inserting at 2 gives [A, B, A, C], and RemoveAt(0)
        // leaves [B, A, C]; the array was reordered the same way above.
        ParameterList.Items.Insert(curIndex + 2, child.ParameterName);
        ParameterList.Items.RemoveAt(curIndex);

        SelectIndex(curIndex + 1);

        Modified = true;
    }

    private void ParameterList_MouseUp(object sender, MouseEventArgs e)
    {
        // A click on empty space below the items selects the last item, so a selection is kept
        // while the list is not empty.
        if (ParameterList.Items.Count > 0 && ParameterList.GetItemAt(e.X, e.Y) == null)
            SelectIndex(ParameterList.Items.Count - 1);
    }

    private void ParameterList_BeforeLabelEdit(object sender, LabelEditEventArgs e)
    {
        fLabelEditing = true;
    }

    private void ParameterList_AfterLabelEdit(object sender, LabelEditEventArgs e)
    {
        fLabelEditing = false;
        // An empty name cancels the edit. A name already used by another parameter, compared
        // case-insensitively, shows a warning and also cancels the edit. e.Item indexes the array
        // directly because list and array share their order.
        if (MiscUtils.IsEmpty(e.Label))
        {
            e.CancelEdit = true;
            return;
        }

        if (IsParameterNameUsed(e.Label, e.Item))
        {
            ServiceManager.Messages.ShowWarning(this,
                ParameterEditorStrings.ParameterNameExists, e.Label);
            e.CancelEdit = true;
            return;
        }

        ((IDataParameter)fParamArray[e.Item]).ParameterName = e.Label;
        Modified = true;
    }

    private bool IsParameterNameUsed(string name, int exceptIndex)
    {
        for (int i = 0; i < fParamArray.Count; i++)
            if (i != exceptIndex && String.Compare(GetParameter(i).ParameterName, name, true) == 0)
                return true;
        return false;
    }

    private void Param_KeyUp(object sender, KeyEventArgs e)
    {
        // Keyboard shortcuts: F2 renames when label editing is on, Delete and Insert act only
        // while their buttons are enabled, and Ctrl+Up and Ctrl+Down in KeyDown follow the move
        // buttons.
        if (e.KeyCode == Keys.F2 && GetSelectedIndex() >= 0 && ParameterList.LabelEdit)
        {
            ParameterList.Items[GetSelectedIndex()].BeginEdit();
            e.Handled = true;
        }

        if (e.KeyCode == Keys.Delete && RemoveButton.Enabled)
        {
            RemoveButton.PerformClick();
            e.Handled = true;
        }

        if (e.KeyCode == Keys.Insert && AddButton.Enabled)
        {
            AddButton.PerformClick();
            e.Handled = true;
        }
    }


    private void Param_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Up && e.Modifiers == Keys.Control
            && btMoveUp.Enabled)
        {
            btMoveUp.PerformClick();
            e.Handled = true;
        }
        else if (e.KeyCode == Keys.Down && e.Modifiers == Keys.Control
            && btMoveDown.Enabled)
        {
            btMoveDown.PerformClick();
            e.Handled = true;
        }

    }

    private void enableActions_Popup(Object sender, EventArgs e)
    {
        // Menu items mirror the current button states, so the menu offers no move that the buttons
        // refuse.
        miRename.Enabled = GetSelectedIndex() >= 0;
        miDelete.Enabled = miRename.Enabled;
        miMoveDown.Enabled = btMoveDown.Enabled;
        miMoveUp.Enabled = btMoveUp.Enabled;
    }

    private void miRename_Click(object sender, EventArgs e)
    {
        ParameterList.Items[GetSelectedIndex()].BeginEdit();
    }

    private void ValueButton_Click(Object sender, EventArgs e)
    {
        ParameterValueEditorForm paramValueForm = (ParameterValueEditorForm)CreateParamValueEditor();
        paramValueForm.Parameter = SelectedParameter;
        // The dialog edits the parameter object directly; only OK refreshes the shown value and
        // marks the control modified.
        if (paramValueForm.ShowDialog(this) == DialogResult.OK)
        {
            DisplayValue(SelectedParameter);
            Modified = true;
        }
    }

    private void ParameterList_MouseDown(object sender,
        System.Windows.Forms.MouseEventArgs e)
    {
        // Gives the list focus on any mouse press, so focused editors get their Leave event and
        // commit their values first.
        ParameterList.Select();
    }

    private void itemsList_MouseMove(object sender, MouseEventArgs e)
    {
        ListViewItem item = ParameterList.GetItemAt(e.X, e.Y);
        // null means the tooltip is left unchanged, which happens when the hovered item's text is
        // already the tooltip. Over empty space the tooltip is cleared, and over an item it is set
        // only when the measured text is wider than the list's client area.
        string newToolTip = null;
        if (item == null)
            newToolTip = "";
        else if (item.Text !=
            toolTip.GetToolTip(ParameterList))
        {
            System.Drawing.Graphics g =
                System.Drawing.Graphics.FromHwnd(ParameterList.Handle);
            if (g.MeasureString(item.Text, ParameterList.Font).Width >
                ParameterList.ClientSize.Width)
                newToolTip = item.Text;
            else
                newToolTip = "";
            g.Dispose();
        }
        if (newToolTip != null)
            toolTip.SetToolTip(ParameterList, newToolTip);
    }
}
