/*
 * Keeps track of SQL sources and IDE modules while forms are being designed.
 * TDBToolsDesignNotification receives designer events and owns a TSqlSourceList and a TModuleList,
 * which it creates in its constructor and empties in Dispose. When a component is deleted, its
 * source is removed and its notifier is queued, and CheckDeletedComponents then delivers the
 * queued notifications. When items are modified, the source is re-checked, or connections and
 * owners are checked. When a designer closes, every source of that designer is dropped. Adding a
 * source registers its module, whose notifier hooks BeforeSave so that DesignerClosing is called
 * with the module's file name.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Reflection;

using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Design.Units;

using ToolsApi = Borland.Studio.ToolsAPI;
using System.Runtime.CompilerServices;
using Variant = System.Object;

namespace JallaRel
{
  namespace Dac
  {
    namespace Design
    {
      [TUnitName("JallaRel.Dac.Design.DBToolsClient")]
      public partial class TDBToolsDesignNotification : IDesignNotification, IDisposable
      {
        /// <summary>
        /// Holds TCustomSqlSource entries, each tied to a component and the designer that hosts it.
        /// </summary>
        protected internal TSqlSourceList FSqlSourceList;
        /// <summary>
        /// Holds TModuleNotifier entries, at most one per module, because TModuleList.Add skips
        /// modules it already has.
        /// </summary>
        protected internal TModuleList FModuleList;
        protected internal string FDebugStr;
        /// <summary>
        /// Makes Dispose run its cleanup only once.
        /// </summary>
        protected internal bool Disposed_;
        public TDBToolsDesignNotification()
          : base()
        {
          FSqlSourceList = new TSqlSourceList();
          FModuleList = new TModuleList();
        }
        public virtual void Dispose()
        {
          if (!(Disposed_))
          {
            // Sources are removed from the end without notification, so teardown queues no
            // deletion notifiers.
            for (int I_ = FSqlSourceList.Count - 1; I_ >= 0; I_--)
              FSqlSourceList.Delete(I_, false);
            FSqlSourceList.Free();
            for (int I_ = FModuleList.Count - 1; I_ >= 0; I_--)
            {
              // Each entry is taken out of the list before it is freed, so a notifier being freed
              // is no longer listed.
              TModuleNotifier aModuleNotifier = FModuleList[I_] as TModuleNotifier;
              FModuleList.Delete(I_);
              aModuleNotifier.Free();
            }
            FModuleList.Free();
            Disposed_ = true;
          }
        }
        public void ItemDeleted([In] IDesigner ADesigner, MarshalByRefObject AItem)
        {
          // Removing the source with notification queues its notifier. The next line then flushes
          // the queue for this designer, and it does so even when the item is not a component, so
          // earlier queued entries still get delivered.
          if (AItem is Component)
            FSqlSourceList.Delete(AItem as Component, true);
          FSqlSourceList.CheckDeletedComponents(ADesigner);
        }
        public void ItemInserted([In] IDesigner ADesigner, MarshalByRefObject AItem)
        {
        }
        public void ItemsModified([In] IDesigner ADesigner)
        {
          if (ADesigner != null)
          {
            // Only the currently selected components are examined. A component with its own source
            // re-checks that source, and any other component is passed to CheckSubordinated.
            IDesignerSelections list = DesignIntf.CreateSelectionList();
            (ADesigner as IDesigner60).GetSelections(list);
            for (int I_ = 0, I__ = list.GetCount() - 1; I_ <= I__; I_++)
            {
              if (list.Get(I_) is Component)
              {
                Component AComponent = list.Get(I_) as Component;
                TCustomSqlSource SqlSource = FSqlSourceList.Find(AComponent);
                if (SqlSource != null)
                  SqlSource.CheckChanges();
                else
                  FSqlSourceList.CheckSubordinated(AComponent);
              }
            }
          }
        }
        public void SelectionChanged([In] IDesigner ADesigner, [In] IDesignerSelections ASelection)
        {
        }
        public void DesignerOpened([In] IDesigner ADesigner, bool AResurrecting)
        {
        }
        public void DesignerClosed([In] IDesigner ADesigner, bool AGoingDormant)
        {
          if (ADesigner != null)
          {
            // Goes through the global DBTools notification object rather than this instance, so
            // the sources removed are those in the global list.
            Units.DBToolsClient.DBTools.DesignNotification.SqlSourceList.DeleteDesigner(ADesigner);
          }
        }
        /// <summary>
        /// Returns the list of SQL Sources in currently availible projects
        /// </summary>
        [Browsable(false)]
        public TSqlSourceList SqlSourceList
        {
          get
          {
            return FSqlSourceList;
          }
        }
        /// <summary>
        /// Returns the list of currently openned Delphi modules
        /// </summary>
        [Browsable(false)]
        public TModuleList ModuleList
        {
          get
          {
            return FModuleList;
          }
        }
        public void Free()
        {
          TObjectHelper.Free(this);
        }

      }
      
      [TUnitName("JallaRel.Dac.Design.DBToolsClient")]
      public partial class TSqlSourceList : TList
      {
        /// <summary>
        /// Queue of notifiers whose sources were deleted with notification. Delete appends to it,
        /// and CheckDeletedComponents drains it from the end. It starts as null.
        /// </summary>
        internal TCustomSourceNotifier[] FNotifiersToDelete;
        /// <summary>
        /// Linear search on each source's component that returns the first match, or -1 when none
        /// matches.
        /// </summary>
        public int IndexOf(Component Component)
        {
          int result = -1;
          for (int I_ = 0, I__ = Count - 1; I_ <= I__; I_++)
          {
            if (object.Equals((this[I_] as TCustomSqlSource).FComponent, Component))
            {
              return I_;
            }
          }
          return result;
        }
        public TCustomSqlSource Find(Component Component)
        {
          int Index = IndexOf(Component);
          if (Index < 0)
            return null;
          else
            return this[Index] as TCustomSqlSource;
        }
        /// <summary>
        /// Matches both the component and the SQL text prefix, with null treated as empty: a stored
        /// null prefix matches a requested "" prefix.
        /// </summary>
        public TCustomSqlSource Find(Component Component, string SqlTextPrefix)
        {
          for (int I_ = 0, I__ = Count - 1; I_ <= I__; I_++)
          {
            if (object.Equals((this[I_] as TCustomSqlSource).FComponent, Component) && string.Equals((this[I_] as TCustomSqlSource).SqlTextPrefix ?? "", SqlTextPrefix ?? ""))
            {
              return this[I_] as TCustomSqlSource;
            }
          }
          return null;
        }
        /// <summary>
        /// Asks each source's designer for its module file name and returns the first designer
        /// whose name matches. The other two names returned are discarded into wStr.
        /// </summary>
        public IDesigner FindDesigner(string FileName)
        {
          string AFileName = null, wStr = null;
          for (int I_ = 0, I__ = Count - 1; I_ <= I__; I_++)
          {
            ((this[I_] as TCustomSqlSource).Designer as IDesigner60).ModuleFileNames(ref AFileName, ref wStr, ref wStr);
            if (string.Equals(AFileName ?? "", FileName ?? ""))
            {
              return (this[I_] as TCustomSqlSource).Designer;
            }
          }
          return null;
        }
        public void CheckSubordinated(Component AComponent)
        {
          // A changed connection re-checks every source whose service reports that connection. Any
          // other component triggers CheckRename on the sources whose component it owns.
          if (AComponent is TCustomDAConnection)
          {
            TCustomSqlSource SqlSource;
            for (int I_ = 0, I__ = this.Count - 1; I_ <= I__; I_++)
            {
              SqlSource = this[I_] as TCustomSqlSource;
              if (object.Equals(SqlSource.FDBToolsService.GetConnection(SqlSource.FComponent), AComponent))
                SqlSource.CheckConnectionChange(false);
            }
          }
          else
          {
            for (int I_ = 0, I__ = this.Count - 1; I_ <= I__; I_++)
            {
              if (object.Equals(TComponentHelper.get_Owner((this[I_] as TCustomSqlSource).FComponent), AComponent))
                (this[I_] as TCustomSqlSource).CheckRename();
            }
          }
        }
        public void Delete(int Index, [DefaultParameterValue(false)] bool WithNotification)
        {
          TCustomSqlSource aSource = this[Index] as TCustomSqlSource;
          // The notifier is kept in the queue so the deletion is reported later, after the source
          // is removed from the list; the source lets go of it without freeing it.
          if (WithNotification && aSource.FSqlSourceNotifier != null)
          {
            // Grows the queue by one slot. For example, a queue of 2 becomes 3 and the new
            // notifier goes to index 2.
            int oldLength = FNotifiersToDelete != null ? FNotifiersToDelete.Length : 0;
            Array.Resize(ref FNotifiersToDelete, oldLength + 1);
            FNotifiersToDelete[oldLength] = aSource.FSqlSourceNotifier;
            aSource.FSqlSourceNotifier = null;
            base.Delete(Index);
          }
          else
            base.Delete(Index);
        }
        /// <summary>
        /// Defaults to notifying, and does nothing when the component has no source in the list.
        /// </summary>
        public void Delete(Component Component, [DefaultParameterValue(true)] bool WithNotification)
        {
          int Index = IndexOf(Component);
          if (Index >= 0)
            Delete(Index, WithNotification);
        }
        /// <summary>
        /// Removes the first entry that is this very source, without touching its notifier.
        /// </summary>
        public void Delete(TCustomSqlSource SqlSource)
        {
          for (int I_ = 0, I__ = Count - 1; I_ <= I__; I_++)
          {
            if (object.Equals(this[I_] as TCustomSqlSource, SqlSource))
            {
              base.Delete(I_);
              return;
            }
          }
        }
        public void Add(TCustomSqlSource SqlSource)
        {
          // Reads the module file name from the source's designer before adding the source, then
          // registers the module with that name in the global module list. A module that is
          // already registered is ignored.
          string AFileName = null, wStr = null;
          (SqlSource.Designer as IDesigner60).ModuleFileNames(ref AFileName, ref wStr, ref wStr);

          base.Add(SqlSource);
          ToolsApi.IOTAModule mi = Units.DBToolsClient.DBTools.ModuleServices.FindModule(AFileName);
          
          Units.DBToolsClient.DBTools.DesignNotification.ModuleList.Add(mi);
        }
        public void DeleteDesigner(IDesigner Designer)
        {
          // The index advances only when nothing is removed, because each removal shifts later
          // entries down. With sources A and B on designer d1 and C on d2, closing d1 removes A at
          // index 0, then B at index 0, and keeps C.
          for (int I_ = 0; I_ < this.Count; )
          {
            TCustomSqlSource SqlSource = this[I_] as TCustomSqlSource;
            if ((object)SqlSource.Designer == (object)Designer)
            {
              if (SqlSource.FSqlSourceNotifier != null)
              {
                // Unlike the queued path, the notifier here is told at once and then freed.
                SqlSource.FSqlSourceNotifier.OnSqlSourceDeleted();
                SqlSource.FreeSourceNotifier();
              }
              base.Delete(I_);
            }
            else
              I_++;
          }
        }
        public void CheckDeletedComponents(IDesigner Designer)
        {
          // When the queue is empty, nothing is selected or activated.
          int count = FNotifiersToDelete != null ? FNotifiersToDelete.Length : 0;
          if (count > 0)
          {
            IDesignerSelections list = DesignIntf.CreateSelectionList();
            // The designer's root is selected and the designer activated before any queued
            // notification runs.
            list.Add((Designer as IDesigner60).GetRoot() as MarshalByRefObject);
            (Designer as IDesigner60).SetSelections(list);
            (Designer as IDesigner60).Activate();
            for (int I_ = count - 1; I_ >= 0; I_--)
            {
              TCustomSourceNotifier aNotifier = FNotifiersToDelete[I_];
              // The queue is shrunk before each callback, so a callback that reaches this list
              // sees only the entries still pending. After the loop the array has length zero.
              Array.Resize(ref FNotifiersToDelete, I_);
              aNotifier.OnSqlSourceDeleted();
            }
          }
        }
      }

      [TUnitName("JallaRel.Dac.Design.DBToolsClient")]
      public partial class TModuleList : TList
      {
        /// <summary>
        /// Compares modules by reference and returns -1 when none matches.
        /// </summary>
        public int IndexOf(ToolsApi.IOTAModule Module)
        {
          int result = -1;
          for (int I_ = 0; I_ <= Count - 1; I_++)
            if ((this[I_] as TModuleNotifier).Module == Module)
            {
              result = I_;
              break;
            }
          return result;
        }
        public void Add(ToolsApi.IOTAModule Module)
        {
          if (IndexOf(Module) >= 0) return; //already added
          base.Add(new TModuleNotifier(Module));
        }
        /// <summary>
        /// Removes only the entry. Freeing the notifier is left to the caller, as the owner's
        /// Dispose does after deleting.
        /// </summary>
        public void Delete(int Index)
        {
          TModuleNotifier aModuleNotifier = this[Index] as TModuleNotifier;
          base.Delete(Index);
        }
        public void Delete(ToolsApi.IOTAModule Module)
        {
          int idx = IndexOf(Module);
          if (idx >= 0)
            Delete(idx);
        }
      }
      [TUnitName("JallaRel.Dac.Design.DBToolsClient")]
      public partial class TModuleNotifier : IDisposable
      {
        internal ToolsApi.IOTAModule FModule;
        protected internal bool Disposed_;
        /// <summary>
        /// Runs just before the module is saved and reports its file name to DBTools as a closing
        /// designer.
        /// </summary>
        internal void BeforeSave(object Sender, EventArgs e)
        {
          Units.DBToolsClient.DBTools.DesignerClosing(FModule.FileName);
        }
        /// <summary>
        /// Unhooks the save handler and drops this module's entry from the global list. If the
        /// entry is already gone, IndexOf gives -1 and nothing is removed.
        /// </summary>
        internal void RemoveNotifier()
        {
          FModule.BeforeSave -= new EventHandler(BeforeSave);
          Units.DBToolsClient.DBTools.DesignNotification.ModuleList.Delete(FModule);
        }
        public TModuleNotifier([In] ToolsApi.IOTAModule Module)
        {
          FModule = Module;
          // This subscription is undone by RemoveNotifier when the notifier is disposed.
          Module.BeforeSave += new EventHandler(BeforeSave);
        }
        public virtual void Dispose()
        {
          if (!Disposed_)
          {
            RemoveNotifier();
            Disposed_ = true;
          }
        }
        [Browsable(false)]
        public ToolsApi.IOTAModule Module
        {
          get
          {
            return FModule;
          }
        }
        public void Free()
        {
          TObjectHelper.Free(this);
        }

      }
    }
  }
}
