/*
 * Overrides the shared design utilities so that IBC transactions, alerters and data sets get their
 * own handling, and passes other components to the base implementation. Most methods follow the
 * same path. A null Obj first triggers the "Assertion failure" call, then is-tests against
 * TIBCTransaction, TIBCAlerter or TCustomIBCDataSet pick a type-specific property or helper, and
 * anything else goes to base. The class also fixes the project name, the statement types offered,
 * and the connection list type.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using JallaRel.Dac;
using JallaRel.Dac.Design;
// The design package's statement kinds (its SQL editors and design rules take these), not the runtime's.
using TStatementType = JallaRel.Dac.Design.TStatementType;
using TStatementTypes = JallaRel.Dac.Design.TStatementTypes;
using JallaRel.IbDac;
using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.IbDac.Design
{
  [TUnitName("JallaRel.IbDac.Design.IBCDesignUtils")]
  public partial class TIBCDesignUtils : TDADesignUtilsAlias
  {
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTIBCDesignUtils : TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f
    {
      public MetaTIBCDesignUtils()
      {
        FInstanceTypeHandle = typeof(TIBCDesignUtils).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      /// <summary>
      /// br is assigned before TIBCDesignUtils' static constructor is forced to run.
      /// </summary>
      static MetaTIBCDesignUtils()
      {
        br = new TIBCDesignUtils.MetaTIBCDesignUtils();
        RuntimeHelpers.RunClassConstructor(typeof(TIBCDesignUtils).TypeHandle);
      }

      public override string GetProjectName()
      {
        string @as = "IBDAC";
        return @as;
      }

      /// <summary>
      /// Transactions and alerters delegate to their own utils classes, which take that class's
      /// meta member as the first argument. If the assertion call returns, a null Obj fails both
      /// is-tests and reaches base.
      /// </summary>
      public override bool GetDesignCreate(System.ComponentModel.Component Obj)
      {
        if (Obj == null)
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 164);
        }

        bool @as;
        if (Obj is TIBCTransaction)
        {
          @as = TIBCTransactionUtils.GetDesignCreate(TIBCTransactionUtils.MetaTIBCTransactionUtils.__nb235c1e93c71e7796b98d39c, Obj as TIBCTransaction);
        }
        else if (Obj is TIBCAlerter)
        {
          @as = TIBCAlerterUtils.GetDesignCreate(TIBCAlerterUtils.MetaTIBCAlerterUtils.__nb235c1e93c71e7796b98d39c, Obj as TIBCAlerter);
        }
        else
        {
          @as = base.GetDesignCreate(Obj);
        }

        return @as;
      }

      /// <summary>
      /// Mirrors GetDesignCreate, sending Value to the same helper that the read uses for each
      /// type.
      /// </summary>
      public override void SetDesignCreate(System.ComponentModel.Component Obj, bool Value)
      {
        if (Obj == null)
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 179);
        }

        if (Obj is TIBCTransaction)
        {
          TIBCTransactionUtils.SetDesignCreate(TIBCTransactionUtils.MetaTIBCTransactionUtils.__nb235c1e93c71e7796b98d39c, Obj as TIBCTransaction, Value);
        }
        else if (Obj is TIBCAlerter)
        {
          TIBCAlerterUtils.SetDesignCreate(TIBCAlerterUtils.MetaTIBCAlerterUtils.__nb235c1e93c71e7796b98d39c, Obj as TIBCAlerter, Value);
        }
        else
        {
          base.SetDesignCreate(Obj, Value);
        }
      }

      /// <summary>
      /// Each call creates a new TIBCConnectionList instead of returning a shared one.
      /// </summary>
      public override object GetConnectionList()
      {
        object @as = new TIBCConnectionList();
        return @as;
      }

      /// <summary>
      /// Transactions and alerters report true without any check on their current connection. There
      /// is no null assertion here; a null Obj fails both is-tests and goes to base.
      /// </summary>
      public override bool HasConnection(System.ComponentModel.Component Obj)
      {
        bool @as;
        if (Obj is TIBCTransaction)
        {
          @as = true;
        }
        else if (Obj is TIBCAlerter)
        {
          @as = true;
        }
        else
        {
          @as = base.HasConnection(Obj);
        }

        return @as;
      }

      /// <summary>
      /// Only TIBCTransaction is read here, through DefaultConnection. Every other type, alerters
      /// included, is answered by base.
      /// </summary>
      public override TCustomDAConnection GetConnection(System.ComponentModel.Component Obj)
      {
        if (Obj == null)
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 82);
        }

        TCustomDAConnection @as;
        if (Obj is TIBCTransaction)
        {
          @as = (Obj as TIBCTransaction).DefaultConnection;
        }
        else
        {
          @as = base.GetConnection(Obj);
        }

        return @as;
      }

      /// <summary>
      /// Value is cast to TIBCConnection for transactions and alerters. A connection of any other
      /// TCustomDAConnection type throws InvalidCastException, while a null Value passes the cast
      /// and is assigned.
      /// </summary>
      public override void SetConnection(System.ComponentModel.Component Obj, TCustomDAConnection Value)
      {
        if (Obj == null)
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 91);
        }

        if (Obj is TIBCTransaction)
        {
          (Obj as TIBCTransaction).DefaultConnection = (TIBCConnection)Value;
        }
        else if (Obj is TIBCAlerter)
        {
          (Obj as TIBCAlerter).Connection = (TIBCConnection)Value;
        }
        else
        {
          base.SetConnection(Obj, Value);
        }
      }

      /// <summary>
      /// Any statement type other than stQuery needs a data set or update SQL object. For example,
      /// a TCustomIBCDataSet with stLock returns SQLLock, while the same data set with stQuery goes
      /// to base.
      /// </summary>
      public override TStrings GetSQL(System.ComponentModel.Component Obj, [DefaultParameterValue(TStatementType.stQuery)] TStatementType StatementType)
      {
        if (Obj == null)
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 119);
        }

        if (StatementType != TStatementType.stQuery && !(Obj is TCustomDADataSet) && !(Obj is TCustomDAUpdateSQL))
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 120);
        }

        TStrings @as;
        if (Obj is TCustomIBCDataSet && StatementType == TStatementType.stLock)
        {
          @as = (Obj as TCustomIBCDataSet).SQLLock;
        }
        else
        {
          @as = base.GetSQL(Obj, StatementType);
        }

        return @as;
      }

      /// <summary>
      /// Mirrors GetSQL: stLock on a TCustomIBCDataSet assigns SQLLock, and other cases go to base.
      /// </summary>
      public override void SetSQL(System.ComponentModel.Component Obj, TStrings Value, [DefaultParameterValue(TStatementType.stQuery)] TStatementType StatementType)
      {
        if (Obj == null)
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 129);
        }

        if (StatementType != TStatementType.stQuery && !(Obj is TCustomDADataSet) && !(Obj is TCustomDAUpdateSQL))
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 130);
        }

        if (Obj is TCustomIBCDataSet && StatementType == TStatementType.stLock)
        {
          (Obj as TCustomIBCDataSet).SQLLock = Value;
        }
        else
        {
          base.SetSQL(Obj, Value, StatementType);
        }
      }

      /// <summary>
      /// Combines six flags. stLock is included because GetSQL and SetSQL above map it to SQLLock.
      /// </summary>
      public override TStatementTypes GetStatementTypes()
      {
        TStatementTypes @as = TStatementTypes.stQuery | TStatementTypes.stInsert | TStatementTypes.stDelete | TStatementTypes.stUpdate | TStatementTypes.stRefresh | TStatementTypes.stLock;
        return @as;
      }

      /// <summary>
      /// Returns a new TIBCDesignUtils on each call.
      /// </summary>
      public virtual object __n44d8890f883820620ec58307()
      {
        object @as = new TIBCDesignUtils();
        return @as;
      }
    }
  }
}
