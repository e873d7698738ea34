/*
 * Extends the generic table SQL frame with an all-tables check box and a key-fields combo bound to
 * the KeyFields of the local TOraTable. The combo is filled on drop-down from the table's key list
 * plus ROWID, and its text is written back on exit, rebuilding the SQL only when it changed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using JallaRel.Odac;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Odac.Design
{
  /// <summary>
  /// ODAC-specific frame for generating TOraTable SQL.
  /// </summary>
  public class TOraTableSQLFrame : TDATableSQLFrame
  {
    public TCheckBox cbAllTables;
    public TLabel lbKeyFields;
    public TComboBox cbKeyFields;

    public void cbAllTablesClick(object Sender)
    {
      FListGot = false;
      FAllTables = cbAllTables.Checked;
    }

    public void cbKeyFieldsExit(object Sender)
    {
      // Only a real change writes KeyFields, rebuilds the SQL and sets Modified.
      if (cbKeyFields.Text != ((TOraTable)GetLocalTable()).KeyFields)
      {
        ((TOraTable)GetLocalTable()).KeyFields = cbKeyFields.Text;
        InitSQL();
        Modified = true;
      }
    }

    public void cbKeyFieldsDropDown(object Sender)
    {
      // Without a connection the drop-down keeps its current items.
      if (TDBAccessUtils.UsedConnection(GetLocalTable()) != null)
      {
        try
        {
          cbKeyFields.Clear();
          ((TOraDataSet)GetLocalTable()).GetKeyList(((TOraTable)GetLocalTable()).TableName, cbKeyFields.Items);
          cbKeyFields.Items.Add("ROWID");
        }
        catch (Exception)
        {
          // On failure the list is emptied and the error goes to the application's exception
          // handler instead of propagating.
          cbKeyFields.Clear();
          Borland.Vcl.Units.Forms.Application.HandleException(this);
        }
      }
    }

    protected internal override void DoActivate()
    {
      base.DoActivate();
      // Shows the table's current KeyFields each time the frame is activated.
      cbKeyFields.Text = ((TOraTable)GetLocalTable()).KeyFields;
    }

    public TOraTableSQLFrame(Component Owner) : base(Owner)
    {
    }
  }
}
