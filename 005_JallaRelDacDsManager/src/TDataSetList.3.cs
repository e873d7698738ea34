/*
 * Keeps an in-memory catalogue of design-time components and mirrors designer activity into it.
 * FItem holds data-set records, FConnectionItem holds connection records and FFormItem holds form
 * records. The constructor hands handlers to a TSvcManager, which then calls back on insert,
 * delete, modify, rename, selection, file-open, designer and project-close activity. The handlers
 * update the records and report each change through FEvents. FEvents starts null and most handlers
 * call it without checking, so RegisterEvents must run before notifications arrive. Each handler
 * can be muted through the FDisabledEvents bit mask. Records are matched to components either by
 * owner name and component name (IndexOfName, IndexOfObject) or by object equality
 * (GetDataSetAttrByObj, GetConnectionAttrByObj).
 */
namespace JallaRel.Dac.DsManager {
    [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DsManager.DsmClasses")]
    public partial class TDataSetList : System.MarshalByRefObject, IDsmDataSetList, System.IDisposable, Borland.Vcl.__n55dcf512b8b3d981086a5e3e {
        /// <summary>
        /// Bit tested against a component's ComponentState. InternalUpdateFieldDefs skips all work
        /// while this bit is set on the dataset, so records are not refreshed from a component that
        /// is being torn down.
        /// </summary>
        private const int ComponentStateDestroying = 8;
        /// <summary>
        /// Bit in ComponentState that marks a component inherited from an ancestor form.
        /// DoRefreshChildObject, OnItemDeleted and FindDataSetAncestor branch on it to reach the
        /// ancestor designer's copy.
        /// </summary>
        private const int ComponentStateAncestor = 32;
        private const string SourceFileName = "D:\\Projects\\Delphi\\Dac\\Source\\DatasetManager\\DsmClasses.pas";

        /// <summary>
        /// Ordinal, case-sensitive comparison that treats null as empty, so StrEquals(null, "") is
        /// true. SameText, used elsewhere in this class, ignores case: "Query1" against "query1" is
        /// false here but true there. Which one a lookup uses decides whether a case-only rename
        /// counts as a change.
        /// </summary>
        private static bool StrEquals(string Left, string Right) {
            return string.CompareOrdinal(Left ?? "", Right ?? "") == 0;
        }

        /// <summary>
        /// Expects Frame.DataSetAttr, Component, Index and Action to be filled in already. The
        /// field record is looked up before DeleteField runs, so the OnRefershChildObject
        /// notification carries the name as it stood before deletion. The field definitions are
        /// then rebuilt without the removed field.
        /// </summary>
        private static void DeleteChildField(TDataSetList Self, ref f Frame) {
            Frame.FieldAttr = Frame.DataSetAttr.FieldAttrByObject(Frame.Component);
            if (Frame.FieldAttr != null) {
                Self.FEvents.OnRefershChildObject(Frame.Index, Frame.FieldAttr.ComponentName, Frame.Action);
            }
            Frame.DataSetAttr.DeleteField(Frame.Component as Borland.Vcl.TField);
            Frame.DataSetAttr.UpdateFieldDefs(false);
        }

        /// <summary>
        /// Sends a rename (action 1) for each field so that every field record picks up the live
        /// component name after its dataset was renamed. The loop bound is DataSetAttr.FieldCount,
        /// while the fields themselves are read by the same index from the dataset held in
        /// Frame.Persistent.
        /// </summary>
        private static void RefreshDataSetFieldNames(ref h Frame, TDataSetList Self, TDataSetAttr DataSetAttr) {
            int FieldCount = DataSetAttr.FieldCount;
            for (int I = 0; I < FieldCount; I++) {
                Borland.Vcl.TField Field = ((Borland.Vcl.TDataSet)Frame.Persistent).FieldList.get_Fields(I);
                Self.DoRefreshChildObject(Self, Field, Field.Name, 1);
            }
        }

        /// <summary>
        /// Looks the component up by owner name and component name. If there is no record, it
        /// registers the component through DoComponentInserted, passing the implementation file
        /// name from the designer, and then searches again by name. DoComponentInserted produces no
        /// record when insert events are disabled or no project is active, so the second search can
        /// still give -1.
        /// </summary>
        private static TDataSetAttr GetOrCreateDataSetAttr(ref h Frame, TDataSetList Self, System.ComponentModel.Component Component) {
            int Index = Self.IndexOfObject(Component);
            if (Index == -1) {
                string ImplFileName = null, IntfFileName = null, FormFileName = null;
                ((Borland.Vcl.Design.IDesigner60)Frame.ADesigner).ModuleFileNames(ref ImplFileName, ref IntfFileName, ref FormFileName);
                Self.DoComponentInserted(Self, Component, Borland.Vcl.TComponentHelper.get_Name(Component), ImplFileName);
                Index = Self.IndexOfName(Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(Component)), Borland.Vcl.TComponentHelper.get_Name(Component));
                if (Index == -1) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", SourceFileName, 1988);
                }
            }
            return Self[Index];
        }

        /// <summary>
        /// Scans only the direct children of the designer's root component. It returns the first
        /// TDataSource whose DataSet equals Frame.DataSet, or null if none matches.
        /// </summary>
        private static Borland.Vcl.TDataSource FindDataSource(ref c Frame, Borland.Vcl.Design.IDesigner CurDesigner) {
            System.ComponentModel.Component Root = ((Borland.Vcl.Design.IDesigner60)CurDesigner).GetRoot();
            int ComponentCount = Borland.Vcl.TComponentHelper.get_ComponentCount(Root);
            for (int I = 0; I < ComponentCount; I++) {
                System.ComponentModel.Component Child = Borland.Vcl.TComponentHelper.get_Components(Root, I);
                if (Child is Borland.Vcl.TDataSource && object.Equals(((Borland.Vcl.TDataSource)Child).DataSet, Frame.DataSet)) {
                    return (Borland.Vcl.TDataSource)Child;
                }
            }
            return null;
        }

        [System.Runtime.InteropServices.ComVisibleAttribute(false)]
        [System.CLSCompliantAttribute(false)]
        public partial class TDataSetListClass : Borland.Delphi.__na21253d601aa31a4612b438b {
            /// <summary>
            /// Forces TDataSetList's own static initialization to run right after this class's
            /// static constructor has filled bv.
            /// </summary>
            static TDataSetListClass() {
                bv = new TDataSetList.TDataSetListClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDataSetList).TypeHandle);
            }
            public TDataSetListClass() {
                // Records TDataSetList's type handle. CreateInstance builds a fresh list through
                // the parameterless constructor below.
                FInstanceTypeHandle = typeof(TDataSetList).TypeHandle;
            }
            public virtual object CreateInstance() {
                return new TDataSetList();
            }
        }

        /// <summary>
        /// The indexer and every loop over data-set records read through here. The 'as' cast yields
        /// null for an entry in FItem that is not a TDataSetAttr.
        /// </summary>
        internal TDataSetAttr GetItem(int Index) {
            return FItem.get_Items(Index) as TDataSetAttr;
        }
        internal int GetItemCount() {
            return FItem.Count;
        }
        /// <summary>
        /// Syncs field records from the live dataset first (RefreshFieldAttr) and then rebuilds the
        /// field definitions. A dataset-level notification (empty name, action 0) is raised only if
        /// the rebuild reports a change or ForceUpdate is set, and only if the dataset is still
        /// listed.
        /// </summary>
        internal void InternalUpdateFieldDefs(TDataSetAttr DataSetAttr, bool ForceUpdate = false, bool NoClear = false) {
            if (DataSetAttr == null) {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", SourceFileName, 1939);
            }
            Borland.Vcl.TDataSet DataSet = DataSetAttr.GetDataSetComponent();
            // Example: a ComponentState value that includes 8 gives a non-zero mask, so nothing is
            // refreshed for a dataset being destroyed.
            if (((int)Borland.Vcl.TComponentHelper.get_ComponentState(DataSet) & ComponentStateDestroying) == 0) {
                RefreshFieldAttr(DataSet, DataSetAttr, TRefreshMode.rmInclude);
                // The non-short-circuit '|' makes UpdateFieldDefs run even when ForceUpdate is
                // true. With '||' a forced call would skip the rebuild.
                if (DataSetAttr.UpdateFieldDefs(NoClear) | ForceUpdate) {
                    int Index = IndexOfObject(DataSet);
                    if (Index != -1) {
                        FEvents.OnRefershChildObject(Index, "", 0);
                    }
                }
            }
        }
        internal TConnectionAttr GetConnection(int Index) {
            return FConnectionItem.get_Items(Index) as TConnectionAttr;
        }
        internal int GetConnectionCount() {
            return FConnectionItem.Count;
        }
        /// <summary>
        /// Handles renames only while deComponentRename is enabled. For dataset, SQL and script
        /// components it finds the first record whose ComponentName equals OldName and whose
        /// FormName equals the owner's name, both compared ignoring case. It reports the rename
        /// with a qualified name and then stores NewName. Renamed fields go to DoRefreshChildObject
        /// as action 1 so that their dataset's field record follows.
        /// </summary>
        protected internal void DoComponentRename(object Sender, System.ComponentModel.Component Component, string OldName, string NewName) {
            if (IsEventEnabled(TDsListDisabledEvent.deComponentRename)) {
                if (Component is Borland.Vcl.TDataSet || Component is TCustomDASQL || Component is TDAScript) {
                    string OwnerName = Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(Component));
                    int ItemCount = FItem.Count;
                    for (int I = 0; I < ItemCount; I++) {
                        string AttrName = (FItem.get_Items(I) as TCustomComponentAttr).ComponentName;
                        string FormName = (FItem.get_Items(I) as TCustomComponentAttr).FormName;
                        if (Borland.Vcl.Units.SysUtils.SameText(AttrName, OldName) && Borland.Vcl.Units.SysUtils.SameText(FormName, OwnerName)) {
                            FEvents.OnComponentRename(OldName, Borland.Vcl.Units.SysUtils.Format("%s.%s", new object[] { FormName, NewName }), I);
                            (FItem.get_Items(I) as TCustomComponentAttr).ComponentName = NewName;
                            break;
                        }
                    }
                }
                if (Component is Borland.Vcl.TField) {
                    DoRefreshChildObject(Sender, Component, NewName, 1);
                }
            }
        }
        /// <summary>
        /// Creates a record only while insert events are enabled and a project is active. Dataset,
        /// SQL and script components go into FItem with their session name. Connections go into
        /// FConnectionItem, and OnNewSessionAdded is raised for them. Result is the record created,
        /// or null for any other component type, such as a field. Every call, whatever the type,
        /// ends with an add (action 0) in DoRefreshChildObject, which is how inserted fields reach
        /// their dataset's record.
        /// </summary>
        protected internal TCustomComponentAttr DoComponentInserted(object Sender, System.ComponentModel.Component Component, string Name, string UnitName) {
            TCustomComponentAttr Result = null;
            if (IsEventEnabled(TDsListDisabledEvent.deComponentInsert)) {
                if (Component is Borland.Vcl.TDataSet || Component is TCustomDASQL || Component is TDAScript) {
                    if (FSvcManager.ActiveProject != null) {
                        TDataSetAttr DataSetAttr = new TDataSetAttr(null, Borland.Delphi.TObjectHelper.ClassType(Component), FSvcManager, this);
                        DataSetAttr.FormName = Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(Component));
                        DataSetAttr.UnitName = UnitName;
                        DataSetAttr.Component = Component;
                        DataSetAttr.SessionName = TDsmUtils.ExtractConnectionName(TDsmUtils.k.bj, Component);
                        DataSetAttr.ComponentName = Name;
                        FItem.Add(DataSetAttr);
                        FEvents.OnComponentInsert(DataSetAttr);
                        Result = DataSetAttr;
                    }
                }
                if (Component is Borland.Vcl.TCustomConnection && FSvcManager.ActiveProject != null) {
                    TConnectionAttr ConnectionAttr = new TConnectionAttr(null, Borland.Delphi.TObjectHelper.ClassType(Component), FSvcManager, this);
                    ConnectionAttr.FormName = Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(Component));
                    ConnectionAttr.UnitName = UnitName;
                    ConnectionAttr.Component = Component;
                    ConnectionAttr.ComponentName = Name;
                    FConnectionItem.Add(ConnectionAttr);
                    // Session label in the form "Name {OwnerName}", for example "Conn1
                    // {DataModule1}". This is the same shape MakeSessionName produces.
                    FEvents.OnNewSessionAdded(Borland.Vcl.Units.SysUtils.Format("%s {%s}", new object[] { Name, Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(Component)) }));
                    Result = ConnectionAttr;
                }
                // Action 0 for every inserted component. For a TField it adds a field record to
                // its dataset's record. For a TDataSet it raises OnRefreshFieldDefs for the record
                // just appended.
                DoRefreshChildObject(Sender, Component, Name, 0);
            }
            return Result;
        }
        /// <summary>
        /// OnComponentDelete is raised with the record's index before FItem.Delete removes it, so
        /// the index still refers to the removed item during the event. Connection records are
        /// found by object equality instead of by name. The closing delete (action 2) then removes
        /// field records for deleted fields.
        /// </summary>
        protected internal void DoComponentDelete(object Sender, System.ComponentModel.Component Component) {
            if (IsEventEnabled(TDsListDisabledEvent.deComponentDelete)) {
                int Index;
                if (Component is Borland.Vcl.TDataSet || Component is TCustomDASQL || Component is TDAScript) {
                    Index = IndexOfObject(Component);
                    if (Index != -1) {
                        FEvents.OnComponentDelete(Index);
                        FItem.Delete(Index);
                    }
                }
                if (Component is Borland.Vcl.TCustomConnection) {
                    Index = FConnectionItem.IndexOf(GetConnectionAttrByObj(Component));
                    if (Index != -1) {
                        FConnectionItem.Delete(Index);
                    }
                }
                // For a deleted dataset the record is already gone by this point, so the dataset
                // branch of DoRefreshChildObject finds index -1 and raises nothing.
                DoRefreshChildObject(Sender, Component, Borland.Vcl.TComponentHelper.get_Name(Component), 2);
            }
        }
        /// <summary>
        /// Action codes follow the switch below: 0 adds a field record, 1 renames it, 2 deletes it.
        /// Fields are mapped to their dataset's record by owner name and dataset name. Datasets
        /// only trigger an OnRefreshFieldDefs notification. Other component types pass through with
        /// no effect. The whole routine does nothing while deRefershChildObject is disabled.
        /// </summary>
        protected internal void DoRefreshChildObject(object Sender, System.ComponentModel.Component Component, string ComponentName, int Action) {
            f Frame = default(f);
            Frame.Action = Action;
            Frame.Component = Component;
            if (IsEventEnabled(TDsListDisabledEvent.deRefershChildObject)) {
                if (Frame.Component is Borland.Vcl.TField) {
                    Borland.Vcl.TField Field = (Borland.Vcl.TField)Frame.Component;
                    Borland.Vcl.TDataSet DataSet;
                    // For an inherited field, the dataset is taken from the ancestor designer's
                    // component of the same name rather than from the field itself. If there is no
                    // ancestor designer or no such component, DataSet stays null.
                    if (((int)Borland.Vcl.TComponentHelper.get_ComponentState(Field) & ComponentStateAncestor) != 0) {
                        DataSet = null;
                        Borland.Vcl.Design.IDesigner AncestorDesigner = ((Borland.Vcl.Design.IDesigner60)(Borland.Vcl.Design.IDesigner)Borland.Vcl.Units.Classes.FindRootDesigner(Field)).GetAncestorDesigner();
                        if (AncestorDesigner != null) {
                            Borland.Vcl.TField AncestorField = (Borland.Vcl.TField)(object)((Borland.Vcl.Design.IDesigner60)AncestorDesigner).GetComponent(ComponentName);
                            if (AncestorField != null) {
                                DataSet = AncestorField.DataSet;
                                // Event bits 5 and 13 are set while the ancestor's Name and
                                // FieldName are copied onto the field. They are cleared again in
                                // the finally block, so an exception during either assignment
                                // cannot leave those events muted.
                                DisableEvents(5);
                                DisableEvents(13);
                                try {
                                    Field.Name = ComponentName;
                                    Field.FieldName = AncestorField.FieldName;
                                }
                                finally {
                                    EnableEvents(5);
                                    EnableEvents(13);
                                }
                            }
                        }
                    }
                    else {
                        DataSet = Field.DataSet;
                    }
                    // With no dataset found, only a delete can go ahead, by searching every record
                    // for one that holds this field object. Adds and renames are dropped.
                    if (DataSet != null) {
                        string FormName = Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(Field));
                        string DataSetName = DataSet.Name;
                        // The record is located by owner form name plus dataset name, compared
                        // case-sensitively. A -1 result leads to the call that names both, for
                        // example "Form: Form1, DataSet: Query1".
                        Frame.Index = IndexOfName(FormName, DataSetName);
                        if (Frame.Index == -1) {
                            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Vcl.Units.SysUtils.Format("TDataSetAttr object not found. Form: %s, DataSet: %s", new object[] { FormName, DataSetName }), SourceFileName, 1883);
                        }
                        Frame.DataSetAttr = FItem.get_Items(Frame.Index) as TDataSetAttr;
                        switch (Frame.Action) {
                            case 0:
                                // The field definitions are rebuilt right after the add. The
                                // notification is raised and the name stored only when AddField
                                // returned a record.
                                Frame.FieldAttr = Frame.DataSetAttr.AddField(Frame.Component, ComponentName);
                                Frame.DataSetAttr.UpdateFieldDefs(false);
                                if (Frame.FieldAttr != null) {
                                    Frame.FieldAttr.ComponentName = ComponentName;
                                    FEvents.OnRefershChildObject(Frame.Index, ComponentName, Frame.Action);
                                }
                                break;
                            case 1:
                                // The result of FieldAttrByObject is used directly, so a rename
                                // expects the field to already have a record in this dataset's
                                // record.
                                Frame.DataSetAttr.FieldAttrByObject(Frame.Component).ComponentName = ComponentName;
                                FEvents.OnRefershChildObject(Frame.Index, ComponentName, Frame.Action);
                                break;
                            case 2:
                                DeleteChildField(this, ref Frame);
                                break;
                        }
                    }
                    else if (Frame.Action == 2) {
                        Frame.DataSetAttr = FindDataSetByFieldObj(Frame.Component, ref Frame.Index);
                        if (Frame.DataSetAttr != null) {
                            DeleteChildField(this, ref Frame);
                        }
                    }
                }
                // Datasets themselves, for any action, only cause OnRefreshFieldDefs for their
                // record's index. It is skipped when the record is not listed, for example after
                // DoComponentDelete has removed it.
                if (Frame.Component is Borland.Vcl.TDataSet) {
                    Frame.Index = IndexOfName(Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(Frame.Component)), Borland.Vcl.TComponentHelper.get_Name(Frame.Component));
                    if (Frame.Index >= 0) {
                        FEvents.OnRefreshFieldDefs(Frame.Index);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first data-set record whose fields include Component, and sets Index to that
        /// record's position. Index is reset to -1 first, so callers see -1 together with a null
        /// result when no record owns the field.
        /// </summary>
        protected internal TDataSetAttr FindDataSetByFieldObj(System.ComponentModel.Component Component, ref int Index) {
            TDataSetAttr Result = null;
            Index = -1;
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                TFieldAttr FieldAttr = this[I].FieldAttrByObject(Component);
                if (FieldAttr != null) {
                    Index = I;
                    Result = this[I];
                    break;
                }
            }
            return Result;
        }
        protected internal void OnComponentRenamed(object Sender, Borland.Studio.ToolsAPI.TOTAHandle ComponentHandle, string OldName, string NewName) {
        }
        protected internal void OnPackageInstalled(object Sender) {
            IsEventEnabled(TDsListDisabledEvent.dePackageInstalled);
        }
        /// <summary>
        /// Rescans a module when the IDE reports it opened, the file's extension matches the sPAS
        /// or sCPP constant (ignoring case) and the module belongs to the project. The temporary
        /// ComponentList is freed in the finally block even if the scan throws.
        /// </summary>
        protected internal void OnFileNotification(object Sender, Borland.Studio.ToolsAPI.OTAFileNotification NotifyCode, string FileName, ref bool Cancel) {
            if (IsEventEnabled(TDsListDisabledEvent.deFileNotification) && NotifyCode == Borland.Studio.ToolsAPI.OTAFileNotification.ofnFileOpened) {
                if (Borland.Vcl.Units.SysUtils.SameText(Borland.Vcl.Units.SysUtils.ExtractFileExt(FileName), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.DsManager.Units.DsmConst), "JallaRel.Dac.DsManager.DsmConst:sPAS")) || Borland.Vcl.Units.SysUtils.SameText(Borland.Vcl.Units.SysUtils.ExtractFileExt(FileName), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.DsManager.Units.DsmConst), "JallaRel.Dac.DsManager.DsmConst:sCPP"))) {
                    if (FSvcManager.IsModuleFromProject(FileName)) {
                        Borland.Studio.ToolsAPI.IOTAModule Module = FSvcManager.ModuleService.FindModule(FileName);
                        if (Module != null) {
                            TComponentList ComponentList = new TComponentList(FSvcManager, this);
                            ComponentList.ComponentAttr = TDataSetAttr.y.bw;
                            try {
                                // While BuildDataSetList is running, opening modules fires this
                                // notification too. The flag skips those nested scans and the
                                // OnRefreshDataSetList events that would follow them.
                                if (!FBuildInProgress) {
                                    GetDsListFromModule(Module, ComponentList);
                                    FEvents.OnRefreshDataSetList();
                                }
                            }
                            finally {
                                ComponentList.Free();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Empties all three lists without per-item delete events and then reports the project
        /// closed. Both steps are skipped while deProjectClose is disabled.
        /// </summary>
        protected internal void OnProjectClose(object Sender) {
            if (IsEventEnabled(TDsListDisabledEvent.deProjectClose)) {
                Clear();
                FEvents.OnProjectClosed();
            }
        }
        /// <summary>
        /// Not gated by any event bit. Every data-set record whose UnitName equals OldName
        /// (case-sensitive) gets NewName. Connection and form records keep their old unit names.
        /// </summary>
        protected internal void OnModuleRenamed(object Sender, string OldName, string NewName) {
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                if (StrEquals(this[I].UnitName, OldName)) {
                    this[I].UnitName = NewName;
                }
            }
        }
        /// <summary>
        /// Runs only with an active project, a designer, and deOnItemModified enabled. It walks the
        /// designer's current selection. Each selected object is tested against every branch in
        /// turn rather than the first that fits, so an object that matches several types is handled
        /// by each of them. Frame carries the designer so GetOrCreateDataSetAttr can register
        /// components it has not seen yet.
        /// </summary>
        protected internal void OnItemModified(object Sender, Borland.Vcl.Design.IDesigner ADesigner) {
            h Frame = default(h);
            Frame.ADesigner = ADesigner;
            if (FSvcManager.ActiveProject != null && IsEventEnabled(TDsListDisabledEvent.deOnItemModified) && Frame.ADesigner != null) {
                Borland.Vcl.Design.IDesignerSelections Selections = Borland.Vcl.Design.Units.DesignIntf.CreateSelectionList();
                ((Borland.Vcl.Design.IDesigner60)Frame.ADesigner).GetSelections(Selections);
                int SelectionCount = Selections.GetCount();
                for (int SelIndex = 0; SelIndex < SelectionCount; SelIndex++) {
                    Frame.Persistent = Selections.Get(SelIndex);
                    TDataSetAttr DataSetAttr;
                    if (Frame.Persistent is Borland.Vcl.TFieldDef) {
                        // A field definition reaches its dataset through its owning collection.
                        // The dataset's record is created if needed, and its field definitions are
                        // then rebuilt without forcing.
                        Borland.Vcl.TDataSet FieldDefDataSet = ((Borland.Vcl.TDefCollection)((Borland.Vcl.TFieldDef)Frame.Persistent).Collection).DataSet;
                        if (FieldDefDataSet != null) {
                            DataSetAttr = GetOrCreateDataSetAttr(ref Frame, this, FieldDefDataSet);
                            InternalUpdateFieldDefs(DataSetAttr, false, false);
                        }
                    }
                    if (Frame.Persistent is Borland.Vcl.TDataSet || Frame.Persistent is TCustomDASQL || Frame.Persistent is TDAScript) {
                        System.ComponentModel.Component DataSetComponent = (System.ComponentModel.Component)Frame.Persistent;
                        DataSetAttr = GetOrCreateDataSetAttr(ref Frame, this, DataSetComponent);
                        // A difference between the stored and live names means the dataset was
                        // renamed outside DoComponentRename. The rename is replayed with the
                        // stored name as OldName, and the field names are refreshed.
                        if (!StrEquals(DataSetAttr.ComponentName, Borland.Vcl.TComponentHelper.get_Name(DataSetComponent))) {
                            DoComponentRename(this, DataSetComponent, DataSetAttr.ComponentName, Borland.Vcl.TComponentHelper.get_Name(DataSetComponent));
                            RefreshDataSetFieldNames(ref Frame, this, DataSetAttr);
                        }
                        // Read once and then used both for the descendant chain and for the final
                        // session-name check on this record.
                        string ConnectionName = TDsmUtils.ExtractConnectionName(TDsmUtils.k.bj, DataSetComponent);
                        if (Frame.Persistent is Borland.Vcl.TDataSet) {
                            InternalUpdateFieldDefs(DataSetAttr, false, false);
                            DataSetAttr.ValidateFieldDefs();
                            // Resolved through RTTI by GetMasterSource, so components without a
                            // MasterSource property count as having none.
                            DataSetAttr.IsMasterSourcePresent = GetMasterSource(DataSetComponent) != null;
                            TDataSetAttr Descendant = DataSetAttr.Descendant;
                            // One update process for field definitions is started when any
                            // descendant exists, before the descendant chain is walked.
                            if (Descendant != null) {
                                StartUpdateProcess(DataSetAttr, TUpdateKinds.ukFieldDefs);
                            }
                            // Walks the chain of Descendant links until it reaches null. Each
                            // descendant's connection and session name are aligned with this
                            // master record.
                            while (Descendant != null) {
                                if (Descendant.Component != null && (Descendant.Component is TCustomDADataSet || Descendant.Component is TCustomDASQL || Descendant.Component is TDAScript)) {
                                    TCustomDAConnection MasterConnection = TDsmUtils.ExtractConnection(TDsmUtils.k.bj, DataSetAttr.Component);
                                    TCustomDAConnection DescendantConnection = TDsmUtils.ExtractConnection(TDsmUtils.k.bj, Descendant.Component);
                                    // Example: the master uses "Conn1" and a descendant on Form2
                                    // has no connection. The descendant then gets the connection
                                    // record named "Conn1" whose FormName is "Form2", if such a
                                    // record exists. If the master has no connection and both
                                    // session names match, the descendant's connection is cleared.
                                    if (MasterConnection != null && (DescendantConnection == null || Borland.Vcl.Units.SysUtils.SameText(Descendant.SessionName, DataSetAttr.SessionName))) {
                                        TConnectionAttr DescendantConnectionAttr = GetConnectionAttr(Descendant.FormName, ((Borland.Vcl.TCustomConnection)MasterConnection).Name);
                                        if (DescendantConnectionAttr != null) {
                                            TDsmUtils.AssignConnections(TDsmUtils.k.bj, Descendant.Component, (TCustomDAConnection)DescendantConnectionAttr.Component);
                                        }
                                    }
                                    else if (MasterConnection == null && Borland.Vcl.Units.SysUtils.SameText(Descendant.SessionName, DataSetAttr.SessionName)) {
                                        TDsmUtils.AssignConnections(TDsmUtils.k.bj, Descendant.Component, null);
                                    }
                                }
                                // Every descendant ends up with the master's current connection
                                // name. OnSessionChanged is raised only where that name actually
                                // differed, compared ignoring case.
                                if (!Borland.Vcl.Units.SysUtils.SameText(Descendant.SessionName, ConnectionName)) {
                                    Descendant.SessionName = ConnectionName;
                                    FEvents.OnSessionChanged(Descendant);
                                }
                                Descendant = Descendant.Descendant;
                            }
                        }
                        // Also fires when the stored session name is empty, even if ConnectionName
                        // is empty too. For example, "" against "" passes SameText but fails the
                        // StrEquals emptiness test, so the event still fires with "".
                        if (!Borland.Vcl.Units.SysUtils.SameText(ConnectionName, DataSetAttr.SessionName) || StrEquals(DataSetAttr.SessionName, "")) {
                            DataSetAttr.SessionName = ConnectionName;
                            FEvents.OnSessionChanged(DataSetAttr);
                        }
                    }
                    // Registers the field's dataset if it is new. Work goes ahead when the field
                    // record is missing, sits at a different index, or holds a FieldName that
                    // differs in case-sensitive terms. Only a FieldName difference that also
                    // ignores case leads to an update and a rename notification.
                    if (Frame.Persistent is Borland.Vcl.TField) {
                        Borland.Vcl.TField Field = (Borland.Vcl.TField)Frame.Persistent;
                        DataSetAttr = GetOrCreateDataSetAttr(ref Frame, this, Field.DataSet);
                        TFieldAttr FieldAttr = DataSetAttr.FieldAttrByObject(Field);
                        int FieldIndex = Field.Index;
                        if (FieldAttr == null || FieldAttr.FIndex != FieldIndex || !StrEquals(FieldAttr.FieldName, Field.FieldName)) {
                            if (FieldAttr == null) {
                                FieldAttr = DataSetAttr.FieldAttrByObject(Field);
                                if (FieldAttr == null) {
                                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", SourceFileName, 2080);
                                }
                            }
                            if (!Borland.Vcl.Units.SysUtils.SameText(FieldAttr.FieldName, Field.FieldName)) {
                                FieldAttr.FieldName = Field.FieldName;
                                DoRefreshChildObject(this, Field, Borland.Vcl.TComponentHelper.get_Name(Field), 1);
                            }
                        }
                    }
                    // After a form or data module is renamed, every record owned by it takes the
                    // new FormName. OldFormName keeps the last old name replaced. OnFormRenamed
                    // fires only when at least one record changed.
                    if (Frame.Persistent is Borland.Vcl.TForm || Frame.Persistent is Borland.Vcl.TDataModule) {
                        System.ComponentModel.Component Form = (System.ComponentModel.Component)Frame.Persistent;
                        string OldFormName = "";
                        int FormItemCount = Count;
                        for (int I = 0; I < FormItemCount; I++) {
                            if (object.Equals(Borland.Vcl.TComponentHelper.get_Owner(this[I].Component), Form) && !StrEquals(this[I].FormName, Borland.Vcl.TComponentHelper.get_Name(Form))) {
                                OldFormName = this[I].FormName;
                                this[I].FormName = Borland.Vcl.TComponentHelper.get_Name(Form);
                            }
                        }
                        if (!StrEquals(OldFormName, "")) {
                            FEvents.OnFormRenamed(OldFormName, Borland.Vcl.TComponentHelper.get_Name(Form));
                        }
                    }
                    // A change in the Connected state forces field definitions to rebuild. A DA
                    // connection refreshes only the datasets attached to it. Any other connection
                    // type refreshes every record whose component is not a TCustomDADataSet.
                    if (Frame.Persistent is Borland.Vcl.TCustomConnection) {
                        Borland.Vcl.TCustomConnection Connection = (Borland.Vcl.TCustomConnection)Frame.Persistent;
                        TConnectionAttr ConnectionAttr = GetConnectionAttrByObj(Connection);
                        if (ConnectionAttr != null && ConnectionAttr.Connected != Connection.Connected) {
                            ConnectionAttr.Connected = Connection.Connected;
                            if (Frame.Persistent is TCustomDAConnection) {
                                int DataSetCount = Connection.DataSetCount;
                                for (int I = 0; I < DataSetCount; I++) {
                                    DataSetAttr = GetDataSetAttrByObj(Connection.get_DataSets(I));
                                    if (DataSetAttr != null) {
                                        InternalUpdateFieldDefs(DataSetAttr, true, false);
                                    }
                                }
                            }
                            else {
                                int UpdateItemCount = Count;
                                for (int I = 0; I < UpdateItemCount; I++) {
                                    if (!(this[I].Component is TCustomDADataSet)) {
                                        InternalUpdateFieldDefs(this[I], true, false);
                                    }
                                }
                            }
                        }
                        // Records whose extracted connection is this connection take its Name as
                        // their SessionName. The event compares the old name with the "Name
                        // {Owner}" label. For example, old "Conn1" against new label "Conn2
                        // {Form1}" differ, so OnSessionRenamed fires.
                        string OldSessionName = "";
                        int SessionItemCount = Count;
                        for (int I = 0; I < SessionItemCount; I++) {
                            if (object.Equals(TDsmUtils.ExtractConnection(TDsmUtils.k.bj, this[I].Component), Connection) && !StrEquals(this[I].SessionName, Borland.Vcl.TComponentHelper.get_Name(Connection))) {
                                OldSessionName = this[I].SessionName;
                                this[I].SessionName = Borland.Vcl.TComponentHelper.get_Name(Connection);
                            }
                        }
                        if (!StrEquals(OldSessionName, "") && !Borland.Vcl.Units.SysUtils.SameText(OldSessionName, MakeSessionName((TCustomDAConnection)Frame.Persistent))) {
                            FEvents.OnSessionRenamed(OldSessionName, MakeSessionName((TCustomDAConnection)Frame.Persistent));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Forwards dataset, SQL, script and field insertions with an empty name. The
        /// implementation file name from the designer becomes the record's UnitName. When a
        /// data-set record with a component comes back, an update process for the component name is
        /// started.
        /// </summary>
        protected internal void OnItemInserted(object Sender, Borland.Vcl.Design.IDesigner ADesigner, System.MarshalByRefObject AItem) {
            if (IsEventEnabled(TDsListDisabledEvent.deOnItemInserted)) {
                if (AItem is Borland.Vcl.TDataSet || AItem is TCustomDASQL || AItem is Borland.Vcl.TField || AItem is TDAScript) {
                    string ImplFileName = null, IntfFileName = null, FormFileName = null;
                    ((Borland.Vcl.Design.IDesigner60)ADesigner).ModuleFileNames(ref ImplFileName, ref IntfFileName, ref FormFileName);
                    TCustomComponentAttr ComponentAttr = DoComponentInserted(this, (System.ComponentModel.Component)AItem, "", ImplFileName);
                    if (ComponentAttr is TDataSetAttr && ((TDataSetAttr)ComponentAttr).Component != null) {
                        StartUpdateProcess((TDataSetAttr)ComponentAttr, TUpdateKinds.ukComponentName);
                    }
                }
            }
        }
        /// <summary>
        /// Datasets, SQL, scripts and fields are removed through DoComponentDelete. A deleted field
        /// definition forces a field-definition rebuild only when its dataset's class name equals
        /// "TVirtualTable", ignoring case.
        /// </summary>
        protected internal void OnItemDeleted(object Sender, Borland.Vcl.Design.IDesigner ADesigner, System.MarshalByRefObject AItem) {
            if (IsEventEnabled(TDsListDisabledEvent.deOnItemDeleted)) {
                if (AItem is Borland.Vcl.TDataSet || AItem is TCustomDASQL || AItem is Borland.Vcl.TField || AItem is TDAScript) {
                    DoComponentDelete(Sender, (System.ComponentModel.Component)AItem);
                }
                TDataSetAttr DataSetAttr;
                if (AItem is Borland.Vcl.TFieldDef) {
                    DataSetAttr = GetDataSetAttrByFieldDefObj((Borland.Vcl.TFieldDef)AItem);
                    if (DataSetAttr != null && Borland.Vcl.Units.SysUtils.SameText(Borland.Vcl.TDataSet.ClassName((object)Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc((object)DataSetAttr.GetDataSetComponent()) as Borland.Vcl.TDataSet.__n43478d742292de702d139db6), "TVirtualTable")) {
                        InternalUpdateFieldDefs(DataSetAttr, true, false);
                    }
                }
                // The dataset's record is looked up by object. For an inherited field with a
                // record, a record that still has fields gets a full UpdateFieldsInfo, and an
                // empty one gets only OnRefreshFieldDefs. Any found record then gets one more
                // OnRefreshFieldDefs by index.
                if (AItem is Borland.Vcl.TField) {
                    DataSetAttr = GetDataSetAttrByObj(((Borland.Vcl.TField)AItem).DataSet);
                    if (((int)Borland.Vcl.TComponentHelper.get_ComponentState((System.ComponentModel.Component)AItem) & ComponentStateAncestor) != 0 && DataSetAttr != null) {
                        if (DataSetAttr.FieldCount > 0) {
                            UpdateFieldsInfo(DataSetAttr);
                        }
                        else {
                            FEvents.OnRefreshFieldDefs(IndexOfObject(DataSetAttr.DataSetComponent));
                        }
                    }
                    if (DataSetAttr != null) {
                        int Index = IndexOfObject(DataSetAttr.Component);
                        if (Index >= 0) {
                            FEvents.OnRefreshFieldDefs(Index);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Walks the live fields and finds each record by component name. A missing record with a
        /// non-empty name is added through action 0, unless the mode is rmNone. A found record gets
        /// its index and component name synced. The same pass then repeats down the Descendant
        /// chain, always with rmInclude, so the recursion is as deep as the chain is long.
        /// </summary>
        protected internal void RefreshFieldAttr(Borland.Vcl.TDataSet DataSet, TDataSetAttr DataSetAttr, TRefreshMode RefreshMode = TRefreshMode.rmInclude) {
            if (IsEventEnabled(TDsListDisabledEvent.deRefreshFieldAttr) && DataSet != null && DataSetAttr != null) {
                int FieldCount = DataSet.FieldCount;
                for (int I = 0; I < FieldCount; I++) {
                    TFieldAttr FieldAttr = DataSetAttr.FieldByName(DataSet.Fields.get_Fields(I).Name, TSearchMode.smName);
                    if (FieldAttr == null) {
                        if (RefreshMode != TRefreshMode.rmNone) {
                            string FieldComponentName = DataSet.Fields.get_Fields(I).Name;
                            if (!StrEquals(FieldComponentName, "")) {
                                DoRefreshChildObject(this, DataSet.Fields.get_Fields(I), FieldComponentName, 0);
                            }
                        }
                    }
                    else {
                        // Example: a field moved from index 2 to index 0 raises
                        // OnFieldIndexModified(record, field, 2, 0) before FieldIndex is set to 0.
                        // Handlers therefore still see the old index in the record.
                        if (FieldAttr.FIndex != DataSet.Fields.get_Fields(I).Index) {
                            FEvents.OnFieldIndexModified(DataSetAttr, FieldAttr, FieldAttr.FIndex, DataSet.Fields.get_Fields(I).Index);
                            FieldAttr.FieldIndex = DataSet.Fields.get_Fields(I).Index;
                        }
                        FieldAttr.ComponentName = DataSet.Fields.get_Fields(I).Name;
                    }
                }
                if (DataSetAttr.Descendant != null) {
                    RefreshFieldAttr(DataSetAttr.Descendant.DataSetComponent, DataSetAttr.Descendant, TRefreshMode.rmInclude);
                }
            }
        }
        /// <summary>
        /// Builds a selection list of the records for the selected datasets, SQL components,
        /// scripts and fields. Selected objects that have no record are left out. The list is sent
        /// even when empty. Nothing happens when FEvents or the selection is null.
        /// </summary>
        protected internal void OnSelectionChanged(object Sender, Borland.Vcl.Design.IDesignerSelections ASelection) {
            if (IsEventEnabled(TDsListDisabledEvent.deSelectionChanged) && FEvents != null && ASelection != null) {
                IDsmSelectionList SelList = new TDsmSelectionList();
                int SelectionCount = ASelection.GetCount();
                for (int I = 0; I < SelectionCount; I++) {
                    System.MarshalByRefObject Item = ASelection.Get(I);
                    if (Item is Borland.Vcl.TDataSet || Item is TCustomDASQL || Item is Borland.Vcl.TField || Item is TDAScript) {
                        if (Item is Borland.Vcl.TField) {
                            IDsmFieldAttr FieldAttr = GetFieldAttrByObj((System.ComponentModel.Component)Item);
                            if (FieldAttr != null) {
                                SelList.AddItem((IDsmCustomComponentAttr)FieldAttr);
                            }
                        }
                        else {
                            IDsmDataSetAttr DataSetAttr = GetDataSetAttrByObj((System.ComponentModel.Component)Item);
                            if (DataSetAttr != null) {
                                SelList.AddItem((IDsmCustomComponentAttr)DataSetAttr);
                            }
                        }
                    }
                }
                FEvents.OnSelectionChanged(SelList);
            }
        }
        /// <summary>
        /// Binds the opened designer to every data-set record whose UnitName equals the designer's
        /// implementation file name, compared case-sensitively.
        /// </summary>
        protected internal void DesignerOpened(object Sender, Borland.Vcl.Design.IDesigner Designer) {
            string ImplFileName = null, IntfFileName = null, FormFileName = null;
            ((Borland.Vcl.Design.IDesigner60)Designer).ModuleFileNames(ref ImplFileName, ref IntfFileName, ref FormFileName);
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                if (StrEquals(this[I].UnitName, ImplFileName)) {
                    this[I].FormDesigner = Designer;
                }
            }
        }
        /// <summary>
        /// Finds the first record bound to the closing designer and reopens that record's unit
        /// through OpenModule. The records keep their FormDesigner reference.
        /// </summary>
        protected internal void DesignerClosed(object Sender, Borland.Vcl.Design.IDesigner Designer) {
            TDataSetAttr DataSetAttr = null;
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                if (this[I].FormDesigner == Designer) {
                    DataSetAttr = this[I];
                    break;
                }
            }
            if (DataSetAttr != null) {
                OpenModule(DataSetAttr.UnitName);
            }
        }
        /// <summary>
        /// Uses the module's form editor, and makes it the active one if none is active. Modules
        /// without a form editor contribute nothing. One ComponentList makes two passes: dataset,
        /// SQL and script classes are merged into FItem, then connection classes into
        /// FConnectionItem. The list is cleared and its ComponentAttr switched between passes so
        /// entries from the first pass do not reach the connection list.
        /// </summary>
        protected internal void GetDsListFromModule(Borland.Studio.ToolsAPI.IOTAModule Module, TComponentList ComponentList) {
            Borland.Studio.ToolsAPI.IOTAFormEditor FormEditor = (Borland.Studio.ToolsAPI.IOTAFormEditor)(object)FSvcManager.GetEditorInterface(Module, typeof(Borland.Studio.ToolsAPI.IOTAFormEditor).TypeHandle);
            if (FSvcManager.ActiveFormEditor == null) {
                FSvcManager.SetActiveFormEditor(FormEditor);
            }
            if (FormEditor != null) {
                ComponentList.Clear();
                ComponentList.ComponentAttr = TDataSetAttr.y.bw;
                Borland.Delphi.__na21253d601aa31a4612b438b[] DataSetClasses = new Borland.Delphi.__na21253d601aa31a4612b438b[] {
                    Borland.Vcl.TDataSet.__n43478d742292de702d139db6.__nb235c1e93c71e7796b98d39c,
                    TCustomDASQL.__n7ddd0d0dea864927315cdf14.__nb235c1e93c71e7796b98d39c,
                    TDAScript.__nf841cd29179e54e5cce3856a.__nb235c1e93c71e7796b98d39c
                };
                ComponentList.BuildComponentList(FormEditor, DataSetClasses);
                ComponentList.AddOrReplace(FItem);
                ComponentList.Clear();
                ComponentList.ComponentAttr = TConnectionAttr.ag.cf;
                Borland.Delphi.__na21253d601aa31a4612b438b[] ConnectionClasses = new Borland.Delphi.__na21253d601aa31a4612b438b[] {
                    Borland.Vcl.TCustomConnection.__n74278777c85babf43a4772c2.__nb235c1e93c71e7796b98d39c
                };
                ComponentList.BuildComponentList(FormEditor, ConnectionClasses);
                ComponentList.AddOrReplace(FConnectionItem);
            }
        }
        /// <summary>
        /// Returns "Name {Owner}" for a connection, for example "Conn1 {Form1}", or "" for null.
        /// OnItemModified compares session names against this label.
        /// </summary>
        protected internal string MakeSessionName(TCustomDAConnection Session) {
            if (Session != null) {
                return Borland.Vcl.Units.SysUtils.Format("%s {%s}", new object[] { ((Borland.Vcl.TCustomConnection)Session).Name, TDsmUtils.GetOwnerName(TDsmUtils.k.bj, Session) });
            }
            return "";
        }
        /// <summary>
        /// Both parts must be non-empty: ("Conn1", "Form1") gives "Conn1 {Form1}", while ("Conn1",
        /// "") gives "".
        /// </summary>
        protected internal string MakeSessionName(string SessionName, string OwnerName) {
            if (!StrEquals(SessionName, "") && !StrEquals(OwnerName, "")) {
                return Borland.Vcl.Units.SysUtils.Format("%s {%s}", new object[] { SessionName, OwnerName });
            }
            return "";
        }
        /// <summary>
        /// Reads the published MasterSource property through RTTI. It returns null when the
        /// component has no such property or when any exception occurs during the lookup or cast.
        /// </summary>
        protected internal Borland.Vcl.TDataSource GetMasterSource(System.ComponentModel.Component Component) {
            Borland.Vcl.TDataSource Result;
            try {
                if ((object)Borland.Vcl.Units.TypInfo.GetPropInfo(Component, "MasterSource", default(Borland.Vcl.TTypeKinds)) != null) {
                    Result = (Borland.Vcl.TDataSource)(object)Borland.Vcl.Units.TypInfo.GetObjectProp(Component, "MasterSource", (Borland.Delphi.__na21253d601aa31a4612b438b)null);
                }
                else {
                    Result = null;
                }
            }
            catch (System.Exception) {
                Result = null;
            }
            return Result;
        }
        /// <summary>
        /// First form record whose FormName matches, ignoring case. Within this class, FFormItem is
        /// filled only by CreateFormAttr.
        /// </summary>
        protected internal TFormAttr GetFormAttr(string Name) {
            int ItemCount = FFormItem.Count;
            for (int I = 0; I < ItemCount; I++) {
                if (Borland.Vcl.Units.SysUtils.SameText((FFormItem.get_Items(I) as TFormAttr).FormName, Name)) {
                    return FFormItem.get_Items(I) as TFormAttr;
                }
            }
            return null;
        }
        /// <summary>
        /// Both the component name and the form name must match, ignoring case, because components
        /// on different forms can share a name.
        /// </summary>
        protected internal TConnectionAttr GetConnectionAttr(string FormName, string ComponentName) {
            int ItemCount = FConnectionItem.Count;
            for (int I = 0; I < ItemCount; I++) {
                if (Borland.Vcl.Units.SysUtils.SameText((FConnectionItem.get_Items(I) as TConnectionAttr).ComponentName, ComponentName) && Borland.Vcl.Units.SysUtils.SameText((FConnectionItem.get_Items(I) as TConnectionAttr).FormName, FormName)) {
                    return FConnectionItem.get_Items(I) as TConnectionAttr;
                }
            }
            return null;
        }
        /// <summary>
        /// Appends without checking for an existing record, so calling it twice for the same form
        /// gives two entries.
        /// </summary>
        protected internal TFormAttr CreateFormAttr(System.ComponentModel.Component Form) {
            TFormAttr FormAttr = new TFormAttr(null, Borland.Delphi.TObjectHelper.ClassType(Form), FSvcManager, this);
            FormAttr.Component = Form;
            FormAttr.UnitName = TDsmUtils.ExtractUnitName(TDsmUtils.k.bj, Form);
            FormAttr.FormName = Borland.Vcl.TComponentHelper.get_Name(Form);
            FormAttr.ComponentName = Borland.Vcl.TComponentHelper.get_Name(Form);
            FFormItem.Add(FormAttr);
            return FormAttr;
        }
        /// <summary>
        /// Like CreateFormAttr, this appends unconditionally. It differs from DoComponentInserted
        /// in that it takes the unit name from the component and raises no event.
        /// </summary>
        protected internal TConnectionAttr CreateConnectionAttr(System.ComponentModel.Component Connection) {
            TConnectionAttr ConnectionAttr = new TConnectionAttr(null, Borland.Delphi.TObjectHelper.ClassType(Connection), FSvcManager, this);
            ConnectionAttr.FormName = Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(Connection));
            ConnectionAttr.UnitName = TDsmUtils.ExtractUnitName(TDsmUtils.k.bj, Connection);
            ConnectionAttr.Component = Connection;
            ConnectionAttr.ComponentName = Borland.Vcl.TComponentHelper.get_Name(Connection);
            FConnectionItem.Add(ConnectionAttr);
            return ConnectionAttr;
        }
        /// <summary>
        /// After RefreshFieldAttr has synced the records, a rename (action 1) is sent for every
        /// field record using its current component name, so listeners get one notification per
        /// field.
        /// </summary>
        protected internal void UpdateFieldsInfo(TDataSetAttr DataSetAttr) {
            RefreshFieldAttr(DataSetAttr.DataSetComponent, DataSetAttr, TRefreshMode.rmInclude);
            int FieldCount = DataSetAttr.FieldCount;
            for (int I = 0; I < FieldCount; I++) {
                DoRefreshChildObject(this, DataSetAttr[I].GetFieldComponent(), Borland.Vcl.TComponentHelper.get_Name(DataSetAttr[I].Component), 1);
            }
        }
        /// <summary>
        /// Applies only to inherited components. The ancestor designer's component with the given
        /// Name is mapped to its data-set record by object. The result is null when the component
        /// is not inherited, when there is no ancestor designer, or when the ancestor holds no such
        /// component.
        /// </summary>
        protected internal TDataSetAttr FindDataSetAncestor(System.ComponentModel.Component Component, string Name) {
            TDataSetAttr Result = null;
            if (((int)Borland.Vcl.TComponentHelper.get_ComponentState(Component) & ComponentStateAncestor) != 0) {
                Borland.Vcl.Design.IDesigner Designer = (Borland.Vcl.Design.IDesigner)Borland.Vcl.Units.Classes.FindRootDesigner(Component);
                if (Designer != null && ((Borland.Vcl.Design.IDesigner60)Designer).GetAncestorDesigner() != null) {
                    Designer = ((Borland.Vcl.Design.IDesigner60)Designer).GetAncestorDesigner();
                    System.ComponentModel.Component AncestorComponent = ((Borland.Vcl.Design.IDesigner60)Designer).GetComponent(Name);
                    if (AncestorComponent != null) {
                        Result = GetDataSetAttrByObj(AncestorComponent);
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Starts with empty lists, no event sink and a zero mask, so every event is enabled. It
        /// creates its own TSvcManager and hands it each handler of this class.
        /// </summary>
        public TDataSetList() : base() {
            Borland.Vcl.TPersistentHelper.Create((System.MarshalByRefObject)this);
            FItem = new TDsmObjectList();
            FFormItem = new TDsmObjectList();
            FConnectionItem = new TDsmObjectList();
            FCreationLogEnabled = false;
            FBuildInProgress = false;
            FEvents = null;
            FDisabledEvents = default(TDsListDisabledEvents);
            FSvcManager = new TSvcManager(null);
            TSvcManager SvcManager = FSvcManager;
            SvcManager.set_OnComponentRenamed(new TNotifyComponentRenamed(OnComponentRenamed));
            SvcManager.set_OnPackageInstalled(new Borland.Vcl.TNotifyEvent(OnPackageInstalled));
            SvcManager.set_OnFileNotification(new TOnFileNotification(OnFileNotification));
            SvcManager.set_OnProjectClose(new Borland.Vcl.TNotifyEvent(OnProjectClose));
            SvcManager.set_OnModuleRenamed(new TNotifyModuleRenamed(OnModuleRenamed));
            SvcManager.set_OnSelectionChanged(new TNotifySelectionChanged(OnSelectionChanged));
            SvcManager.set_OnDesignerOpened(new TNotifyDesigner(DesignerOpened));
            SvcManager.set_OnDesignerClosed(new TNotifyDesigner(DesignerClosed));
            SvcManager.DesignNotifier.set_OnItemsModified(new TNotifyItemsModified(OnItemModified));
            SvcManager.DesignNotifier.set_OnItemDeleted(new TNotifyItemDeleted(OnItemDeleted));
            SvcManager.DesignNotifier.set_OnItemInserted(new TNotifyItemInserted(OnItemInserted));
        }
        /// <summary>
        /// Guarded by Disposed_, so repeat calls do nothing. The lists are cleared, the service
        /// manager freed, and then each list freed.
        /// </summary>
        public virtual void Dispose() {
            if (!Disposed_) {
                Clear();
                FSvcManager.Free();
                FItem.Free();
                FFormItem.Free();
                FConnectionItem.Free();
                Disposed_ = true;
            }
        }
        /// <summary>
        /// Empties all three lists without raising any events.
        /// </summary>
        public void Clear() {
            FItem.Clear();
            FConnectionItem.Clear();
            FFormItem.Clear();
        }
        /// <summary>
        /// Event bit 17 is set while the designer selection is changed and cleared in the finally
        /// block, so it is restored even if the selection call throws.
        /// </summary>
        public void Select(System.MarshalByRefObject Obj, bool AddToSelection = false) {
            DisableEvents(17);
            try {
                TDsmUtils.SelectComponent(TDsmUtils.k.bj, FSvcManager.ActiveDesigner, Obj, AddToSelection);
            }
            finally {
                EnableEvents(17);
            }
        }
        /// <summary>
        /// First record whose ComponentName and FormName both equal the arguments, compared
        /// case-sensitively. Returns -1 when none matches.
        /// </summary>
        public int IndexOfName(string FormName, string DataSetName) {
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                if (StrEquals(this[I].ComponentName, DataSetName) && StrEquals(this[I].FormName, FormName)) {
                    return I;
                }
            }
            return -1;
        }
        /// <summary>
        /// Finds the record by reference. Only records for TCustomDADataSet components can have a
        /// master. The master-source dataset is then found by name and owner name. The result is
        /// null when there is no master source, no master dataset, or no record for it.
        /// </summary>
        public IDsmDataSetAttr GetMasterDataSet(IDsmDataSetAttr IDataSetAttr) {
            IDsmDataSetAttr Result = null;
            TDataSetAttr DataSetAttr = IndexOfIntf(IDataSetAttr);
            if (DataSetAttr.InheritsFrom(TCustomDADataSet.__n4af6c788baceba2201b1ceba.__nb235c1e93c71e7796b98d39c)) {
                Borland.Vcl.TDataSource MasterSource = ((TCustomDADataSet)(object)DataSetAttr.DataSetComponent).MasterSource;
                if (MasterSource != null && MasterSource.DataSet != null) {
                    Borland.Vcl.TDataSet MasterDataSet = MasterSource.DataSet;
                    int Index = IndexOfObject(MasterDataSet);
                    if (Index != -1) {
                        Result = this[Index];
                    }
                    else {
                        Result = null;
                    }
                }
            }
            return Result;
        }
        public Borland.Studio.ToolsAPI.IOTAModule OpenModule(Borland.Studio.ToolsAPI.IOTAModuleInfo ModuleInfo) {
            return FSvcManager.OpenModule(ModuleInfo);
        }
        public Borland.Studio.ToolsAPI.IOTAModule OpenModule(string FileName) {
            return FSvcManager.OpenModule(FileName);
        }
        /// <summary>
        /// Asks each data-set record in turn and returns the first field record for Obj, or null
        /// after all records are checked.
        /// </summary>
        public TFieldAttr GetFieldAttrByObj(System.ComponentModel.Component Obj) {
            TFieldAttr Result = null;
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                Result = this[I].FieldAttrByObject(Obj);
                if (Result != null) {
                    break;
                }
            }
            return Result;
        }
        /// <summary>
        /// Matches by object equality rather than by name, unlike IndexOfObject, so a different
        /// instance with the same names is not found here.
        /// </summary>
        public TDataSetAttr GetDataSetAttrByObj(System.ComponentModel.Component Obj) {
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                if (object.Equals(this[I].Component, Obj)) {
                    return this[I];
                }
            }
            return null;
        }
        /// <summary>
        /// Compares Obj with the field-definition component of every field-definition record in
        /// every data-set record.
        /// </summary>
        public TDataSetAttr GetDataSetAttrByFieldDefObj(Borland.Vcl.TFieldDef Obj) {
            TDataSetAttr Result = null;
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                int FieldDefsCount = this[I].FFieldDefsList.Count;
                for (int J = 0; J < FieldDefsCount; J++) {
                    if (object.Equals((this[I].FFieldDefsList.get_Items(J) as TFieldDefsAttr).GetFieldDefComponent(), Obj)) {
                        Result = this[I];
                        break;
                    }
                }
            }
            return Result;
        }
        public TConnectionAttr GetConnectionAttrByObj(System.ComponentModel.Component Obj) {
            int Total = ConnectionCount;
            for (int I = 0; I < Total; I++) {
                if (object.Equals(get_Connections(I).Component, Obj)) {
                    return get_Connections(I);
                }
            }
            return null;
        }
        /// <summary>
        /// Despite the name, this returns the record itself, found by reference identity with Intf,
        /// or null.
        /// </summary>
        public TDataSetAttr IndexOfIntf(IDsmDataSetAttr Intf) {
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                if ((object)this[I] == (object)Intf) {
                    return this[I];
                }
            }
            return null;
        }
        /// <summary>
        /// Matches by component name and owner name, case-sensitively, not by reference. A record
        /// for Form1.Query1 therefore matches any component named Query1 whose owner is named
        /// Form1.
        /// </summary>
        public int IndexOfObject(System.ComponentModel.Component ObjPtr) {
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                System.ComponentModel.Component ItemComponent = this[I].Component;
                if (StrEquals(Borland.Vcl.TComponentHelper.get_Name(ItemComponent), Borland.Vcl.TComponentHelper.get_Name(ObjPtr)) && StrEquals(Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(ItemComponent)), Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(ObjPtr)))) {
                    return I;
                }
            }
            return -1;
        }
        /// <summary>
        /// Reuses a TDataSource linked to the dataset, looking first on the dataset owner's root
        /// designer and then on the target designer. Otherwise it creates one in Dest, offset from
        /// the drop point and 30 by 30 in size, links it and marks the designer modified. Example:
        /// X=100, Y=50 places it at (118, 73).
        /// </summary>
        public Borland.Vcl.TDataSource GetDataSource(Borland.Vcl.Design.IDesigner Designer, Borland.Vcl.TDataSet DataSet, Borland.Vcl.TControl Dest, int X, int Y) {
            c Frame = default(c);
            Frame.DataSet = DataSet;
            Borland.Vcl.Design.IDesigner OwnerDesigner = (Borland.Vcl.Design.IDesigner)Borland.Vcl.Units.Classes.FindRootDesigner(Borland.Vcl.TComponentHelper.get_Owner(Frame.DataSet));
            if (OwnerDesigner == null) {
                Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", SourceFileName, 2892);
            }
            Borland.Vcl.TDataSource DataSource = FindDataSource(ref Frame, OwnerDesigner);
            if (DataSource == null) {
                DataSource = FindDataSource(ref Frame, Designer);
                if (DataSource == null) {
                    DataSource = (Borland.Vcl.TDataSource)((Borland.Vcl.Design.IDesigner60)Designer).CreateComponent(Borland.Vcl.TDataSource.__n7012d6909ba91cf464bbdab9.__nb235c1e93c71e7796b98d39c, Dest, X + 18, Y + 23, 30, 30);
                    DataSource.DataSet = Frame.DataSet;
                    ((Borland.Vcl.Design.IDesigner60)Designer).Modified();
                }
            }
            return DataSource;
        }
        /// <summary>
        /// Returns the designer of the first record whose UnitName equals the current module's file
        /// name. If none matches, it falls back to the service manager's active designer.
        /// </summary>
        public Borland.Vcl.Design.IDesigner CLRGetActiveDesigner() {
            Borland.Vcl.Design.IDesigner Result = null;
            string CurrentFileName = FSvcManager.ModuleService.CurrentModule.FileName;
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                if (StrEquals(this[I].UnitName, CurrentFileName)) {
                    Result = this[I].FormDesigner;
                    break;
                }
            }
            if (Result == null) {
                Result = FSvcManager.ActiveDesigner;
            }
            return Result;
        }
        /// <summary>
        /// An event counts as disabled when its bit is set. Example: after DisableEvents(5), mask
        /// &amp; (1 &lt;&lt; 5) = 32, so ordinal 5 reports false. Ordinals of 32 or more fall
        /// outside the mask and always count as enabled.
        /// </summary>
        public bool IsEventEnabled(TDsListDisabledEvent Event) {
            return !((byte)Event < 32 && ((uint)FDisabledEvents & (1u << (byte)Event)) != 0);
        }
        [System.Runtime.CompilerServices.IndexerName("Items")]
        [System.ComponentModel.BrowsableAttribute(false)]
        public TDataSetAttr this[int Index] {
            get {
                return GetItem(Index);
            }
        }
        [System.ComponentModel.BrowsableAttribute(false)]
        public int Count {
            get {
                return GetItemCount();
            }
        }
        [System.Runtime.CompilerServices.SpecialName]
        public TConnectionAttr get_Connections(int Index) {
            return GetConnection(Index);
        }
        [System.ComponentModel.BrowsableAttribute(false)]
        public int ConnectionCount {
            get {
                return GetConnectionCount();
            }
        }
        [System.ComponentModel.BrowsableAttribute(false)]
        public IDsmConfigurationService ConfigurationService {
            get {
                return FConfigurationService;
            }
        }
        /// <summary>
        /// Interface-style accessor over the indexer. Unlike the methods that follow, it has no
        /// return code.
        /// </summary>
        public void GetItem(int Index, out IDsmDataSetAttr pRetVal) {
            pRetVal = this[Index];
        }
        [return: Borland.Vcl.HRESULT]
        public int GetMasterDataSet(IDsmDataSetAttr Source, out IDsmDataSetAttr pRetVal) {
            pRetVal = GetMasterDataSet(Source);
            return 0;
        }
        public int GetCount() {
            return Count;
        }
        [return: Borland.Vcl.HRESULT]
        public int RegisterEvents(IDsmEvents IEvents) {
            FEvents = IEvents;
            if (FSvcManager != null) {
                FSvcManager.RegisterEvents(FEvents);
            }
            return 0;
        }
        /// <summary>
        /// A non-zero AClear empties the lists first. With ScanAll, every project module whose
        /// extension matches sPAS or sCPP is opened and scanned. Otherwise only modules already
        /// open are scanned, and each one in the project also gets module and form notifiers.
        /// OnProjectOpened is raised only if deDataSetListLoad is enabled.
        /// </summary>
        public void BuildDataSetList(Borland.Delphi.WordBool AClear) {
            if ((int)AClear != 0) {
                Clear();
            }
            Borland.Studio.ToolsAPI.IOTAProject Project = FSvcManager.ActiveProject;
            if (Project != null) {
                FSvcManager.OpenFirstModule();
                TComponentList ComponentList = new TComponentList(FSvcManager, this);
                ComponentList.ComponentAttr = TDataSetAttr.y.bw;
                // Clearing the active form editor lets GetDsListFromModule adopt the first scanned
                // module's form editor as the active one.
                FSvcManager.ClearActiveFormEditor();
                // Set before scanning and reset in the finally block. While it is set,
                // OnFileNotification ignores the module opens that this loop causes.
                FBuildInProgress = true;
                bool ScanAll = JallaRel.Dac.DsManager.Units.DsmClasses._GetScanAll(FConfigurationService);
                int ModuleCount;
                if (ScanAll) {
                    ModuleCount = Project.ModuleCount;
                }
                else {
                    ModuleCount = FSvcManager.ModuleService.ModuleCount;
                }
                try {
                    for (int I = 0; I < ModuleCount; I++) {
                        if (ScanAll) {
                            Borland.Studio.ToolsAPI.IOTAModuleInfo ModuleInfo = Project.GetModuleInfo(I);
                            if (Borland.Vcl.Units.SysUtils.SameText(Borland.Vcl.Units.SysUtils.ExtractFileExt(ModuleInfo.FileName), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.DsManager.Units.DsmConst), "JallaRel.Dac.DsManager.DsmConst:sPAS")) || Borland.Vcl.Units.SysUtils.SameText(Borland.Vcl.Units.SysUtils.ExtractFileExt(ModuleInfo.FileName), Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.DsManager.Units.DsmConst), "JallaRel.Dac.DsManager.DsmConst:sCPP"))) {
                                Borland.Studio.ToolsAPI.IOTAModule Module = OpenModule(ModuleInfo);
                                if (Module != null) {
                                    GetDsListFromModule(Module, ComponentList);
                                }
                            }
                        }
                        else {
                            Borland.Studio.ToolsAPI.IOTAModule Module = FSvcManager.ModuleService.GetModule(I);
                            if (FSvcManager.IsModuleFromProject(Module.FileName)) {
                                FSvcManager.CLRAddModuleNotifier(Module);
                                FSvcManager.AddFormNotifier(Module);
                                GetDsListFromModule(Module, ComponentList);
                            }
                        }
                    }
                }
                finally {
                    FBuildInProgress = false;
                }
                if (IsEventEnabled(TDsListDisabledEvent.deDataSetListLoad)) {
                    FEvents.OnProjectOpened();
                }
            }
        }
        /// <summary>
        /// Selects the proxy behind the field-definition record, then marks the active designer
        /// modified.
        /// </summary>
        public void SelectFieldDefs(IDsmFieldDefAttr Intf, Borland.Delphi.WordBool AddToSelection) {
            System.MarshalByRefObject FieldDefsProxy;
            Intf.GetFieldDefsProxy(out FieldDefsProxy);
            Select(FieldDefsProxy, (int)AddToSelection != 0);
            SetActiveDesignerModified();
        }
        [return: Borland.Vcl.HRESULT]
        public int SetActiveDesignerModified() {
            ((Borland.Vcl.Design.IDesigner60)FSvcManager.ActiveDesigner).Modified();
            return 0;
        }
        [return: Borland.Vcl.HRESULT]
        public int EnableEvents(System.Byte Event) {
            // Clears the event's bit. Ordinals of 32 or more are ignored, and the result is always
            // 0. Example: EnableEvents(17) clears the 131072 bit.
            if (Event < 32) {
                FDisabledEvents = (TDsListDisabledEvents)((uint)FDisabledEvents & ~(1u << Event));
            }
            return 0;
        }
        [return: Borland.Vcl.HRESULT]
        public int DisableEvents(System.Byte Event) {
            // Sets the event's bit so IsEventEnabled reports false. Ordinals of 32 or more are
            // ignored.
            if (Event < 32) {
                FDisabledEvents = (TDsListDisabledEvents)((uint)FDisabledEvents | (1u << Event));
            }
            return 0;
        }
        public void RegisterProjectNotifier() {
            FSvcManager.RegisterProjectNotifier();
        }
        public void DestroyObject() {
            Free();
        }
        /// <summary>
        /// Re-runs EnumDBControlList for every field record, every field-definition record and
        /// every data-set record.
        /// </summary>
        public void PreferencesWasChanged() {
            int ItemCount = Count;
            for (int I = 0; I < ItemCount; I++) {
                int FieldCount = this[I].FieldCount;
                for (int J = 0; J < FieldCount; J++) {
                    this[I][J].EnumDBControlList();
                }
                int FieldDefsCount = this[I].FFieldDefsList.Count;
                for (int J = 0; J < FieldDefsCount; J++) {
                    (this[I].FFieldDefsList.get_Items(J) as TFieldDefsAttr).EnumDBControlList();
                }
                this[I].EnumDBControlList();
            }
        }
        /// <summary>
        /// Walks up from the registered class by ClassParent until a class named "TDataSet" or
        /// "TField" is found, ignoring case. A class derived from TField therefore gives ctField. A
        /// chain that ends without either name gives ctOther, as does any exception during the
        /// lookup, such as an unregistered name.
        /// </summary>
        public void GetClassTypeByName(string ClassName, out TControlType ClassType) {
            ClassType = TControlType.ctOther;
            try {
                Borland.Delphi.__na21253d601aa31a4612b438b ItemClass = Borland.Vcl.Units.Classes.FindClass(ClassName);
                while (ItemClass != null) {
                    if (Borland.Vcl.Units.SysUtils.AnsiCompareText(Borland.Delphi.TObjectHelper.ClassName(ItemClass), "TDataSet") == 0) {
                        ClassType = TControlType.ctDataSet;
                        break;
                    }
                    if (Borland.Vcl.Units.SysUtils.AnsiCompareText(Borland.Delphi.TObjectHelper.ClassName(ItemClass), "TField") == 0) {
                        ClassType = TControlType.ctField;
                        break;
                    }
                    ItemClass = Borland.Delphi.TObjectHelper.ClassParent(ItemClass);
                }
            }
            catch (System.Exception) {
                ClassType = TControlType.ctOther;
            }
        }
        public void Update() {
            for (int I = Count - 1; I >= 0; I--) {
                if (!this[I].IsValid()) {
                    FEvents.OnComponentDelete(I);
                    FItem.Delete(I);
                }
            }
        }
        /// <summary>
        /// Shared with the service manager so both read the same configuration, including the
        /// ScanAll setting used by BuildDataSetList.
        /// </summary>
        public void RegisterConfigurationService(IDsmConfigurationService Service) {
            FConfigurationService = Service;
            FSvcManager.ConfigurationService = Service;
        }
        public void CreateSelectionList(out IDsmSelectionList SelList) {
            SelList = new TDsmSelectionList();
        }
        /// <summary>
        /// Does nothing without an active designer. A single item is selected through its own root
        /// designer, or the active designer if it has none. Several items go to the active designer
        /// as one selection, with bit 17 muted and any exception discarded. An empty list only
        /// activates the designer.
        /// </summary>
        public void SetSelections(IDsmSelectionList SelList) {
            if (FSvcManager.ActiveDesigner != null) {
                int SelCount = SelList.GetSelCount();
                IDsmCustomComponentAttr ComponentAttr;
                System.MarshalByRefObject Persistent;
                if (SelCount == 1) {
                    SelList.GetSelItem(0, out ComponentAttr);
                    ComponentAttr.GetPersistent(out Persistent);
                    Borland.Vcl.Design.IDesigner Designer = (Borland.Vcl.Design.IDesigner)Borland.Vcl.Units.Classes.FindRootDesigner(Persistent);
                    if (Designer == null) {
                        Designer = FSvcManager.ActiveDesigner;
                    }
                    ((Borland.Vcl.Design.IDesigner60)Designer).Activate();
                    ((Borland.Vcl.Design.IDesigner60)Designer).SelectComponent(Persistent);
                }
                else {
                    ((Borland.Vcl.Design.IDesigner60)FSvcManager.ActiveDesigner).Activate();
                    Borland.Vcl.Design.IDesignerSelections Selections = Borland.Vcl.Design.Units.DesignIntf.CreateSelectionList();
                    for (int I = 0; I < SelCount; I++) {
                        SelList.GetSelItem(I, out ComponentAttr);
                        ComponentAttr.GetPersistent(out Persistent);
                        Selections.Add(Persistent);
                    }
                    try {
                        DisableEvents(17);
                        try {
                            if (SelCount > 0) {
                                ((Borland.Vcl.Design.IDesigner60)FSvcManager.ActiveDesigner).SetSelections(Selections);
                            }
                        }
                        finally {
                            EnableEvents(17);
                        }
                    }
                    catch (System.Exception) {
                    }
                }
            }
        }
        public void GetActiveProjectName(out string Name) {
            // The name is refreshed from the service manager before FProjectName is read.
            FSvcManager.GetActivePrj();
            Name = FSvcManager.FProjectName;
        }
        public Borland.Delphi.WordBool IsModuleFromProject(string FileName) {
            // Returns -1 for true and 0 for false, the values WordBool uses.
            return (Borland.Delphi.WordBool)(FSvcManager.IsModuleFromProject(FileName) ? -1 : 0);
        }
        public void StartUpdateProcess(TDataSetAttr DataSetAttr, TUpdateKinds UpdateKinds) {
            // A new TWatchDogUpdate is constructed for the record and the reference is not kept.
            // Whatever update follows is left to that class.
            new TWatchDogUpdate(DataSetAttr, this, UpdateKinds);
        }
        /// <summary>
        /// The persistent-object members below forward to TPersistentHelper. Each explicit
        /// interface member calls the matching virtual method, so overrides in subclasses also
        /// apply when the object is reached through the interface.
        /// </summary>
        protected internal virtual void AssignTo(System.MarshalByRefObject Dest) {
            Borland.Vcl.TPersistentHelper.AssignTo((System.MarshalByRefObject)this, Dest);
        }
        void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.AssignTo(System.MarshalByRefObject Dest) {
            this.AssignTo(Dest);
        }
        protected internal virtual void DefineProperties(Borland.Vcl.TFiler Filer) {
            Borland.Vcl.TPersistentHelper.DefineProperties((System.MarshalByRefObject)this, Filer);
        }
        void Borland.Vcl.__n55dcf512b8b3d981086a5e3e.DefineProperties(Borland.Vcl.TFiler Filer) {
            this.DefineProperties(Filer);
        }
        protected internal virtual System.MarshalByRefObject GetOwner() {
            return Borland.Vcl.TPersistentHelper.GetOwner((System.MarshalByRefObject)this);
        }
        System.MarshalByRefObject Borland.Vcl.__n55dcf512b8b3d981086a5e3e.GetOwner() {
            return this.GetOwner();
        }
        public virtual void Assign(System.MarshalByRefObject Source) {
            Borland.Vcl.TPersistentHelper.Assign((System.MarshalByRefObject)this, Source);
        }
        public virtual string GetNamePath() {
            return Borland.Vcl.TPersistentHelper.GetNamePath((System.MarshalByRefObject)this);
        }
        public virtual Borland.Vcl.IDesignerNotify GetRootDesigner() {
            return Borland.Vcl.TPersistentHelper.GetRootDesigner((System.MarshalByRefObject)this);
        }
        /// <summary>
        /// Releases the object through TObjectHelper.Free. DestroyObject also ends here.
        /// </summary>
        public void Free() {
            Borland.Delphi.TObjectHelper.Free((object)this);
        }
        [return: Borland.Delphi.TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
        public Borland.Delphi.__na21253d601aa31a4612b438b ClassType() {
            return Borland.Delphi.TObjectHelper.ClassType((object)this);
        }
        [Borland.Delphi.TMethodAttribute(4u)]
        public static string ClassName(TDataSetList.TDataSetListClass Self) {
            return Borland.Delphi.TObjectHelper.ClassName((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
        }
        [Borland.Delphi.TMethodAttribute(4u)]
        public static bool ClassNameIs(TDataSetList.TDataSetListClass Self, System.String Name) {
            return Borland.Delphi.TObjectHelper.ClassNameIs((Borland.Delphi.__na21253d601aa31a4612b438b)Self, Name);
        }
        [Borland.Delphi.TMethodAttribute(4u)][return: Borland.Delphi.TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
        public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(TDataSetList.TDataSetListClass Self) {
            return Borland.Delphi.TObjectHelper.ClassParent((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
        }
        [Borland.Delphi.TMethodAttribute(4u)]
        public static System.Type ClassInfo(TDataSetList.TDataSetListClass Self) {
            return Borland.Delphi.TObjectHelper.ClassInfo((Borland.Delphi.__na21253d601aa31a4612b438b)Self);
        }
        [Borland.Delphi.TMethodAttribute(4u)]
        public static bool InheritsFrom(TDataSetList.TDataSetListClass Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass) {
            return Borland.Delphi.TObjectHelper.InheritsFrom((Borland.Delphi.__na21253d601aa31a4612b438b)Self, AClass);
        }
        [Borland.Delphi.TMethodAttribute(4u)]
        public static System.Reflection.MemberInfo MethodAddress(TDataSetList.TDataSetListClass Self, System.String AName) {
            return Borland.Delphi.TObjectHelper.MethodAddress((Borland.Delphi.__na21253d601aa31a4612b438b)Self, AName);
        }
        [Borland.Delphi.TMethodAttribute(4u)]
        public static System.String MethodName(TDataSetList.TDataSetListClass Self, System.Reflection.MemberInfo ACode) {
            return Borland.Delphi.TObjectHelper.MethodName((Borland.Delphi.__na21253d601aa31a4612b438b)Self, ACode);
        }
        public object FieldAddress(string AName) {
            return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
        }
        public void Dispatch(ref object Message) {
            Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
        }
    }
}
