/*
 * Design-time property editors for Oracle data-access components, each giving the object inspector
 * a drop-down (paValueList) whose entries come from GetValues. The string editors fill a temporary
 * TStringList from the component's session, SQL or table metadata, pass each entry to the Proc
 * callback in order, and free the list in a finally block. The integer editors for queue options
 * translate sentinel numbers to symbolic names in GetValue and back in SetValue, and offer only
 * those names in the list. Component data is read through GetComponent(0), the first selected
 * component. AutoFill returns false, so the inspector does not complete typed text from the list.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;
using IDesigner = Borland.Vcl.Design.IDesigner;
using JallaRel.Odac;
using JallaRel.Dac;
using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Odac.Design
{
  /// <summary>
  /// ODAC-specific string editor class for smart query key fields editor.
  /// </summary>
  public partial class TSmartQueryKeyFieldsEditor : TStringProperty
  {
    public TSmartQueryKeyFieldsEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      // Only paValueList is set, so the inspector shows a drop-down filled from GetValues and the
      // value stays freely editable.
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override void GetValues(TGetStrProc Proc)
    {
      int i;
      TStrings strings;

      // An explicit UpdatingTable wins; only when it is empty is the table taken from the
      // dataset's SQL.
      string tableName = ((TSmartQuery)GetComponent(0)).UpdatingTable;
      if (tableName == "")
      {
        TCRTablesInfo aTablesInfo = new TCRTablesInfo(TCRTableInfo.TCRTableInfoClass.Instance);
        try
        {
          // GetTablesInfo parses FinalSQL into aTablesInfo and returns the table count; only the
          // first parsed table is used, so for a join the keys of that first table are listed.
          if (JallaRel.Odac.Units.OraClasses.GetTablesInfo(((TCustomDADataSet)(TOraDataSet)GetComponent(0)).FinalSQL, aTablesInfo) > 0)
            tableName = aTablesInfo[0].TableName;
        }
        finally
        {
          // The info list is freed even when parsing throws.
          aTablesInfo.Free();
        }
      }

      // If neither UpdatingTable nor the SQL yields a table name, the drop-down stays empty.
      if (tableName != "")
      {
        strings = new TStringList();
        try
        {
          ((TOraDataSet)(TSmartQuery)GetComponent(0)).GetKeyList(tableName, strings);

          // Key field names are handed on in the order GetKeyList filled them.
          for (i = 0; i <= (strings.Count - 1); i++)
          {
            Proc(strings[i]);
          }
        }
        finally
        {
          strings.Free();
        }
      }
    }

    public override bool AutoFill()
    {
      bool result = false;
      return result;
    }
  }

  /// <summary>
  /// ODAC-specific string editor class for TOraDataSet.KeySequence property editor.
  /// </summary>
  public partial class TOraDataSetKeySequenceEditor : TStringProperty
  {
    public TOraDataSetKeySequenceEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override void GetValues(TGetStrProc Proc)
    {
      int i;
      TStrings strings;

      strings = new TStringList();
      try
      {
        TOraSession aSession = ((TOraDataSet)GetComponent(0)).Session;
        // A dataset with no session of its own lists sequences through the default session.
        if (aSession == null)
          aSession = JallaRel.Odac.Units.Ora.DefaultSession();

        aSession.GetSequenceNames(strings, false);

        for (i = 0; i <= (strings.Count - 1); i++)
        {
          Proc(strings[i]);
        }
      }
      finally
      {
        strings.Free();
      }
    }

    public override bool AutoFill()
    {
      bool result = false;
      return result;
    }
  }

  /// <summary>
  /// ODAC-specific string editor class for TOraTable.KeyFields property editor.
  /// </summary>
  public partial class TOraTableKeyFieldsEditor : TStringProperty
  {
    public TOraTableKeyFieldsEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override void GetValues(TGetStrProc Proc)
    {
      int i;
      TStrings strings;

      strings = new TStringList();
      try
      {
        ((TOraDataSet)(TOraTable)GetComponent(0)).GetKeyList(((TOraTable)GetComponent(0)).TableName, strings);

        for (i = 0; i <= (strings.Count - 1); i++)
        {
          Proc(strings[i]);
        }
        // ROWID is added after the key fields, so it can be picked even when the table yields no
        // keys.
        Proc("ROWID");
      }
      finally
      {
        strings.Free();
      }
    }

    public override bool AutoFill()
    {
      bool result = false;
      return result;
    }
  }

  /// <summary>
  /// ODAC-specific string editor class for TOraSession.Password property editor.
  /// </summary>
  public partial class TOraSessionPasswordEditor : TStringProperty
  {
    public TOraSessionPasswordEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    /// <summary>
    /// Shows the stored password as a run of '*' of the same length, e.g. a 6-character password
    /// displays as "******"; a null or empty one displays as an empty string.
    /// </summary>
    public override string GetValue()
    {
      int l;
      string result = null;

      string s = base.GetValue();

      // A null password counts as length 0.
      l = s != null ? s.Length : 0;

      if (result == null)
        result = string.Empty;
      // Sizes result to exactly l characters before FillStr overwrites them with '*'.
      if (l > result.Length)
        result = result.PadRight(l);
      else
        result = result.Substring(0, l);
      
      JallaRel.Dac.Units.MemUtils.FillStr(ref result, l, '*');
      return result;
    }
  }

  /// <summary>
  /// ODAC-specific string editor class for TOraSessionOptions.Charset property editor.
  /// </summary>
  public partial class TOraSessionOptionsCharsetEditor : TStringProperty
  {
    public TOraSessionOptionsCharsetEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override void GetValues(TGetStrProc Proc)
    {
      int i;
      TStrings strings;

      strings = new TStringList();
      try
      {
        // Character set names come from Oracle's V$NLS_VALID_VALUES view, sorted, queried through
        // the object TOraUtils.FOwner returns for the options object.
        TOraUtils.GetObjectList(TOraUtils.MetaTOraUtils.ou, TOraUtils.FOwner(TOraUtils.MetaTOraUtils.ou, (TOraSessionOptions)GetComponent(0)), strings, "SELECT Value FROM V$NLS_VALID_VALUES WHERE Parameter = 'CHARACTERSET' ORDER BY Value");

        for (i = 0; i <= (strings.Count - 1); i++)
        {
          Proc(strings[i]);
        }
      }
      finally
      {
        strings.Free();
      }
    }

    public override bool AutoFill()
    {
      bool result = false;
      return result;
    }
  }

  /// <summary>
  /// ODAC-specific string editor class for TOraPackage.PackageName property editor.
  /// </summary>
  public partial class TOraPackageNameEditor : TStringProperty
  {
    public TOraPackageNameEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override void GetValues(TGetStrProc Proc)
    {
      int i;
      TStrings strings;

      strings = new TStringList();
      try
      {
        // Package names come from all_objects without an owner prefix and in whatever order the
        // server returns them, unlike the queue lists below, which are owner-qualified and sorted.
        TOraUtils.GetObjectList(TOraUtils.MetaTOraUtils.ou, ((TCustomOraPackage)GetComponent(0)).Session, strings, "SELECT object_name FROM all_objects WHERE object_type = 'PACKAGE'");

        for (i = 0; i <= (strings.Count - 1); i++)
        {
          Proc(strings[i]);
        }
      }
      finally
      {
        strings.Free();
      }
    }

    public override bool AutoFill()
    {
      bool result = false;
      return result;
    }
  }

  /// <summary>
  /// ODAC-specific string editor class for TOraQueue.QueueName and TOraQueueAdmin.QueueName property editors.
  /// </summary>
  public partial class TOraQueueNameEditor : TStringProperty
  {
    public TOraQueueNameEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override void GetValues(TGetStrProc Proc)
    {
      int i;
      TStrings strings;
      TOraSession aSession;
      // The same editor serves two component types; any component that is not a TOraQueue is cast
      // to TOraQueueAdmin.
      if (GetComponent(0) is TOraQueue)
        aSession = ((TOraQueue)GetComponent(0)).Session;
      else
        aSession = ((TOraQueueAdmin)GetComponent(0)).Session;

      strings = new TStringList();
      try
      {
        // Each entry is "OWNER.NAME", ordered by owner and then by name.
        TOraUtils.GetObjectList(TOraUtils.MetaTOraUtils.ou, aSession, strings, "SELECT owner || '.' || name FROM sys.all_queues ORDER BY owner, name");
        for (i = 0; i <= (strings.Count - 1); i++)
        {
          Proc(strings[i]);
        }
      }
      finally
      {
        strings.Free();
      }
    }

    public override bool AutoFill()
    {
      bool result = false;
      return result;
    }
  }

  /// <summary>
  /// ODAC-specific string editor class for TOraQueueTable.QueueTableName and TOraQueueAdmin.QueueTableName property editors.
  /// </summary>
  public partial class TOraQueueTableNameEditor : TStringProperty
  {
    public TOraQueueTableNameEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override void GetValues(TGetStrProc Proc)
    {
      int i;
      TStrings strings;
      TOraSession aSession;
      // Any component that is not a TOraQueueTable is cast to TOraQueueAdmin.
      if (GetComponent(0) is TOraQueueTable)
        aSession = ((TOraQueueTable)GetComponent(0)).Session;
      else
        aSession = ((TOraQueueAdmin)GetComponent(0)).Session;

      strings = new TStringList();
      try
      {
        // Each entry is "OWNER.QUEUE_TABLE", ordered by owner and then by table.
        TOraUtils.GetObjectList(TOraUtils.MetaTOraUtils.ou, aSession, strings, "SELECT owner || '.' || queue_table FROM sys.all_queue_tables ORDER BY owner, queue_table");
        for (i = 0; i <= (strings.Count - 1); i++)
        {
          Proc(strings[i]);
        }
      }
      finally
      {
        strings.Free();
      }
    }

    public override bool AutoFill()
    {
      bool result = false;
      return result;
    }
  }

  /// <summary>
  /// ODAC-specific string editor class for TOraQueueAdmin.QueueTableName property editor.
  /// </summary>
  public partial class TOraQueueAdminQueueTableNameEditor : TOraQueueTableNameEditor
  {
    public TOraQueueAdminQueueTableNameEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override void GetValues(TGetStrProc Proc)
    {
      // Queue table names held in OraAQ.QueueTableList are listed first, then the server's list
      // from the base editor; no duplicates are removed, so a table present in both appears twice.
      for (int i = 0; i <= (JallaRel.Odac.Units.OraAQ.QueueTableList.Count - 1); i++)
      {
        Proc(JallaRel.Odac.Units.OraAQ.QueueTableList[i].QueueTableName);
      }
      base.GetValues(Proc);
    }
  }

  /// <summary>
  /// ODAC-specific integer editor class for TQueueMessageProperties.Delay property editor.
  /// </summary>
  public partial class TQueueMessagePropertiesDelayEditor : TIntegerProperty
  {
    public TQueueMessagePropertiesDelayEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override string GetValue()
    {
      string result;
      int valueNo;

      // 0 is shown as AQ_NO_DELAY; any other value appears as the plain number, e.g. 30 shows
      // "30".
      valueNo = GetOrdValue();
      if (valueNo == 0)
        result = "AQ_NO_DELAY";
      else
        result = base.GetValue();

      return result;
    }

    public override void SetValue(string Value)
    {
      // Input is trimmed and upper-cased before matching, so " aq_no_delay " stores 0; anything
      // else goes to the base integer parsing.
      if (JallaRel.Dac.Units.MemUtils.AnsiUpperCase(Borland.Vcl.Units.SysUtils.Trim(Value)) == "AQ_NO_DELAY")
        SetOrdValue(0);
      else
        base.SetValue(Value);
    }

    public override void GetValues(TGetStrProc Proc)
    {
      // Only the symbolic name is listed; other delays are typed in as numbers.
      Proc("AQ_NO_DELAY");
    }
  }

  /// <summary>
  /// ODAC-specific integer editor class for TQueueMessageProperties.Expiration property editor.
  /// </summary>
  public partial class TQueueMessagePropertiesExpirationEditor : TIntegerProperty
  {
    public TQueueMessagePropertiesExpirationEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override string GetValue()
    {
      string result;
      int valueNo;

      valueNo = GetOrdValue();
      // -1 is shown as AQ_NEVER; every other value appears as its number.
      if (valueNo == -1)
        result = "AQ_NEVER";
      else
        result = base.GetValue();

      return result;
    }

    public override void SetValue(string Value)
    {
      // Matching ignores case and surrounding spaces; "aq_never" stores -1.
      if (JallaRel.Dac.Units.MemUtils.AnsiUpperCase(Borland.Vcl.Units.SysUtils.Trim(Value)) == "AQ_NEVER")
        SetOrdValue(-1);
      else
        base.SetValue(Value);
    }

    public override void GetValues(TGetStrProc Proc)
    {
      Proc("AQ_NEVER");
    }
  }

  /// <summary>
  /// ODAC-specific integer editor class for TDequeueOptions.WaitTimeout property editor.
  /// </summary>
  public partial class TDequeueOptionsWaitTimeoutEditor : TIntegerProperty
  {
    public TDequeueOptionsWaitTimeoutEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override string GetValue()
    {
      string result;
      int valueNo;

      valueNo = GetOrdValue();
      // Two sentinels are recognised: -1 shows AQ_FOREVER and 0 shows AQ_NO_WAIT; e.g. 5 shows
      // "5".
      if (valueNo == -1)
        result = "AQ_FOREVER";
      else if (valueNo == 0)
        result = "AQ_NO_WAIT";
      else
        result = base.GetValue();

      return result;
    }

    public override void SetValue(string Value)
    {
      // Each branch trims and upper-cases the input, so " aq_no_wait" stores 0 and "Aq_Forever"
      // stores -1.
      if (JallaRel.Dac.Units.MemUtils.AnsiUpperCase(Borland.Vcl.Units.SysUtils.Trim(Value)) == "AQ_FOREVER")
        SetOrdValue(-1);
      else if (JallaRel.Dac.Units.MemUtils.AnsiUpperCase(Borland.Vcl.Units.SysUtils.Trim(Value)) == "AQ_NO_WAIT")
        SetOrdValue(0);
      else
        base.SetValue(Value);
    }

    public override void GetValues(TGetStrProc Proc)
    {
      Proc("AQ_FOREVER");
      Proc("AQ_NO_WAIT");
    }
  }

  /// <summary>
  /// ODAC-specific integer editor class for TOraQueueAdmin.RetentionTime property editor.
  /// </summary>
  public partial class TOraQueueAdminRetentionTimeEditor : TIntegerProperty
  {
    public TOraQueueAdminRetentionTimeEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
    {
    }

    public override TPropertyAttributes GetAttributes()
    {
      TPropertyAttributes result = TPropertyAttributes.paValueList;
      return result;
    }

    public override string GetValue()
    {
      string result;
      int valueNo;

      valueNo = GetOrdValue();
      // -1 is shown as AQ_INFINITE; every other retention time appears as its number.
      if (valueNo == -1)
        result = "AQ_INFINITE";
      else
        result = base.GetValue();

      return result;
    }

    public override void SetValue(string Value)
    {
      // Matching ignores case and surrounding spaces; any other text goes to the base integer
      // parsing.
      if (JallaRel.Dac.Units.MemUtils.AnsiUpperCase(Borland.Vcl.Units.SysUtils.Trim(Value)) == "AQ_INFINITE")
        SetOrdValue(-1);
      else
        base.SetValue(Value);
    }

    public override void GetValues(TGetStrProc Proc)
    {
      Proc("AQ_INFINITE");
    }
  }
}
