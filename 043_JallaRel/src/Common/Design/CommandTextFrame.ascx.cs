/*
 * Edits an IDbCommand's type and text through a form. The constructor fills the type list from the
 * CommandType enum, FillControls copies the command into the controls, and event handlers write
 * edits back into the command. Text commands are edited in the rich text box. Other types use an
 * object-name combo box whose list is loaded on drop-down through virtual hooks. Command must be
 * set before FillControls or any handler runs, since each dereferences it.
 */
namespace JallaRel.Common.Design
{
  using System;
  using System.Collections;
  using System.ComponentModel;
  using System.Data;
  using System.Drawing;
  using System.Windows.Forms;

  public class CommandTextFrame : EditorFrame
  {
    #region Windows Form Designer generated code
    private IContainer components = null;

    public CommandTextFrame()
    {
      InitializeComponent();

      // Items hold boxed CommandType values, so IndexOf in FillControls and the cast in the type
      // handler match them directly.
      var values = Enum.GetValues(typeof(CommandType));
      for (int i = 0; i < values.Length; i++)
        cbCommandType.Items.Add(values.GetValue(i));
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    #endregion

    protected CheckBox chkAll;
    public ComboBox cbDBObject;
    protected Label lbDBObject;
    public ComboBox cbCommandType;
    private Label label1;
    public RichTextBox edText;

    private IDbCommand command = null;
    public IDbCommand Command
    {
      get { return command; }
      set { command = value; }
    }

    private bool needRegenerateParams = false;
    public bool NeedRegenerateParams
    {
      get { return needRegenerateParams; }
      set { needRegenerateParams = value; }
    }

    public override void FillControls()
    {
      edText.Text = "";
      cbDBObject.Text = "";
      // When the index changes, this raises SelectedIndexChanged, which writes the type back,
      // clears the object list and sets Modified.
      cbCommandType.SelectedIndex = cbCommandType.Items.IndexOf(command.CommandType);

      if (command.CommandType == CommandType.Text)
        edText.Text = command.CommandText;
      else
        cbDBObject.Text = command.CommandText;
    }

    public override void GetFromControls()
    {
    }

    private void InitializeComponent()
    {
      this.chkAll = new System.Windows.Forms.CheckBox();
      this.cbDBObject = new System.Windows.Forms.ComboBox();
      this.lbDBObject = new System.Windows.Forms.Label();
      this.cbCommandType = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.edText = new System.Windows.Forms.RichTextBox();
      this.SuspendLayout();
      // 
      // chkAll
      // 
      this.chkAll.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.chkAll.Location = new System.Drawing.Point(433, 11);
      this.chkAll.Name = "chkAll";
      this.chkAll.Size = new System.Drawing.Size(40, 16);
      this.chkAll.TabIndex = 5;
      this.chkAll.Text = "All";
      this.chkAll.CheckedChanged += new System.EventHandler(this.chkAll_CheckedChanged);
      // 
      // cbDBObject
      // 
      this.cbDBObject.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
      this.cbDBObject.Location = new System.Drawing.Point(249, 8);
      this.cbDBObject.Name = "cbDBObject";
      this.cbDBObject.Size = new System.Drawing.Size(174, 21);
      this.cbDBObject.TabIndex = 4;
      this.cbDBObject.DropDown += new System.EventHandler(this.cbDBObject_DropDown);
      this.cbDBObject.SelectedIndexChanged += new System.EventHandler(this.CommandTextChangedEvent);
      this.cbDBObject.Leave += new System.EventHandler(this.CommandTextChangedEvent);
      // 
      // lbDBObject
      // 
      this.lbDBObject.AutoSize = true;
      this.lbDBObject.Location = new System.Drawing.Point(177, 12);
      this.lbDBObject.Name = "lbDBObject";
      this.lbDBObject.Size = new System.Drawing.Size(69, 14);
      this.lbDBObject.TabIndex = 3;
      this.lbDBObject.Text = "Object Name";
      // 
      // cbCommandType
      // 
      this.cbCommandType.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbCommandType.Location = new System.Drawing.Point(39, 8);
      this.cbCommandType.Name = "cbCommandType";
      this.cbCommandType.Size = new System.Drawing.Size(114, 21);
      this.cbCommandType.TabIndex = 2;
      this.cbCommandType.SelectedIndexChanged += new System.EventHandler(this.cbCommandType_SelectedIndexChanged);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(7, 12);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(29, 14);
      this.label1.TabIndex = 1;
      this.label1.Text = "Type";
      // 
      // edText
      // 
      this.edText.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
      this.edText.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.edText.Location = new System.Drawing.Point(7, 37);
      this.edText.Name = "edText";
      this.edText.Size = new System.Drawing.Size(466, 218);
      this.edText.TabIndex = 0;
      this.edText.Text = "";
      this.edText.WordWrap = false;
      this.edText.Leave += new System.EventHandler(this.CommandTextChangedEvent);
      // 
      // CommandTextFrame
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(481, 263);
      this.Controls.Add(this.chkAll);
      this.Controls.Add(this.cbDBObject);
      this.Controls.Add(this.cbCommandType);
      this.Controls.Add(this.edText);
      this.Controls.Add(this.lbDBObject);
      this.Controls.Add(this.label1);
      this.Name = "CommandTextFrame";
      this.Text = "CommandTextFrame";
      this.Leave += new System.EventHandler(this.CommandTextChangedEvent);
      this.ResumeLayout(false);
    }
    
    private void cbCommandType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      command.CommandType = (CommandType)cbCommandType.Items[cbCommandType.SelectedIndex];
      cbDBObject.Items.Clear();

      bool dblook = command.CommandType != CommandType.Text;
      chkAll.Enabled = dblook;
      cbDBObject.Enabled = dblook;
      lbDBObject.Enabled = dblook;
      this.edText.Enabled = !dblook;

      if (dblook)
        cbDBObject.Focus();
      else
        edText.Focus();

      Modified = true;
    }
    
    private void cbDBObject_DropDown(object sender, System.EventArgs e)
    {
      // Loading happens only while the list is empty, so clearing Items (on a type change or an
      // All toggle) forces a reload on the next drop-down.
      if (cbDBObject.Items.Count == 0)
      {
        Cursor.Current = SQLCursors.WaitCursor;
        try
        {
          if (command.CommandType == CommandType.StoredProcedure)
          {
            GetStoredProcList(command.Connection, cbDBObject.Items, chkAll.Checked);
          }
          else if (command.CommandType == CommandType.TableDirect)
          {
            GetTableList(command.Connection, cbDBObject.Items, chkAll.Checked);
          }
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// The base version only empties the list, leaving the lookup to overrides.
    /// </summary>
    protected virtual void GetStoredProcList(IDbConnection connection, IList list, bool allProcedures)
    {
      list.Clear();
    }

    protected virtual void GetTableList(IDbConnection connection, IList list, bool allTables)
    {
      list.Clear();
    }
    
    private void CommandTextChangedEvent(object sender, System.EventArgs e)
    {
      CommandTextChanged();
    }

    protected virtual void CommandTextChanged()
    {
      string cText;
      if (command.CommandType == CommandType.Text)
        cText = edText.Text;
      else
        cText = cbDBObject.Text;

      // Only a real change touches the command, so repeated Leave events with the same text leave
      // Modified untouched.
      if (command.CommandText != cText)
      {
        // For example, a Text command "select * from t where id = ?" with no parameters sets the
        // flag because of '?'.
        needRegenerateParams = command.CommandType == CommandType.StoredProcedure
          || command.Parameters.Count > 0 
          || (cText.IndexOfAny(new char[] { ':', '?'}) >= 0);

        command.CommandText = cText;
        Modified = true;
      }
    }    

    private void chkAll_CheckedChanged(object sender, System.EventArgs e)
    {
      // Emptying the list makes the next drop-down reload it with the new All setting.
      cbDBObject.Items.Clear();
    }
  }
}
