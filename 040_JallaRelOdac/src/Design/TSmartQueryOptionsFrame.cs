/*
 * Adds an Expand check box to the inherited Oracle query options frame and keeps it in step with
 * the editor's smart query. Activation copies the query's Expand value into the box, and clicking
 * writes it back.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Delphi.Units;

using JallaRel.Odac;
using JallaRel.Dac;
using JallaRel.Dac.Design;

namespace JallaRel.Odac.Design
{
  public partial class TSmartQueryOptionsFrame : TOraQueryOptionsFrame
  {
    public TCheckBox cbExpand;

    public void cbExpandClick(System.Object Sender)
    {
      LocalSmartQuery.Expand = cbExpand.Checked;
    }

    protected internal TSmartQuery GetLocalSmartQuery()
    {
      TSmartQuery ReturnValue = null;
      // Any other editor type fails the assertion, and the method then returns null.
      if (FEditor is TSmartQueryEditorForm)
      {
                ReturnValue = (TSmartQuery)(FEditor as TSmartQueryEditorForm).LocalComponent;
        Trace.Assert(ReturnValue != null);
      }
      else
      {
        Trace.Assert(false);
      }
      return ReturnValue;
    }

    protected internal override void DoActivate()
    {
      // The base activation runs first, then the check box is synced.
      base.DoActivate();

      cbExpand.Checked = LocalSmartQuery.Expand;
    }

    protected internal TSmartQuery LocalSmartQuery
    {
      get
      {
        TSmartQuery ReturnValue = GetLocalSmartQuery();
        return ReturnValue;
      }
    }
    public TSmartQueryOptionsFrame(System.ComponentModel.Component AOwner) : 
      base(AOwner)
    {
    }
  }
}
