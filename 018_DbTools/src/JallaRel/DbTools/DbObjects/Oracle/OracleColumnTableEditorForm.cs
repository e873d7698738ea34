/*
 * Extends the Oracle column editor with ADT support: a checkbox that switches on schema selection,
 * a schema list, and a REF checkbox. Picking a schema queries that schema's type names once,
 * caches them by schema name, and puts them in the column-type list; with no schema the built-in
 * names from DataType.GetNames() are listed instead. The overrides of UpdateControls,
 * UpdateUnique, UpdatePrimary and OnColumnTypeChanged layer Oracle rules over the base enable
 * logic. The base `loading` flag and the `manualChange` counter decide whether handlers write back
 * to LocalColumn or reset defaults.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;

using System.ComponentModel;
using System.Resources;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
  /// <summary>
  /// Форма окна редактора колонок объектов Oracle
  /// </summary>
  internal class OracleColumnTableEditorForm : OracleColumnBaseEditorForm
  {
    private System.Windows.Forms.CheckBox chkAdt;
    private System.Windows.Forms.CheckBox chkRef;
    private System.Windows.Forms.ComboBox cbSchema;
    private System.Windows.Forms.Label lbSchema;
    /// <summary>
    /// Cache of type-name arrays keyed by schema name, filled by LoadAdt; a schema is cached only
    /// after a successful query.
    /// </summary>
    private Hashtable adts;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Конструктор редактора колонки
    /// </summary>
    public OracleColumnTableEditorForm()
    {
      InitializeComponent();
      // Must run after InitializeComponent, because the controls it labels are created there.
      InitResources();

      HelpKeyword = HelpKeywords.ColumnEditor;
    }

    /// <summary>
    /// Освобождение используемых ресурсов
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Только для чтения
    /// </summary>
    public override bool ReadOnly
    {
      set
      {
        // The setter skips all work when the value is unchanged, and it keeps the four ADT
        // controls' Enabled equal to !value.
        if (ReadOnly != value)
        {
          base.ReadOnly = value;

          chkAdt.Enabled = !value;
          chkRef.Enabled = !value;
          lbSchema.Enabled = !value;
          cbSchema.Enabled = !value;
        }
      }
    }

    private Hashtable Adts
    {
      get
      {
        if (adts == null)
          adts = new Hashtable();
        return adts;
      }

    }

    /// <summary>
    /// Переносит данные из свойств ColumnUnify на форму редактора
    /// и выставляет доступность элементов управления в зависимости от различных событий.
    /// </summary>
    protected override void LoadToControls()
    {
      base.LoadToControls();

      // This only ever sets the checkbox, so a column without an owner keeps chkAdt's current
      // state; setting it raises chkAdt_CheckedChanged.
      if (LocalColumn.DataTypeOwner != null &&
         LocalColumn.DataTypeOwner != "")
        chkAdt.Checked = true;

      chkRef.Checked = LocalColumn.Reference;
      UpdateControls();
    }

    /// <summary>
    /// Определяет возможность редактирования размера колонки
    /// </summary>
    /// <returns></returns>
    protected override bool CanLength()
    {
      // Length is editable only for columns without an owner schema, i.e. not ADT columns.
      return base.CanLength() && MiscUtils.IsEmpty(LocalColumn.DataTypeOwner);
    }

    /// <summary>
    /// Определяет возможность редактирования точности колонки
    /// </summary>
    /// <returns></returns>
    protected override bool CanPrecision()
    {
      return base.CanPrecision() && MiscUtils.IsEmpty(LocalColumn.DataTypeOwner);
    }

    /// <summary>
    /// Обработчик измения текущего типа колонки
    /// </summary>
    /// <param name="newColumnType">Текущий тип колонки</param>
    protected override void OnColumnTypeChanged(DbColumnType newColumnType)
    {
      base.OnColumnTypeChanged(newColumnType);

      // A default value the base logic has disabled is cleared, so a hidden value is not kept.
      if (!lbDefaultValue.Enabled)
        edDefaultValue.Text = "";

      if (!IsTimeType)
      {
        // Scale is reset only on user changes; while loading, the stored scale survives.
        if (!loading)
          udScale.Value = 0;
      }

      // IsAdt is true when the name is in the DataType.GetNames() list; then REF is cleared and
      // locked, otherwise it follows ReadOnly.
      bool isAdt = IsAdt(newColumnType.Name);
      if (isAdt)
      {
        chkRef.Enabled = false;
        chkRef.Checked = false;
      }
      else
      {
        chkRef.Enabled = !ReadOnly;
      }

      // On a user change to such a type, a selected schema is reset to index 0, the entry
      // FillSchemas inserts.
      if (!loading && cbSchema.SelectedIndex > 0)
      {
        if (isAdt)
          cbSchema.SelectedIndex = 0;
      }

      UpdatePrimary();
    }

    /// <summary>
    /// Обработчик изменения поля "Уникальная"
    /// </summary>
    protected override void UpdateUnique()
    {
      base.UpdateUnique();

      // The rules apply in order, and later ones win: new columns follow SetCheckState, existing
      // ones are locked, an OracleObjectTable owner that is not yet created unlocks, and a checked
      // ADT box always clears and locks.
      if (DbObject.IsNotCreated)
      {
        SetCheckState(LocalColumn.DataType, chkUnique);
      }
      else
      {
        chkUnique.Enabled = false;
      }
      
      if (DbObject.OwnerObject is OracleObjectTable)
      {
        if (localObject.OwnerObject.IsNotCreated)
          chkUnique.Enabled = true;
      }

      if(chkAdt.Checked)
      {
        chkUnique.Checked = chkUnique.Enabled = false;
      }
    }

    /// <summary>
    /// Обработчик изменения поля "Первичная"
    /// </summary>
    protected void UpdatePrimary()
    {
      // Primary is locked when read-only, when ADT is checked, or when the column's existing table
      // already has a primary key that exists in the database.
      if (ReadOnly || chkAdt.Checked || 
        (!DbObject.OwnerObject.IsNotCreated &&
        ((DbObject)LocalColumn).OwnerObject is DbTable &&
        ((DbTable) ((DbObject)LocalColumn).OwnerObject).PrimaryKey != null && 
        !(((DbTable)((DbObject)LocalColumn).OwnerObject).PrimaryKey as DbObject).IsNotCreated))
      {
        chkPrimary.Enabled = false;
      }
      else
      {
        SetCheckState(LocalColumn.DataType, chkPrimary);
      }
    }

    /// <summary>
    /// Обработчик события "Обновить состояние контрола"
    /// </summary>
    protected override void UpdateControls()
    {
      base.UpdateControls();

      // The Oracle rules below run only while `loading` is set; afterwards only the base rules
      // apply.
      if (!loading)
        return;

      // The base results are copied into locals, narrowed by the rules below, and written to
      // labels and editors together at the end.
      bool opColumnName = lbColumnName.Enabled;
      bool opType = lbColumnType.Enabled;
      bool opLength = lbLength.Enabled;
      bool opPrecision = lbPrecision.Enabled;
      bool opScale = lbScale.Enabled;

      // ADT columns are offered only when ServerVersionNumber is 80000 or more, and the checkbox
      // is enabled only for new columns.
      if (((DbObject)LocalColumn).ConnectionSupport.ServerVersionNumber >= 80000)
      {
        chkAdt.Enabled = DbObject.IsNotCreated && !ReadOnly;

        if(!DbObject.IsNotCreated)
        {
          if(DbObject.OwnerObject == null || !DbObject.OwnerObject.IsNotCreated)
          {
            // An existing column in an existing owner stays editable only when it has no owner
            // schema and the form is not read-only; REF is always locked there.
            bool isEnable = !ReadOnly && MiscUtils.IsEmpty(LocalColumn.DataTypeOwner);

            opType = isEnable;
            opLength &= isEnable;
            opPrecision &= isEnable;
            opScale &= isEnable;
            lbDefaultValue.Enabled &= isEnable;
            edDefaultValue.Enabled = lbDefaultValue.Enabled;
            chkPrimary.Enabled &= isEnable;
            chkNullable.Enabled &= isEnable && CanCheckNullable();
            chkUnique.Enabled &= isEnable;
            chkRef.Enabled = false;
          }
        }
      }

      UpdatePrimary();

      // Columns of an OracleObjectTable cannot change name, type or size.
      if (((DbObject)LocalColumn).OwnerObject is OracleObjectTable)
      {
        opColumnName = false;
        opType = false;
        opLength = false;
        opPrecision = false;
        opScale = false;
      }

      // Cluster columns keep type and size; once they exist, default and nullability are locked
      // too.
      if (!MiscUtils.IsEmpty(LocalColumn.ClusterName))
      {
        opLength = false;
        opPrecision = false;
        opType = false;
        opScale = false;

        if (!((DbObject)LocalColumn).IsNotCreated)
        {
          // нельзя изменить Default и IsNullable
          lbDefaultValue.Enabled = edDefaultValue.Enabled = false;
          chkNullable.Enabled = false;
        }
        chkRef.Enabled = chkAdt.Enabled = false;
      }

      lbColumnName.Enabled = opColumnName;
      edColumnName.Enabled = opColumnName;
      lbColumnType.Enabled = opType;
      cbColumnType.Enabled = opType;
      lbLength.Enabled = opLength;
      udLength.Enabled = opLength;
      lbPrecision.Enabled = opPrecision;
      udPrecision.Enabled = opPrecision;
      lbScale.Enabled = opScale;
      udScale.Enabled = opScale;
    }

    /// <summary>
    /// Определяет возможность изменения Nullable свойства для colunm
    /// </summary>
    /// <returns></returns>
    protected override bool CanCheckNullable()
    {
      // For an existing column, nullability cannot be changed when the type is a BLOB.
      return base.CanCheckNullable() && (DbObject.IsNotCreated || !LocalColumn.DataType.IsBlob);
    }

    #region Support

    private bool IsAdt(string ADataType)
    {
      // Array.IndexOf compares names exactly and case-sensitively.
      string[] adts = LocalColumn.DataType.GetNames();

      int retId = Array.IndexOf(adts, ADataType);

      return (retId != -1);
    }

    private void FillSchemas()
    {
      // The list comes from GetDatabaseNames(false); the None entry is put at index 0 unless it is
      // already first.
      cbSchema.Items.Clear();
      cbSchema.Items.AddRange(((DbObject)LocalColumn).ConnectionSupport.GetDatabaseNames(false));
      if(cbSchema.Items.Count > 0 && cbSchema.Items[0].ToString() != GlossaryRes.None)
        cbSchema.Items.Insert(0, GlossaryRes.None);
      if (!loading)
      {
        chkRef.Checked = false;
        // Example: with owner "HR" at index 3, index 3 is selected; with an empty or unlisted
        // owner, index 0 is selected.
        int schemArr =  JallaRel.Common.Utils.IsEmpty(LocalColumn.DataTypeOwner) ? -1 : 
          cbSchema.Items.IndexOf(LocalColumn.DataTypeOwner);
        cbSchema.SelectedIndex = schemArr == -1 ? 0 : schemArr;
        chkPrimary.Checked = false;
      }
      else
      {
        chkRef.Checked = LocalColumn.Reference;
        // During loading the owner is looked up as is, so an unlisted owner leaves the selection
        // at -1.
        cbSchema.SelectedIndex = cbSchema.Items.IndexOf(LocalColumn.DataTypeOwner);
      }
    }


    private void SetCheckState(DbColumnType AType, CheckBox ACheckBox)
    {
      // AType is not used; the column's current type decides. BLOB and TIMESTAMP WITH TIME ZONE
      // are cleared and locked; other types are enabled and keep their Checked state.
      if(LocalColumn.DataType.IsBlob ||   LocalColumn.DataType.Name == "TIMESTAMP WITH TIME ZONE")
      {
        ACheckBox.Enabled = false;
        ACheckBox.Checked = false;
      }
      else
      {
        ACheckBox.Enabled = true;
      }
    }
    
    private void LoadAdt(string AADTName)
    {
      // A cached schema is returned at once, so each schema is queried at most once per form.
      if (Adts.Contains(AADTName))
        return;

      ServiceManager.Wait.Start();
      IDataReader dr = null;
      try
      {
        dr = QueryHelper.ExecuteReader(((DbObject)LocalColumn).ConnectionSupport,
          String.Format(OracleMetaDataSql.AdtNames, AADTName == null ? null : AADTName.Replace("'", "''")));
        if (dr != null)
        {
          ArrayList tableNames = new ArrayList();
          while (dr.Read())
          {
            tableNames.Add(dr.GetString(0));
          }
          // When the reader is null or the query throws, nothing is cached, so the next call
          // queries again.
          Adts.Add(AADTName, (string[])tableNames.ToArray(typeof(string)));
        }
      }
      catch (Exception E)
      {
        ServiceManager.Messages.ShowError(this, E);
      }
      finally
      {
        if (dr != null) dr.Close();
        // Stop sits in finally so that the wait indicator is cleared even after an error.
        ServiceManager.Wait.Stop();
      }
    }

    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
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
      // lbColumnName
      // 
      this.lbColumnName.Visible = true;
      // 
      // edColumnName
      // 
      this.edColumnName.Size = new System.Drawing.Size(304, 21);
      this.edColumnName.Visible = true;
      // 
      // lbColumnType
      // 
      this.lbColumnType.Location = new System.Drawing.Point(8, 56);
      this.lbColumnType.TabIndex = 5;
      this.lbColumnType.Visible = true;
      // 
      // cbColumnType
      // 
      this.cbColumnType.DropDownWidth = 160;
      this.cbColumnType.ItemHeight = 13;
      this.cbColumnType.Location = new System.Drawing.Point(8, 72);
      this.cbColumnType.Size = new System.Drawing.Size(208, 21);
      this.cbColumnType.TabIndex = 6;
      this.cbColumnType.Visible = true;
      this.cbColumnType.DropDown += new System.EventHandler(this.cbColumnType_DropDown);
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
      // chkNullable
      // 
      this.chkNullable.Location = new System.Drawing.Point(8, 112);
      this.chkNullable.TabIndex = 7;
      this.chkNullable.Visible = true;
      // 
      // chkUnique
      // 
      this.chkUnique.Location = new System.Drawing.Point(8, 136);
      this.chkUnique.TabIndex = 8;
      this.chkUnique.Visible = true;
      // 
      // lbDefaultValue
      // 
      this.lbDefaultValue.Location = new System.Drawing.Point(8, 200);
      this.lbDefaultValue.TabIndex = 17;
      this.lbDefaultValue.Visible = true;
      // 
      // edDefaultValue
      // 
      this.edDefaultValue.Location = new System.Drawing.Point(8, 216);
      this.edDefaultValue.Size = new System.Drawing.Size(392, 21);
      this.edDefaultValue.TabIndex = 18;
      this.edDefaultValue.Visible = true;
      // 
      // lbComment
      //       
      this.lbComment.Location = new System.Drawing.Point(8, 249);
      this.lbComment.TabIndex = 19;
      // 
      // edComment
      // 
      this.edComment.Location = new System.Drawing.Point(8, 265);
      this.edComment.Size = new System.Drawing.Size(392, 21);
      this.edComment.TabIndex = 20;
      // 
      // lbScale
      // 
      this.lbScale.Location = new System.Drawing.Point(320, 152);
      this.lbScale.TabIndex = 15;
      this.lbScale.Visible = true;
      // 
      // chkPrimary
      // 
      this.chkPrimary.Location = new System.Drawing.Point(8, 160);
      this.chkPrimary.TabIndex = 9;
      this.chkPrimary.Visible = true;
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
      // btHelp
      // 
      this.btHelp.Location = new System.Drawing.Point(325, 304);
      this.btHelp.Visible = true;
      // 
      // btCancel
      // 
      this.btCancel.Location = new System.Drawing.Point(245, 304);
      this.btCancel.Visible = true;
      // 
      // btOK
      // 
      this.btOK.Location = new System.Drawing.Point(165, 304);
      this.btOK.Visible = true;
      // 
      // chkAdt
      //       
      this.chkAdt.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkAdt.Enabled = false;
      this.chkAdt.Location = new System.Drawing.Point(328, 27);
      this.chkAdt.Name = "chkAdt";
      this.chkAdt.Size = new System.Drawing.Size(80, 16);
      this.chkAdt.TabIndex = 2;
      this.chkAdt.CheckedChanged += new System.EventHandler(this.chkAdt_CheckedChanged);
      // 
      // chkRef
      // 
      this.chkRef.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
      // 
      // OracleColumnTableEditorForm
      //       
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(408, 337);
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
                  this.chkAdt, 
                  this.chkRef, 
                  this.cbSchema, 
                  this.lbColumnName, 
                  this.lbColumnType, 
                  this.lbSchema, 
                  this.lbLength, 
                  this.lbPrecision, 
                  this.lbScale, 
                  this.lbDefaultValue,
                  this.edComment, 
                  this.lbComment
                  });
      this.Name = "OracleColumnTableEditorForm";
      ((System.ComponentModel.ISupportInitialize)(this.udPrecision.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.udScale.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion

    private void InitResources()
    {
      chkAdt.Text = OracleObjectEditorsRes.OracleColumnTableEditorForm_chkAdtText;
      chkRef.Text = OracleObjectEditorsRes.OracleColumnTableEditorForm_chkRefText;
      lbSchema.Text = OracleObjectEditorsRes.OracleColumnTableEditorForm_lbSchemaText;
    }

    private void cbSchema_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Set by chkAdt_CheckedChanged while it fills the lists itself, so this handler does not
      // rebuild them.
      if (manualChange > 0)
        return;

      // Index 0 is the None entry and -1 is no selection; both clear the owner.
      if (cbSchema.SelectedIndex > 0)
      {
        LocalColumn.DataTypeOwner = cbSchema.Text;
        // Обновление ADT
        if(IsAdt(LocalColumn.DataType.Name))
        {
          // Clears a name from the built-in list, because it cannot be an ADT in the chosen
          // schema.
          LocalColumn.DataType.Name = "";
        }

        LoadAdt(cbSchema.Text);
      }
      else
        LocalColumn.DataTypeOwner = "";

      cbColumnType.Items.Clear();
      if (cbSchema.SelectedIndex > 0)
        cbColumnType.Items.AddRange((string[])Adts[cbSchema.Text] ?? new string[0]);
      else
      {
        string[] names = LocalColumn.DataType.GetNames();
        Array.Sort(names);
        cbColumnType.Items.AddRange(names);
      }

      // Обновление ADT
      if (!loading && cbSchema.SelectedIndex <= 0 && !IsAdt(LocalColumn.DataType.Name))
        cbColumnType.SelectedIndex = cbColumnType.Items.IndexOf("VARCHAR2");
      else
        cbColumnType.SelectedIndex = cbColumnType.Items.IndexOf(LocalColumn.DataType.Name);
    }

    #region Control Event Handlers
    private void chkAdt_CheckedChanged(object sender, EventArgs e)
    {
      if (DbObject.IsNotCreated)
      {
        // This flips the current state instead of reading Checked, so the label and list enable in
        // step with each toggle.
        lbSchema.Enabled = !ReadOnly && !lbSchema.Enabled;
        cbSchema.Enabled = lbSchema.Enabled;
      }
      
      if (!chkAdt.Checked)
      {
        // Setting -1 runs cbSchema_SelectedIndexChanged, which clears the owner and restores the
        // built-in types.
        cbSchema.SelectedIndex = -1;
      }
      else if ((!DbObject.IsNotCreated && 
                (DbObject.OwnerObject == null || 
                 !DbObject.OwnerObject.IsNotCreated))|| 
                (!JallaRel.Common.Utils.IsEmpty(LocalColumn.DataTypeOwner) &&
                 !JallaRel.Common.Utils.IsEmpty(LocalColumn.DataType.Name)))
      {
        // An existing column, or one whose owner and type are both set, shows only its own schema
        // and type, so it cannot pick others.
        manualChange++;
        cbSchema.Items.Clear();
        cbSchema.Items.Add(LocalColumn.DataTypeOwner);
        cbSchema.SelectedIndex = 0;
        cbColumnType.Items.Clear();
        cbColumnType.Items.Add(LocalColumn.DataType.Name);
        cbColumnType.SelectedIndex = 0;
        manualChange--;
      }
      else
      {
        FillSchemas();
      }
    }

    private void chkRef_CheckedChanged(object sender, EventArgs e)
    {
      if(!loading)
        LocalColumn.Reference = chkRef.Checked;
      bool updUnique = true;
      if (chkRef.Checked)
      {
        // Checking REF clears Primary; UpdateUnique is skipped when Primary had been checked.
        updUnique = !chkPrimary.Checked;
        chkPrimary.Checked = false;
      }
      if (updUnique)
        UpdateUnique();
      UpdatePrimary();
    }

    private void cbColumnType_DropDown(object sender, EventArgs e)
    {
      // A list holding one entry that is not None is the single-value state set by
      // chkAdt_CheckedChanged; opening a dropdown replaces it with the full schema list.
      if (cbSchema.Items.Count == 1 && cbSchema.Items[0].ToString() != GlossaryRes.None)
        FillSchemas();
    }
    private void cbSchema_DropDown(object sender, EventArgs e)
    {
      if (cbSchema.Items.Count == 1 && cbSchema.Items[0].ToString() != GlossaryRes.None)
        FillSchemas();
    }
    #endregion
  }
}
