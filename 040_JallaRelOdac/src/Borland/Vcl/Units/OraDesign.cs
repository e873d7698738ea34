/*
 * Design-time support for Oracle data-access components: property and component editors that
 * choose which verbs the form designer offers for each component and what each verb does. Every
 * editor's InitVerbs registers its verbs through AddVerb, either by binding a local method or by
 * naming an editor form together with the shared design-utilities class. Several verbs are added
 * only when OraDesign.OraToolsAvailable or the database-tools service reports support. Verbs that
 * open the external designer switch off a component's Debug flag for the call and restore it
 * afterwards. Each editor's static constructor forces the OraDesign unit's class constructor to
 * run first, and two small interop classes expose COM initialization and ShellExecute.
 */
namespace Borland.Vcl.Units {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.ComponentModel;
    using System.Runtime.Versioning;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using JallaRel.Dac;
    using JallaRel.Dac.Design;
    using Borland.Vcl.Design;
    using JallaRel.Dac.Design.Units;
    using JallaRel.Dac.Units;

    /// <summary>
    /// Static wrapper over the COM initialization entry points in ole32.dll, plus a helper that
    /// tests an HRESULT.
    /// </summary>
    internal sealed class ActiveX {
        /// <summary>
        /// SuppressUnmanagedCodeSecurity skips the per-call security stack walk for this import,
        /// and the HRESULT attribute marks the int return as a COM status code.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint="CoInitialize", CharSet=CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        [return: Borland.Vcl.HRESULT]
        internal static extern int CoInitialize([In] IntPtr pvReserved);
        [DllImport("ole32.dll", EntryPoint="CoUninitialize", CharSet=CharSet.Unicode), SuppressUnmanagedCodeSecurity]
        internal static extern void CoUninitialize();
        /// <summary>
        /// Forces the class constructors of the units this one depends on to run before the class's
        /// own, empty initialization routine.
        /// </summary>
        static ActiveX()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ActiveX).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
            __ClassInit_ActiveX();
        }
        /// <summary>
        /// Success means bit 31, the HRESULT severity bit, is clear, so any non-negative int
        /// succeeds. For example, 0 and 1 both pass, while -2147483648 or -1 fail.
        /// </summary>
        internal static bool Succeeded([Borland.Vcl.HRESULT] int Res)
        {
            return (Res & -2147483648) == 0;
        }
        internal static void __ClassInit_ActiveX()
        {
        }

        private sealed class InfoStringRef {
            private IntPtr PSafeArray;
        }
    }



    /// <summary>
    /// Static wrapper over the shell32 ShellExecute entry point.
    /// </summary>
    internal sealed class ShellAPI {
        /// <summary>
        /// CharSet.Auto picks the Unicode or ANSI export for the platform. SetLastError keeps the
        /// Win32 error code readable through Marshal.GetLastWin32Error after a failed call.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint="ShellExecute", CharSet=CharSet.Auto, SetLastError=true), SuppressUnmanagedCodeSecurity]
        [return: Borland.Vcl.THandle]
        internal static extern IntPtr ShellExecute([Borland.Vcl.THandle] IntPtr hWnd, string Operation, string FileName, string Parameters, string Directory, int ShowCmd);
        /// <summary>
        /// Same initialization order as ActiveX: the dependent units' class constructors run before
        /// the empty init routine.
        /// </summary>
        static ShellAPI()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ShellAPI).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
            __ClassInit_ShellAPI();
        }
        internal static void __ClassInit_ShellAPI()
        {
        }
    }
}
namespace JallaRel.Odac.Design {
    using System;
    using System.Collections;
    using System.Data;
    using System.Diagnostics;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using IDesigner = Borland.Vcl.Design.IDesigner;
    using System.IO;
    using System.Runtime.Versioning;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using Borland.Vcl.Design;
    using JallaRel.Dac;
    using JallaRel.Dac.Design;
    using JallaRel.Dac.Design.Units;
    using JallaRel.Dac.Units;
    using JallaRel.Odac.Design.Units;

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraTraceMaxTraceFileSizeEditor : TIntegerProperty {
        /// <summary>
        /// Returning only paValueList replaces whatever attributes the base integer editor reports.
        /// The Object Inspector then offers the names from GetValues as a list, while SetValue
        /// still hands any other typed text to the base integer setter.
        /// </summary>
        public override TPropertyAttributes GetAttributes()
        {
            TPropertyAttributes result;
            result = TPropertyAttributes.paValueList;
            return result;
        }

        /// <summary>
        /// Shows the two sentinel sizes by name: -1 reads as UNLIMITED and 0 as DEFAULT. Any other
        /// value, such as 1024, falls through to the base integer text.
        /// </summary>
        public override string GetValue()
        {
            string result;
            int prop;
            prop = base.GetOrdValue();

            if (prop  == -1) {
                result = "UNLIMITED";
            }
            else if (prop  == 0) {
                result = "DEFAULT";
            }
            else {
                result = base.GetValue();
            }

        return result;
        }

        /// <summary>
        /// Inverse of GetValue. The input is trimmed and upper-cased before matching, so " default
        /// " stores 0 and "Unlimited" stores -1. Anything else, including a plain number, goes to
        /// the base setter, which does its own conversion.
        /// </summary>
        public override void SetValue([In] string Value)
        {
            if (JallaRel.Dac.Units.MemUtils.AnsiUpperCase(Borland.Vcl.Units.SysUtils.Trim(Value)) == "DEFAULT") {
                base.SetOrdValue(0);
            }
            else if (JallaRel.Dac.Units.MemUtils.AnsiUpperCase(Borland.Vcl.Units.SysUtils.Trim(Value)) == "UNLIMITED") {
                base.SetOrdValue(-1);
            }
            else {
                base.SetValue(Value);
            }

        }

        /// <summary>
        /// Only the two named sentinels are listed; other sizes have to be typed in.
        /// </summary>
        public override void GetValues(TGetStrProc Proc)
        {
            Proc.Invoke("DEFAULT");
            Proc.Invoke("UNLIMITED");
        }

        public TOraTraceMaxTraceFileSizeEditor([In] IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
        {
        }

        /// <summary>
        /// Makes sure the OraDesign unit is initialized before this editor type is first used;
        /// every editor below repeats this.
        /// </summary>
        static TOraTraceMaxTraceFileSizeEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraSessionEditor : TDAConnectionEditor {
        /// <summary>
        /// Opens the external designer for the session only when the Oracle tools are reported
        /// available; otherwise it does nothing.
        /// </summary>
        protected internal void ShowOraDesigner()
        {
            if (JallaRel.Odac.Design.Units.OraDesign.OraToolsAvailable()) {
                OraToolsClient.ShowOraDesigner(Component, true);
            }

        }

        /// <summary>
        /// Uses the same availability guard as ShowOraDesigner, but the explorer call needs the
        /// component typed as TOraSession.
        /// </summary>
        protected internal void ShowOraExplorer()
        {
            if (JallaRel.Odac.Design.Units.OraDesign.OraToolsAvailable()) {
                OraToolsClient.ShowOraExplorer((TOraSession) Component, true);
            }

        }

        /// <summary>
        /// Base verbs are registered first. Then come the session editor form, the optional
        /// Designer and Explorer verbs, and last the database-tools find verb.
        /// </summary>
        protected internal override void InitVerbs()
        {
            base.InitVerbs();
            // Passing a form class and the design-utilities class instead of a method makes this
            // verb open that editor form for the component.
            AddVerb("Session Editor...", TOraSessionEditorForm.MetaTOraSessionEditorForm.Instance, TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias.Instance);
            // Without the tools these two verbs are not registered at all; their handlers also
            // repeat the check themselves.
            if (OraDesign.OraToolsAvailable()) {
                AddVerb("Designer...", new TVerbMethod(this.ShowOraDesigner));
                AddVerb("Explorer...", new TVerbMethod(this.ShowOraExplorer));
            }

            AddDBToolsVerbs(TDBToolsVerbs.dbtFindInDatabaseExplorer);
        }

        public TOraSessionEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraSessionEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraDataSetEditor : TDADataSetEditor {
        /// <summary>
        /// Debug is saved and forced off for the designer call. The finally block restores the
        /// saved value even if the designer throws, so the component never keeps the changed flag.
        /// </summary>
        protected internal void ShowOraDesigner()
        {
            if (OraDesign.OraToolsAvailable()) {
                bool Debug = ((TOraDataSet) Component).Debug;
                ((TOraDataSet) Component).Debug = false;

                try {
                    OraToolsClient.ShowOraDesigner(Component, true);
                }
                finally {
                    ((TOraDataSet) Component).Debug = Debug;
                }

            }

        }

        /// <summary>
        /// Calls the builder without an availability check; every editor shown registers this verb
        /// only inside an OraToolsAvailable guard.
        /// </summary>
        protected internal void ShowOraBuilder()
        {
            OraToolsClient.ShowOraBuilder((TOraDataSet) Component, true);
        }

        public TOraDataSetEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraDataSetEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraQueryEditor : TOraDataSetEditor {
        /// <summary>
        /// Replaces the component with a TSmartQuery through DADesign.ConvertToClass. Nothing
        /// happens when no designer is attached.
        /// </summary>
        protected internal void ConvertToSmartQuery()
        {
            if (Designer != null) {
                DADesign.ConvertToClass(Designer, Component, TSmartQuery.MetaTSmartQuery.Instance);
            }

        }

        /// <summary>
        /// Unlike the session editor, these verbs are registered before base.InitVerbs, so the base
        /// verbs come after the query-specific ones.
        /// </summary>
        protected internal override void InitVerbs()
        {
            AddVerb("Fields &Editor...", new TVerbMethod(this.ShowFieldsEditor));

            AddVerb("OraQuery E&ditor...", TOraQueryEditorForm.MetaTOraQueryEditorForm.Instance, TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias.Instance);
            AddVerb("Data Editor...", new TVerbMethod(this.ShowDataEditor));
            AddVerb("Convert to TSmartQuery", new TVerbMethod(this.ConvertToSmartQuery));
            if (OraDesign.OraToolsAvailable()) {
                AddVerb("Designer...", new TVerbMethod(this.ShowOraDesigner));
                AddVerb("Builder...", new TVerbMethod(this.ShowOraBuilder));
            }

            // The flags are OR-combined, so one call requests the edit-SQL, query-builder,
            // debugger and retrieve-data tool verbs together.
            AddDBToolsVerbs(TDBToolsVerbs.dbtEditSql | TDBToolsVerbs.dbtQueryBuilder | TDBToolsVerbs.dbtDebugger | TDBToolsVerbs.dbtRetrieveData);
            base.InitVerbs();
        }

        public TOraQueryEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraQueryEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TSmartQueryEditor : TOraDataSetEditor {
        /// <summary>
        /// Mirror of TOraQueryEditor.ConvertToSmartQuery: it converts back to TOraQuery under the
        /// same designer-present guard.
        /// </summary>
        protected internal void ConvertToOraQuery()
        {
            if (Designer != null) {
                DADesign.ConvertToClass(Designer, Component, TOraQuery.MetaTOraQuery.Instance);
            }

        }

        /// <summary>
        /// Same layout as TOraQueryEditor.InitVerbs, using the smart-query form and the reverse
        /// conversion.
        /// </summary>
        protected internal override void InitVerbs()
        {
            AddVerb("Fields &Editor...", new TVerbMethod(this.ShowFieldsEditor));

            AddVerb("SmartQuery E&ditor...", TSmartQueryEditorForm.MetaTSmartQueryEditorForm.Instance, TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias.Instance);
            AddVerb("Data Editor...", new TVerbMethod(this.ShowDataEditor));
            AddVerb("Convert to TOraQuery", new TVerbMethod(this.ConvertToOraQuery));
            if (OraDesign.OraToolsAvailable()) {
                AddVerb("Designer...", new TVerbMethod(this.ShowOraDesigner));
                AddVerb("Builder...", new TVerbMethod(this.ShowOraBuilder));
            }

            AddDBToolsVerbs(TDBToolsVerbs.dbtEditSql | TDBToolsVerbs.dbtQueryBuilder | TDBToolsVerbs.dbtDebugger | TDBToolsVerbs.dbtRetrieveData);
            base.InitVerbs();
        }

        public TSmartQueryEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TSmartQueryEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraTableEditor : TOraDataSetEditor {
        /// <summary>
        /// Tables get no external designer or builder verbs; the tool verbs are limited to finding
        /// and editing the table object.
        /// </summary>
        protected internal override void InitVerbs()
        {
            AddVerb("Fields &Editor...", new TVerbMethod(this.ShowFieldsEditor));

            AddVerb("OraTable E&ditor...", TOraTableEditorForm.MetaTOraTableEditorForm.Instance, TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias.Instance);
            AddVerb("Data Editor...", new TVerbMethod(this.ShowDataEditor));
            AddDBToolsVerbs(TDBToolsVerbs.dbtFindInDatabaseExplorer | TDBToolsVerbs.dbtEditDatabaseObject);
            base.InitVerbs();
        }

        public TOraTableEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraTableEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraStoredProcEditor : TOraDataSetEditor {
        /// <summary>
        /// Converts the stored-procedure component into a TOraQuery, skipped when no designer is
        /// attached.
        /// </summary>
        protected internal void ConvertToOraQuery()
        {
            if (Designer != null) {
                DADesign.ConvertToClass(Designer, Component, TOraQuery.MetaTOraQuery.Instance);
            }

        }

        protected internal override void InitVerbs()
        {
            AddVerb("Fields &Editor...", new TVerbMethod(this.ShowFieldsEditor));

            AddVerb("StoredProc E&ditor...", TOraStoredProcEditorForm.MetaTOraStoredProcEditorForm.Instance, TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias.Instance);
            AddVerb("Convert to TOraQuery", new TVerbMethod(this.ConvertToOraQuery));
            // Compile and compile-debug verbs are added only when the tools are available and the
            // reported service version is above this fixed threshold. Otherwise, including when
            // the tools are absent, only the find and debugger verbs are requested.
            if (DADesignUtilsClass.DBToolsAvailable() && (DADesignUtilsClass.GetDBToolsServiceVersion() > 562949956370432L)) {
                AddDBToolsVerbs(TDBToolsVerbs.dbtFindInDatabaseExplorer | TDBToolsVerbs.dbtDebugger | TDBToolsVerbs.dbtCompile | TDBToolsVerbs.dbtCompileDebug);
            }
            else {
                AddDBToolsVerbs(TDBToolsVerbs.dbtFindInDatabaseExplorer | TDBToolsVerbs.dbtDebugger);
            }

            base.InitVerbs();
        }

        public TOraStoredProcEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraStoredProcEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraSQLEditor : TDASQLEditor {
        /// <summary>
        /// Unlike TOraDataSetEditor.ShowOraDesigner, this toggles Debug before the availability
        /// check. The flag is therefore saved and restored even when the tools are missing and
        /// nothing is shown.
        /// </summary>
        protected internal void ShowOraDesigner()
        {
            bool Debug = ((TOraSQL) Component).Debug;
            ((TOraSQL) Component).Debug = false;

            try {
                if (OraDesign.OraToolsAvailable()) {
                    OraToolsClient.ShowOraDesigner(Component, true);
                }

            }
            finally {
                ((TOraSQL) Component).Debug = Debug;
            }

        }

        /// <summary>
        /// Base verbs come first, then the OraSQL form, the optional Designer verb, and the
        /// SQL-editing and debugger tool verbs.
        /// </summary>
        protected internal override void InitVerbs()
        {
            base.InitVerbs();
            AddVerb("OraSQL E&ditor...", TOraSQLEditorForm.MetaTOraSQLEditorForm.Instance, TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias.Instance);
            if (OraDesign.OraToolsAvailable()) {
                AddVerb("Designer...", new TVerbMethod(this.ShowOraDesigner));
            }

            AddDBToolsVerbs(TDBToolsVerbs.dbtEditSql | TDBToolsVerbs.dbtDebugger);
        }

        public TOraSQLEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraSQLEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraScriptEditor : TDAScriptEditor {
        /// <summary>
        /// Reuses the generic script editor form paired with the Oracle design-utilities class, so
        /// the Oracle-specific behaviour comes from that utilities class.
        /// </summary>
        protected internal override void InitVerbs()
        {
            base.InitVerbs();
            AddVerb("OraScript E&ditor...", TDAScriptEditorForm.MetaTDAScriptEditorForm.Instance, TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias.Instance);
            AddDBToolsVerbs(TDBToolsVerbs.dbtEditSql | TDBToolsVerbs.dbtDebugger);
        }

        public TOraScriptEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraScriptEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraErrorHandlerEditor : TDAComponentEditor {
        /// <summary>
        /// Registers only its editor form and never calls base.InitVerbs, so any verbs the base
        /// editor would add do not appear.
        /// </summary>
        protected internal override void InitVerbs()
        {
            AddVerb("OraErrorHandler E&ditor...", TOraErrorHandlerEditorForm.MetaTOraErrorHandlerEditorForm.Instance, TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias.Instance);
        }

        public TOraErrorHandlerEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraErrorHandlerEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraUpdateSQLEditor : TDAUpdateSQLEditor {
        /// <summary>
        /// Keeps the base update-SQL verbs and appends the Oracle editor form after them.
        /// </summary>
        protected internal override void InitVerbs()
        {
            base.InitVerbs();
            AddVerb("OraUpdateSQL E&ditor...", TOraUpdateSQLEditorForm.MetaTOraUpdateSQLEditorForm.Instance, TOraDesignUtilsAlias.MetaTOraDesignUtilsAlias.Instance);
        }

        public TOraUpdateSQLEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraUpdateSQLEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraQueueTableEditor : TDAComponentEditor {
        /// <summary>
        /// Asks the queue table component to read its properties, then calls Designer.Modified so
        /// the designer treats the form as changed. With no designer, the component is still
        /// updated but nothing is marked modified.
        /// </summary>
        internal void ReadQueueTableProperties()
        {
            (Component as TOraQueueTable).ReadQueueTableProperties();
            if (Designer != null) {
                Designer.Modified();
            }

        }

        /// <summary>
        /// The confirmation appears only after CreateQueueTable returns; if the call throws, the
        /// exception propagates and no message is shown.
        /// </summary>
        internal void CreateQueueTable()
        {
            (Component as TOraQueueTable).CreateQueueTable();
            Borland.Vcl.Units.Dialogs.ShowMessage("Queue Table created");
        }

        /// <summary>
        /// Both queue table verbs are registered ahead of the base editor's verbs.
        /// </summary>
        protected internal override void InitVerbs()
        {
            AddVerb("Read Queue Table properties", new TVerbMethod(this.ReadQueueTableProperties));
            AddVerb("Create Queue Table", new TVerbMethod(this.CreateQueueTable));
            base.InitVerbs();
        }

        public TOraQueueTableEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraQueueTableEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraQueueAdminEditor : TDAComponentEditor {
        /// <summary>
        /// Same pattern as TOraQueueTableEditor.ReadQueueTableProperties, applied to a single
        /// queue.
        /// </summary>
        internal void ReadQueueProperties()
        {
            (Component as TOraQueueAdmin).ReadQueueProperties();
            if (Designer != null) {
                Designer.Modified();
            }

        }

        /// <summary>
        /// Passes false to CreateQueue and, as with the queue table, confirms only after the call
        /// returns without an exception.
        /// </summary>
        internal void CreateQueue()
        {
            (Component as TOraQueueAdmin).CreateQueue(false);
            Borland.Vcl.Units.Dialogs.ShowMessage("Queue created");
        }

        /// <summary>
        /// Custom verbs are registered before the base ones.
        /// </summary>
        protected internal override void InitVerbs()
        {
            AddVerb("Read Queue properties", new TVerbMethod(this.ReadQueueProperties));
            AddVerb("Create Queue", new TVerbMethod(this.CreateQueue));
            base.InitVerbs();
        }

        public TOraQueueAdminEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraQueueAdminEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }

    [TUnitName("JallaRel.Odac.Design.OraDesign")]
    public partial class TOraPackageEditor : TDAComponentEditor {
        /// <summary>
        /// Offers only the find and edit database-tools verbs, and base.InitVerbs is not called.
        /// </summary>
        protected internal override void InitVerbs()
        {
            AddDBToolsVerbs(TDBToolsVerbs.dbtFindInDatabaseExplorer | TDBToolsVerbs.dbtEditDatabaseObject);
        }

        public TOraPackageEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
        {
        }

        static TOraPackageEditor()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Design.Units.OraDesign).TypeHandle);
        }
    }
}
