/*
 * Query editor form for SQL Server data sets. DoInit adds its tabs before calling base.DoInit. It
 * then shows the Query Analyzer and Management Studio buttons only when the tool is installed and
 * the query's connection is not on the Compact provider. The button handlers pass the edited
 * component to MSDesign as a TCustomMSDataSet.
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

public partial class TMSQueryEditorForm : TDAQueryEditorForm
  {
    /// <summary>
    /// Re-exposes the base Query unchanged and hides it from the property browser.
    /// </summary>
    [BrowsableAttribute(false)]
    public TCustomDADataSet Query
    {
      get
      {
        TCustomDADataSet Result = base.Query;
        return Result;
      }
      set { base.Query = value; }
    }
    public void btQueryAnalyzerClick(Object Sender)
    {
      MSDesign.RunServerToolDataSet(TServerTool.stQueryAnalyser, (TCustomMSDataSet)LocalComponent);
    }

    public void btManagmentStudioClick(Object Sender)
    {
      MSDesign.RunServerToolDataSet(TServerTool.stManagmentStudio, (TCustomMSDataSet)LocalComponent);
    }

    protected internal override
    void DoInit()
    {
      // The frame fields keep their base types, while the parameters and SP call tabs get
      // MS-specific frame classes.
      FSQLFrame = (TDASQLFrame)(Object)AddTab(TDASQLFrame.__TypeInstance, shSQL);
      FParamsFrame = (TDAParamsFrame)(Object)AddTab(TMSParamsFrame.__TypeInstance, shParameters);
      FMacrosFrame = (TDAMacrosFrame)(Object)AddTab(TDAMacrosFrame.__TypeInstance, shMacros);
      FSPCallFrame = (TDASPCallFrame)(Object)AddTab(TMSSPCallFrame.__TypeInstance, shGeneratorSPC);
      FUpdateSQLFrame = (TDAUpdateSQLFrame)(Object)AddTab(TDAUpdateSQLFrame.__TypeInstance, shEditSQL);
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)(Object)AddTab(TDASQLGeneratorFrame.__TypeInstance, shGenerator);
      base.DoInit();
      btQueryAnalyzer.Visible = MSDesign.IsServerToolInstalled(TServerTool.stQueryAnalyser);
      // With no connection, the installed-tool check alone decides visibility.
      if (btQueryAnalyzer.Visible && Query.Connection != null)
        btQueryAnalyzer.Visible = !((Query.Connection as TMSConnection).Options.Provider == TOLEDBProvider.prCompact);
      btManagmentStudio.Visible = MSDesign.IsServerToolInstalled(TServerTool.stManagmentStudio);
      if (btManagmentStudio.Visible && Query.Connection != null)
        btManagmentStudio.Visible = !((Query.Connection as TMSConnection).Options.Provider == TOLEDBProvider.prCompact);
    }

  }
}
