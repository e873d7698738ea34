/*
 * Runs SQL scripts. TDAScript splits text from its SQL string list, or from an opened stream, into
 * statements with a parser, and runs each one through an attached data set or through its own
 * command object. Execute connects, calls ExecuteNext until it returns false, flushes any
 * statements batched in FBuffer and then disconnects. ExecuteNext either walks a pre-built
 * FStatements list or pulls tokens from FParser until a delimiter ends a statement, and hands that
 * statement to ExecuteStatement. Reading Statements runs the same loop with FStatementsPopulating
 * set, so positions are recorded and nothing runs or connects. Changing SQL discards both the
 * parser and the statement list.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using DelphiSystem = Borland.Delphi.Units.System;

namespace JallaRel.Dac
{
    [TUnitName("JallaRel.Dac.DAScript")]
    public partial class TDAScript : Component, IDisposable, __n540d45434920155a96117943, __n55dcf512b8b3d981086a5e3e
    {
        /// <summary>
        /// Bit tested against the component state in the constructor to set FDesignCreate; Loaded
        /// clears that flag again.
        /// </summary>
        private const int ComponentStateDesigning = 16;

        [ComVisible(false)]
        [CLSCompliant(false)]
        public partial class dx : __na21253d601aa31a4612b438b
        {
            /// <summary>
            /// Runs once for the type: creates the shared instance lq and forces TDAScript's own
            /// static initialisation, so using this class reference also initialises the component.
            /// </summary>
            static dx()
            {
                lq = new TDAScript.dx();
                RuntimeHelpers.RunClassConstructor(typeof(TDAScript).TypeHandle);
            }

            /// <summary>
            /// Records TDAScript's type handle, so this class reference stands for TDAScript.
            /// </summary>
            public dx()
            {
                this.FInstanceTypeHandle = typeof(TDAScript).TypeHandle;
            }

            /// <summary>
            /// Factory entry point through the class reference: builds a new TDAScript owned by
            /// Owner.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307(Component Owner)
            {
                return new TDAScript(Owner);
            }
            protected internal virtual void UpdateRegistry(bool Register, string ClassID, string ProgID)
            {
                TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
            }
        }

        /// <summary>
        /// Forces static initialisation of the JallaRel.Dac.Units.DAScript type before any
        /// TDAScript is used.
        /// </summary>
        static TDAScript()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAScript).TypeHandle);
        }

        /// <summary>
        /// Kept on FCommand. Setting it also calls ValidateConnection, which descendants can
        /// override to react to the new connection.
        /// </summary>
        [Browsable(false)]
        public TCustomDAConnection Connection
        {
            get
            {
                return this.GetConnection();
            }
            set
            {
                this.SetConnection(value);
            }
        }
        /// <summary>
        /// The command gets the connection first, so ValidateConnection sees it already in place;
        /// the base ValidateConnection does nothing.
        /// </summary>
        protected internal void SetConnection(TCustomDAConnection Value)
        {
            this.FCommand.Connection = Value;
            this.ValidateConnection(Value);
        }
        protected internal virtual void ValidateConnection(TCustomDAConnection Value)
        {
        }
        protected internal TCustomDAConnection GetConnection()
        {
            return this.FCommand.Connection;
        }

        /// <summary>
        /// Held through FDataSource rather than in a field. When non-null, statements run through
        /// this data set instead of FCommand, and Execute opens the data set's connection.
        /// </summary>
        [Browsable(false)]
        public TCustomDADataSet DataSet
        {
            get
            {
                return this.GetDataSet();
            }
            set
            {
                this.SetDataSet(value);
            }
        }

        /// <summary>
        /// Setting goes through SetSQL, which copies the lines into FSQL rather than keeping the
        /// passed list.
        /// </summary>
        [Browsable(true)]
        public TStrings SQL
        {
            get
            {
                return this.FSQL;
            }
            set
            {
                SetSQL(value);
            }
        }

        /// <summary>
        /// Stored on FCommand. ExecuteNext also copies it onto the data set for the length of each
        /// call.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)0)]
        public bool Debug
        {
            get
            {
                return GetDebug();
            }
            set
            {
                SetDebug(value);
            }
        }

        /// <summary>
        /// Parameters of whichever object runs statements: the data set when one is set, else
        /// FCommand.
        /// </summary>
        protected internal TDAParams Params
        {
            get
            {
                return GetParams();
            }
        }

        /// <summary>
        /// When true and Execute is running, statements are collected in FBuffer and sent in
        /// batches instead of one at a time.
        /// </summary>
        protected internal bool UseOptimization
        {
            get
            {
                return FUseOptimization;
            }
            set
            {
                FUseOptimization = value;
            }
        }

        /// <summary>
        /// StartPos through EndOffset give the source span of the statement being parsed.
        /// ExecuteNext updates them, and each TDAStatement gets a copy while Statements is being
        /// built.
        /// </summary>
        [Browsable(false)]
        public int StartPos
        {
            get
            {
                return this.FStartPos;
            }
        }

        [Browsable(false)]
        public int EndPos
        {
            get
            {
                return this.FEndPos;
            }
        }

        [Browsable(false)]
        public int StartLine
        {
            get
            {
                return this.FStartLine;
            }
        }

        [Browsable(false)]
        public int EndLine
        {
            get
            {
                return this.FEndLine;
            }
        }

        [Browsable(false)]
        public int StartOffset
        {
            get
            {
                return this.FStartOffset;
            }
        }

        [Browsable(false)]
        public int EndOffset
        {
            get
            {
                return this.FEndOffset;
            }
        }

        /// <summary>
        /// Built on first read by parsing the whole script without running it; it is rebuilt after
        /// SQL changes.
        /// </summary>
        [Browsable(false)]
        public TDAStatements Statements
        {
            get
            {
                return this.GetStatements();
            }
        }
        protected internal string GetSQLText(int StartLine, int EndLine, int StartOffset, int EndOffset, int Length)
        {
            string result = null;
            StringBuilder Buffer = new StringBuilder(Length);
            string tempo;
            int I;
            int K;
            int K_Len;
            try
            {
                for (I = StartLine; I <= EndLine; I++)
                {
                    if (I == StartLine)
                    {
                        K = StartOffset + 1;
                    }
                    else
                    {
                        K = 1;
                    }
                    if (I == EndLine)
                    {
                        K_Len = EndOffset + 1;
                    }
                    else
                    {
                        tempo = FSQL.get_Strings(I);
                        // Lines between the start and end lines run to their full length; a null
                        // line counts as length 0.
                        K_Len = tempo?.Length ?? 0;
                    }
                    Buffer.Append(DelphiSystem.__n96faef23f3f411bd0cf79c45(FSQL.get_Strings(I), K, K_Len - K + 1));
                    if (I != EndLine)
                    {
                        Buffer.Append("\r\n");
                    }
                    // Assigned on every pass, so the result is the text as of the last line. When
                    // EndLine is below StartLine the loop is skipped and null is returned.
                    result = Buffer.ToString();
                }
            }
            finally
            {
                TObjectHelper.Free(Buffer);
            }
            return result;
        }
        /// <summary>
        /// Copies only when the __n5c13c701d68c16d38d30a747 result for the two texts is nonzero.
        /// BeginUpdate and EndUpdate hold back the list's change notification, so SQLChanged runs
        /// once for the whole copy rather than once per line.
        /// </summary>
        protected internal void SetSQL(TStrings Value)
        {
            if (DelphiSystem.__n5c13c701d68c16d38d30a747(FSQL.Text, Value.Text) != 0)
            {
                FSQL.BeginUpdate();
                try
                {
                    FSQL.Assign(Value);
                }
                finally
                {
                    FSQL.EndUpdate();
                }
            }
        }
        /// <summary>
        /// OnChange handler of FSQL. It rescans macros in the new text, drops the parse position
        /// through BreakExec and frees the statement list, so the next Statements read parses the
        /// new text.
        /// </summary>
        protected internal void SQLChanged(object Sender)
        {
            FMacros.Scan(FSQL.Text);
            BreakExec();
            FStatements?.Free();
            FStatements = null;
            FSQLActual = true;
        }
        protected internal bool GetDebug()
        {
            return FCommand.Debug;
        }
        protected internal void SetDebug(bool Value)
        {
            FCommand.Debug = Value;
        }

        /// <summary>
        /// The setter writes FDelimiter only. FCurrDelimiter, which ExecuteNext matches against, is
        /// reset from it at the start of each Execute.
        /// </summary>
        public string Delimiter
        {
            get
            {
                return FDelimiter;
            }
            set
            {
                FDelimiter = value;
            }
        }

        /// <summary>
        /// Streaming flag: the delimiter is written only when IsDelimiterStored reports a value
        /// different from the ";" set in the constructor.
        /// </summary>
        public bool stored_Delimiter()
        {
            return IsDelimiterStored();
        }
        /// <summary>
        /// Also resets the working delimiter and the delimiter-parsing state, so a delimiter
        /// switched by script text is dropped.
        /// </summary>
        protected internal void SetDelimiter(string Value)
        {
            FDelimiter = Value;
            FCurrDelimiter = FDelimiter;
            FDelimiterState = TDelimiterState.dsNone;
        }
        protected internal bool IsDelimiterStored()
        {
            bool result = DelphiSystem.__n5c13c701d68c16d38d30a747(FDelimiter, ";") != 0;
            return result;
        }
        /// <summary>
        /// Hook for descendants. When true, a token of code -107 or 0 ends a new delimiter value in
        /// ExecuteNext; the base returns false.
        /// </summary>
        protected internal virtual bool IsBlankEndsDelimeter()
        {
            return false;
        }

        public TMacros Macros
        {
            get
            {
                return FMacros;
            }
            set
            {
                SetMacros(value);
            }
        }

        /// <summary>
        /// Macros are never streamed through this property; DefineProperties writes them as
        /// MacroData instead.
        /// </summary>
        public bool stored_Macros()
        {
            return false;
        }
        /// <summary>
        /// Copies the macros into FMacros, so the script never holds the caller's collection.
        /// </summary>
        protected internal void SetMacros(TMacros Value)
        {
            FMacros.Assign(Value);
        }

        /// <summary>
        /// These synchronized accessors lock the instance while reading or writing the single
        /// handler field.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TBeforeStatementExecuteEvent get_BeforeExecute()
        {
            return FBeforeExecute;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_BeforeExecute(TBeforeStatementExecuteEvent Value)
        {
            FBeforeExecute = Value;
        }

        /// <summary>
        /// Holds only one handler: add replaces any earlier one, and remove clears it only when the
        /// same delegate is passed. ExecuteStatement passes the SQL and Omit by reference, so a
        /// handler can rewrite the statement or skip it.
        /// </summary>
        public event TBeforeStatementExecuteEvent BeforeExecute
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_BeforeExecute(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (FBeforeExecute == value)
                {
                    set_BeforeExecute(null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TAfterStatementExecuteEvent get_AfterExecute()
        {
            return FAfterExecute;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_AfterExecute(TAfterStatementExecuteEvent Value)
        {
            FAfterExecute = Value;
        }

        /// <summary>
        /// Single-handler event like BeforeExecute. It is called after a statement that was not
        /// omitted finishes without an exception escaping.
        /// </summary>
        public event TAfterStatementExecuteEvent AfterExecute
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_AfterExecute(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (FAfterExecute == value)
                {
                    set_AfterExecute(null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TOnErrorEvent get_OnError()
        {
            return FOnError;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnError(TOnErrorEvent Value)
        {
            FOnError = Value;
        }

        /// <summary>
        /// Single-handler event raised from InternalExecute when running a statement throws
        /// anything other than EAbort. The handler can change the action, which decides whether the
        /// script goes on, stops or rethrows.
        /// </summary>
        public event TOnErrorEvent OnError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnError(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if (FOnError == value)
                {
                    set_OnError(null);
                }
            }
        }
        /// <summary>
        /// Clears FDesignCreate once loading from a stream is done.
        /// </summary>
        protected internal virtual void Loaded()
        {
            TComponentHelper.Loaded(this);
            FDesignCreate = false;
        }
        /// <summary>
        /// Explicit interface members in this class forward to the protected virtual versions, so
        /// descendant overrides also apply when the framework calls through the interface.
        /// </summary>
        void __n540d45434920155a96117943.Loaded()
        {
            this.Loaded();
        }

        [return: TComponentName]
        protected internal string GetName()
        {
            return TComponentHelper.GetName(this);
        }

        public string Name
        {
            [return: TComponentName]
            get
            {
                return this.GetName();
            }
            [param: TComponentName]
            set
            {
                SetName(value);
            }
        }
        protected internal virtual void SetName([TComponentName()] string NewName)
        {
            TComponentHelper.SetName(this, NewName);
        }
        void __n540d45434920155a96117943.SetName(string NewName)
        {
            this.SetName(NewName);
        }

        public bool stored_Name()
        {
            return TComponentHelper.stored_Name(this);
        }
        /// <summary>
        /// Adds the MacroData pseudo-property to the helper's defined properties; IsMacroDataStored
        /// decides whether it is written.
        /// </summary>
        protected internal virtual void DefineProperties(TFiler Filer)
        {
            ObjectFilerHolder local_1;
            local_1.Filer = Filer;
            TComponentHelper.DefineProperties(this, local_1.Filer);
            local_1.Filer.DefineProperty("MacroData", new TReaderProc(this.ReadMacroData), new TWriterProc(this.WriteMacroData), IsMacroDataStored(this, ref local_1));
        }
        void __n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer)
        {
            this.DefineProperties(Filer);
        }
        /// <summary>
        /// With an ancestor, macros are written only when they differ from the ancestor's; without
        /// one, only when there is at least one macro.
        /// </summary>
        private static bool IsMacroDataStored(TDAScript Self, ref ObjectFilerHolder Frame)
        {
            bool result;
            if (Frame.Filer.Ancestor != null)
            {
                result = !Self.FMacros.IsEqual((Frame.Filer.Ancestor as TDAScript).FMacros);
            }
            else
            {
                result = Self.FMacros.Count > 0;
            }
            return result;
        }
        [return: Variant]
        protected internal object GetTag()
        {
            return TComponentHelper.GetTag(this);
        }

        [Variant()]
        [Browsable(true)]
        public object Tag
        {
            [return: Variant()]
            get
            {
                return GetTag();
            }
            [param : Variant()]
            set
            {
                SetTag(value);
            }
        }
        protected internal void SetTag([Variant] object Value)
        {
            TComponentHelper.SetTag(this, Value);
        }
        /// <summary>
        /// Most members from here to Dispatch pass straight to TComponentHelper, TPersistentHelper
        /// or TObjectHelper, which gives the class its component, persistence and class-reference
        /// behaviour.
        /// </summary>
        protected internal void ChangeName([TComponentName()] string NewName)
        {
            TComponentHelper.ChangeName(this, NewName);
        }
        protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
        {
            TComponentHelper.GetChildren(this, Proc, Root);
        }
        void __n540d45434920155a96117943.GetChildren(TGetChildProc Proc, Component Root)
        {
            this.GetChildren(Proc, Root);
        }
        protected internal virtual Component GetChildOwner()
        {
            return TComponentHelper.GetChildOwner(this);
        }
        Component __n540d45434920155a96117943.GetChildOwner()
        {
            return this.GetChildOwner();
        }
        protected internal virtual Component GetChildParent()
        {
            return TComponentHelper.GetChildParent(this);
        }
        Component __n540d45434920155a96117943.GetChildParent()
        {
            return this.GetChildParent();
        }
        protected internal virtual MarshalByRefObject GetOwner()
        {
            return TComponentHelper.GetOwner(this);
        }
        MarshalByRefObject __n55dcf512b8b3d981086a5e3e.GetOwner()
        {
            return this.GetOwner();
        }
        protected internal TComponentSite GetSiteObject()
        {
            return TComponentHelper.GetSiteObject(this);
        }
        protected internal void HandleDisposed(object Sender, EventArgs Args)
        {
            TComponentHelper.HandleDisposed(this, Sender, Args);
        }
        protected internal virtual void Notification(Component AComponent, TOperation Operation)
        {
            TComponentHelper.Notification(this, AComponent, Operation);
        }
        void __n540d45434920155a96117943.Notification(Component AComponent, TOperation Operation)
        {
            this.Notification(AComponent, Operation);
        }
        protected internal virtual void PaletteCreated()
        {
            TComponentHelper.PaletteCreated(this);
        }
        void __n540d45434920155a96117943.PaletteCreated()
        {
            this.PaletteCreated();
        }
        protected internal virtual void ReadState(TReader Reader)
        {
            TComponentHelper.ReadState(this, Reader);
        }
        void __n540d45434920155a96117943.ReadState(TReader Reader)
        {
            this.ReadState(Reader);
        }
        protected internal void SetAncestor(bool Value)
        {
            TComponentHelper.SetAncestor(this, Value);
        }
        protected internal void SetDesigning(bool Value, bool SetChildren = true)
        {
            TComponentHelper.SetDesigning(this, Value, SetChildren);
        }
        protected internal void SetInline(bool Value)
        {
            TComponentHelper.SetInline(this, Value);
        }
        protected internal void SetDesignInstance(bool Value)
        {
            TComponentHelper.SetDesignInstance(this, Value);
        }
        protected internal virtual void SetChildOrder(Component Child, int Order)
        {
            TComponentHelper.SetChildOrder(this, Child, Order);
        }
        void __n540d45434920155a96117943.SetChildOrder(Component Child, int Order)
        {
            this.SetChildOrder(Child, Order);
        }
        protected internal virtual void Updating()
        {
            TComponentHelper.Updating(this);
        }
        void __n540d45434920155a96117943.Updating()
        {
            this.Updating();
        }
        protected internal virtual void Updated()
        {
            TComponentHelper.Updated(this);
        }
        void __n540d45434920155a96117943.Updated()
        {
            this.Updated();
        }
        protected internal virtual void ValidateRename(Component AComponent, string CurName, string NewName)
        {
            TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
        }
        void __n540d45434920155a96117943.ValidateRename(Component AComponent, string CurName, string NewName)
        {
            this.ValidateRename(AComponent, CurName, NewName);
        }
        protected internal virtual void ValidateContainer(Component AComponent)
        {
            TComponentHelper.ValidateContainer(this, AComponent);
        }
        void __n540d45434920155a96117943.ValidateContainer(Component AComponent)
        {
            this.ValidateContainer(AComponent);
        }
        protected internal virtual void ValidateInsert(Component AComponent)
        {
            TComponentHelper.ValidateInsert(this, AComponent);
        }
        void __n540d45434920155a96117943.ValidateInsert(Component AComponent)
        {
            this.ValidateInsert(AComponent);
        }
        protected internal virtual void WriteState(TWriter Writer)
        {
            TComponentHelper.WriteState(this, Writer);
        }
        void __n540d45434920155a96117943.WriteState(TWriter Writer)
        {
            this.WriteState(Writer);
        }

        public void DestroyComponents()
        {
            TComponentHelper.DestroyComponents(this);
        }

        public void Destroying()
        {
            TComponentHelper.Destroying(this);
        }

        public virtual bool ExecuteAction(TBasicAction Action)
        {
            return TComponentHelper.ExecuteAction(this, Action);
        }

        public Component FindComponent(string AName)
        {
            return TComponentHelper.FindComponent(this, AName);
        }

        public void FreeNotification(Component AComponent)
        {
            TComponentHelper.FreeNotification(this, AComponent);
        }

        public void RemoveFreeNotification(Component AComponent)
        {
            TComponentHelper.RemoveFreeNotification(this, AComponent);
        }

        public TComponentEnumerator GetEnumerator()
        {
            return TComponentHelper.GetEnumerator(this);
        }

        public virtual Component GetParentComponent()
        {
            return TComponentHelper.GetParentComponent(this);
        }

        public virtual string GetNamePath()
        {
            return TComponentHelper.GetNamePath(this);
        }

        public virtual bool HasParent()
        {
            return TComponentHelper.HasParent(this);
        }

        public void InsertComponent(Component AComponent)
        {
            TComponentHelper.InsertComponent(this, AComponent);
        }

        public void RemoveComponent(Component AComponent)
        {
            TComponentHelper.RemoveComponent(this, AComponent);
        }

        public virtual void SetParentComponent(Component Value)
        {
            TComponentHelper.SetParentComponent(this, Value);
        }

        public void SetSubComponent(bool IsSubComponent)
        {
            TComponentHelper.SetSubComponent(this, IsSubComponent);
        }
        public virtual bool UpdateAction(TBasicAction Action)
        {
            return TComponentHelper.UpdateAction(this, Action);
        }

        public bool IsImplementorOf([IInterface()] object I)
        {
            return TComponentHelper.IsImplementorOf(this, I);
        }

        public bool ReferenceInterface([IInterface()] object I, TOperation Operation)
        {
            return TComponentHelper.ReferenceInterface(this, I, Operation);
        }

        /// <summary>
        /// The static versions act on any component, not only on this one.
        /// </summary>
        public static void ChangeComponentName(Component Instance, string NewName)
        {
            TComponentHelper.ChangeComponentName(Instance, NewName);
        }

        public static void SetComponentParent(Component Instance, Component Parent)
        {
            TComponentHelper.SetComponentParent(Instance, Parent);
        }

        public virtual void Assign(MarshalByRefObject Source)
        {
            TPersistentHelper.Assign(this, Source);
        }

        public virtual IDesignerNotify GetRootDesigner()
        {
            return TPersistentHelper.GetRootDesigner(this);
        }
        /// <summary>
        /// ReadValue consumes the value marker in front of the collection, matching what
        /// WriteCollection puts out in WriteMacroData.
        /// </summary>
        protected internal void ReadMacroData(TReader Reader)
        {
            Reader.ReadValue();
            Reader.ReadCollection(FMacros);
        }
        protected internal void WriteMacroData(TWriter Writer)
        {
            Writer.WriteCollection(FMacros);
        }
        protected internal virtual void AssignTo(MarshalByRefObject Dest)
        {
            // Copying to another TDAScript takes the connection, SQL text, Debug and macros;
            // macros go through SetMacros and so are copied. The data set, delimiter and event
            // handlers are not copied. Any other target is left to TPersistentHelper.
            if (Dest is TDAScript)
            {
                (Dest as TDAScript).SetConnection(GetConnection());
                (Dest as TDAScript).SQL.Text = SQL.Text;
                (Dest as TDAScript).Debug = Debug;
                (Dest as TDAScript).Macros = Macros;
            }
            else
            {
                TPersistentHelper.AssignTo(this, Dest);
            }
        }
        void __n55dcf512b8b3d981086a5e3e.AssignTo(MarshalByRefObject Dest)
        {
            this.AssignTo(Dest);
        }

        public void Free()
        {
            TObjectHelper.Free(this);
        }

        [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
        public __na21253d601aa31a4612b438b ClassType()
        {
            return TObjectHelper.ClassType(this);
        }

        /// <summary>
        /// Class-level queries take the dx class reference as Self.
        /// </summary>
        [TMethod(4u)]
        public static string ClassName(TDAScript.dx Self)
        {
            return TObjectHelper.ClassName(Self);
        }

        [TMethod(4u)]
        public static bool ClassNameIs(TDAScript.dx Self, string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }

        [TMethod(4u)]
        [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
        public static __na21253d601aa31a4612b438b ClassParent(TDAScript.dx Self)
        {
            return TObjectHelper.ClassParent(Self);
        }

        [TMethod(4u)]
        public static Type ClassInfo(TDAScript.dx Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }

        [TMethod(4u)]
        public static bool InheritsFrom(TDAScript.dx Self, __na21253d601aa31a4612b438b AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }

        [TMethod(4u)]
        public static System.Reflection.MemberInfo MethodAddress(TDAScript.dx Self, string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }

        [TMethod(4u)]
        public static string MethodName(TDAScript.dx Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }

        public object FieldAddress(string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }

        /// <summary>
        /// FSQL's change handler is wired before anything can fill the list. FCommand comes from
        /// the virtual CreateCommand, so descendants supply their own command type. The default
        /// delimiter is ";", and a statement index of -1 means no walk of the statement list has
        /// started.
        /// </summary>
        public TDAScript(Component Owner) : base()
        {
            TComponentHelper.Create(this, Owner);
            FDataSource = new TDataSource(null);
            FSQL = new TStringList();
            ((TStringList)FSQL).OnChange = SQLChanged;
            FCommand = CreateCommand();
            FMacros = new TMacros(null);
            FOnError = null;
            FErrorOffset = 0;
            FDelimiter = ";";
            FCurrDelimiter = FDelimiter;
            FCurrentStatementIdx = -1;
            FSQLActual = true;
            FBuffer = new StringBuilder();
            // True when the component was created in the designer; Loaded resets it.
            FDesignCreate = ((int)TComponentHelper.get_ComponentState(this) & ComponentStateDesigning) != 0;
        }

        /// <summary>
        /// Disposed_ makes a second call do nothing. Destroy runs first and the owned objects are
        /// freed after it; FStatements may be null when Statements was never read.
        /// </summary>
        public virtual void Dispose()
        {
            if (!Disposed_)
            {
                Destroy();
                FParser.Free();
                FMacros.Free();
                FCommand.Free();
                FSQL.Free();
                FDataSource.Free();
                TObjectHelper.Free(FBuffer);
                FSQLParser.Free();
                FStatements?.Free();
                base.Dispose();
                Disposed_ = true;
            }
        }
        /// <summary>
        /// Descendants must override this to supply the parser class. The base reports "Should be
        /// overriden" through __na9e2653a6652c9751c5e0669 and returns null.
        /// </summary>
        protected internal virtual TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass()
        {
            TParser.__n73a5d83052b67db37e7d5dc5 result = null;
            DelphiSystem.__na9e2653a6652c9751c5e0669("Should be overriden", "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 921);
            return result;
        }
        /// <summary>
        /// The connection FCommand actually uses, as resolved by TDBAccessUtils.
        /// </summary>
        protected internal virtual TCustomDAConnection UsedConnection()
        {
            return TDBAccessUtils.UsedConnection(TDBAccessUtils.dj.ld, FCommand);
        }

        /// <summary>
        /// Runs the whole script. While Statements is being built nothing is connected. Otherwise
        /// the data set's connection, or else the command's, must exist; it is connected first and
        /// disconnected in the outer finally, even when a statement throws.
        /// </summary>
        public virtual void Execute()
        {
            if (!FStatementsPopulating)
            {
                if (DataSet != null)
                {
                    if (TDBAccessUtils.UsedConnection(TDBAccessUtils.dj.ld, DataSet) == null)
                    {
                        throw new EDatabaseError(DelphiSystem.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"));
                    }
                    // Controls stay disabled for the whole run and are enabled again in the outer
                    // finally. If connecting fails they are enabled here before the exception
                    // leaves, because the outer try has not been entered yet.
                    DataSet.DisableControls();
                    try
                    {
                        TDBAccessUtils.InternalConnect(TDBAccessUtils.dj.ld, TDBAccessUtils.UsedConnection(TDBAccessUtils.dj.ld, DataSet));
                    }
                    catch
                    {
                        DataSet.EnableControls();
                        throw;
                    }
                }
                else
                {
                    if (TDBAccessUtils.UsedConnection(TDBAccessUtils.dj.ld, FCommand) == null)
                    {
                        throw new EDatabaseError(DelphiSystem.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"));
                    }
                    TDBAccessUtils.InternalConnect(TDBAccessUtils.dj.ld, TDBAccessUtils.UsedConnection(TDBAccessUtils.dj.ld, FCommand));
                }
            }
            try
            {
                // Batching in ExecuteStatement works only while this flag is set, so direct
                // ExecuteNext calls run statements one at a time.
                FAllowOptimization = true;
                try
                {
                    // A delimiter switched by script text during an earlier run is reset to the
                    // configured one.
                    FCurrDelimiter = FDelimiter;
                    while (ExecuteNext()) ;
                    bool BreakExec;
                    // Sends any statements still batched in FBuffer; the break flag is not needed
                    // because the loop has already ended.
                    Flush(out BreakExec);
                }
                finally
                {
                    // The parser is freed so that a later Execute starts from the beginning of the
                    // text.
                    FAllowOptimization = false;
                    object ParserObject = FParser;
                    SysUtils.FreeAndNil(ref ParserObject);
                    FParser = ParserObject as TParser;
                }
            }
            finally
            {
                if (!FStatementsPopulating)
                {
                    if (DataSet != null)
                    {
                        DataSet.EnableControls();
                        TDBAccessUtils.InternalDisconnect(TDBAccessUtils.dj.ld, TDBAccessUtils.UsedConnection(TDBAccessUtils.dj.ld, DataSet));
                    }
                    else
                    {
                        TDBAccessUtils.InternalDisconnect(TDBAccessUtils.dj.ld, TDBAccessUtils.UsedConnection(TDBAccessUtils.dj.ld, FCommand));
                    }
                }
            }
        }

        /// <summary>
        /// The stream is parsed instead of SQL for the length of the call. Close only drops the
        /// reference, so the caller still owns the stream and must free it.
        /// </summary>
        public void ExecuteStream(TStream Stream)
        {
            Open(Stream);
            try
            {
                Execute();
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Opens the file read-only, runs it as a stream and frees the file stream even when
        /// execution fails.
        /// </summary>
        public void ExecuteFile(string FileName)
        {
            TFileStream FileStream = new TFileStream(FileName, SysUtils.fmOpenRead);
            try
            {
                ExecuteStream(FileStream);
            }
            finally
            {
                FileStream.Free();
            }
        }
        /// <summary>
        /// Runs one statement and returns true when one ran and the script should go on. With a
        /// built statement list, no stream and no build in progress, it walks FStatements by index.
        /// Otherwise it keeps FParser between calls and reads tokens until a delimiter or the end
        /// of the text closes a statement.
        /// </summary>
        public virtual bool ExecuteNext()
        {
            // Local Declarations
            bool result = false;
            int StatementType;
            bool isLocalSQL;
            StringBuilder SQLBuilder;
            bool Execute;
            string SQLText = null;
            string StrLimiter;
            string Limiter;
            bool BreakExec;
            bool PrevKeepUsedParams;
            string Lexem;
            int Code;
            bool ratrLocalSQL;
            int tempo;
            // End
            if (!FStatementsPopulating && (FStatements != null) && (FStream == null))
            {
                // An empty list returns false without touching the index.
                if (FStatements.Count > 0)
                {
                    if (FCurrentStatementIdx == -1)
                    {
                        FCurrentStatementIdx = 0;
                    }
                    if (FCurrentStatementIdx <= (FStatements.Count - 1))
                    {
                        try
                        {
                            TDAStatement Statement;
                            Statement = FStatements[FCurrentStatementIdx];
                            ratrLocalSQL = Statement.Omit;
                            // Omit starts from the statement's stored flag, and the statement's
                            // parameters are passed so their values reach the object that runs it.
                            ExecuteStatement(Statement.SQL, Statement.FStatementType, ref ratrLocalSQL, out BreakExec, Statement.FParams);
                            result = !BreakExec;
                        }
                        finally
                        {
                            // The index advances even when the statement throws, so a later call
                            // moves on to the next statement.
                            FCurrentStatementIdx = FCurrentStatementIdx + 1;
                        }
                    }
                    else
                    {
                        // Past the last statement the index goes back to -1 and false is returned,
                        // so the next Execute walks the list from the start. Example: with 2
                        // statements, the first two calls run indexes 0 and 1, and the third
                        // resets to -1 and returns false.
                        FCurrentStatementIdx = -1;
                    }
                }
            }
            else
            {
                // The parser is created only on the first call of a run and then kept, so each
                // call continues from where the previous statement ended.
                if (FParser == null)
                {
                    if (FStream != null)
                    {
                        FParser = CreateParser(FStream);
                    }
                    else
                    {
                        FParser = CreateParser(SysUtils.TrimRight(FSQL.Text));
                    }
                    FParser.OmitBlank = false;
                    FParser.Uppered = false;
                    FParser.QuotedString = true;
                    FParser.AdvancedStringParsing = true;
                }
                SQLBuilder = null;
                StatementType = 0;
                isLocalSQL = false;
                // Per-statement state: delimiter parsing restarts, and the start position is taken
                // from where the parser now stands.
                FDelimiterState = TDelimiterState.dsNone;
                Limiter = "";
                Lexem = "";
                FErrorOffset = 0;
                Code = 0;
                FStartPos = FParser.CurrPos();
                FStartLine = FParser.CurrLine();
                FStartOffset = FParser.CurrCol();
                PrevKeepUsedParams = false;
                // The data set's Debug is replaced by the script's for the length of this call and
                // restored in the finally.
                if (DataSet != null)
                {
                    PrevKeepUsedParams = DataSet.Debug;
                    DataSet.Debug = Debug;
                }
                try
                {
                    SQLBuilder = new StringBuilder();
                    do
                    {
                        // Lexem is left at the last earlier token whose code was neither -107 nor
                        // -108, so a two-character delimiter can be matched across such tokens.
                        if (Code != -107 && Code != -108)
                        {
                            Lexem = FSt;
                        }
                        Code = FParser.GetNext(out FSt);
                        // Delimiter-value parsing works as follows. From dsDelimiter, a -107 token
                        // moves to dsBlank, and the next token of another code moves to dsValue.
                        // Tokens are then gathered into Limiter until one matching FCurrDelimiter
                        // arrives, or a -107 or 0 token when IsBlankEndsDelimeter allows it;
                        // either moves the state to dsSet.
                        if (FDelimiterState == TDelimiterState.dsBlank && Code != -107)
                        {
                            FDelimiterState = TDelimiterState.dsValue;
                        }
                        if (FDelimiterState == TDelimiterState.dsValue)
                        {
                            if (DelphiSystem.__n5c13c701d68c16d38d30a747(FSt, FCurrDelimiter) != 0)
                            {
                                if (Code != -107 && Code != 0)
                                {
                                    Limiter = Limiter + FSt;
                                }
                                else if (IsBlankEndsDelimeter())
                                {
                                    FDelimiterState = TDelimiterState.dsSet;
                                }
                            }
                            else
                            {
                                FDelimiterState = TDelimiterState.dsSet;
                            }
                        }
                        if (FDelimiterState == TDelimiterState.dsDelimiter && Code == -107)
                        {
                            FDelimiterState = TDelimiterState.dsBlank;
                        }
                        // A statement can end on dsSet, at the end of text (code 0), or when the
                        // GetReady hook says so.
                        Execute = FDelimiterState == TDelimiterState.dsSet || Code == 0 || GetReady(Code);
                        if (!Execute && Code != -106)
                        {
                            // With the configured delimiter in force, the delimiter token ends a
                            // statement unless IsSpecificSQL holds for the current type; a "/"
                            // token also ends one when PrevCol is 0.
                            if (DelphiSystem.__n5c13c701d68c16d38d30a747(FCurrDelimiter, FDelimiter) == 0)
                            {
                                Execute = ((DelphiSystem.__n5c13c701d68c16d38d30a747(FSt, FDelimiter) == 0) && !IsSpecificSQL(StatementType)) || (((DelphiSystem.__n5c13c701d68c16d38d30a747(FSt, "/") == 0) && (FParser.PrevCol() == 0)));
                            }
                            else
                            {
                                // With a delimiter switched by the script, the token may match it
                                // whole, "//" may arrive as two "/" tokens, or any two-character
                                // delimiter may be matched as Lexem then FSt, one character each.
                                Execute = (DelphiSystem.__n5c13c701d68c16d38d30a747(FSt, FCurrDelimiter) == 0 || ((DelphiSystem.__n5c13c701d68c16d38d30a747(FCurrDelimiter, "//") == 0 && DelphiSystem.__n5c13c701d68c16d38d30a747(FSt, "/") == 0 && DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, "/") == 0)));
                                if (!Execute)
                                {
                                    StrLimiter = FCurrDelimiter;
                                    tempo = StrLimiter != null ? StrLimiter.Length : 0;
                                    if (tempo == 2)
                                    {
                                        Execute = (DelphiSystem.__n5c13c701d68c16d38d30a747(Lexem, DelphiSystem.__n52585a4b315c98648166f32b(FCurrDelimiter[0])) == 0) && (DelphiSystem.__n5c13c701d68c16d38d30a747(FSt, DelphiSystem.__n52585a4b315c98648166f32b(FCurrDelimiter[1])) == 0);
                                    }
                                }
                            }
                        }
                        if (Execute)
                        {
                            SQLText = SQLBuilder.ToString();

                            // For a delimiter longer than one character, the text is cut through
                            // the call to arguments 1 and length - delimiter length + 1. A
                            // two-character delimiter matched as two tokens already has its first
                            // token in SQLBuilder. Example: SQLText of length 10 with "//" gives
                            // arguments 1 and 9.
                            if (Code != 0)
                            {
                                StrLimiter = FCurrDelimiter;
                                tempo = StrLimiter != null ? StrLimiter.Length : 0;
                                if (tempo > 1)
                                {
                                    SQLText = DelphiSystem.__n96faef23f3f411bd0cf79c45(SQLText, 1, (SQLText != null ? SQLText.Length : 0) - tempo + 1);
                                }
                            }
                            // A statement whose text is blank after trimming is not run unless
                            // GetReady agrees; its tokens then go on into SQLBuilder.
                            Execute = !string.IsNullOrEmpty(SysUtils.Trim(SQLText)) || GetReady(Code);
                        }
                        if (Execute)
                        {
                            // Once a new delimiter value has been read, it becomes the current
                            // delimiter, and the statement that defined it is passed with Omit
                            // set.
                            isLocalSQL = FDelimiterState == TDelimiterState.dsSet || isLocalSQL;
                            if (FDelimiterState == TDelimiterState.dsSet)
                            {
                                FCurrDelimiter = Limiter;
                            }
                            ratrLocalSQL = isLocalSQL;
                            ExecuteStatement(SQLText, StatementType, ref ratrLocalSQL, out BreakExec);
                            isLocalSQL = ratrLocalSQL;
                            // A break requested through the error handling stops the script unless
                            // the statement was omitted. The loop then exits with result false,
                            // which also frees the parser below.
                            if (isLocalSQL == false && BreakExec)
                            {
                                break;
                            }
                            // The next statement starts where the parser now stands.
                            FStmtOffset = FParser.CurrPos();
                            FStartPos = FParser.CurrPos();
                            FStartLine = FParser.CurrLine();
                            FStartOffset = FParser.CurrCol();
                            result = true;
                            break;
                        }
                        else
                        {
                            ratrLocalSQL = isLocalSQL;
                            // CheckLexem lets descendants track the statement type and the omit
                            // flag token by token.
                            CheckLexem(Code, ref StatementType, ref ratrLocalSQL);
                            isLocalSQL = ratrLocalSQL;
                            // With the configured delimiter, a "/" token at PrevCol 0 is left out
                            // of the text.
                            if ((DelphiSystem.__n5c13c701d68c16d38d30a747(FSt, "/") != 0) || (FParser.PrevCol() != 0) || (DelphiSystem.__n5c13c701d68c16d38d30a747(FCurrDelimiter, FDelimiter) != 0))
                            {
                                // Leading -107 tokens are not appended. Instead, FStmtOffset and
                                // the start position move past them, so error offsets and
                                // statement spans begin at the first kept token.
                                if ((Code == -106) || (Code != -107) || (SQLBuilder.Length != 0))
                                {
                                    SQLBuilder.Append(FSt);
                                    // End positions are one before the parser's current position,
                                    // which is the last character of the appended token.
                                    FEndPos = FParser.CurrPos() - 1;
                                    FEndLine = FParser.CurrLine();
                                    FEndOffset = FParser.CurrCol() - 1;
                                }
                                else
                                {
                                    tempo = FStmtOffset;
                                    StrLimiter = FSt;
                                    tempo += StrLimiter != null ? StrLimiter.Length : 0;
                                    FStmtOffset = tempo;

                                    FStartLine = FParser.CurrLine();
                                    FStartPos = FParser.CurrPos();
                                    FStartOffset = FParser.CurrCol();
                                }
                            }
                        }
                    } while (Code != 0);
                    // The text ended without a statement, so the parser is dropped and the next
                    // call starts a new parse.
                    if (!result)
                    {
                        FParser.Free();
                        FParser = null;
                    }
                }
                finally
                {
                    TObjectHelper.Free(SQLBuilder);
                    if (DataSet != null)
                    {
                        DataSet.Debug = PrevKeepUsedParams;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Forgets the parse position so the next ExecuteNext starts again from the beginning of
        /// the text; FStartOffset and FEndOffset are not cleared.
        /// </summary>
        public virtual void BreakExec()
        {
            FParser.Free();
            FParser = null;
            FStmtOffset = 0;
            FStartPos = 0;
            FStartLine = 0;
            FEndPos = 0;
            FEndLine = 0;
        }

        public TMacro FindMacro(string Name)
        {
            return FMacros.FindMacro(Name);
        }

        public TMacro MacroByName(string Name)
        {
            return FMacros.MacroByName(Name);
        }

        /// <summary>
        /// Set from FStmtOffset through CalculateErrorOffset when a statement fails.
        /// </summary>
        public int ErrorOffset()
        {
            return FErrorOffset;
        }
        /// <summary>
        /// Base statement-type tracking: a -108 token at type 0 sets type 2, and type 2 falls back
        /// to 0 at the first token that is neither -108 nor -107. Example: codes -108, -107 and
        /// -108 keep type 2, and a following token of any other code resets it to 0.
        /// </summary>
        protected internal virtual void CheckLexem(int Code, ref int StatementType, ref bool Omit)
        {
            if (Code == -108 && StatementType == 0)
            {
                StatementType = 2;
            }
            else
            if (StatementType == 2 && Code != -108 && Code != -107)
            {
                StatementType = 0;
            }
        }
        /// <summary>
        /// Hook for descendants to end a statement on a given token code; the base never does.
        /// </summary>
        protected internal virtual bool GetReady(int Code)
        {
            return false;
        }
        /// <summary>
        /// Both overloads build the parser through the class returned by GetParserClass.
        /// </summary>
        protected internal virtual TParser CreateParser(string Text)
        {
            return GetParserClass().__n44d8890f883820620ec58307(Text) as TParser;
        }
        protected internal virtual TParser CreateParser(TStream Stream)
        {
            return GetParserClass().__n44d8890f883820620ec58307(Stream) as TParser;
        }
        /// <summary>
        /// Reuses a single parser for SQL text and only replaces its text on later calls; Dispose
        /// frees it.
        /// </summary>
        protected internal virtual TParser GetSQLParser(string Text)
        {
            if (FSQLParser == null)
            {
                FSQLParser = CreateParser(Text);
                FSQLParser.OmitBlank = false;
                FSQLParser.Uppered = false;
            }
            else
            {
                FSQLParser.SetText(Text);
            }
            TParser result = FSQLParser;
            return result;
        }
        /// <summary>
        /// Descendants override this to supply their own command.
        /// </summary>
        protected internal virtual TCustomDASQL CreateCommand()
        {
            return new TCustomDASQL(null);
        }
        /// <summary>
        /// Descendant hooks around each statement that is run; the before hook may change SQL and
        /// Omit.
        /// </summary>
        protected internal virtual void DoBeforeStatementExecute(ref string SQL, int StatementType, ref bool Omit)
        {
        }
        protected internal virtual void DoAfterStatementExecute(ref string SQL, int StatementType)
        {
        }
        /// <summary>
        /// While Statements is being built, only the current span is recorded. Otherwise, for
        /// non-empty SQL, BeforeExecute and then DoBeforeStatementExecute can rewrite or omit it. A
        /// kept statement runs at once, or, with optimization active, is added to FBuffer, flushing
        /// first when CanOptimize refuses it. DoAfterStatementExecute always follows, but
        /// AfterExecute runs only when no exception escaped.
        /// </summary>
        protected internal virtual void ExecuteStatement(string SQL, int StatementType, ref bool Omit, out bool BreakExec, TDAParams Params = null)
        {
            BreakExec = false;
            if (FStatementsPopulating)
            {
                CreateStatement(StatementType, Omit, StartPos, EndPos, StartLine, EndLine, StartOffset, EndOffset);
            }
            else
            if (DelphiSystem.__n5c13c701d68c16d38d30a747(SQL, "") != 0)
            {
                if (FBeforeExecute != null)
                {
                    FBeforeExecute(this, ref SQL, ref Omit);
                }
                DoBeforeStatementExecute(ref SQL, StatementType, ref Omit);
                if (!Omit)
                {
                    try
                    {
                        if (!UseOptimization || (FAllowOptimization == false))
                        {
                            InternalExecute(SQL, out BreakExec, Params);
                        }
                        else
                        {
                            if (!CanOptimize(SQL, StatementType))
                            {
                                Flush(out BreakExec);
                            }
                            // Batched statements are joined by the delimiter and CRLF; "A" then
                            // "B" with ";" give "A;\r\nB". In this mode BreakExec can only come
                            // from Flush.
                            if (FBuffer.Length != 0)
                            {
                                FBuffer.Append(Delimiter);
                                FBuffer.Append("\r\n");
                            }
                            FBuffer.Append(SQL);
                        }
                    }
                    finally
                    {
                        DoAfterStatementExecute(ref SQL, StatementType);
                    }
                    if (FAfterExecute != null)
                    {
                        FAfterExecute(this, SQL);
                    }
                }
            }
        }
        /// <summary>
        /// Adds a TDAStatement with the given span to FStatements.
        /// </summary>
        protected internal virtual void CreateStatement(int StatementType, bool Omit, int StartPos, int EndPos, int StartLine, int EndLine, int StartOffset, int EndOffset)
        {
            FStatements.CreateStatement(StatementType, Omit, StartPos, EndPos, StartLine, EndLine, StartOffset, EndOffset);
        }
        /// <summary>
        /// The base reports the offset where the current statement starts; descendants can refine
        /// it from the exception.
        /// </summary>
        protected internal virtual void CalculateErrorOffset(Exception E)
        {
            FErrorOffset = FStmtOffset;
        }

        protected internal virtual TDAStatements CreateStatementsObject()
        {
            return new TDAStatements(TDAStatement.dw.lp, this);
        }
        /// <summary>
        /// FStatementsPopulating is set around Execute so that ExecuteStatement records statements
        /// instead of running them and no connection is opened. It is cleared even if parsing
        /// throws, which leaves the partly built list in place.
        /// </summary>
        protected internal TDAStatements GetStatements()
        {
            if (FStatements == null)
            {
                FStatements = CreateStatementsObject();
                FStatementsPopulating = true;
                try
                {
                    Execute();
                }
                finally
                {
                    FStatementsPopulating = false;
                }
            }
            TDAStatements result = FStatements;
            return result;
        }
        /// <summary>
        /// One stream at a time: a second Open before Close makes the assertion call. The script
        /// does not own the stream.
        /// </summary>
        protected internal void Open(TStream Stream)
        {
            if (FStream != null)
            {
                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 393);
            }
            FStream = Stream;
        }
        protected internal void Close()
        {
            FStream = null;
        }
        /// <summary>
        /// Statement type 32768 is the one that the configured delimiter does not end.
        /// </summary>
        protected internal virtual bool IsSpecificSQL(int StatementType)
        {
            return (StatementType == 32768);
        }
        /// <summary>
        /// A statement is batched only while the buffer plus the statement stay under 65535
        /// characters. Example: 65000 buffered plus 600 gives 65600, so Flush runs first and the
        /// statement starts a new batch.
        /// </summary>
        protected internal virtual bool CanOptimize(string SQL, int StatementType)
        {
            return FBuffer.Length + ((SQL != null) ? SQL.Length : 0) < 65535;
        }
        /// <summary>
        /// Runs one piece of SQL on the data set when one is set, else on FCommand. Passed
        /// parameter values are loaded first, and each of the executing object's macros is filled
        /// first.
        /// </summary>
        protected internal void InternalExecute(string SQL, out bool BreakExec, TDAParams Params = null)
        {
            int I;
            TMacros UsedMacros;
            Exception E;
            TErrorAction Action;
            TDAParams UsedParams;
            BreakExec = false;
            if (DataSet != null)
            {
                DataSet.SQL.Text = SQL;
                UsedParams = DataSet.Params;
                UsedMacros = DataSet.Macros;
            }
            else
            {
                FCommand.SQL.Text = SQL;
                UsedParams = FCommand.Params;
                UsedMacros = FCommand.Macros;
            }
            if (UsedParams == null)
            {
                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 431);
            }
            if (Params != null)
            {
                UsedParams.AssignValues(Params);
            }
            if (UsedMacros == null)
            {
                DelphiSystem.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DAScript.pas", 435);
            }
            for (I = 0; I <= (UsedMacros.Count - 1); I++)
            {
                // Each macro of the executing object takes the value of the script macro with the
                // same name, looked up with MacroByName.
                UsedMacros[I].Assign(MacroByName(UsedMacros[I].Name));
            }
            try
            {
                if (DataSet != null)
                {
                    DataSet.Execute();
                }
                else
                {
                    FCommand.Execute();
                }
            }
            catch (EAbort E_2)
            {
                // EAbort is passed on unchanged, without OnError or an error offset.
                DelphiSystem.__n27183e02080b4dd4d85181a9 = E_2;
                throw;
            }
            catch (Exception E_3)
            {
                // For other failures the offset is recorded, and OnError may change the default
                // eaException action. eaAbort stops the script through BreakExec and eaFail
                // rethrows. eaException hands the error to the application's handler and goes on,
                // and any other action goes on silently.
                DelphiSystem.__n27183e02080b4dd4d85181a9 = E_3;
                E = E_3;
                CalculateErrorOffset(E);
                Action = TErrorAction.eaException;
                if (FOnError != null)
                {
                    FOnError(this, E, SysUtils.Trim(SQL), ref Action);
                }
                switch (Action)
                {
                    case TErrorAction.eaAbort:
                        {
                            BreakExec = true;
                            break;
                        }

                    case TErrorAction.eaFail:
                        {
                            throw;
                        }

                    case TErrorAction.eaException:
                        {
                            Classes.ApplicationHandleException(E);
                            break;
                        }
                }
                DelphiSystem.__n27183e02080b4dd4d85181a9 = null;
            }
        }
        /// <summary>
        /// Sends the whole buffer as one statement. The buffer is emptied even when that throws, so
        /// a failed batch is not sent again.
        /// </summary>
        protected internal void Flush(out bool BreakExec)
        {
            BreakExec = false;
            try
            {
                if (FBuffer.Length != 0)
                {
                    InternalExecute(FBuffer.ToString(), out BreakExec, null);
                }
            }
            finally
            {
                FBuffer.Length = 0;
            }
        }
        protected internal TDAParams GetParams()
        {
            TDAParams result;
            if (DataSet != null)
            {
                result = DataSet.Params;
            }
            else
            {
                result = FCommand.Params;
            }
            return result;
        }
        /// <summary>
        /// The data source's data set is cast to TCustomDADataSet, so only data sets of that type
        /// fit here.
        /// </summary>
        protected internal TCustomDADataSet GetDataSet()
        {
            return (TCustomDADataSet)FDataSource.DataSet;
        }
        protected internal void SetDataSet(TCustomDADataSet Value)
        {
            FDataSource.DataSet = Value;
        }
    }
}
