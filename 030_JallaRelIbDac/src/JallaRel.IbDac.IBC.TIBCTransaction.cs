/*
 * Wraps a low-level TGDSTransaction held in FITransaction as a component that one or more
 * TIBCConnection objects can share. Public calls such as StartTransaction, Commit and Rollback
 * check the state, report to the SQL monitor of UsedConnection before and after the action, close
 * or disconnect the datasets and SQL objects bound to this transaction, and then hand the work to
 * FITransaction. FConnections and each connection's own list of transactions are kept in step by
 * pairing the Internal* methods with calls back into the connection. FTrStartCount counts implicit
 * starts, so nested InternalStartTransaction and InternalReleaseTransaction pairs close the
 * transaction only when the count returns to zero; Reset and Restore carry that count across a
 * fail-over. The rest forwards component and object plumbing to the framework helper classes.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
  /// <summary>
  /// This is a transaction component to access InterBase
  /// </summary>
  [TUnitNameAttribute("JallaRel.IbDac.IBC")]
  public partial class TIBCTransaction : JallaRel.Dac.TDATransaction, System.IDisposable, Borland.Vcl.__n540d45434920155a96117943, Borland.Vcl.__n55dcf512b8b3d981086a5e3e
  {
    /// <summary>
    /// Makes Value both the default connection and a member of FConnections. When the default is
    /// cleared or replaced, the previous default is first removed through RemoveConnection, which
    /// closes an active transaction. Assigning the same connection again skips the removal, and
    /// AddConnection leaves the list unchanged because InternalAddConnection finds the existing
    /// index.
    /// </summary>
    internal void SetDefaultConnection([In] TIBCConnection Value)
    {
      if ((object) Value == null || !object.Equals((object) Value, (object) FDefaultConnection))
      {
        RemoveConnection(FDefaultConnection);
      }
      if ((object) Value != null)
      {
        AddConnection(Value);
      }
      FDefaultConnection = Value;
    }

    /// <summary>
    /// Active is not cached here; it is read from the low-level transaction on every call.
    /// </summary>
    internal bool GetActive()
    {
      return FITransaction.GetInTransaction();
    }

    internal void SetActive(bool Value)
    {
      // While the component is being read from a stream, the requested state is only recorded;
      // Loaded applies it once all properties, including the connections, have been read.
      if ((Borland.Vcl.TComponentHelper.get_ComponentState((Component) (this)) & (TComponentState.csReading)) != 0)
      {
        FStreamedActive = Value;
      }
      else if (Value == true)
      {
        if (!FITransaction.GetInTransaction())
        {
          StartTransaction();
        }

      }
      else
        if (FITransaction.GetInTransaction())
      {
        // Deactivating goes through a non-forced CloseTransaction, so DefaultCloseAction decides
        // between commit and rollback and any error reaches the caller.
        CloseTransaction(false);
      }
    }

    internal TStrings GetParams()
    {
      return FITransaction.GetParams();
    }

    internal void SetParams(TStrings Value)
    {
      FITransaction.SetParams(Value);
    }

    /// <summary>
    /// Returns IntPtr.Zero instead of failing when no low-level transaction exists, for example
    /// after Dispose has released it.
    /// </summary>
    internal IntPtr GetHandle()
    {
      IntPtr Result;
      if (FITransaction != null)
      {
        Result = FITransaction.GetTransactionHandle();
      }
      else
      {
        Result = IntPtr.Zero;
      }
      return Result;
    }

    internal TIBCTransactionAction GetDefaultCloseAction()
    {
      return FDefaultCloseAction;
    }

    internal void SetDefaultCloseAction(TIBCTransactionAction Value)
    {
      FDefaultCloseAction = Value;
    }

    /// <summary>
    /// Index goes straight to the list; valid values run from 0 to ConnectionsCount - 1.
    /// </summary>
    internal TIBCConnection GetConnection(int Index)
    {
      return FConnections[Index];
    }

    internal int GetConnectionsCount()
    {
      return FConnections.Count;
    }

    /// <summary>
    /// The level is passed to the low-level transaction as a property first, and only then cached
    /// in FIsolationLevel, which the IsolationLevel getter and IsReadOnlyReadCommitted read.
    /// </summary>
    internal void SetIsolationLevel(TIBCIsolationLevel Value)
    {
      FITransaction.SetProp(70, Value);
      FIsolationLevel = Value;
    }

    /// <summary>
    /// Detaches this transaction from everything that refers to it, then empties FConnections;
    /// Dispose calls it before freeing FITransaction.
    /// </summary>
    internal void ClearRefs()
    {
      int i, n, n_last, p, x;
      for (n = 0, n_last = FConnections.Count - 1; n <= n_last; n ++)
      {
        for (i = 0, p = FConnections[n].DataSetCount - 1; i <= p; i ++)
        {
          // This tests the explicitly assigned Transaction property, unlike CloseDatasets and
          // Reset, which test UsedTransaction().
          if (object.Equals((object)(FConnections[n].get_DataSets(i) as TCustomIBCDataSet).Transaction, (object)(this)))
          {
            (FConnections[n].get_DataSets(i) as TCustomIBCDataSet).Transaction = null;
          }
        }

        for (i = 0, x = TDBAccessUtils.GetSQLs(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[n]).Count - 1; i <= x; i ++)
        {
          if (object.Equals((object)(TDBAccessUtils.GetSQLs(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[n]).get_Items(i) as TIBCSQL).Transaction, (object)(this)))
          {
            (TDBAccessUtils.GetSQLs(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[n]).get_Items(i) as TIBCSQL).Transaction = null;
          }
        }

      }
      // Runs backwards because RemoveConnection deletes from FConnections. With three connections,
      // removing index 2, then 1, then 0 visits each one; a forward loop would shift the entries
      // and skip every second connection.
      for (n = FConnections.Count - 1; n >= 0; n--)
      {
        RemoveConnection(FConnections[n]);
      }

    }

    /// <summary>
    /// Tells each dataset and SQL object whose effective transaction is this one that its
    /// connection is going away, through DoConnectChange with false. Commit, Rollback and
    /// disconnected-mode release call it so that no open cursor outlives the transaction.
    /// </summary>
    internal void CloseDatasets()
    {
      int i, n, n_last, p, x;
      for (n = 0, n_last = FConnections.Count - 1; n <= n_last; n ++)
      {
        for (i = 0, p = FConnections[n].DataSetCount - 1; i <= p; i ++)
        {
          if (object.Equals((object)(FConnections[n].get_DataSets(i) as TCustomIBCDataSet).UsedTransaction(), (object)(this)))
          {
            (FConnections[n].get_DataSets(i) as TCustomIBCDataSet).DoConnectChange(FConnections[n], false);
          }
        }

        for (i = 0, x = FConnections[n].GetSQLs().Count - 1; i <= x; i ++)
        {
          if (object.Equals((object)(FConnections[n].GetSQLs().get_Items(i) as TIBCSQL).UsedTransaction(), (object)(this)))
          {
            (FConnections[n].GetSQLs().get_Items(i) as TIBCSQL).DoConnectChange(FConnections[n], false);
          }
        }

      }
    }

    /// <summary>
    /// Guard used by Commit, Rollback, their retaining variants and the savepoint methods; it
    /// raises an IBCError when no transaction is running.
    /// </summary>
    internal void CheckActive()
    {
      if (!(Active))
      {
        IBCError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:SNotInTransaction"));
      }

    }

    /// <summary>
    /// Decides whether DefaultConnection is written to the stream. It is false when there is no
    /// default connection, or when this object is that connection's internal default transaction,
    /// which the connection recreates itself.
    /// </summary>
    internal bool IsInternalTrStored()
    {
      bool Result;
      if (FDefaultConnection != null)
      {
        Result = !(object.Equals((object)FDefaultConnection.GetInternalDefTransaction(), (object)(this)));
      }
      else
      {
        Result = false;
      }
      return Result;
    }

    /// <summary>
    /// Active is streamed only for a transaction started explicitly through StartTransaction,
    /// outside disconnected mode, and whose default connection is itself streamed. Implicit starts
    /// clear FExplicitlyStarted, so they never persist Active = true.
    /// </summary>
    internal bool IsActiveStored()
    {
      int n;
      if (FDisconnectedMode || !IsInternalTrStored() || !FExplicitlyStarted)
      {
        n = 0;
      }
      else
      {
        n = 1;
      }
      return n != 0;
    }

    /// <summary>
    /// Runs after streaming ends and applies the Active value that SetActive recorded in
    /// FStreamedActive.
    /// </summary>
    protected internal virtual void Loaded()
    {
      Borland.Vcl.TComponentHelper.Loaded((Component) (this));
      FDesignCreate = false;
      try
      {
        if (FStreamedActive)
        {
          // At design time the streamed state is always applied. At run time it is applied only
          // when there are no connections or every connection keeps its design connection;
          // ConnectionsKeepDesignConnected may load pending connections as a side effect.
          if ((ConnectionsCount == 0) || ConnectionsKeepDesignConnected(this) || ((Borland.Vcl.TComponentHelper.get_ComponentState((Component) (this)) & (TComponentState.csDesigning)) != 0))
          {
            Active = true;
          }

        }

      }
      catch (Exception __exception)
      {
        Exception E = __exception;
        object __object = E;
        if (System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(__exception) is System.Runtime.CompilerServices.RuntimeWrappedException)
        {
          __object = ((System.Runtime.CompilerServices.RuntimeWrappedException)__exception).WrappedException;
        }

        Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = __object;
        // At design time a failure to activate is reported through InternalHandleException, so
        // loading the form continues. At run time the exception is rethrown to the code that loads
        // the component.
        if ((Borland.Vcl.TComponentHelper.get_ComponentState((Component) (this)) & (TComponentState.csDesigning)) != 0)
        {
          InternalHandleException();
        }
        else
        {
          throw;
        }
        Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
      }
    }

    /// <summary>
    /// Routes the framework interface call to the virtual method so that overrides take effect.
    /// </summary>
    void Borland.Vcl.__n540d45434920155a96117943.Loaded()
    {
      this.Loaded();
    }

    /// <summary>
    /// Creates the low-level transaction only once; the constructor calls this.
    /// </summary>
    protected internal void CreateITransaction()
    {
      if (FITransaction == null)
      {
        SetITransaction(new TGDSTransaction());
      }

    }

    /// <summary>
    /// Replaces the low-level transaction and frees the old one. A non-null Value is wired to this
    /// component: its errors go to DoError, its close notification goes to OnITransactionClose, and
    /// its Component points back here.
    /// </summary>
    protected internal void SetITransaction(TGDSTransaction Value)
    {
      if (FITransaction != null)
      {
        FITransaction.Free();
      }
      FITransaction = Value;
      if (FITransaction != null)
      {
        FITransaction.set_OnError(new TTransactionErrorProc(DoError));
        FITransaction.set_OnClose(new Borland.Vcl.TNotifyEvent(OnITransactionClose));
        FITransaction.Component = this;
      }
    }

    /// <summary>
    /// Used by Reset to decide whether a transaction may be restarted after a fail-over.
    /// </summary>
    protected internal bool IsReadOnlyReadCommitted()
    {
      return FIsolationLevel == TIBCIsolationLevel.iblReadOnlyReadCommitted;
    }

    /// <summary>
    /// Asks the connection returned by UsedConnection whether the error is fatal; that connection
    /// has to be available.
    /// </summary>
    protected internal bool IsFatalError(EIBCError E)
    {
      return UsedConnection().DoIsFatalError(E);
    }

    /// <summary>
    /// Error callback of the low-level transaction. It logs the error to the SQL monitor, then
    /// raises OnError with the error cast to EIBCError, and finally force-closes the transaction on
    /// a fatal error.
    /// </summary>
    protected internal void DoError(Exception E)
    {
      TCustomDASQLMonitor.DBError(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, E as EDAError);
      if (FOnError != null)
      {
        FOnError(this, E as EIBCError);
      }

      // FInProcessError stops re-entry. Closing the transaction can fail and call back into
      // DoError, and without the flag that nested call would try to close again.
      if (!(FInProcessError) && IsFatalError(E as EIBCError))
      {
        FInProcessError = true;
        try
        {
          // Forced close, so any failure while closing is swallowed just below and never replaces
          // the error being reported.
          CloseTransaction(true);
        }
        catch (Exception __exception)
        {
          Exception ee = __exception;
          object __object = ee;
          if (System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(__exception) is System.Runtime.CompilerServices.RuntimeWrappedException)
          {
            __object = ((System.Runtime.CompilerServices.RuntimeWrappedException)__exception).WrappedException;
          }

          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = __object;
          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
        }

        FInProcessError = false;
      }

    }

    /// <summary>
    /// Shows the current exception through the application's handler when one is assigned, and
    /// otherwise through ShowException.
    /// </summary>
    protected internal void InternalHandleException()
    {
      if (Borland.Vcl.Units.Classes.ApplicationHandleException != null)
      {
        Borland.Vcl.Units.Classes.ApplicationHandleException(Borland.Delphi.Units.System.ExceptObject);
      }
      else
      {
        Borland.Vcl.Units.SysUtils.ShowException(Borland.Delphi.Units.System.ExceptObject, IntPtr.Zero);
      }

    }

    /// <summary>
    /// Closes a running transaction with the default action before changing the set, because
    /// StartTransaction binds the current connections to FITransaction. A connection already in the
    /// list is not added twice; the returned value is its index either way.
    /// </summary>
    protected internal int InternalAddConnection(TIBCConnection Connection)
    {
      if (Active)
      {
        CloseTransaction(false);
      }
      int Result = FConnections.IndexOf(Connection);
      if (Result == -1)
      {
        Result = FConnections.Add(Connection);
      }
      return Result;
    }

    /// <summary>
    /// Like InternalAddConnection, it ends a running transaction first. It clears
    /// FDefaultConnection when that connection is the one removed. A null Connection only runs the
    /// list removal and leaves FITransaction untouched.
    /// </summary>
    protected internal void InternalRemoveConnection(TIBCConnection Connection)
    {
      if (Active)
      {
        CloseTransaction(false);
      }
      if (object.Equals((object)Connection, (object)FDefaultConnection))
      {
        FDefaultConnection = null;
      }
      FConnections.Remove(Connection);
      if (Connection != null)
      {
        FITransaction.RemoveConnection(Connection.FIConnection);
      }
    }

    /// <summary>
    /// Prepares for a fail-over by ending the transaction and recording in FFailOverSatus how much
    /// of it Restore should bring back; FTrStartCount is zeroed in every case.
    /// </summary>
    protected internal void Reset()
    {
      if (Active)
      {
        int i, n, n_last;
        try
        {
          // Only a read-only read-committed transaction is marked for restart. It holds no changes
          // that could be lost, so FFailOverSatus keeps the start count, for example 2, while any
          // other level stores 0 and is not restarted.
          if (IsReadOnlyReadCommitted())
          {
            FFailOverSatus = FTrStartCount;
          }
          else
          {
            FFailOverSatus = 0;
          }
          int p, x;
          for (n = 0, n_last = FConnections.Count - 1; n <= n_last; n ++)
          {
            for (i = 0, p = FConnections[n].DataSetCount - 1; i <= p; i ++)
            {
              if (object.Equals((object)(FConnections[n].get_DataSets(i) as TCustomIBCDataSet).UsedTransaction(), (object)(this)))
              {
                // Each disconnect is wrapped by itself, so one failing dataset or SQL object does
                // not stop the rest from being detached.
                try
                {
                  (FConnections[n].get_DataSets(i) as TCustomIBCDataSet).FIRecordSet.Disconnect();
                }
                catch (Exception e)
                {
                  Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = e;
                  Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
                }

              }
            }

            for (i = 0, x = FConnections[n].GetSQLs().Count - 1; i <= x; i ++)
            {
              if (object.Equals((object)(FConnections[n].GetSQLs().get_Items(i) as TIBCSQL).UsedTransaction(), (object)(this)))
              {
                try
                {
                  TDBAccessUtils.Disconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[n].GetSQLs().get_Items(i) as TIBCSQL);
                }
                catch (Exception e)
                {
                  Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = e;
                  Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
                }

              }
            }

          }
          // Works directly on FITransaction, without CloseDatasets, monitor calls or a state
          // check, because the objects were already disconnected above and the link may be broken.
          switch (FDefaultCloseAction)
          {
            case TIBCTransactionAction.taCommit:
            case TIBCTransactionAction.taCommitRetaining:
              FITransaction.Commit();
              break;
            case TIBCTransactionAction.taRollback:
            case TIBCTransactionAction.taRollbackRetaining:
              FITransaction.Rollback();
              break;
          }

        }
        catch (Exception __exception)
        {
          Exception E = __exception;
          object __object = E;
          if (System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(__exception) is System.Runtime.CompilerServices.RuntimeWrappedException)
          {
            __object = ((System.Runtime.CompilerServices.RuntimeWrappedException)__exception).WrappedException;
          }

          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = __object;
          // When the commit or rollback fails, which is likely on a lost link, the handle is set
          // to zero so the dead transaction is dropped rather than reused.
          FITransaction.SetTransactionHandle(IntPtr.Zero);
          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
        }

        // Connections are disconnected only when exactly one start was counted, so a transaction
        // nested under several starts keeps its connections.
        if (FTrStartCount == 1)
        {
          for (n = 0, n_last = FConnections.Count - 1; n <= n_last; n ++)
          {
            TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[n]);
          }

        }

      }
      else
      {
        FFailOverSatus = 0;
      }

      FTrStartCount = 0;
    }

    /// <summary>
    /// Undoes Reset after reconnecting. When FFailOverSatus is positive it restarts the low-level
    /// transaction if needed and puts back the saved FTrStartCount. It calls FITransaction
    /// directly, so none of the connection checks or monitor calls of StartTransaction run.
    /// </summary>
    protected internal void Restore()
    {
      if (FFailOverSatus > 0)
      {
        if (!(Active))
        {
          FITransaction.StartTransaction();
        }

        FTrStartCount = FFailOverSatus;
      }

    }

    /// <summary>
    /// Ends an active transaction with DefaultCloseAction; nothing happens when it is not active.
    /// The retaining actions are mapped to a full Commit or Rollback here. With Force set, errors
    /// are swallowed so callers such as Dispose and DoError can continue.
    /// </summary>
    protected internal void CloseTransaction([DefaultParameterValue(false)] bool Force)
    {
      if (Active)
      {
        try
        {
          switch (FDefaultCloseAction)
          {
            case TIBCTransactionAction.taCommit:
            case TIBCTransactionAction.taCommitRetaining:
              Commit();
              break;
            case TIBCTransactionAction.taRollback:
            case TIBCTransactionAction.taRollbackRetaining:
              Rollback();
              break;
          }

        }
        catch (EIBCError E)
        {
          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = E;
          // A fatal EIBCError raised while the component is being destroyed is swallowed even
          // without Force. In every other case it is rethrown unless Force is set; when it is
          // forced, the handle is also set to zero.
          if ((Borland.Vcl.TComponentHelper.get_ComponentState((Component) (this)) & TComponentState.csDestroying) == 0 || !IsFatalError(E))
          {
            if (!(Force))
            {
              throw;
            }

            FITransaction.SetTransactionHandle(IntPtr.Zero);
          }

          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
        }
        catch (Exception __exception)
        {
          // Any other exception is rethrown unless Force is set. When forced, it is dropped
          // without clearing the handle.
          Exception E = __exception;
          object __object = E;
          if (System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(__exception) is System.Runtime.CompilerServices.RuntimeWrappedException)
          {
            __object = ((System.Runtime.CompilerServices.RuntimeWrappedException)__exception).WrappedException;
          }

          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = __object;
          if (!(Force))
          {
            throw;
          }

          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
        }

      }

    }

    /// <summary>
    /// Called when the low-level transaction signals that it is closing; it ends the transaction
    /// with the default action.
    /// </summary>
    protected internal void OnITransactionClose(object Sender)
    {
      CloseTransaction(false);
    }

    /// <summary>
    /// Starts a transaction implicitly for an operation. Only the first nested call actually starts
    /// one. StartTransaction adds its own increment, so the saved count is restored afterwards:
    /// count 0 becomes 1 and is saved, StartTransaction raises it to 2, and it is set back to 1.
    /// FExplicitlyStarted is cleared so that the implicit start is not streamed as Active.
    /// </summary>
    protected internal void InternalStartTransaction()
    {
      FTrStartCount++;
      int SavedTrStartCount = FTrStartCount;
      try
      {
        if ((FTrStartCount == 1) && !(Active))
        {
          StartTransaction();
        }

        FTrStartCount = SavedTrStartCount;
      }
      finally
      {
        FExplicitlyStarted = false;
      }
    }

    /// <summary>
    /// Pairs with InternalStartTransaction. When the transaction is not active, it resets the count
    /// and disconnects, also closing datasets in disconnected mode. Otherwise it decrements the
    /// count, and in disconnected mode, when the count reaches zero and Stop is true, it closes the
    /// transaction with the default action.
    /// </summary>
    protected internal void InternalReleaseTransaction([DefaultParameterValue(true)] bool Stop)
    {
      if (!(Active))
      {
        FTrStartCount = 0;
        if (FDisconnectedMode)
        {
          CloseDatasets();
        }

        for (int n = 0, n_last = FConnections.Count - 1; n <= n_last; n ++)
        {
          TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[n]);
        }

      }
      else
      {
        if (FTrStartCount > 0)
        {
          FTrStartCount--;
        }

        if ((FTrStartCount == 0) && (FDisconnectedMode))
        {
          if (Stop)
          {
            CloseTransaction(false);
          }

        }

      }

    }

    /// <summary>
    /// The defaults here match the DefaultValue attributes on DefaultCloseAction (taRollback) and
    /// IsolationLevel (iblReadCommitted). FDesignCreate records whether the component was created
    /// in the designer, and Loaded clears it.
    /// </summary>
    public TIBCTransaction(Component AOwner) : base(AOwner)
    {
      Borland.Vcl.TComponentHelper.Create((Component) (this), AOwner);
      FConnections = new TIBCConnections();
      FDefaultCloseAction = TIBCTransactionAction.taRollback;
      CreateITransaction();
      FDesignCreate = (Borland.Vcl.TComponentHelper.get_ComponentState((Component) (this)) & (TComponentState.csDesigning)) != 0;
      FIsolationLevel = TIBCIsolationLevel.iblReadCommitted;
    }

    /// <summary>
    /// Runs once, guarded by Disposed_. The connection list and the base object are released in the
    /// finally block even when closing fails.
    /// </summary>
    public new virtual void Dispose()
    {
      if (!Disposed_)
      {
        try
        {
          if (FITransaction != null)
          {
            // The order matters: the transaction is force-closed first, then ClearRefs removes the
            // connections, which still needs FITransaction to detach each one, and only then is
            // FITransaction freed.
            CloseTransaction(true);
            ClearRefs();
            FITransaction.Free();
            FITransaction = null;
          }
        }
        finally
        {
          FConnections.Free();
          base.Dispose();
        }
        Disposed_ = true;
      }
    }

    /// <summary>
    /// Adds the connection on this side, closing a running transaction first, and then registers
    /// this transaction with the connection so that both sides list each other; a null connection
    /// is not registered.
    /// </summary>
    public int AddConnection(TIBCConnection Connection)
    {
      int Result = InternalAddConnection(Connection);
      if (Connection != null)
      {
        Connection.InternalAddTransaction(this);
      }
      return Result;
    }

    /// <summary>
    /// Returns DefaultConnection when it is set. Otherwise it returns the first listed connection
    /// whose DefaultTransaction is this object, or null when there is none.
    /// </summary>
    public TIBCConnection FindDefaultConnection()
    {
      TIBCConnection Result = FDefaultConnection;
      if (FDefaultConnection == null)
      {
        for (int i = 0, i_last = FConnections.Count - 1; i <= i_last; i ++)
        {
          if (object.Equals((object)FConnections[i].DefaultTransaction, (object)(this)))
          {
            Result = FConnections[i];
            break;
          }
        }

      }
      return Result;
    }

    /// <summary>
    /// Mirror of AddConnection: removes the connection here, closing a running transaction first,
    /// and then unregisters this transaction from the connection.
    /// </summary>
    public void RemoveConnection(TIBCConnection Connection)
    {
      InternalRemoveConnection(Connection);
      if (Connection != null)
      {
        Connection.InternalRemoveTransaction(this);
      }
    }

    /// <summary>
    /// Zeroes FTrStartCount so that a pending InternalReleaseTransaction does not act on a finished
    /// transaction.
    /// </summary>
    public override void Commit()
    {
      FTrStartCount = 0;
      CheckActive();
      uint MessageID = 0;
      // The same MessageID is passed by reference to the before call and the after call, so the
      // monitor can pair the two events.
      TIBCSQLMonitor.TRCommit(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref MessageID, true);
      // Datasets and SQL objects are closed before the commit, while their cursors still belong to
      // a live transaction.
      CloseDatasets();
      FITransaction.Commit();
      TIBCSQLMonitor.TRCommit(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref MessageID, false);
      // After the commit, each connection gets an internal disconnect request, which lets
      // connections used only for this transaction let go.
      for (int n = 0, n_last = FConnections.Count - 1; n <= n_last; n ++)
      {
        TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[n]);
      }
    }

    /// <summary>
    /// Unlike Commit, this keeps the transaction context: it neither closes datasets, disconnects
    /// connections nor resets FTrStartCount.
    /// </summary>
    public void CommitRetaining()
    {
      CheckActive();
      uint MessageID = 0;
      TIBCSQLMonitor.TRCommitRetaining(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref MessageID, true);
      FITransaction.CommitRetaining();
      TIBCSQLMonitor.TRCommitRetaining(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref MessageID, false);
    }

    /// <summary>
    /// Same sequence as Commit, with a rollback in place of the commit.
    /// </summary>
    public override void Rollback()
    {
      FTrStartCount = 0;
      CheckActive();
      uint MessageID = 0;
      TIBCSQLMonitor.TRRollback(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref MessageID, true);
      CloseDatasets();
      FITransaction.Rollback();
      TIBCSQLMonitor.TRRollback(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref MessageID, false);
      for (int n = 0, n_last = FConnections.Count - 1; n <= n_last; n ++)
      {
        TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[n]);
      }
    }

    /// <summary>
    /// Keeps the context like CommitRetaining; datasets stay open and the start count is unchanged.
    /// </summary>
    public void RollbackRetaining()
    {
      CheckActive();
      uint MessageID = 0;
      TIBCSQLMonitor.TRRollbackRetaining(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref MessageID, true);
      FITransaction.RollbackRetaining();
      TIBCSQLMonitor.TRRollbackRetaining(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref MessageID, false);
    }

    /// <summary>
    /// Starts a transaction across every listed connection. It fails when one is already running or
    /// when there are no connections.
    /// </summary>
    public override void StartTransaction()
    {
      if (Active)
      {
        IBCError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:SInTransaction"));
      }
      // FDisconnectedMode is set before the checks and then ANDed with each connection's option
      // further down, so it ends up true only when every connection uses disconnected mode.
      FDisconnectedMode = true;
      if (FConnections.Count == 0)
      {
        IBCError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:SNoConnectionsInTransaction"));
      }

      int i, i_last, n;
      bool Retry;
      uint MessageID = 0;
      TIBCConnection Connection;
      for (i = 0, i_last = FConnections.Count - 1; i <= i_last; i ++)
      {
        // Connections in disconnected mode are opened on demand here. When one fails, every
        // connection up to and including it that is connected gets an internal disconnect before
        // the error is rethrown.
        if (FConnections[i].Options.DisconnectedMode)
        {
          try
          {
            TDBAccessUtils.InternalConnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[i]);
          }
          catch (Exception __exception)
          {
            Exception E = __exception;
            object __object = E;
            if (System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(__exception) is System.Runtime.CompilerServices.RuntimeWrappedException)
            {
              __object = ((System.Runtime.CompilerServices.RuntimeWrappedException)__exception).WrappedException;
            }

            Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = __object;
            for (n = 0; n <= i; n ++)
            {
              if (FConnections[n].Connected)
              {
                TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[n]);
              }
            }

            throw;
          }

        }

        // Any connection that is still closed, for example one not in disconnected mode that was
        // never opened, stops the start with an error.
        if (!FConnections[i].Connected)
        {
          IBCError.RaiseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(IBCConsts), "JallaRel.IbDac.IBCConsts:SConnClosedOnTrStart"));
        }
      }

      TIBCSQLMonitor.TRStart(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref MessageID, true);
      for (i = 0, i_last = FConnections.Count - 1; i <= i_last; i ++)
      {
        FITransaction.AddConnection(FConnections[i].FIConnection);
        // For example, two connections where only one has DisconnectedMode set leave
        // FDisconnectedMode false.
        FDisconnectedMode = FDisconnectedMode && FConnections[i].Options.DisconnectedMode;
      }

      Connection = null;
      // Fail-over handling applies only to a single-connection transaction; with more connections,
      // Connection stays null and a fail-over error is not retried.
      if (FConnections.Count == 1)
      {
        Connection = FConnections[0];
        Connection.DoPushOperation(TConnLostCause.clTransStart, Connection.IsFailOverAllowed());
      }

      try
      {
        do
        {
          Retry = false;
          try
          {
            FITransaction.StartTransaction();
          }
          catch (EFailOver E)
          {
            Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = E;
            // When the connection was lost during the start itself, the connection is restored and
            // the start is tried again. Any other fail-over cause is rethrown.
            if (E.FConnLostCause == TConnLostCause.clTransStart)
            {
              Connection.DoRestoreAfterFailOver();
              Retry = true;
            }
            else
            {
              throw;
            }

            Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
          }
        } while (Retry);
      }
      finally
      {
        if (Connection != null)
        {
          Connection.DoPopOperation();
        }

        // When the start failed, the connections opened for it get an internal disconnect, so a
        // failed start does not leave links open.
        if (!(Active))
        {
          for (i = 0, i_last = FConnections.Count - 1; i <= i_last; i ++)
          {
            TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FConnections[i]);
          }
        }
      }

      // The explicit start counts as one start. FExplicitlyStarted is set last, so it is true only
      // after the transaction is running.
      FTrStartCount++;
      TIBCSQLMonitor.TRStart(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, ref MessageID, false);
      FExplicitlyStarted = true;
    }

    /// <summary>
    /// All three savepoint methods require an active transaction, run the low-level action, and
    /// only then log it, so a failed action is never reported to the monitor.
    /// </summary>
    public void ReleaseSavepoint(string Name)
    {
      CheckActive();
      FITransaction.ReleaseSavepoint(Name);
      TIBCSQLMonitor.TRReleaseSavepoint(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, Name);
    }

    public void RollbackSavepoint(string Name)
    {
      CheckActive();
      FITransaction.RollbackSavepoint(Name);
      TIBCSQLMonitor.TRRollbackToSavepoint(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, Name);
    }

    public void StartSavepoint(string Name)
    {
      CheckActive();
      FITransaction.StartSavepoint(Name);
      TIBCSQLMonitor.TRSavepoint(UsedConnection().GetSQLMonitorClass() as TIBCSQLMonitor.MetaTIBCSQLMonitor, this, Name);
    }

    /// <summary>
    /// The low-level transaction handle, or IntPtr.Zero when there is no low-level transaction.
    /// </summary>
    [Browsable(false)]
    public IntPtr Handle
    {
      get
      {
        return GetHandle();
      }
    }

    /// <summary>
    /// Read-only indexed access to FConnections, exposed under the name Connections.
    /// </summary>
    [IndexerName("Connections")]
    [Browsable(false)]
    public TIBCConnection this[int Index]
    {
      get
      {
        return GetConnection(Index);
      }
    }

    [Browsable(false)]
    public int ConnectionsCount
    {
      get
      {
        return GetConnectionsCount();
      }
    }

    /// <summary>
    /// Setting this runs SetDefaultConnection, which also updates FConnections.
    /// </summary>
    public TIBCConnection DefaultConnection
    {
      get
      {
        return FDefaultConnection;
      }
      set
      {
        SetDefaultConnection(value);
      }
    }

    /// <summary>
    /// Streaming decides whether to store DefaultConnection from IsInternalTrStored.
    /// </summary>
    public bool stored_DefaultConnection()
    {
      return IsInternalTrStored();
    }

    [Browsable(true)]
    public TStrings Params
    {
      get
      {
        return GetParams();
      }
      set
      {
        SetParams(value);
      }
    }

    /// <summary>
    /// Chooses what CloseTransaction, and through it Active = false and the internal close paths,
    /// does with a running transaction; Reset also reads it.
    /// </summary>
    [DefaultValue(TIBCTransactionAction.taRollback)]
    [Browsable(true)]
    public TIBCTransactionAction DefaultCloseAction
    {
      get
      {
        return GetDefaultCloseAction();
      }
      set
      {
        SetDefaultCloseAction(value);
      }
    }

    /// <summary>
    /// The setter passes the level to the low-level transaction before caching it. Reset reads the
    /// cached value to decide whether to restart after a fail-over.
    /// </summary>
    [DefaultValue(TIBCIsolationLevel.iblReadCommitted)]
    [Browsable(true)]
    public TIBCIsolationLevel IsolationLevel
    {
      get
      {
        return FIsolationLevel;
      }
      set
      {
        SetIsolationLevel(value);
      }
    }

    /// <summary>
    /// Setting true calls StartTransaction only when nothing is running; setting false closes with
    /// the default action.
    /// </summary>
    public bool Active
    {
      get
      {
        return GetActive();
      }
      set
      {
        SetActive(value);
      }
    }

    /// <summary>
    /// Streaming decides whether to store Active from IsActiveStored.
    /// </summary>
    public bool stored_Active()
    {
      return IsActiveStored();
    }

    /// <summary>
    /// The accessors are synchronized on this instance, so reading and writing FOnError do not
    /// overlap across threads.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TIBCTransactionErrorEvent get_OnError()
    {
      return FOnError;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnError(TIBCTransactionErrorEvent Value)
    {
      FOnError = Value;
    }

    /// <summary>
    /// Holds a single handler, not a multicast list: add replaces any earlier handler.
    /// </summary>
    public event TIBCTransactionErrorEvent OnError
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnError(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        // Remove clears the handler only when it is the one currently assigned; any other value
        // leaves it in place.
        if (FOnError == value)
        {
          set_OnError(null);
        }
      }
    }

    [return: Borland.Vcl.TComponentName]
    protected internal string GetName()
    {
      return Borland.Vcl.TComponentHelper.GetName((Component) (this));
    }

    [Borland.Vcl.TComponentName]
    public string Name
    {
      get
      {
        return GetName();
      }
      set
      {
        SetName(value);
      }
    }

    /// <summary>
    /// Forwarded to the component helper. The explicit interface methods below call these virtual
    /// methods so that framework calls reach overrides.
    /// </summary>
    protected internal virtual void SetName([In] [Borland.Vcl.TComponentName] string NewName)
    {
      Borland.Vcl.TComponentHelper.SetName((Component) (this), NewName);
    }

    void Borland.Vcl.__n540d45434920155a96117943.SetName(string NewName)
    {
      this.SetName(NewName);
    }

    public bool stored_Name()
    {
      return Borland.Vcl.TComponentHelper.stored_Name((Component) (this));
    }

    /// <summary>
    /// Tag is stored by the component helper as a variant-typed object.
    /// </summary>
    [return: Borland.Vcl.Variant]
    protected internal object GetTag()
    {
      return Borland.Vcl.TComponentHelper.GetTag((Component) (this));
    }

    [Browsable(true)]
    [Borland.Vcl.Variant]
    public object Tag
    {
      [return: Borland.Vcl.Variant]
      get
      {
        return GetTag();
      }
      [param: Borland.Vcl.Variant]
      set
      {
        SetTag(value);
      }
    }

    protected internal void SetTag([Borland.Vcl.Variant] object Value)
    {
      Borland.Vcl.TComponentHelper.SetTag((Component) (this), Value);
    }

    protected internal void ChangeName([In] [Borland.Vcl.TComponentName] string NewName)
    {
      Borland.Vcl.TComponentHelper.ChangeName((Component) (this), NewName);
    }

    /// <summary>
    /// Adds no properties of its own to the stream; the helper's default handling is used.
    /// </summary>
    protected internal virtual void DefineProperties(TFiler Filer)
    {
      Borland.Vcl.TComponentHelper.DefineProperties((Component) (this), Filer);
    }

    void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer)
    {
      this.DefineProperties(Filer);
    }

    protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
    {
      Borland.Vcl.TComponentHelper.GetChildren((Component) (this), Proc, Root);
    }

    void Borland.Vcl.__n540d45434920155a96117943.GetChildren(TGetChildProc Proc, Component Root)
    {
      this.GetChildren(Proc, Root);
    }

    protected internal virtual Component GetChildOwner()
    {
      return Borland.Vcl.TComponentHelper.GetChildOwner((Component) (this));
    }

    Component Borland.Vcl.__n540d45434920155a96117943.GetChildOwner()
    {
      return this.GetChildOwner();
    }

    protected internal virtual Component GetChildParent()
    {
      return Borland.Vcl.TComponentHelper.GetChildParent((Component) (this));
    }

    Component Borland.Vcl.__n540d45434920155a96117943.GetChildParent()
    {
      return this.GetChildParent();
    }

    protected internal virtual MarshalByRefObject GetOwner()
    {
      return Borland.Vcl.TComponentHelper.GetOwner((Component) (this));
    }

    MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner()
    {
      return this.GetOwner();
    }

    protected internal TComponentSite GetSiteObject()
    {
      return Borland.Vcl.TComponentHelper.GetSiteObject((Component) (this));
    }

    protected internal void HandleDisposed(object Sender, EventArgs Args)
    {
      Borland.Vcl.TComponentHelper.HandleDisposed((Component) (this), Sender, Args);
    }

    /// <summary>
    /// No extra handling of component removal here; the notification goes to the helper.
    /// </summary>
    protected internal virtual void Notification(Component AComponent, TOperation Operation)
    {
      Borland.Vcl.TComponentHelper.Notification((Component) (this), AComponent, Operation);
    }

    void Borland.Vcl.__n540d45434920155a96117943.Notification(Component AComponent, TOperation Operation)
    {
      this.Notification(AComponent, Operation);
    }

    protected internal virtual void PaletteCreated()
    {
      Borland.Vcl.TComponentHelper.PaletteCreated((Component) (this));
    }

    void Borland.Vcl.__n540d45434920155a96117943.PaletteCreated()
    {
      this.PaletteCreated();
    }

    protected internal virtual void ReadState(TReader Reader)
    {
      Borland.Vcl.TComponentHelper.ReadState((Component) (this), Reader);
    }

    void Borland.Vcl.__n540d45434920155a96117943.ReadState(TReader Reader)
    {
      this.ReadState(Reader);
    }

    protected internal void SetAncestor(bool Value)
    {
      Borland.Vcl.TComponentHelper.SetAncestor((Component) (this), Value);
    }

    protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren)
    {
      Borland.Vcl.TComponentHelper.SetDesigning((Component) (this), Value, SetChildren);
    }

    protected internal void SetInline(bool Value)
    {
      Borland.Vcl.TComponentHelper.SetInline((Component) (this), Value);
    }

    protected internal void SetDesignInstance(bool Value)
    {
      Borland.Vcl.TComponentHelper.SetDesignInstance((Component) (this), Value);
    }

    protected internal virtual void SetChildOrder(Component Child, int Order)
    {
      Borland.Vcl.TComponentHelper.SetChildOrder((Component) (this), Child, Order);
    }

    void Borland.Vcl.__n540d45434920155a96117943.SetChildOrder(Component Child, int Order)
    {
      this.SetChildOrder(Child, Order);
    }

    protected internal virtual void Updating()
    {
      Borland.Vcl.TComponentHelper.Updating((Component) (this));
    }

    void Borland.Vcl.__n540d45434920155a96117943.Updating()
    {
      this.Updating();
    }

    protected internal virtual void Updated()
    {
      Borland.Vcl.TComponentHelper.Updated((Component) (this));
    }

    void Borland.Vcl.__n540d45434920155a96117943.Updated()
    {
      this.Updated();
    }

    protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName)
    {
      Borland.Vcl.TComponentHelper.ValidateRename((Component) (this), AComponent, CurName, NewName);
    }

    void Borland.Vcl.__n540d45434920155a96117943.ValidateRename(Component AComponent, string CurName, string NewName)
    {
      this.ValidateRename(AComponent, CurName, NewName);
    }

    protected internal virtual void ValidateContainer(Component AComponent)
    {
      Borland.Vcl.TComponentHelper.ValidateContainer((Component) (this), AComponent);
    }

    void Borland.Vcl.__n540d45434920155a96117943.ValidateContainer(Component AComponent)
    {
      this.ValidateContainer(AComponent);
    }

    protected internal virtual void ValidateInsert(Component AComponent)
    {
      Borland.Vcl.TComponentHelper.ValidateInsert((Component) (this), AComponent);
    }

    void Borland.Vcl.__n540d45434920155a96117943.ValidateInsert(Component AComponent)
    {
      this.ValidateInsert(AComponent);
    }

    protected internal virtual void WriteState(TWriter Writer)
    {
      Borland.Vcl.TComponentHelper.WriteState((Component) (this), Writer);
    }

    void Borland.Vcl.__n540d45434920155a96117943.WriteState(TWriter Writer)
    {
      this.WriteState(Writer);
    }

    /// <summary>
    /// Each public component method in this group forwards to the helper with this object cast to
    /// Component.
    /// </summary>
    public void DestroyComponents()
    {
      Borland.Vcl.TComponentHelper.DestroyComponents((Component) (this));
    }

    public void Destroying()
    {
      Borland.Vcl.TComponentHelper.Destroying((Component) (this));
    }

    public virtual bool ExecuteAction(TBasicAction Action)
    {
      return Borland.Vcl.TComponentHelper.ExecuteAction((Component) (this), Action);
    }

    public Component FindComponent([In] string AName)
    {
      return Borland.Vcl.TComponentHelper.FindComponent((Component) (this), AName);
    }

    public void FreeNotification(Component AComponent)
    {
      Borland.Vcl.TComponentHelper.FreeNotification((Component) (this), AComponent);
    }

    public void RemoveFreeNotification(Component AComponent)
    {
      Borland.Vcl.TComponentHelper.RemoveFreeNotification((Component) (this), AComponent);
    }

    public TComponentEnumerator GetEnumerator()
    {
      return Borland.Vcl.TComponentHelper.GetEnumerator((Component) (this));
    }

    public virtual Component GetParentComponent()
    {
      return Borland.Vcl.TComponentHelper.GetParentComponent((Component) (this));
    }

    public virtual string GetNamePath()
    {
      return Borland.Vcl.TComponentHelper.GetNamePath((Component) (this));
    }

    public virtual bool HasParent()
    {
      return Borland.Vcl.TComponentHelper.HasParent((Component) (this));
    }

    public void InsertComponent(Component AComponent)
    {
      Borland.Vcl.TComponentHelper.InsertComponent((Component) (this), AComponent);
    }

    public void RemoveComponent(Component AComponent)
    {
      Borland.Vcl.TComponentHelper.RemoveComponent((Component) (this), AComponent);
    }

    public virtual void SetParentComponent(Component Value)
    {
      Borland.Vcl.TComponentHelper.SetParentComponent((Component) (this), Value);
    }

    public void SetSubComponent(bool IsSubComponent)
    {
      Borland.Vcl.TComponentHelper.SetSubComponent((Component) (this), IsSubComponent);
    }

    public virtual bool UpdateAction(TBasicAction Action)
    {
      return Borland.Vcl.TComponentHelper.UpdateAction((Component) (this), Action);
    }

    public bool IsImplementorOf([In] [Borland.Delphi.IInterface] object I)
    {
      return Borland.Vcl.TComponentHelper.IsImplementorOf((Component) (this), I);
    }

    public bool ReferenceInterface([In] [Borland.Delphi.IInterface] object I, TOperation Operation)
    {
      return Borland.Vcl.TComponentHelper.ReferenceInterface((Component) (this), I, Operation);
    }

    public static void ChangeComponentName(Component Instance, [In] string NewName)
    {
      Borland.Vcl.TComponentHelper.ChangeComponentName(Instance, NewName);
    }

    public static void SetComponentParent(Component Instance, Component Parent)
    {
      Borland.Vcl.TComponentHelper.SetComponentParent(Instance, Parent);
    }

    protected internal virtual void AssignTo(MarshalByRefObject Dest)
    {
      Borland.Vcl.TPersistentHelper.AssignTo((MarshalByRefObject) (this), Dest);
    }

    void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(MarshalByRefObject Dest)
    {
      this.AssignTo(Dest);
    }

    public virtual void Assign(MarshalByRefObject Source)
    {
      Borland.Vcl.TPersistentHelper.Assign((MarshalByRefObject) (this), Source);
    }

    public virtual IDesignerNotify GetRootDesigner()
    {
      return Borland.Vcl.TPersistentHelper.GetRootDesigner((MarshalByRefObject) (this));
    }

    /// <summary>
    /// Frees the object through the object helper; Dispose holds the transaction-specific cleanup.
    /// </summary>
    public void Free()
    {
      Borland.Delphi.TObjectHelper.Free(this);
    }

    [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
    public Borland.Delphi.__na21253d601aa31a4612b438b ClassType()
    {
      return Borland.Delphi.TObjectHelper.ClassType(this);
    }

    /// <summary>
    /// The static class-level methods take the metaclass instance as Self and forward to the object
    /// helper.
    /// </summary>
    [Borland.Delphi.TMethodAttribute(4u)]
    public static string ClassName(MetaTIBCTransaction Self)
    {
      return Borland.Delphi.TObjectHelper.ClassName(Self);
    }

    [Borland.Delphi.TMethodAttribute(4u)]
    public static bool ClassNameIs(MetaTIBCTransaction Self, [In] string Name)
    {
      return Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
    }

    [Borland.Delphi.TMethodAttribute(4u)]
    [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
    public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(MetaTIBCTransaction Self)
    {
      return Borland.Delphi.TObjectHelper.ClassParent(Self);
    }

    [Borland.Delphi.TMethodAttribute(4u)]
    public static Type ClassInfo(MetaTIBCTransaction Self)
    {
      return Borland.Delphi.TObjectHelper.ClassInfo(Self);
    }

    [Borland.Delphi.TMethodAttribute(4u)]
    public static bool InheritsFrom(MetaTIBCTransaction Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass)
    {
      return Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
    }

    [Borland.Delphi.TMethodAttribute(4u)]
    public static MemberInfo MethodAddress(MetaTIBCTransaction Self, [In] string AName)
    {
      return Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
    }

    [Borland.Delphi.TMethodAttribute(4u)]
    public static string MethodName(MetaTIBCTransaction Self, MemberInfo ACode)
    {
      return Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
    }

    public object FieldAddress([In] string AName)
    {
      return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
    }

    public void Dispatch(ref object Message)
    {
      Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
    }

    /// <summary>
    /// Forces the class constructor of the unit class to run before this type is used, so that its
    /// initialization happens first.
    /// </summary>
    static TIBCTransaction()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
    }

    /// <summary>
    /// Returns true only when every connection has KeepDesignConnected set, and true for an empty
    /// list. It stops at the first connection without the option, so connections after that one are
    /// not examined. While scanning, a connection whose streamed Connected is set but which is not
    /// yet connected has its Loaded called.
    /// </summary>
    private static bool ConnectionsKeepDesignConnected([In] TIBCTransaction Self)
    {
      bool Result = true;
      for (int i = 0, i_last = Self.FConnections.Count - 1; i <= i_last; i ++)
      {
        if (!Self.FConnections[i].Options.KeepDesignConnected)
        {
          Result = false;
          break;
        }

        // Finishing such a connection's load here lets it connect before this transaction
        // activates in Loaded, whatever order the components load in.
        if (Self.FConnections[i].GetStreamedConnected() && !Self.FConnections[i].Connected)
        {
          (Borland.Delphi.Units.System.__n9fc26ddb90bb0e00129ae1f8(Self.FConnections[i], typeof(Borland.Vcl.TComponentHelper)) as Borland.Vcl.__n540d45434920155a96117943).Loaded();
        }
      }
      return Result;
    }

    [CLSCompliant(false)]
    [ComVisible(false)]
    public partial class MetaTIBCTransaction : Borland.Delphi.__na21253d601aa31a4612b438b
    {
      /// <summary>
      /// Each metaclass instance records the TIBCTransaction type handle.
      /// </summary>
      public MetaTIBCTransaction()
      {
        FInstanceTypeHandle = typeof(TIBCTransaction).TypeHandle;
      }

      /// <summary>
      /// Creates the shared Instance and makes sure the class constructor of TIBCTransaction has
      /// run.
      /// </summary>
      static MetaTIBCTransaction()
      {
        Instance = new MetaTIBCTransaction();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCTransaction).TypeHandle);
      }

      /// <summary>
      /// Constructs a new TIBCTransaction owned by AOwner through the public constructor.
      /// </summary>
      public virtual object __n44d8890f883820620ec58307(Component AOwner)
      {
        return new TIBCTransaction(AOwner);
      }

      /// <summary>
      /// Forwards registry registration for this class to the component helper.
      /// </summary>
      protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
      {
        Borland.Vcl.TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
      }
    }
  }
}
