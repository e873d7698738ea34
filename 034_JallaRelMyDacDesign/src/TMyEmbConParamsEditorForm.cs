/*
 * Lets a designer edit the Params of a TMyEmbConnection as text lines in a memo. On activation the
 * connection's Params are copied into the memo and Modified is cleared, memo edits set Modified,
 * and saving writes the memo lines back into Params before the base save runs. The connection is
 * held in one field, so it must be set before activation or saving.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Design.DesignEditors;
using Borland.Vcl.Design.DesignIntf;
using Borland.Vcl.Design.ExptIntf;
using Borland.Vcl.Menus;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.MyDac;
using System.ComponentModel;
using System.Configuration.Assemblies;
using System.Runtime.CompilerServices;
using System.Security;

namespace JallaRel.MyDac.Design
{
    [TUnitName("JallaRel.MyDac.Design.MyEmbConParamsEditor")]
    public partial class TMyEmbConParamsEditorForm : TCREditorForm
    {
        public void MemoChange(object Sender)
        {
            // Any change to the memo text marks the form as holding unsaved edits.
            Modified = true;
        }

        protected internal override void DoActivate()
        {
            base.DoActivate();
            Memo.Lines.Assign(Connection.Params);
            // Cleared after loading so that the text just copied in does not count as a user edit.
            Modified = false;
        }

        protected internal override void DoSave()
        {
            // Params are assigned before the base save runs, so that save follows the memo's
            // current lines.
            Connection.Params = Memo.Lines;
            base.DoSave();
        }

        protected internal override Component GetComponent()
        {
            return FConnection;
        }

        protected internal override void SetComponent(Component Value)
        {
            // The cast throws InvalidCastException if the component is not a TMyEmbConnection.
            FConnection = (TMyEmbConnection)Value;
        }

        [Browsable(false)]
        public TMyEmbConnection Connection
        {
            get
            {
                return FConnection;
            }

            set
            {
                // Shares FConnection with SetComponent, so either way of setting the connection
                // replaces the other.
                FConnection = value;
            }
        }

        public TMyEmbConParamsEditorForm(Component Owner, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : base(Owner, DADesignUtilsClass)
        {
        }

        [TIdentifier("CreateNew")]
        public TMyEmbConParamsEditorForm(Component AOwner, int Dummy = 0, TCustomForm.__n0be0df517a220723ab663310 Mode = 0) : base(AOwner, Dummy, Mode)
        {
        }
    }
}
