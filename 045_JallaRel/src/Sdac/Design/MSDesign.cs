/*
 * Design-time editors for the MS SQL components. The property editors fill IDE drop-downs through
 * the Proc callback: server names come from a shared cache, database names from a connection, and
 * queue, service and contract names from a service broker. Every list editor that reaches a
 * connection does the same three things. It notes whether the connection was connected before
 * listing, calls Designer.Modified if listing throws, and calls it again when the connected state
 * differs afterwards. The component editors register verbs and store the indexes of the optional
 * tool verbs so ExecuteVerb can route those itself and pass the rest to the base class. Each
 * class's static constructor forces the MSDesign unit's class constructor to run first.
 */
namespace JallaRel.Sdac.Design
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Borland.Vcl.Units;
    using JallaRel.Dac;
    using JallaRel.Dac.Design;
    using JallaRel.SDac.Design;
    using Borland.Vcl;
    using Borland.Vcl.Design;

    /// <summary>
    /// Property editor for the Server properties
    /// </summary>
    public partial class TMSServerNamePropertyEditor : TStringProperty
    {
        public override TPropertyAttributes GetAttributes()
        {
            // paValueList makes the IDE show a drop-down whose items come from GetValues.
            return TPropertyAttributes.paValueList;
        }

        public override void GetValues(TGetStrProc Proc)
        {
            int I;
            TStringList List = new TStringList();
            // The SQL wait cursor is shown while servers are listed, and the saved cursor is
            // restored in the finally block even when listing fails.
            TCursor OldCursor = Forms.Screen.Cursor;
            Forms.Screen.Cursor = Controls.crSQLWait;
            try
            {
                TMSConnection Connection = null;
                // Only the first selected component is checked; when it is not a TMSConnection,
                // Connection stays null and the server listing path below is taken.
                if (GetComponent(0) is TMSConnection)
                    Connection = (TMSConnection)GetComponent(0);

                // A null connection is treated like a non-compact one; for the compact provider
                // nothing is listed, so List stays empty and Proc is never called.
                if ((Connection == null) || (Connection.Options.Provider != TOLEDBProvider.prCompact))
                {
                    // CachedServerList is shared by every instance of this editor and is created
                    // on first use.
                    if (Units.MSDesign.CachedServerList == null)
                        Units.MSDesign.CachedServerList = new TStringList();
                    // An empty cache triggers a real enumeration whose result is stored for later
                    // calls; if the enumeration finds no servers, the cache stays empty and the
                    // next call enumerates again.
                    if (Units.MSDesign.CachedServerList.Count == 0)
                    {
                        JallaRel.Sdac.Units.MSAccess.GetServerList(List);
                        Units.MSDesign.CachedServerList.Assign(List);
                    }
                    else
                        List.Assign(Units.MSDesign.CachedServerList);
                }

                // Names are passed to the IDE in the order they were listed or cached; this editor
                // does not sort them.
                for (I = 0; I <= List.Count - 1; I++)
                    Proc(List[I]);
            }
            finally
            {
                // The local list is freed here; the cache was filled through Assign rather than by
                // keeping this list.
                List.Free();
                Forms.Screen.Cursor = OldCursor;
            }
        }


        public override bool AutoFill()
        {
            // Returning false stops the IDE from auto-completing typed text from the value list.
            return false;
        }

        public TMSServerNamePropertyEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
        {
        }

        static TMSServerNamePropertyEditor()
        {
            // Runs the MSDesign unit's static initialization before this editor is first used.
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }

    /// <summary>
    /// Property editor for the Database property.
    /// </summary>
    public partial class TMSDatabaseNamePropertyEditor : TStringProperty
    {
        protected internal virtual void GetDialogOptions(TOpenDialog Dialog)
        {
            // The first filter entry selects .sdf files; the second allows any file.
            Dialog.Filter = "MS SQL Database Files (*.sdf)|*.sdf|All Files (*.*)|*.*";
            // ofPathMustExist is OR-ed into the dialog's existing options instead of replacing
            // them.
            Dialog.Options = Dialog.Options | TOpenOptions.ofPathMustExist;
        }

        /// <summary>
        /// Reached when GetAttributes reports paDialog, which happens for the compact provider.
        /// </summary>
        public override void Edit()
        {
            TOpenDialog Dialog = new TOpenDialog(null);
            // GetDialogOptions is virtual, so a subclass can change the filter or options before
            // the dialog is shown.
            GetDialogOptions(Dialog);
            // Execute returns true only when the user confirms a file; on cancel the property
            // keeps its value.
            if (Dialog.Execute())
                SetValue(Dialog.FileName);

            Dialog.Free();       
        }

        public override TPropertyAttributes GetAttributes()
        {
            // The connection is taken either from the selected connection itself or from a
            // selected dataset's Connection property.
            TCustomMSConnection Connection = null;
            if (GetComponent(0) is TCustomMSConnection)
                Connection = (TCustomMSConnection)GetComponent(0);
            else
            if (GetComponent(0) is TCustomMSDataSet)
                Connection = ((TCustomMSDataSet)GetComponent(0)).Connection;

            TPropertyAttributes result;
            if (Connection != null)
            {
                // Server providers get a drop-down of database names; the compact provider gets an
                // ellipsis button that opens a file dialog and can be reverted or edited across
                // several selected components.
                if (Connection.Options.Provider != TOLEDBProvider.prCompact)
                    result = TPropertyAttributes.paValueList;
                else
                    result = TPropertyAttributes.paDialog | TPropertyAttributes.paMultiSelect | TPropertyAttributes.paRevertable;
            }
            else
                result = new TPropertyAttributes();

            return result;
        }

        public override void GetValues(TGetStrProc Proc)
        {
            int I;
            TCustomMSConnection Connection = null;

            if (GetComponent(0) is TCustomMSConnection)
                Connection = (TCustomMSConnection)GetComponent(0);
            else
            if (GetComponent(0) is TCustomMSDataSet)
                Connection = ((TCustomMSDataSet)GetComponent(0)).Connection;

            if (Connection != null)
            {
                // The connected state is captured before listing so the finally block can tell
                // whether listing changed it.
                bool PrevConnected = Connection.Connected;
                TStringList List = new TStringList();
                try
                {
                    try
                    {
                        JallaRel.Sdac.Units.MSAccess.GetDatabasesList(Connection, List);
                    }
                    catch (Exception)
                    {
                        // The designer is marked modified before the exception is rethrown; the
                        // finally block still runs and may mark it again.
                        Designer.Modified();
                        throw;
                    }

                    // Database names are sorted before they are offered.
                    List.Sort();

                    for (I = 0; I <= List.Count - 1; I++)
                        Proc(List[I]);
                }
                finally
                {
                    List.Free();
                    // Modified is called only when the connected state differs from before and a
                    // designer is present.
                    if ((PrevConnected != Connection.Connected) && (Designer != null))
                        Designer.Modified();
                }
            }
        }

        public TMSDatabaseNamePropertyEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
        {
        }

        static TMSDatabaseNamePropertyEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }


    /// <summary>
    /// Property editor for the queue name properties
    /// </summary>
    public class TMSQueuePropertyEditor : TStringProperty
    {
        public override TPropertyAttributes GetAttributes()
        {
            return TPropertyAttributes.paValueList;
        }

        public override void GetValues(TGetStrProc Proc)
        {
            int I;
            TCustomMSConnection Connection = null;
            TMSServiceBroker Broker = null;
            Connection = null;
            // Only a selected TMSServiceBroker supplies a connection. Broker is therefore non-null
            // whenever Connection is, which the GetQueueNames call below relies on.
            if (GetComponent(0) is TMSServiceBroker)
            {
                Broker = GetComponent(0) as TMSServiceBroker;
                Connection = Broker.Connection;
            }
            
            if (Connection != null)
            {
                bool PrevConnected = Connection.Connected;
                TStringList List = new TStringList();
                try
                {
                    try
                    {
                        // Queue names come from the broker itself, not from a connection-level
                        // listing.
                        Broker.GetQueueNames(List);

                    }
                    catch (Exception)
                    {
                        Designer.Modified();
                        throw;
                    }

                    List.Sort();

                    for (I = 0; I <= List.Count - 1; I++)
                        Proc(List[I]);
                }
                finally
                {
                    List.Free();
                    if ((PrevConnected != Connection.Connected) && (Designer != null))
                        Designer.Modified();
                }
            }
        }

        public TMSQueuePropertyEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
        {
        }

        static TMSQueuePropertyEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }

    /// <summary>
    /// Property editor for the service name properties
    /// </summary>
    public partial class TMSServicePropertyEditor : TStringProperty
    {
        public override TPropertyAttributes GetAttributes()
        {
            // paSortList makes the IDE sort the drop-down, and paMultiSelect keeps the editor
            // available when several brokers are selected.
            return TPropertyAttributes.paValueList | TPropertyAttributes.paMultiSelect | TPropertyAttributes.paSortList;
        }

        public override void GetValues(TGetStrProc Proc)
        {
            int I;
            TCustomMSConnection Connection = null;
            TMSServiceBroker Broker = null;
            Connection = null;
            if (GetComponent(0) is TMSServiceBroker)
            {
                Broker = GetComponent(0) as TMSServiceBroker;
                Connection = Broker.Connection;
            }
            
            if (Connection != null)
            {
                bool PrevConnected = Connection.Connected;
                TStringList List = new TStringList();
                try
                {
                    try
                    {
                        // Service names come from the broker that owns the connection checked
                        // above.
                        Broker.GetServiceNames(List);

                    }
                    catch (Exception)
                    {
                        Designer.Modified();
                        throw;
                    }

                    // Unlike the queue and contract editors, no List.Sort is done here; sorting is
                    // left to the IDE through paSortList.
                    for (I = 0; I <= List.Count - 1; I++)
                        Proc(List[I]);
                }
                finally
                {
                    List.Free();
                    if ((PrevConnected != Connection.Connected) && (Designer != null))
                        Designer.Modified();
                }
            }
        }

	    public TMSServicePropertyEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
	    {
	    }

        static TMSServicePropertyEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }

    /// <summary>
    /// Property editor for the contract name properties
    /// </summary>
    public class TMSContractPropertyEditor : TStringProperty
    {
        public override TPropertyAttributes GetAttributes()
        {
            return TPropertyAttributes.paValueList;
        }

        public override void GetValues(TGetStrProc Proc)
        {
            int I;
            TCustomMSConnection Connection = null;
            TMSServiceBroker Broker = null;
            Connection = null;
            if (GetComponent(0) is TMSServiceBroker)
            {
                Broker = GetComponent(0) as TMSServiceBroker;
                Connection = Broker.Connection;
            }
            
            if (Connection != null)
            {
                bool PrevConnected = Connection.Connected;
                TStringList List = new TStringList();
                try
                {
                    try
                    {
                        // Contract names come from the broker that owns the connection checked
                        // above.
                        Broker.GetContractNames(List);

                    }
                    catch (Exception)
                    {
                        Designer.Modified();
                        throw;
                    }

                    // Contract names are sorted before they are offered.
                    List.Sort();
                    for (I = 0; I <= List.Count - 1; I++)
                        Proc(List[I]);
                }
                finally
                {
                    List.Free();
                    if ((PrevConnected != Connection.Connected) && (Designer != null))
                        Designer.Modified();
                }
            }
        }

        public TMSContractPropertyEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
        {
        }
	
        static TMSContractPropertyEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }

    public class TMSTargetDatabaseNamePropertyEditor : TStringProperty
    {
        public override TPropertyAttributes GetAttributes()
        {
            return TPropertyAttributes.paValueList;
        }

        public override void GetValues(TGetStrProc Proc)
        {
            int I;
            TCustomMSConnection Connection = null;
            // The target database list uses the broker's connection, so only a selected
            // TMSServiceBroker produces values.
            if (GetComponent(0) is TMSServiceBroker)
                Connection = ((TMSServiceBroker)GetComponent(0)).Connection;
            
            if (Connection != null)
            {
                bool PrevConnected = Connection.Connected;
                TStringList List = new TStringList();
                try
                {
                    try
                    {
                        // This is the same database listing the Database property editor uses,
                        // with the same rethrow-and-mark-modified handling.
                        JallaRel.Sdac.Units.MSAccess.GetDatabasesList(Connection, List);
                    }
                    catch (Exception)
                    {
                        Designer.Modified();
                        throw;
                    }

                    List.Sort();

                    for (I = 0; I <= List.Count - 1; I++)
                        Proc(List[I]);
                }
                finally
                {
                    List.Free();
                    if ((PrevConnected != Connection.Connected) && (Designer != null))
                        Designer.Modified();
                }
            }
        }

        public TMSTargetDatabaseNamePropertyEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
        {
        }
	
        static TMSTargetDatabaseNamePropertyEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }

    /// <summary>
    /// Property editor for the table name properties
    /// </summary>
    public partial class TMSTableNamesEditor : TStringProperty
    {
        public override TPropertyAttributes GetAttributes()
        {
            // paDialog gives the property an ellipsis button that calls Edit.
            return TPropertyAttributes.paDialog;
        }

        public override void Edit()
        {
            TMSNamesEditorForm Form;
            Component Component = this.GetComponent(0) as Component;

            // Finding the connection is delegated to the design utilities; when none is found,
            // Edit does nothing.
            TCustomDAConnection Connection = TMSDesignUtilsAlias.Meta.Instance.GetConnection(Component);
            if (Connection != null)
            {
                Form = new TMSNamesEditorForm(null, TMSDesignUtilsAlias.Meta.Instance);
                try
                {
                    // The editor form is given the connection as a TMSConnection.
                    Form.Connection = ((TMSConnection)(Connection));
                    // Only TMSDump components are handled; any other component raises
                    // EAssertionFailed, and the finally block still frees the form.
                    if (Component is TMSDump)
                        Form.Names = ((TDADump)(Component as TMSDump)).TableNames;
                    else
                        throw new EAssertionFailed("Assertion failure");

                    Form.ShowModal();
                    // Table names are written back only when the form closes with OK; any other
                    // result discards the edits.
                    if (Form.ModalResult == TModalResult.mrOk)
                    {
                        if (Component is TMSDump)
                            ((TDADump)(Component as TMSDump)).TableNames = Form.Names;
                        else
                        throw new EAssertionFailed("Assertion failure");
                    }
                }
                finally
                {
                    Form.Free();
                }
            }
        }

        public TMSTableNamesEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
        {
        }
	
        static TMSTableNamesEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }

    /// <summary>
    /// Property editor for the connect dialog property.
    /// </summary>
    public partial class TMSConnectDialogPropertyEditor : TComponentProperty
    {
        /// <summary>
        /// Holds the IDE's callback for the length of GetValues so CheckComponent can forward the
        /// names that pass its filter.
        /// </summary>
        internal TGetStrProc FCheckProc;

        /// <summary>
        /// A name is forwarded when it resolves to no component or to a TMSConnectDialog. For
        /// example, of the candidates MSConnectDialog1 (a TMSConnectDialog) and Button1, only
        /// MSConnectDialog1 reaches the IDE.
        /// </summary>
        internal void CheckComponent(string Value)
        {
            Component Component = Designer.GetComponent(Value);
            if ((Component == null) || (Component is TMSConnectDialog))
                FCheckProc(Value);
        }

        public override void GetValues(TGetStrProc Proc)
        {
            FCheckProc = Proc;
            // The base class lists the candidate component names, and each one is routed through
            // CheckComponent instead of straight to Proc.
            base.GetValues(new TGetStrProc(CheckComponent));
        }

        public TMSConnectDialogPropertyEditor(IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
        {
        }
	
        static TMSConnectDialogPropertyEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }

    public partial class TMSConnectionEditor : TDAConnectionEditor
    {
        /// <summary>
        /// These hold the verb indexes returned by AddVerb, or -1 when the verb was not added;
        /// ExecuteVerb compares incoming indexes against them.
        /// </summary>
        protected internal int FQueryAnalyserIndex;
        protected internal int FManagementStudioIndex;

        protected internal override void InitVerbs()
        {
            // These two verbs are always added first, so the optional tool verbs, when present,
            // follow them.
            AddVerb("Connection Editor...", TMSConnectionEditorForm.Meta.Instance, TMSDesignUtilsAlias.Meta.Instance);
            AddVerb("Convert to TMSCompactConnection", new TVerbMethod(Convert));
            TCustomMSConnection Connection = ((TCustomMSConnection)(Component));
            // The tool verbs are registered with a null method because ExecuteVerb handles their
            // indexes directly.
            TVerbMethod M = null;

            FQueryAnalyserIndex = -1;
            FManagementStudioIndex = -1;
            // Tool verbs appear only for non-compact providers whose tool is installed. For
            // example, if only Management Studio is installed, FQueryAnalyserIndex stays -1 and
            // FManagementStudioIndex takes the index AddVerb returns.
            if ((Connection != null) && (Connection.Options.Provider != TOLEDBProvider.prCompact))
            {
                if (Units.MSDesign.IsServerToolInstalled(TServerTool.stQueryAnalyser))
                    FQueryAnalyserIndex = AddVerb("Query Analyzer...", M);
    
                if (Units.MSDesign.IsServerToolInstalled(TServerTool.stManagementStudio))
                    FManagementStudioIndex = AddVerb("Management Studio...", M);
            }
        }

        /// <summary>
        /// Does nothing without a designer. Otherwise the provider is set to prCompact on the
        /// existing component before ConvertToClass is asked to change it to TMSCompactConnection.
        /// </summary>
        protected internal void Convert()
        {
          if (Designer != null)
          {
              if (!(Component is TMSConnection))
                throw new EAssertionFailed("Assertion failure");

              ((TMSConnection)(Component)).Options.Provider = TOLEDBProvider.prCompact;
              JallaRel.Dac.Design.Units.DADesign.ConvertToClass(Designer, Component, TMSCompactConnection.Meta.Instance);
          }
        }

        public override void ExecuteVerb(int Index)
        {
            // The -1 check keeps a verb that was never added from matching; the third argument to
            // RunServerTool is passed as null.
            if ((Index == FQueryAnalyserIndex) && (FQueryAnalyserIndex != -1))
            {
                Units.MSDesign.RunServerTool(TServerTool.stQueryAnalyser, (TCustomMSConnection)(Component), null);
            }
            else
            if ((Index == FManagementStudioIndex) && (FManagementStudioIndex != -1))
            {
                Units.MSDesign.RunServerTool(TServerTool.stManagementStudio, (TCustomMSConnection)(Component), null);
            }
            else
            base.ExecuteVerb(Index);
        }

        public TMSConnectionEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TMSConnectionEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }


    /// <summary>
    /// Editor for the TMSCompactConnection component.
    /// </summary>
    public partial class TMSCompactConnectionEditor : TDAConnectionEditor
    {
        protected internal int FManagementStudioIndex;

        /// <summary>
        /// Unlike TMSConnectionEditor, the Management Studio verb here depends only on the tool
        /// being installed, not on the provider.
        /// </summary>
        protected internal override void InitVerbs()
        {
            AddVerb("Connection Editor...", TMSCompactConnectionEditorForm.Meta.Instance, TMSDesignUtilsAlias.Meta.Instance);
            AddVerb("Convert to TMSConnection", new TVerbMethod(Convert));
            TCustomMSConnection Connection = ((TCustomMSConnection)(Component));
            TVerbMethod M = null;

            FManagementStudioIndex = -1;
            // If Management Studio is not installed, FManagementStudioIndex stays -1 and the verb
            // is not offered.
            if ((Connection != null) && (Units.MSDesign.IsServerToolInstalled(TServerTool.stManagementStudio)))
                FManagementStudioIndex = AddVerb("Management Studio...", M);
        }

        protected internal void Convert()
        {
          if (Designer != null)
          {
              if (!(Component is TMSCompactConnection))
                  throw new EAssertionFailed("Assertion failure");

              // No provider change is made before converting in this direction, unlike the
              // conversion in TMSConnectionEditor.
              JallaRel.Dac.Design.Units.DADesign.ConvertToClass(Designer, Component, TMSConnection.Meta.Instance);
          }
        }

        public override void ExecuteVerb(int Index)
        {
            // The -1 check keeps an index that was never assigned from matching a real verb.
            if ((Index == FManagementStudioIndex) && (FManagementStudioIndex != -1))
            {
                Units.MSDesign.RunServerTool(TServerTool.stManagementStudio, (TCustomMSConnection)(Component), null);
            }
            else
            base.ExecuteVerb(Index);
        }

        public TMSCompactConnectionEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
	
        static TMSCompactConnectionEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }

    /// <summary>
    /// Editor for the TMSDataSet component.
    /// </summary>
    public class TMSDataSetEditor : TDADataSetEditor
    {
        
        public TMSDataSetEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
	
        /// <summary>
        /// This editor adds no behaviour beyond its base class other than running the unit's static
        /// initialization.
        /// </summary>
        static TMSDataSetEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }

    /// <summary>
    /// Editor for the TMSSQL component.
    /// </summary>
    public partial class TMSSQLEditor : TDASQLEditor
    {
        protected internal override void InitVerbs()
        {
            // Registers a single verb and does not call the base InitVerbs; the ampersand marks
            // the menu accelerator letter.
            AddVerb("MSSQL E&ditor...", TMSSQLEditorForm.Meta.Instance, TMSDesignUtilsAlias.Meta.Instance);
        }

        public TMSSQLEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }
	
        static TMSSQLEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
        }
    }
}
