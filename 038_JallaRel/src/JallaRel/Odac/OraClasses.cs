/*
 * Normalises Oracle object names and wraps OCI change-notification subscriptions along with the
 * change lists they deliver. NormalizeName splits a name at '.' and then '@', recursing on each
 * part, and upper-cases, quotes or unquotes each part. TOCIChangeNotification keeps one
 * subscription handle, creates it on demand, toggles it, and frees it either on request or when a
 * deregistration event arrives. Its callback posts a window message that carries GC handles to
 * itself and to the decoded change. TCustomNotifyChanges turns an OCI collection into an array of
 * items, and table changes own their row-change lists, which they free when disposed.
 */
namespace JallaRel.Odac
{
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac;
    using JallaRel.Dac.Units;
    using JallaRel.Odac.Units;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public partial class TOCITableInfo : TCRTableInfo
    {
        public TOCITableInfo(TCRTablesInfo Owner) : base(Owner) { }
        /// <summary>
        /// Splits at the first separator and recurses on both halves, so each part is normalised on
        /// its own and joined back with the same separator. Dot splitting is checked before '@', so
        /// "scott.emp@link" becomes "scott" and "emp@link", and the right half is then split at
        /// '@'. Unquoted parts end up as "SCOTT.EMP@LINK" unless quoting is forced.
        /// </summary>
        public static string NormalizeName(TOCITableInfo.cf Self, string Value, char LeftQ, char RightQ, bool QuoteNames, bool UnQuoteNames)
        {
            string s;
            int index, iP;
            // For a quoted name the search looks for the closing quote followed by the separator.
            // Pos is 1-based and returns the position of the quote, so that value is already the
            // 0-based index of the separator: in "\"A\".\"B\"" it is 3, which gives "\"A\"" and
            // "\"B\"".
            if (Self.IsQuoted(Value))
            {
                index = Borland.Delphi.Units.System.Pos(RightQ + ".", Value);
                iP = Borland.Delphi.Units.System.Pos(RightQ + "@", Value);
            }
            else
            {
                // For an unquoted name, Pos is 1-based, so subtracting one gives the 0-based
                // separator index: "scott.emp" gives 5. When no separator is found the result is
                // -1, and a name that begins with the separator gives 0. Neither case splits.
                index = Borland.Delphi.Units.System.Pos(".", Value) - 1;
                iP = Borland.Delphi.Units.System.Pos("@", Value) - 1;
            }
            // A positive index is required, so an empty left half is never produced, and a name
            // without a usable separator falls through to single-part handling.
            if (index > 0)
                s = NormalizeName(Self, Value.Substring(0, index), LeftQ, RightQ, QuoteNames, UnQuoteNames) + '.' + NormalizeName(Self, Value.Substring(index + 1), LeftQ, RightQ, QuoteNames, UnQuoteNames);
            else
            {
                if (iP > 0)
                    s = NormalizeName(Self, Value.Substring(0, iP), LeftQ, RightQ, QuoteNames, UnQuoteNames) + '@' + NormalizeName(Self, Value.Substring(iP + 1), LeftQ, RightQ, QuoteNames, UnQuoteNames);
                else
                {
                    // Unquoted names are upper-cased to match the server's folding of unquoted
                    // identifiers, also when QuoteNames is set, so the quoted name still refers
                    // to the same object.
                    if (!Self.IsQuoted(Value))
                        Value = MemUtils.AnsiUpperCase(Value);
                    // UnQuoteNames takes precedence over QuoteNames, so a caller that passes both
                    // gets an unquoted name.
                    if (UnQuoteNames)
                        s = TCRTableInfo.UnQuote(Self, Value);
                    else
                    {
                        // With QuoteNames off, a part is still quoted when QuotesNeeded reports
                        // that it needs quotes. Otherwise the upper-cased or already quoted text
                        // is returned unchanged.
                        if (QuoteNames || Self.QuotesNeeded(Value))
                            s = TCRTableInfo.Quote(Self, Value, LeftQ, RightQ);
                        else
                            s = Value;
                    }
                }
            }
            return s;
        }
        /// <summary>
        /// Convenience overload that uses Self's own left and right quote characters instead of
        /// explicit ones.
        /// </summary>
        public static string NormalizeName(TOCITableInfo.cf Self, string Value, bool QuoteNames, bool UnQuoteNames)
        {
            return NormalizeName(Self, Value, Self.LeftQuote(), Self.RightQuote(), QuoteNames, UnQuoteNames);
        }
    }

    public partial class TOCIChangeNotification : IDisposable
    {
        /// <summary>
        /// A new notification starts enabled and reports inserts, updates and deletes. No
        /// subscription handle exists until GetSubscriptionHandle is called.
        /// </summary>
        public TOCIChangeNotification()
        {
            FEnabled = true;
            FOperations = TChangeNotifyDMLOperations.cnoInsert | TChangeNotifyDMLOperations.cnoUpdate | TChangeNotifyDMLOperations.cnoDelete;
        }
        /// <summary>
        /// Lazily allocated GC handle to this object. It is sent as the message wParam so that the
        /// window side can recover the notification instance.
        /// </summary>
        internal IntPtr FGCHandle;
        internal bool FEnabled;
        internal bool FPersistent;
        internal int FTimeOut;
        internal TChangeNotifyDMLOperations FOperations;
        internal TChangeNotifyCallback FOnChange;
        /// <summary>
        /// Non-zero only while a subscription is registered. IsActive, SetEnabled and Unregister
        /// all branch on this value.
        /// </summary>
        internal IntPtr hOCISubscription;
        internal IntPtr hWindow;
        protected internal bool Disposed_;
        internal IntPtr GetGCHandle()
        {
            IntPtr result;
            if (FGCHandle == IntPtr.Zero)
                FGCHandle = MemUtils.AllocGCHandle(this, false);
            result = FGCHandle;
            return result;
        }
        /// <summary>
        /// The OCI enable or disable call is made only when a subscription exists and the state
        /// actually changes. Without a subscription only the flag is stored, so repeated calls with
        /// the same value make no OCI calls.
        /// </summary>
        internal void SetEnabled(bool Value)
        {
            if (hOCISubscription != IntPtr.Zero)
            {
                if (FEnabled && !Value)
                    OraCall.Check(OraCall.OCISubscriptionDisable(hOCISubscription, OraCall.hOCIError, 0u), IntPtr.Zero);
                if (!FEnabled && Value)
                    OraCall.Check(OraCall.OCISubscriptionEnable(hOCISubscription, OraCall.hOCIError, 0u), IntPtr.Zero);
            }
            FEnabled = Value;
        }
        /// <summary>
        /// Called with the OCI change descriptor. On a deregistration event the subscription handle
        /// is freed and zeroed, so IsActive returns false and a later GetSubscriptionHandle
        /// registers again.
        /// </summary>
        internal int CallbackChangeNotify(IntPtr pCtx, IntPtr pSubscrHp, IntPtr pPayload, uint iPayloadLen, IntPtr pDescriptor, uint iMode)
        {
            TNotifyChange NotifyChange = new TNotifyChange(pDescriptor);
            if (NotifyChange.NotifyType == TChangeNotifyEventType.cneDereg)
            {
                OraCall.OCIHandleFree(hOCISubscription, OraCall.OCI_HTYPE_SUBSCRIPTION);
                hOCISubscription = IntPtr.Zero;
            }
            // When a handler is assigned, message 1029 is posted to hWindow. The wParam is this
            // object's GC handle and the lParam is a newly allocated GC handle to the decoded
            // change, and that handle goes to whoever processes the message. The callback then
            // returns 0 whether or not a message is sent.
            if (FOnChange != null)
                Borland.Vcl.Units.Windows.PostMessage(hWindow, 1029u, (IntPtr)GCHandle, (IntPtr)MemUtils.AllocGCHandle(NotifyChange, false));
            int result = 0;
            return result;
        }
        /// <summary>
        /// Maps numeric property codes to settings and returns false for any unknown code after
        /// asserting with that code's text.
        /// </summary>
        public bool SetProp(int Prop, [In] [Variant] object Value)
        {
            bool result = true;
            switch (Prop)
            {
                case 1035:
                    {
                        SetEnabled(Convert.ToBoolean(Value));
                        break;
                    }
                case 1036:
                    {
                        FTimeOut = Convert.ToInt32(Value);
                        break;
                    }
                case 1037:
                    {
                        FPersistent = Convert.ToBoolean(Value);
                        break;
                    }
                case 1038:
                    {
                        // Only the low byte of the integer is kept before the cast to the
                        // operation flags, so for example 263 becomes 7.
                        FOperations = (TChangeNotifyDMLOperations)unchecked((byte)Convert.ToInt32(Value));
                        break;
                    }
                default:
                    {
                        Borland.Delphi.Units.System._Assert(Borland.Vcl.Units.SysUtils.IntToStr(Prop), "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 5614);
                        result = false;
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// No property is readable here: every call asserts, leaves Value unchanged and returns
        /// false.
        /// </summary>
        public bool GetProp(int Prop, [Variant] ref object Value)
        {
            Borland.Delphi.Units.System._Assert(Borland.Vcl.Units.SysUtils.IntToStr(Prop), "D:\\Projects\\Delphi\\Odac\\Source\\OraClasses.pas", 5621);
            bool result = false;
            return result;
        }
        protected internal IntPtr GCHandle => GetGCHandle();
        /// <summary>
        /// Registers on first use through the given connection and returns the same handle on later
        /// calls until Unregister or a deregistration event clears it.
        /// </summary>
        public IntPtr GetSubscriptionHandle(TOCIConnection Connection)
        {
            IntPtr result;
            if (hOCISubscription == IntPtr.Zero)
            {
                Register(Connection);
            }
            result = hOCISubscription;
            return result;
        }
        /// <summary>
        /// The subscription is unregistered on the connection's service context before its handle
        /// is freed, and the field is then zeroed so that a second call does nothing. Any OCI error
        /// raised by Check stops the sequence at that step.
        /// </summary>
        public void Unregister(TOCIConnection Connection)
        {
            if (hOCISubscription != IntPtr.Zero)
            {
                OraCall.Check(OraCall.OCISubscriptionUnRegister(Connection.GetSvcCtx(), hOCISubscription, OraCall.hOCIError, 0u), IntPtr.Zero);
                OraCall.Check(OraCall.OCIHandleFree(hOCISubscription, OraCall.OCI_HTYPE_SUBSCRIPTION), IntPtr.Zero);
                hOCISubscription = IntPtr.Zero;
            }
        }
        public bool IsActive()
        {
            bool result = hOCISubscription != IntPtr.Zero;
            return result;
        }
        /// <summary>
        /// Only one handler is held: add replaces any existing handler instead of chaining, and
        /// remove clears it only when the same delegate is passed.
        /// </summary>
        [Browsable(false)]
        public event TChangeNotifyCallback OnChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnChange(value);
            }
            remove
            {
                if (FOnChange == value)
                    set_OnChange(null);
            }
        }
        /// <summary>
        /// Synchronized, so reads and writes of FOnChange lock on this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TChangeNotifyCallback get_OnChange()
        {
            TChangeNotifyCallback result = FOnChange;
            return result;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnChange(TChangeNotifyCallback Value)
        {
            FOnChange = Value;
        }
        /// <summary>
        /// This and the following members pass Delphi-style object services through to
        /// TObjectHelper, using this instance or the class reference Self.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        [return: TAliasType(typeof(TClass))]
        public TClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        public static string ClassName(TOCIChangeNotification.cg Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        public static bool ClassNameIs(TOCIChangeNotification.cg Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        [return: TAliasType(typeof(TClass))]
        public static TClass ClassParent(TOCIChangeNotification.cg Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        public static Type ClassInfo(TOCIChangeNotification.cg Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        public static bool InheritsFrom(TOCIChangeNotification.cg Self, TClass AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        public static MemberInfo MethodAddress(TOCIChangeNotification.cg Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        public static string MethodName(TOCIChangeNotification.cg Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
    }

    public partial class TNotifyTableChanges : TCustomNotifyChanges
    {
        /// <summary>
        /// The indexer throws for an index outside 0..Count-1, and the as-cast yields null if the
        /// stored item is not a table change.
        /// </summary>
        internal TNotifyTableChange GetChanges(int Index)
        {
            TNotifyTableChange result = FItems[Index] as TNotifyTableChange;
            return result;
        }
        /// <summary>
        /// Called by the base constructor once for each collection element, so every item in this
        /// list is a TNotifyTableChange.
        /// </summary>
        protected internal override object CreateItem(IntPtr ChangeDescriptor)
        {
            TNotifyTableChange result = new TNotifyTableChange(ChangeDescriptor);
            return result;
        }
        [IndexerName("Changes")]
        [Browsable(false)]
        public TNotifyTableChange this[int Index] => GetChanges(Index);
        public TNotifyTableChanges(IntPtr OCIColl) : base(OCIColl) { }
    }

    public abstract partial class TCustomNotifyChanges : IDisposable
    {
        /// <summary>
        /// Reads the collection size and fetches each element by index. The element slot holds a
        /// pointer to the change descriptor, so ReadIntPtr dereferences it once before CreateItem.
        /// CreateItem runs inside the base constructor, before any derived constructor body, so
        /// overrides must not rely on derived fields.
        /// </summary>
        public TCustomNotifyChanges(IntPtr OCIColl)
        {
            int OCILen = 0;
            int Exists = 0;
            IntPtr Elem = IntPtr.Zero;
            IntPtr ElemInd = IntPtr.Zero;
            OraCall.Check(OraCall.OCICollSize(OraCall.hOCIEnv, OraCall.hOCIError, OCIColl, ref OCILen), IntPtr.Zero);
            // A non-positive size yields an empty array, so Count is 0 and the loop does not run.
            FItems = new object[OCILen > 0 ? OCILen : 0];
            for (int I = 0; I < OCILen; I++)
            {
                OraCall.Check(OraCall.OCICollGetElem(OraCall.hOCIEnv, OraCall.hOCIError, OCIColl, I, ref Exists, ref Elem, ref ElemInd), IntPtr.Zero);
                FItems[I] = CreateItem(Marshal.ReadIntPtr(Elem));
            }
        }
        protected internal object[] FItems;
        protected internal bool Disposed_;
        protected internal abstract object CreateItem(IntPtr ChangeDescriptor);
        /// <summary>
        /// Returns 0 when FItems is null. After Dispose the array is kept, so Count still reports
        /// the original length.
        /// </summary>
        internal int GetCount()
        {
            int result;
            object[] dc = FItems;
            result = dc?.Length ?? 0;
            return result;
        }
        /// <summary>
        /// Frees every item once and sets Disposed_, so a second Dispose does nothing. The items
        /// must not be used after this call.
        /// </summary>
        public virtual void Dispose()
        {
            if (!Disposed_)
            {
                int Count = FItems?.Length ?? 0;
                for (int I = 0; I < Count; I++)
                    TObjectHelper.Free(FItems[I]);

                Disposed_ = true;
            }
        }
        [Browsable(false)]
        public int Count => GetCount();
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        [return: TAliasType(typeof(TClass))]
        public TClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        public static string ClassName(TCustomNotifyChanges.ci Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        public static bool ClassNameIs(TCustomNotifyChanges.ci Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        [return: TAliasType(typeof(TClass))]
        public static TClass ClassParent(TCustomNotifyChanges.ci Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        public static Type ClassInfo(TCustomNotifyChanges.ci Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        public static bool InheritsFrom(TCustomNotifyChanges.ci Self, TClass AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        public static MemberInfo MethodAddress(TCustomNotifyChanges.ci Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        public static string MethodName(TCustomNotifyChanges.ci Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
    }

    public partial class TNotifyTableChange : IDisposable
    {
        internal string FTableName;
        internal TChangeNotifyOperations FOperations;
        internal TNotifyRowChanges FRowChanges;
        protected internal bool Disposed_;
        /// <summary>
        /// Disposing a table change frees its row-change list, which in turn frees each row change,
        /// so RowChanges must not be read afterwards. A second Dispose does nothing.
        /// </summary>
        public virtual void Dispose()
        {
            if (!Disposed_)
            {
                FRowChanges.Free();
                Disposed_ = true;
            }
        }
        [Browsable(false)]
        public string TableName
        {
            get
            {
                string result = FTableName;
                return result;
            }
        }
        [Browsable(false)]
        public TChangeNotifyOperations Operations
        {
            get
            {
                TChangeNotifyOperations result = FOperations;
                return result;
            }
        }
        [Browsable(false)]
        public TNotifyRowChanges RowChanges
        {
            get
            {
                TNotifyRowChanges result = FRowChanges;
                return result;
            }
        }
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        [return: TAliasType(typeof(TClass))]
        public TClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        public static string ClassName(TNotifyTableChange.cj Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        public static bool ClassNameIs(TNotifyTableChange.cj Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        [return: TAliasType(typeof(TClass))]
        public static TClass ClassParent(TNotifyTableChange.cj Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        public static Type ClassInfo(TNotifyTableChange.cj Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        public static bool InheritsFrom(TNotifyTableChange.cj Self, TClass AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        public static MemberInfo MethodAddress(TNotifyTableChange.cj Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        public static string MethodName(TNotifyTableChange.cj Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
    }

    public partial class TNotifyRowChanges : TCustomNotifyChanges
    {
        /// <summary>
        /// Same lookup as the table-change list, but the as-cast targets TNotifyRowChange.
        /// </summary>
        internal TNotifyRowChange GetChanges(int Index)
        {
            TNotifyRowChange result = FItems[Index] as TNotifyRowChange;
            return result;
        }
        protected internal override object CreateItem(IntPtr ChangeDescriptor)
        {
            TNotifyRowChange result = new TNotifyRowChange(ChangeDescriptor);
            return result;
        }
        [IndexerName("Changes")]
        [Browsable(false)]
        public TNotifyRowChange this[int Index] => GetChanges(Index);
        public TNotifyRowChanges(IntPtr OCIColl) : base(OCIColl) { }
    }

    public partial class TNotifyRowChange
    {
        /// <summary>
        /// Row identifier string as reported for the changed row. TNotifyRowChange owns no nested
        /// list, so it has no Dispose.
        /// </summary>
        internal string FRowId;
        internal TChangeNotifyOperations FOperations;
        [Browsable(false)]
        public string RowId
        {
            get
            {
                string result = FRowId;
                return result;
            }
        }
        [Browsable(false)]
        public TChangeNotifyOperations Operations
        {
            get
            {
                TChangeNotifyOperations result = FOperations;
                return result;
            }
        }
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        [return: TAliasType(typeof(TClass))]
        public TClass ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        public static string ClassName(TNotifyRowChange.cl Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        public static bool ClassNameIs(TNotifyRowChange.cl Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        [return: TAliasType(typeof(TClass))]
        public static TClass ClassParent(TNotifyRowChange.cl Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        public static Type ClassInfo(TNotifyRowChange.cl Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        public static bool InheritsFrom(TNotifyRowChange.cl Self, TClass AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        public static MemberInfo MethodAddress(TNotifyRowChange.cl Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        public static string MethodName(TNotifyRowChange.cl Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
    }
}
