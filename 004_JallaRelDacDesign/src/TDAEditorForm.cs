/*
 * A component editor form for data-access components that can make sure a connection is open
 * before editing. The design utilities passed to the constructor are exposed as
 * TDADesignUtilsClass. CheckConnection accepts either a connection itself or a component whose
 * connection the utilities look up. It raises a database error when none is defined, and connects
 * and notifies DBTools when the connection is closed.
 */
using System.Runtime.InteropServices;

namespace JallaRel.Dac.Design
{
    using System.ComponentModel;
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Units;
    using JallaRel.Dac.Design.Units;
    using Borland.Delphi.Units;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;

    [TUnitName("JallaRel.Dac.Design.DAEditor")]
    public class TDAEditorForm : TCREditorForm
    {
        /// <summary>
        /// The as cast yields null when the utilities class is not a TDADesignUtilsClass.
        /// </summary>
        protected internal TDADesignUtilsClass GetDADesignUtilsClass()
        {
            TDADesignUtilsClass result = FCRDesignUtilsClass as TDADesignUtilsClass;
            return result;
        }
        public void CheckConnection([In] Component Component)
        {
            TCustomDAConnection Connection;
            if (Component is TCustomDAConnection)
                Connection = Component as TCustomDAConnection;
            else
            {
                Connection = DADesignUtilsClass.UsedConnection(Component);
                if (Connection == null)
                    Db.DatabaseError(DAConsts.SConnectionNotDefined, null);
            }

            // DBTools is notified only after an actual connect; an already open connection is left
            // alone.
            if (!(Connection.Connected))
            {
                Connection.Connect();
                DBToolsClient.DBTools.CheckConnectionChanges();
            }
        }
        [Browsable(false)]
        public TDADesignUtilsClass DADesignUtilsClass
        {
            get
            {
                TDADesignUtilsClass result = GetDADesignUtilsClass();
                return result;
            }
        }

        public TDAEditorForm(Component Owner, TCRDesignUtilsClass CRDesignUtilsClass) : base(Owner, CRDesignUtilsClass)
        {
        }
    }

}
