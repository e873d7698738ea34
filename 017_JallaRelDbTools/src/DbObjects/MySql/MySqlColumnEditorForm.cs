/*
 * Edits one MySQL column through a dialog that extends the generic column editor with UNSIGNED,
 * ZEROFILL, BINARY, AUTO_INCREMENT, ENUM/SET values and charset/collation controls. The base form
 * drives the flow: it calls LoadToControls and SetMinMaxValue to fill the controls, ParseNumeric
 * to validate the default value, and ConfirmApplyChanges before accepting. Every control reads
 * from and writes straight into the MySqlColumn held in localObject. The shared loading flag makes
 * event handlers skip writing back while controls are being filled, so populating the form does
 * not overwrite column settings. Which controls are enabled is recomputed from the data type and
 * the ReadOnly state each time the type, uniqueness or BINARY flag changes.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// The form for editing columns.
	/// </summary>
	internal class MySqlColumnEditorForm : DbColumnEditorForm
	{
    // Regexps for checking default values
    const string reString = "\\A'(|.+)'\\Z";
    /// <summary>
    /// Optional minus, digits, then an optional trailing character; for example "-12" matches.
    /// </summary>
    const string reSigned = "\\A(|-)\\d+(|.)\\Z";
    const string reUnsigned = "\\A\\d+(|.)\\Z";
    const string reQuotedSigned = "\\A'(|-)\\d+(|.)'\\Z";
    const string reQuotedUnsigned = "\\A'\\d+(|.)'\\Z";
    /// <summary>
    /// Hex literal in x'...' form, for example "x'1F'"; the quoted part may be empty.
    /// </summary>
    const string reHexNumber = "\\A[xX]'(|[0-9A-Fa-f]+)'\\Z";
    /// <summary>
    /// Hex literal in 0x form, for example "0x1F"; at least one digit is needed.
    /// </summary>
    const string reHexNumber2 = "\\A0[xX][0-9A-Fa-f]+\\Z";
    /// <summary>
    /// Bit literal in b'...' form, for example "b'101'"; the quoted part may be empty.
    /// </summary>
    const string reBitNumber = "\\A[bB]'(|[01]+)'\\Z";

    /// <summary>
    /// Stays null unless something assigns it, so Dispose disposes it only when it is set.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public MySqlColumnEditorForm()
    {
      // Must run first, because LoadToConrols and the button captions touch the controls created
      // here.
      InitializeComponent();
      LoadToConrols();
      btEditDefaultValues.Text = btEditValues.Text = "...";
      HelpKeyword = HelpKeywords.ColumnEditor;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Property "ReadOnly" implemented.
    /// </summary>
    public override bool ReadOnly
    {
      set
      {
        // Forwards to the base setter only when the value actually changes.
        if (readOnly != value)
          base.ReadOnly = value;
      }
    }

    /// <summary>
    /// Casts the base editor's working copy; the form assumes it always holds a MySqlColumn.
    /// </summary>
    MySqlColumn LocalColumn
    {
      get { return (MySqlColumn)localObject; }
    }

    /// <summary>
    /// Loads form data into controls.
    /// </summary>
    protected override void LoadToControls()
    {
      // The base class fills the common controls first, so chkUnique.Checked is set before
      // IsStateAutoIncrement reads it.
      base.LoadToControls();

      // AUTO_INCREMENT
      chkAutoIncrement.Enabled = IsStateAutoIncrement();
      chkAutoIncrement.Checked = LocalColumn.IsAutoIncrement;

      // UNSIGNED
      chkUnsigned.Checked = LocalColumn.IsUnsigned;
      chkUnsigned.Enabled = IsStateUnsigned();

      // ZEROFILL
      chkZeroFill.Checked = LocalColumn.ZeroFill;
      chkZeroFill.Enabled = IsStateZeroFill();

      //BINARY
      chkBinary.Checked = LocalColumn.IsBinary;
      chkBinary.Enabled = IsStateBinary();

      // VALUES
      for (int i = 0; i < LocalColumn.Values.Count; i++)
      {
        // Builds the ENUM/SET display text: each value goes through DoubleStringQuote, is wrapped
        // in single quotes and joined with ", ", so two values give the form 'first', 'second'.
        if (i > 0)
          edValues.Text += ", ";
        edValues.Text += "'" + MySqlNameConverter.Instance.DoubleStringQuote(LocalColumn.Values[i]) + "'";
      }

      // DEFAULT VALUE
      lbDefaultValue.Enabled = edDefaultValue.Enabled = IsStateDefault();
      btEditDefaultValues.Enabled = IsStateEditDefaultValues();
      lbValues.Enabled = btEditValues.Enabled = IsStateEditEnumSet();
      lbLength.Enabled = udLength.Enabled = IsStateLenght();
    
      // CHARSET and COLLATION
      LoadCharsetAndCollation();
    }

    /// <summary>
    /// Installs MinValue and MaxValue for NumericUpDown controls.
    /// </summary>
    protected override void SetMinMaxValue()
    {
      // General limits are set first and are then widened or narrowed for specific types in the
      // switch below.
      udLength.Properties.MinValue = 0;
      udLength.Properties.MaxValue = 255;
      udPrecision.Properties.MinValue = 0;
      udPrecision.Properties.MaxValue = 100;
      udScale.Properties.MinValue = 0;
      udScale.Properties.MaxValue = 100;

      // Type defaults are applied only when the user changes the type; while loading, the column's
      // stored sizes must stay as they are.
      if (!loading)
      {
        udPrecision.Value = 0;
        udLength.Value = 0;
        udScale.Value = 0;
      }

      switch ((string)LocalColumn.DataType)
      {
        case "VARCHAR":
          // When ServerVersionNumber is at least 50003, the VARCHAR length limit rises from 255 to
          // 65532; udLength's five-digit mask allows a value that size.
          if (LocalColumn.ConnectionSupport.ServerVersionNumber >= 50003)
            udLength.Properties.MaxValue = 65532;
          if (!loading)
            udLength.Value = 20;
          break;
        
        case "VARBINARY":
          if (LocalColumn.ConnectionSupport.ServerVersionNumber >= 50000)
            udLength.Properties.MaxValue = 65532;
          if (!loading)
            udLength.Value = 20;
          break;

        case "BINARY":
        case "CHAR":
          if (!loading)
            udLength.Value = 20;
          break;

        case "BIGINT":
          if (!loading)
            udPrecision.Value = 20;
          break;
        
        case "INT":
          if (!loading)
            udPrecision.Value = 11;
          break;

        case "DECIMAL":
          if (!loading)
            udPrecision.Value = 10;
          break;

        case "MEDIUMINT":
          if (!loading)
            udPrecision.Value = 9;
          break;

        case "SMALLINT":
          if (!loading)
            udPrecision.Value = 6;
          break;

        case "TINYINT":
          if (!loading)
            udPrecision.Value = 4;
          break;

        case "YEAR":
          if (!loading)
            udLength.Value = 4;
          break;

        case "BIT":
          // BIT is the only type that also changes the precision range, to 1–64, and its default
          // precision is 1.
          udPrecision.Properties.MinValue = 1;
          udPrecision.Properties.MaxValue = 64;

          if (!loading)
            udPrecision.Value = 1;
          break;
      }
    }

    /// <summary>
    /// On confirm apply changes.
    /// </summary>
    protected override bool ConfirmApplyChanges()
    {
      // Runs the base checks first; if they fail, nothing here is checked.
      if (!base.ConfirmApplyChanges())
      {
        return false;
      }
      else
      {
        // ENUM and SET need at least one value, so an empty list blocks confirmation and moves
        // focus to the values button.
        if (((MySqlColumnType)LocalColumn.DataType).IsEnumOrSet && LocalColumn.Values.Count == 0)
        {
          ServiceManager.Messages.ShowWarning(this, MySqlSR.ValuesEmpty);
          btEditValues.Focus();
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Parses a number for different types.
    /// </summary>
    protected override void ParseNumeric(DbColumnType columnType, string defaultValue)
    {
      bool parsed = true;

      if (columnType.IsInteger)
      {
        if (columnType.Name == "BIT")
        {
          parsed = Regex.IsMatch(defaultValue, reBitNumber)
            || Regex.IsMatch(defaultValue, reUnsigned)
            || Regex.IsMatch(defaultValue, reQuotedUnsigned)
            || Regex.IsMatch(defaultValue, reHexNumber2)
            || Regex.IsMatch(defaultValue, reHexNumber)
            || Regex.IsMatch(defaultValue, reString);

          if (!parsed)
          {
            Convert.ToDouble(defaultValue, NumberFormatInfo.InvariantInfo);
            parsed = true;
          }
        }
        else
        {
          parsed = Regex.IsMatch(defaultValue, reSigned)
            || Regex.IsMatch(defaultValue, reQuotedSigned)
            || Regex.IsMatch(defaultValue, reHexNumber2)
            || Regex.IsMatch(defaultValue, reHexNumber)
            || Regex.IsMatch(defaultValue, reBitNumber);
        }
      }
      else
      {
        try
        {
          Convert.ToDouble(defaultValue, NumberFormatInfo.InvariantInfo);
        }
        catch
        {
          // For non-integer types such as DECIMAL, "1.5" passes through the double parse, while
          // "x'1F'" fails that parse and is accepted here.
          parsed = Regex.IsMatch(defaultValue, reHexNumber2)
            || Regex.IsMatch(defaultValue, reHexNumber)
            || Regex.IsMatch(defaultValue, reBitNumber)
            || Regex.IsMatch(defaultValue, reQuotedSigned);
        }
      }

      // The caller receives the failure as an exception; the method returns nothing on success.
      if (!parsed)
        throw new ArgumentException();
    }

    protected override bool CanCheckNullable()
    {
      // TIMESTAMP columns never allow the Nullable checkbox, whatever the base class decides.
      return base.CanCheckNullable() && !((MySqlColumnType)LocalColumn.DataType).IsTimeStamp;
    }

    private void LoadCharsetAndCollation()
    {
      // Charset controls are filled only when the connection reports charsets and the type is a
      // string, TEXT, ENUM or SET; otherwise the charset and collation are cleared on the column.
      String[] charsets = LocalColumn.ConnectionSupport.GetProperty("Charsets") as String[];
      if (charsets != null && charsets.Length > 0 && 
        (LocalColumn.DataType.IsString || ((MySqlColumnType)LocalColumn.DataType).IsText || ((MySqlColumnType)LocalColumn.DataType).IsEnumOrSet))
      {
        cbCharset.Items.Clear();
        cbCharset.Items.AddRange(charsets);
        // The blank first entry means no column-level charset, so the table's setting applies.
        cbCharset.Items.Insert(0, "");

        // A BINARY column keeps the lists filled but disabled.
        cbCharset.Enabled = cbCollation.Enabled = lbCharset.Enabled = lbCollation.Enabled = !ReadOnly && !LocalColumn.IsBinary;
        if (LocalColumn.Collation != null && LocalColumn.Collation != "")
        {
          // When charset and collation both equal the owning table's, the blank entry is selected,
          // so the column inherits them rather than repeating them.
          if (LocalColumn.OwnerObject is MySqlTable
            && LocalColumn.Charset == ((MySqlTable)LocalColumn.OwnerObject).Charset
            && LocalColumn.Collation == ((MySqlTable)LocalColumn.OwnerObject).Collation)
          {
            cbCharset.SelectedIndex = 0;
          }
          else
          {
            if (!MiscUtils.IsEmpty(LocalColumn.Charset))
              LocalColumn.Charset = LocalColumn.ConnectionSupport.GetProperty("CharsetByCollation", LocalColumn.Collation) as string;
            // Setting SelectedIndex raises OnCharsetChanged, which fills the collation list and,
            // while loading, selects the column's stored collation.
            cbCharset.SelectedIndex = cbCharset.Items.IndexOf(LocalColumn.Charset);
          }
        }
        else
        {
          cbCharset.SelectedIndex = 0;
        }
      }
      else
      {
        LocalColumn.Charset = LocalColumn.Collation = String.Empty;
        cbCharset.Items.Clear();
        cbCollation.Items.Clear();
        cbCharset.Enabled = cbCollation.Enabled = lbCharset.Enabled = lbCollation.Enabled = false;
      }
    }

    private void ChangeDefaultTextState()
    {
      edDefaultValue.Enabled = lbDefaultValue.Enabled = IsStateDefault();
      // Disabling the default value also clears its text, so no default remains for BLOB or
      // AUTO_INCREMENT columns.
      if (!lbDefaultValue.Enabled)
        edDefaultValue.Text = String.Empty;
    }

    private bool IsStateUnsigned()
    {
      return !ReadOnly && LocalColumn.DataType.IsNumeric && (string)LocalColumn.DataType != "BIT";
    }

    private bool IsStateZeroFill()
    {
      return !ReadOnly && LocalColumn.DataType.IsNumeric && (string)LocalColumn.DataType != "BIT";
    }

    private bool IsStateAutoIncrement()
    {
      // AUTO_INCREMENT needs an integer type other than BIT and a checked Unique box, so
      // chkUnique_CheckedChanged has to re-evaluate this.
      return !ReadOnly && LocalColumn.DataType.IsInteger && (string)LocalColumn.DataType != "BIT" && chkUnique.Checked;
    }

    private bool IsStateBinary()
    {
      // Besides returning the state, this assigns chkBinary.Enabled itself.
      return chkBinary.Enabled = !ReadOnly && LocalColumn.DataType.IsString;
    }

    private bool IsStateDefault()
    {
      // BLOB types and AUTO_INCREMENT columns get no default value.
      return !ReadOnly && !LocalColumn.DataType.IsBlob && !LocalColumn.IsAutoIncrement;
    }

    private bool IsStateEditDefaultValues()
    {
      return !ReadOnly && (((MySqlColumnType)LocalColumn.DataType).IsBinary || LocalColumn.DataType.IsString);
    }

    private bool IsStateEditEnumSet()
    {
      return !ReadOnly && ((MySqlColumnType)LocalColumn.DataType).IsEnumOrSet;
    }

    private bool IsStateLenght()
    {
      return !ReadOnly && (LocalColumn.DataType.IsString
        || (string)LocalColumn.DataType == "YEAR"
        || (string)LocalColumn.DataType == "BINARY"
        || (string)LocalColumn.DataType == "VARBINARY");
    }

    /// <summary>
    /// Lays out the MySQL-specific controls, repositions the inherited ones, and wires each change
    /// handler. The up-down editors get regex masks of one to three digits for precision and scale
    /// and one to five for length. Their Properties are wrapped in BeginInit/EndInit so those
    /// settings are applied as one batch.
    /// </summary>
    private void InitializeComponent() {
      this.chkUnsigned = new System.Windows.Forms.CheckBox();
      this.chkBinary = new System.Windows.Forms.CheckBox();
      this.chkZeroFill = new System.Windows.Forms.CheckBox();
      this.chkAutoIncrement = new System.Windows.Forms.CheckBox();
      this.edValues = new System.Windows.Forms.TextBox();
      this.lbValues = new System.Windows.Forms.Label();
      this.btEditValues = new System.Windows.Forms.Button();
      this.btEditDefaultValues = new System.Windows.Forms.Button();
      this.lbCharset = new System.Windows.Forms.Label();
      this.cbCharset = new System.Windows.Forms.ComboBox();
      this.lbCollation = new System.Windows.Forms.Label();
      this.cbCollation = new System.Windows.Forms.ComboBox();
      ((System.ComponentModel.ISupportInitialize)(this.udPrecision.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.udScale.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // lbColumnName
      // 
      this.lbColumnName.Visible = true;
      // 
      // edColumnName
      // 
      this.edColumnName.Size = new System.Drawing.Size(168, 21);
      this.edColumnName.Visible = true;
      // 
      // lbColumnType
      // 
      this.lbColumnType.Location = new System.Drawing.Point(192, 8);
      this.lbColumnType.Visible = true;
      // 
      // cbColumnType
      // 
      this.cbColumnType.DropDownWidth = 128;
      this.cbColumnType.ItemHeight = 13;
      this.cbColumnType.Location = new System.Drawing.Point(192, 24);
      this.cbColumnType.Size = new System.Drawing.Size(128, 21);
      this.cbColumnType.Visible = true;
      this.cbColumnType.SelectedIndexChanged += new System.EventHandler(this.cbColumnType_SelectedIndexChanged);
      // 
      // lbLength
      // 
      this.lbLength.Location = new System.Drawing.Point(328, 8);
      this.lbLength.TabIndex = 4;
      this.lbLength.Visible = true;
      // 
      // lbPrecision
      // 
      this.lbPrecision.Location = new System.Drawing.Point(328, 48);
      this.lbPrecision.TabIndex = 13;
      this.lbPrecision.Visible = true;
      // 
      // chkNullable
      // 
      this.chkNullable.Location = new System.Drawing.Point(8, 56);
      this.chkNullable.TabIndex = 6;
      this.chkNullable.Visible = true;
      // 
      // chkUnique
      // 
      this.chkUnique.Location = new System.Drawing.Point(8, 76);
      this.chkUnique.TabIndex = 7;
      this.chkUnique.Visible = true;
      this.chkUnique.CheckedChanged += new System.EventHandler(this.chkUnique_CheckedChanged);
      // 
      // lbDefaultValue
      // 
      this.lbDefaultValue.Location = new System.Drawing.Point(8, 132);
      this.lbDefaultValue.TabIndex = 17;
      this.lbDefaultValue.Visible = true;
      // 
      // edDefaultValue
      // 
      this.edDefaultValue.Location = new System.Drawing.Point(8, 148);
      this.edDefaultValue.Size = new System.Drawing.Size(312, 21);
      this.edDefaultValue.TabIndex = 18;
      this.edDefaultValue.Visible = true;
      // 
      // btEditDefaultValues
      // 
      this.btEditDefaultValues.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.btEditDefaultValues.Location = new System.Drawing.Point(328, 148);
      this.btEditDefaultValues.Name = "btEditDefaultValues";
      this.btEditDefaultValues.Size = new System.Drawing.Size(56, 21);
      this.btEditDefaultValues.TabIndex = 19;
      this.btEditDefaultValues.Click += new System.EventHandler(this.btEditDefaultValues_Click);
      // 
      // lbScale
      // 
      this.lbScale.Location = new System.Drawing.Point(328, 88);
      this.lbScale.TabIndex = 15;
      this.lbScale.Visible = true;
      // 
      // chkPrimary
      // 
      this.chkPrimary.Location = new System.Drawing.Point(8, 96);
      this.chkPrimary.TabIndex = 8;
      this.chkPrimary.Visible = true;
      // 
      // udPrecision
      // 
      this.udPrecision.Location = new System.Drawing.Point(328, 64);
      this.udPrecision.Size = new System.Drawing.Size(56, 22);
      this.udPrecision.TabIndex = 14;
      this.udPrecision.Visible = true;
      // 
      // udPrecision.Properties
      // 
      this.udPrecision.Properties.Mask.EditMask = "\\d{1,3}";
      this.udPrecision.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      // 
      // udScale
      // 
      this.udScale.Location = new System.Drawing.Point(328, 104);
      this.udScale.Size = new System.Drawing.Size(56, 22);
      this.udScale.TabIndex = 16;
      this.udScale.Visible = true;
      // 
      // udScale.Properties
      // 
      this.udScale.Properties.Mask.EditMask = "\\d{1,3}";
      this.udScale.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      // 
      // udLength
      // 
      this.udLength.Location = new System.Drawing.Point(328, 24);
      this.udLength.Size = new System.Drawing.Size(56, 22);
      this.udLength.TabIndex = 5;
      this.udLength.Visible = true;
      // 
      // udLength.Properties
      // 
      this.udLength.Properties.Mask.EditMask = "\\d{1,5}";
      this.udLength.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      // 
      // btHelp
      // 
      this.btHelp.Location = new System.Drawing.Point(309, 320);
      this.btHelp.Visible = true;
      // 
      // btCancel
      // 
      this.btCancel.Location = new System.Drawing.Point(229, 320);
      this.btCancel.Visible = true;
      // 
      // btOK
      // 
      this.btOK.Location = new System.Drawing.Point(149, 320);
      this.btOK.Visible = true;
      // 
      // chkUnsigned
      // 
      this.chkUnsigned.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.chkUnsigned.Location = new System.Drawing.Point(192, 56);
      this.chkUnsigned.Name = "chkUnsigned";
      this.chkUnsigned.Size = new System.Drawing.Size(100, 17);
      this.chkUnsigned.TabIndex = 9;
      this.chkUnsigned.CheckedChanged += new System.EventHandler(this.OnCheckUnsignedCheckedChanged);
      // 
      // chkBinary
      // 
      this.chkBinary.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.chkBinary.Location = new System.Drawing.Point(192, 96);
      this.chkBinary.Name = "chkBinary";
      this.chkBinary.Size = new System.Drawing.Size(100, 16);
      this.chkBinary.TabIndex = 11;
      this.chkBinary.CheckedChanged += new System.EventHandler(this.OnCheckBinaryCheckedChanged);
      // 
      // chkZeroFill
      // 
      this.chkZeroFill.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.chkZeroFill.Location = new System.Drawing.Point(192, 76);
      this.chkZeroFill.Name = "chkZeroFill";
      this.chkZeroFill.Size = new System.Drawing.Size(110, 16);
      this.chkZeroFill.TabIndex = 10;
      this.chkZeroFill.CheckedChanged += new System.EventHandler(this.OnCheckZeroFillCheckedChanged);
      // 
      // chkAutoIncrement
      // 
      this.chkAutoIncrement.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.chkAutoIncrement.Location = new System.Drawing.Point(192, 116);
      this.chkAutoIncrement.Name = "chkAutoIncrement";
      this.chkAutoIncrement.Size = new System.Drawing.Size(132, 16);
      this.chkAutoIncrement.TabIndex = 12;
      this.chkAutoIncrement.Enabled = false;
      this.chkAutoIncrement.CheckedChanged += new System.EventHandler(this.OnCheckAutoIncrementCheckedChanged);
      // 
      // edValues
      // 
      this.edValues.Location = new System.Drawing.Point(8, 192);
      this.edValues.Name = "edValues";
      this.edValues.ReadOnly = true;
      this.edValues.TabStop = false;
      this.edValues.Size = new System.Drawing.Size(312, 21);
      this.edValues.TabIndex = 21;
      this.edValues.Text = "";
      // 
      // lbValues
      // 
      this.lbValues.AutoSize = true;
      this.lbValues.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.lbValues.Location = new System.Drawing.Point(8, 176);
      this.lbValues.Name = "lbValues";
      this.lbValues.Size = new System.Drawing.Size(41, 14);
      this.lbValues.TabIndex = 20;
      // 
      // btEditValues
      // 
      this.btEditValues.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.btEditValues.Location = new System.Drawing.Point(328, 192);
      this.btEditValues.Name = "btEditValues";
      this.btEditValues.Size = new System.Drawing.Size(56, 21);
      this.btEditValues.TabIndex = 22;
      this.btEditValues.Click += new System.EventHandler(this.btEditValues_Click);
      // 
      // lbCharset
      // 
      this.lbCharset.AutoSize = true;
      this.lbCharset.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.lbCharset.Location = new System.Drawing.Point(8, 220);
      this.lbCharset.Name = "lbCharset";
      this.lbCharset.Size = new System.Drawing.Size(46, 14);
      this.lbCharset.TabIndex = 23;
      // 
      // cbCharset
      // 
      this.cbCharset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbCharset.Location = new System.Drawing.Point(8, 236);
      this.cbCharset.Name = "cbCharset";
      this.cbCharset.Size = new System.Drawing.Size(168, 21);
      this.cbCharset.TabIndex = 24;
      this.cbCharset.SelectedIndexChanged += new System.EventHandler(this.OnCharsetChanged);
      // 
      // lbCollation
      // 
      this.lbCollation.AutoSize = true;
      this.lbCollation.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this.lbCollation.Location = new System.Drawing.Point(192, 220);
      this.lbCollation.Name = "lbCollation";
      this.lbCollation.Size = new System.Drawing.Size(51, 14);
      this.lbCollation.TabIndex = 25;
      // 
      // cbCollation
      // 
      this.cbCollation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbCollation.Location = new System.Drawing.Point(192, 236);
      this.cbCollation.Name = "cbCollation";
      this.cbCollation.Size = new System.Drawing.Size(192, 21);
      this.cbCollation.TabIndex = 26;
      this.cbCollation.SelectedIndexChanged += new System.EventHandler(this.OnCollationChanged);
      // 
      // lbComment
      // 
      this.lbComment.Location = new System.Drawing.Point(8, 264);
      // 
      // edComment
      // 
      this.edComment.Location = new System.Drawing.Point(8, 280);
      this.edComment.Size = new System.Drawing.Size(376, 21);
      // 
      // MySqlColumnEditorForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(394, 355);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.btHelp,
                                                                  this.btCancel,
                                                                  this.btOK,
                                                                  this.edDefaultValue,
                                                                  this.udLength,
                                                                  this.chkUnique,
                                                                  this.chkNullable,
                                                                  this.udScale,
                                                                  this.udPrecision,
                                                                  this.cbColumnType,
                                                                  this.edColumnName,
                                                                  this.chkPrimary,
                                                                  this.lbColumnName,
                                                                  this.lbColumnType,
                                                                  this.lbLength,
                                                                  this.lbPrecision,
                                                                  this.lbScale,
                                                                  this.lbDefaultValue,
                                                                  this.cbCollation,
                                                                  this.cbCharset,
                                                                  this.btEditValues,
                                                                  this.btEditDefaultValues,
                                                                  this.edValues,
                                                                  this.chkAutoIncrement,
                                                                  this.chkUnsigned,
                                                                  this.chkZeroFill,
                                                                  this.chkBinary,
                                                                  this.lbValues,
                                                                  this.lbCollation,
                                                                  this.lbCharset,
                                                                  this.edComment,
                                                                  this.lbComment});
      this.Name = "MySqlColumnEditorForm";
      ((System.ComponentModel.ISupportInitialize)(this.udPrecision.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.udScale.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).EndInit();
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Only the MySQL-specific controls are declared here; udLength, chkUnique and the other shared
    /// controls come from the base form.
    /// </summary>
    TextBox edValues;
    Button btEditValues;
    Button btEditDefaultValues;
    Label lbValues;
    CheckBox chkZeroFill;
    CheckBox chkUnsigned;
    CheckBox chkAutoIncrement;
    CheckBox chkBinary;
    Label lbCharset;
    ComboBox cbCharset;
    Label lbCollation;
    ComboBox cbCollation;

    private void LoadToConrols()
    {
      // Fills the captions of the MySQL-specific controls from resources; it is called once, from
      // the constructor.
      lbValues.Text = MySqlObjectEditorsRes.MySqlColumnEditorForm_lbValuesText;
      lbCharset.Text = MySqlObjectEditorsRes.MySqlColumnEditorForm_lbCharsetText;
      lbCollation.Text = MySqlObjectEditorsRes.MySqlColumnEditorForm_lbCollationText;
      chkUnsigned.Text = MySqlObjectEditorsRes.MySqlColumnEditorForm_chkUnsignedText;
      chkBinary.Text = MySqlObjectEditorsRes.MySqlColumnEditorForm_chkBinaryText;
      chkZeroFill.Text = MySqlObjectEditorsRes.MySqlColumnEditorForm_chkZeroFillText;
      chkAutoIncrement.Text = MySqlObjectEditorsRes.MySqlColumnEditorForm_chkAutoIncrementText;
    }

    #region "Control Event Handlers"

    private void cbColumnType_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The base form changes the selected type while loading, and at that point LoadToControls
      // already sets up every control.
      if (loading) 
        return;

      udLength.Enabled = lbLength.Enabled = IsStateLenght();
      if (!udLength.Enabled)
      {
        udLength.Value = 0;
      }

      // Keeps a flag only while it still applies: switching INT to VARCHAR, for example, unchecks
      // Unsigned, ZeroFill and AutoIncrement.
      chkUnsigned.Checked = chkUnsigned.Checked && LocalColumn.DataType.IsNumeric && (string)LocalColumn.DataType != "BIT";
      chkUnsigned.Enabled = IsStateUnsigned();
      chkZeroFill.Checked = chkZeroFill.Checked && LocalColumn.DataType.IsNumeric;
      chkZeroFill.Enabled = IsStateZeroFill();
      chkBinary.Checked = chkBinary.Checked && LocalColumn.DataType.IsString;
      chkBinary.Enabled = IsStateBinary();
      chkAutoIncrement.Enabled = IsStateAutoIncrement();
      if (!LocalColumn.DataType.IsInteger || !LocalColumn.IsUnique)
        chkAutoIncrement.Checked = false;

      ChangeDefaultTextState();

      btEditDefaultValues.Enabled = IsStateEditDefaultValues();
      btEditValues.Enabled = lbValues.Enabled = IsStateEditEnumSet();
      // Switching away from ENUM or SET discards the value list, so stale values are not kept with
      // the new type.
      if (!((MySqlColumnType)LocalColumn.DataType).IsEnumOrSet)
      {
        LocalColumn.Values.Clear();
        edValues.Text = "";
      }

      // The new type may gain or lose charset support, so the lists are rebuilt.
      LoadCharsetAndCollation();
    }

    private void OnCheckAutoIncrementCheckedChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        LocalColumn.IsAutoIncrement = chkAutoIncrement.Checked;
        // Turning AUTO_INCREMENT on disables the default value and clears its text.
        ChangeDefaultTextState();
      }
    }

    private void OnCheckUnsignedCheckedChanged(object sender, EventArgs e)
    {
      if (!loading)
        LocalColumn.IsUnsigned = chkUnsigned.Checked;
    }

    private void chkUnique_CheckedChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        // Unchecking Unique removes the precondition for AUTO_INCREMENT, so the box is also
        // unchecked; that raises its own handler, which updates the column.
        chkAutoIncrement.Enabled = IsStateAutoIncrement();
        if (!chkAutoIncrement.Enabled)
          chkAutoIncrement.Checked = false;
      }
    }

    private void OnCheckZeroFillCheckedChanged(object sender, EventArgs e)
    {
      if (!loading)
        LocalColumn.ZeroFill = chkZeroFill.Checked;
    }

    private void OnCheckBinaryCheckedChanged(object sender, EventArgs e)
    {
      if (loading)
        return;

      LocalColumn.IsBinary = chkBinary.Checked;
      ChangeDefaultTextState();

      String[] charsets = LocalColumn.ConnectionSupport.GetProperty("Charsets") as String[];
      // Unchecking BINARY refills the charset list and selects the blank entry, so the column
      // inherits the table's charset. Checking it clears the charset and collation.
      if (!chkBinary.Checked && charsets != null && charsets.Length > 0)
      {
        cbCharset.Enabled = cbCollation.Enabled = lbCharset.Enabled = lbCollation.Enabled = !ReadOnly && !LocalColumn.IsBinary;
        cbCharset.Items.Clear();
        cbCharset.Items.AddRange(charsets);
        cbCharset.Items.Insert(0, "");
        cbCharset.SelectedIndex = 0;

        // cbCharset.Text is blank at this point, so the collation list is fetched for the blank
        // entry and headed by a blank item.
        String[] collations = LocalColumn.ConnectionSupport.GetProperty("Collations", cbCharset.Text) as String[];
        cbCollation.Items.Clear();
        cbCollation.Items.Add("");
        if (collations != null)
          cbCollation.Items.AddRange(collations);
        cbCollation.SelectedIndex = 0;
      }
      else
      {
        LocalColumn.Charset = LocalColumn.Collation = String.Empty;
        cbCharset.Items.Clear();
        cbCollation.Items.Clear();
        cbCharset.Enabled = cbCollation.Enabled = lbCharset.Enabled = lbCollation.Enabled = false;
      }
    }

    private void btEditDefaultValues_Click(object sender, EventArgs e)
    {
      Object v = edDefaultValue.Text;
      // Opens the shared LOB editor on the current text; the box is updated only if a different
      // string comes back.
      v = ServiceManager.DataView.EditLobData(v);
      if (v is string && (string)v != edDefaultValue.Text)
      {
        edDefaultValue.Text = (string)v;
      }
    }

    private void btEditValues_Click(object sender, EventArgs e)
    {
      // The dialog receives the column's own Values list, and the text is rebuilt from that list
      // afterwards, whatever result the dialog returns.
      StringsEditorForm f = new StringsEditorForm(LocalColumn.Values, true);
      f.ShowDialog();

      string vals = string.Empty;
      for (int i = 0; i < LocalColumn.Values.Count; i++)
      {
        if (i > 0)
          vals += ", ";
        vals += "'" + MySqlNameConverter.Instance.DoubleStringQuote(LocalColumn.Values[i]) + "'";
      }

      edValues.Text = vals;
    }

    private void OnCharsetChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        // Outside loading, the charset shown in the combo is resolved through the connection
        // before it is stored on the column.
        LocalColumn.Charset = LocalColumn.ConnectionSupport.GetProperty("ResolveCharsetName", cbCharset.Text) as String;
      }

      string[] collations = LocalColumn.ConnectionSupport.GetProperty("Collations", cbCharset.Text) as string[];
      cbCollation.Items.Clear();
      // With no collations for the charset, a single blank item is added, so selecting index 0
      // below still succeeds.
      if (collations != null)
        cbCollation.Items.AddRange(collations);
      else
        cbCollation.Items.Add("");

      // While loading, the stored collation is selected; if it is not in the list, IndexOf returns
      // -1 and nothing is selected.
      if (loading)
        cbCollation.SelectedIndex = cbCollation.Items.IndexOf(LocalColumn.Collation);
      else
        cbCollation.SelectedIndex = 0;
    }

    private void OnCollationChanged(object sender, EventArgs e)
    {
      // Outside loading, the chosen collation is resolved through the connection's
      // "ResolveCharsetName" property and stored on the column.
      if (!loading)
        LocalColumn.Collation = LocalColumn.ConnectionSupport.GetProperty("ResolveCharsetName", cbCollation.Text) as String;
    }
    
    #endregion
	}
}
