/*
 * SQL editor form for TMSSQL components, set up like the query editor but with SQL, parameters,
 * macros and stored procedure call tabs only. The tool buttons are shown when the tool is
 * installed and the connection is not Compact, and OLE DB errors take their own error path.
 */
using System;
using System.ComponentModel;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Sdac;
using JallaRel.Sdac.Design;
using JallaRel.Sdac.Design.Units;

namespace JallaRel.SDac.Design
{

public partial class TMSSQLEditorForm : TDASQLEditorForm
  {
    [BrowsableAttribute(false)]
    public TCustomDASQL SQL
    {
      get
      {
        TCustomDASQL Result = base.SQL;
        return Result;
      }
      set { base.SQL = value; }
    }
    public void btQueryAnalyzerClick(Object Sender)
    {
      MSDesign.RunServerToolMSSQL(TServerTool.stQueryAnalyser, (TMSSQL)LocalComponent);
    }

    public void btManagmentStudioClick(Object Sender)
    {
      MSDesign.RunServerToolMSSQL(TServerTool.stManagmentStudio, (TMSSQL)LocalComponent);
    }

    protected internal override
    void DoInit()
    {
      // Tabs are added before base.DoInit is called; the parameters and SP call tabs use
      // MS-specific frame classes.
      FSQLFrame = (TDASQLFrame)(Object)AddTab(TDASQLFrame.__TypeInstance, shSQL);
      FParamsFrame = (TDAParamsFrame)(Object)AddTab(TMSParamsFrame.__TypeInstance, shParameters);
      FMacrosFrame = (TDAMacrosFrame)(Object)AddTab(TDAMacrosFrame.__TypeInstance, shMacros);
      FSPCallFrame = (TDASPCallFrame)(Object)AddTab(TMSSPCallFrame.__TypeInstance, shGeneratorSPC);
      base.DoInit();
      btQueryAnalyzer.Visible = MSDesign.IsServerToolInstalled(TServerTool.stQueryAnalyser);
      btManagmentStudio.Visible = MSDesign.IsServerToolInstalled(TServerTool.stManagmentStudio);
      // Without a connection, the buttons depend only on whether the tool is installed.
      if (btQueryAnalyzer.Visible && SQL.Connection != null)
        btQueryAnalyzer.Visible = !((SQL.Connection as TMSConnection).Options.Provider == TOLEDBProvider.prCompact);
      if (btManagmentStudio.Visible && SQL.Connection != null)
        btManagmentStudio.Visible = !((SQL.Connection as TMSConnection).Options.Provider == TOLEDBProvider.prCompact);
    }

    /// <summary>
    /// EOLEDBError goes to the MSSQLEditor unit's DoError together with this form; every other
    /// exception takes the base handling.
    /// </summary>
    protected internal override
    void DoError(Exception E)
    {
      if (E is EOLEDBError)
        JallaRel.SDac.Design.Units.MSSQLEditor.DoError(this, E as EOLEDBError);
      else
        base.DoError(E);
    }

  }
}
