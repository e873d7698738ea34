/*
 * Manages an unmanaged block of memory that describes a set of SQL values, one slot per value,
 * each slot holding a type, scale, length, data and indicator pointers, and four name fields.
 * TSQLDA allocates, zero-fills and frees the block, with a small header followed by n slots.
 * TSQLVARAccessor reads and writes one slot's fields at fixed byte offsets, with no copy of their
 * values. TXSQLVARType selects between two slot layouts, vtGDS6 and vtGDS7, which differ in slot
 * size and field offsets. AllocSQLDA must run before any header property or the indexer is used.
 * It creates one accessor per slot and points it into the block, so the accessors share the
 * block's memory and mean nothing once FreeSQLDA or Dispose releases it.
 */
namespace JallaRel.IbDac
{
using System;
using Borland.Delphi;
using Borland.Vcl;
using System.Runtime;
using System.Security;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using JallaRel.Dac.Units;
using JallaRel.Dac;

    [Borland.Delphi.TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TIBCTableInfo : TCRTableInfo
    {
        /// <summary>
        /// Forces the type initializer of Units.IBCClasses to run before this class is first used,
        /// so module-level state there is ready; each class in this file starts the same way.
        /// </summary>
        static TIBCTableInfo()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.IBCClasses).TypeHandle);
        }

        /// <summary>
        /// Passes the owning table list straight to TCRTableInfo; this part of the class adds no
        /// state.
        /// </summary>
        public TIBCTableInfo(TCRTablesInfo Owner) : 
                base(Owner)
        {
        }
    }

    [Borland.Delphi.TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TSQLDA : System.IDisposable
    {
        /// <summary>
        /// Runs the Units.IBCClasses type initializer first, because AllocSQLDA and the slot
        /// offsets use that class's XSQLDA_LENGTH and PtrPad members.
        /// </summary>
        static TSQLDA()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.IBCClasses).TypeHandle);
        }

        /// <summary>
        /// Start of the block allocated by AllocSQLDA with Marshal.AllocHGlobal; IntPtr.Zero means
        /// no block is held. Every header getter and setter reads or writes through this pointer,
        /// so none of them may be used while it is zero.
        /// </summary>
        internal IntPtr FXSQLDA;

        /// <summary>
        /// Layout selector fixed by the constructor; it decides the size passed to XSQLDA_LENGTH,
        /// the Version written, the slot stride and the offsets each accessor uses.
        /// </summary>
        internal TXSQLVARType FXSQLVARType;

        /// <summary>
        /// Accessor i views slot i of the block. AllocSQLDA replaces the whole array and FreeSQLDA
        /// sets it to an empty array, so an accessor taken from the indexer should not be kept
        /// across those calls. It is null until the first AllocSQLDA or FreeSQLDA that finds a
        /// block.
        /// </summary>
        internal TSQLVARAccessor[] FXSQLVARs;

        /// <summary>
        /// Set once Dispose has run FreeSQLDA, so later Dispose calls do nothing.
        /// </summary>
        protected internal bool Disposed_;

        /// <summary>
        /// 16-bit header field at byte offset 0; AllocSQLDA writes 1 for vtGDS6 and 2 for any other
        /// layout.
        /// </summary>
        [Browsable(false)]
        public short Version
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetVersion();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetVersion(value);
            }
        }
        
        [Browsable(false)]
        public string SqldaID
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                string result = default(System.String);
                result = GetSqldaid();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqldaid(value);
            }
        }
        
        /// <summary>
        /// 32-bit header field at offset 12, passed through unchanged; nothing in this file writes
        /// it after the zero fill.
        /// </summary>
        [Browsable(false)]
        public int Sqldabc
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                int result = default(System.Int32);
                result = GetSqldabc();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqldabc(value);
            }
        }
        
        /// <summary>
        /// 16-bit header field at offset 16 holding the slot count the block was sized for.
        /// AllocSQLDA compares it with the requested count to decide whether to reallocate, so
        /// writing it directly changes that decision.
        /// </summary>
        [Browsable(false)]
        public short Sqln
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetSqln();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqln(value);
            }
        }
        
        /// <summary>
        /// 16-bit header field at offset 18. AllocSQLDA sets it equal to Sqln, but writing it does
        /// not affect reallocation, because AllocSQLDA compares only Sqln.
        /// </summary>
        [Browsable(false)]
        public short Sqld
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetSqld();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqld(value);
            }
        }
        
        /// <summary>
        /// Pointer-sized header value read or written at offset 20.
        /// </summary>
        [Browsable(false)]
        public IntPtr SqlVar
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                IntPtr result = System.IntPtr.Zero;
                result = GetSqlvar();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqlvar(value);
            }
        }
        
        /// <summary>
        /// Returns the cached accessor for slot Index without touching the block. An index outside
        /// 0 to Length - 1 throws IndexOutOfRangeException, and before any allocation the null
        /// array throws NullReferenceException.
        /// </summary>
        [Browsable(false)]
        [IndexerName("Vars")]
        public TSQLVARAccessor this[int Index]
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                TSQLVARAccessor result = null;
                result = GetSQLVars(Index);
                return result;
            }
        }
        
        /// <summary>
        /// The header helpers from here down use Marshal reads and writes at fixed byte offsets
        /// from FXSQLDA: 0 for Version, 12 for Sqldabc, 16 for Sqln, 18 for Sqld and 20 for the
        /// pointer field. Reading through a zero FXSQLDA is not guarded here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetVersion()
        {
            short result = default(System.Int16);
            result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLDA);
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetVersion([In] short Value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLDA, Value);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string GetSqldaid()
        {
            return default(System.String);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqldaid([In] string Value)
        {
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal int GetSqldabc()
        {
            int result = default(System.Int32);
            result = System.Runtime.InteropServices.Marshal.ReadInt32(FXSQLDA, 12);
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqldabc([In] int Value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt32(FXSQLDA, 12, Value);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetSqln()
        {
            short result = default(System.Int16);
            result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLDA, 16);
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqln([In] short Value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLDA, 16, Value);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetSqld()
        {
            short result = default(System.Int16);
            result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLDA, 18);
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqld([In] short Value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLDA, 18, Value);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal IntPtr GetSqlvar()
        {
            IntPtr result = default(System.IntPtr);
            result = System.Runtime.InteropServices.Marshal.ReadIntPtr(FXSQLDA, 20);
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqlvar([In] IntPtr Value)
        {
            System.Runtime.InteropServices.Marshal.WriteIntPtr(FXSQLDA, 20, Value);
        }
        
        /// <summary>
        /// Plain array lookup backing the indexer; the accessor it returns is the same object each
        /// time until the next reallocation or free.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal TSQLVARAccessor GetSQLVars(int Index)
        {
            TSQLVARAccessor result = default(JallaRel.IbDac.TSQLVARAccessor);
            result = FXSQLVARs[Index];
            return result;
        }
        
        /// <summary>
        /// Stores only the layout type. No memory is allocated until AllocSQLDA, so FXSQLDA stays
        /// zero and FXSQLVARs stays null until then.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public TSQLDA(TXSQLVARType SQLVARType)
        {
            FXSQLVARType = SQLVARType;
        }
        
        /// <summary>
        /// Releases the block and calls Free on every slot accessor through FreeSQLDA, then records
        /// the disposal so a repeated call is a no-op.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public virtual void Dispose()
        {
            if (!Disposed_) 
            {
                FreeSQLDA();
                Disposed_ = true;
            }
        }
        
        /// <summary>
        /// Makes the block hold exactly n slots, keeping the current block, with its contents, when
        /// it already holds n. Otherwise it frees the old block, allocates and zero-fills a new
        /// one, writes Version, builds one accessor per slot, and records n in Sqln and Sqld.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void AllocSQLDA(int n)
        {
            // The zero test comes first so that Sqln, which reads through FXSQLDA, is evaluated
            // only when a block exists. Example: a block with Sqln 4 is kept for n 4 and
            // reallocated for n 6.
            if (FXSQLDA == System.IntPtr.Zero || Sqln != n) 
            {
                // A negative n leaves the block and the accessors untouched.
                if (n >= 0) 
                {
                    // The previous block and its accessors are released before the new allocation,
                    // so the object holds at most one block at a time.
                    FreeSQLDA();
                    // XSQLDA_LENGTH gives the size for n slots of this layout. The same value
                    // sizes the zero fill below, so every header field, slot field and name length
                    // starts at zero.
                    FXSQLDA = System.Runtime.InteropServices.Marshal.AllocHGlobal(Units.IBCClasses.XSQLDA_LENGTH(n, 
                            FXSQLVARType));
                    JallaRel.Dac.Units.MemUtils.FillChar(FXSQLDA, Units.IBCClasses.XSQLDA_LENGTH(n, FXSQLVARType), 
                            (byte)0);
                    // Version can only be written once the new block exists, which is why this
                    // follows the allocation; vtGDS6 gives 1, any other layout 2.
                    if (FXSQLVARType == TXSQLVARType.vtGDS6) 
                    {
                        Version = 1;
                    }
                    else
                    {
                        Version = 2;
                    }
                    TSQLVARAccessor[] oldVars = FXSQLVARs;
                    int newLength = n < 0 ? 0 : n;
                    TSQLVARAccessor[] newVars = new JallaRel.IbDac.TSQLVARAccessor[newLength];
                    if (n > 0 && oldVars != null)
                    {
                        int copyCount = oldVars.Length > n ? n : oldVars.Length;
                        if (copyCount > 0)
                        {
                            Array.Copy(oldVars, newVars, copyCount);
                        }
                    }
                    FXSQLVARs = newVars;
                    // Every index from 0 to n - 1 receives a new accessor aimed at slot i of the
                    // new block, with the same layout type as the block.
                    for (int i = 0; i < n; i++)
                    {
                        FXSQLVARs[i] = new TSQLVARAccessor();
                        if (FXSQLVARType == TXSQLVARType.vtGDS6) 
                        {
                            // Slot i starts after the 20-byte header. For example, with vtGDS6
                            // slot 2 is at FXSQLDA + 20 + 2 * 152 = FXSQLDA + 324 (24 + 2 * 160 in a 64-bit process).
                            FXSQLVARs[i].SetXSQLVAR(FXSQLDA + 20 + Units.IBCClasses.PtrPad + i * (152 + 2 * Units.IBCClasses.PtrPad), FXSQLVARType);
                        }
                        else
                        {
                            // vtGDS7 slots are 300 bytes apart after the 20-byte header, with no
                            // padding term. For example, slot 2 starts at FXSQLDA + 20 + 600 =
                            // FXSQLDA + 620.
                            FXSQLVARs[i].SetXSQLVAR(FXSQLDA + 20 + i * 300, FXSQLVARType);
                        }
                    }
                    // The counts are written after the zero fill, so Sqln equals n at the next
                    // AllocSQLDA comparison. The short cast keeps only the low 16 bits, so n must
                    // stay within 0 to 32767 for that comparison to match.
                    Sqln = (short)n;
                    Sqld = (short)n;
                }
            }
        }
        
        /// <summary>
        /// Does nothing when no block is held, so it may be called repeatedly, and AllocSQLDA can
        /// call it on first use.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void FreeSQLDA()
        {
            if (FXSQLDA != System.IntPtr.Zero) 
            {
                TSQLVARAccessor[] vars = FXSQLVARs;
                // The count comes from the array itself, so a null array gives zero iterations.
                int count = vars != null ? vars.Length : 0;
                for (int i = 0; i < count; i++)
                {
                    // Each accessor is freed before the memory it points into is released.
                    FXSQLVARs[i].Free();
                }
                // An empty, non-null array remains, so the indexer throws IndexOutOfRangeException
                // rather than NullReferenceException after a free.
                FXSQLVARs = new JallaRel.IbDac.TSQLVARAccessor[0];
                System.Runtime.InteropServices.Marshal.FreeHGlobal(FXSQLDA);
                // A zero pointer is the "no block" state that both AllocSQLDA and this method
                // test.
                FXSQLDA = System.IntPtr.Zero;
            }
        }
        
        /// <summary>
        /// This member and the ones after it forward to Borland.Delphi.TObjectHelper, passing this
        /// instance, or the metaclass argument Self, unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Free()
        {
             Borland.Delphi.TObjectHelper.Free(this);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [return: TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
        public Borland.Delphi.__na21253d601aa31a4612b438b ClassType()
        {
             return Borland.Delphi.TObjectHelper.ClassType(this);
        }
        
        /// <summary>
        /// Class-level queries take the metaclass object Self in place of an instance and hand it
        /// to the matching TObjectHelper method.
        /// </summary>
        [Borland.Delphi.TMethod(4u)]
        public static string ClassName(TSQLDA.MetaTSQLDA Self)
        {
             return Borland.Delphi.TObjectHelper.ClassName(Self);
        }
        
        [Borland.Delphi.TMethod(4u)]
        public static bool ClassNameIs(TSQLDA.MetaTSQLDA Self, [In] string Name)
        {
             return Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
        }
        
        [Borland.Delphi.TMethod(4u)]
        [return: TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
        public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(TSQLDA.MetaTSQLDA Self)
        {
             return Borland.Delphi.TObjectHelper.ClassParent(Self);
        }
        
        [Borland.Delphi.TMethod(4u)]
        public static System.Type ClassInfo(TSQLDA.MetaTSQLDA Self)
        {
             return Borland.Delphi.TObjectHelper.ClassInfo(Self);
        }
        
        [Borland.Delphi.TMethod(4u)]
        public static bool InheritsFrom(TSQLDA.MetaTSQLDA Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass)
        {
             return Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
        }
        
        [Borland.Delphi.TMethod(4u)]
        public static System.Reflection.MemberInfo MethodAddress(TSQLDA.MetaTSQLDA Self, [In] string AName)
        {
             return Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
        }
        
        [Borland.Delphi.TMethod(4u)]
        public static string MethodName(TSQLDA.MetaTSQLDA Self, System.Reflection.MemberInfo ACode)
        {
             return Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
        }
        
        /// <summary>
        /// Field lookup by name is left entirely to TObjectHelper, with this instance as the
        /// target.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object FieldAddress([In] string AName)
        {
             return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
        }
        
        /// <summary>
        /// The message is passed by reference, so whatever TObjectHelper.Dispatch writes into it is
        /// visible to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Dispatch(ref object Message)
        {
             Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
        }
    }

    [Borland.Delphi.TUnitName("JallaRel.IbDac.IBCClasses")]
    public partial class TSQLVARAccessor
    {
        /// <summary>
        /// Same forced initialization of Units.IBCClasses, whose PtrPad member the vtGDS6 offsets
        /// below use.
        /// </summary>
        static TSQLVARAccessor()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.IBCClasses).TypeHandle);
        }

        /// <summary>
        /// Address of this accessor's slot inside a TSQLDA block, set by SetXSQLVAR. The accessor
        /// neither allocates nor frees this memory, so its reads are meaningful only while the
        /// owning block is allocated.
        /// </summary>
        internal IntPtr FXSQLVAR;

        /// <summary>
        /// Copy of the owning block's layout type. Every field getter and setter branches on it:
        /// vtGDS7 takes one set of offsets and any other value takes the vtGDS6 set.
        /// </summary>
        internal TXSQLVARType FXSQLVARType;

        /// <summary>
        /// Reads a name field whose text starts at Offset and whose 16-bit length sits at Offset -
        /// 2. The text is read as ANSI up to the first zero byte and then fitted to the stored
        /// length.
        /// </summary>
        internal string ReadStringValue(int Offset)
        {
            string result = default(System.String);
            result = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(FXSQLVAR + Offset);
            int Len = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, Offset - 2);
            // A null result becomes empty text, so the length fitting below always has a string to
            // work on.
            if( result == null )
            {
                result = string.Empty;
            }
            // Example: text "ABC" with a stored length of 5 gives "ABC  "; text "ABCDEF" with a
            // stored length of 3 gives "ABC"; a freshly zero-filled slot gives "". A negative
            // stored length makes Substring throw ArgumentOutOfRangeException.
            if( Len > result.Length )
            {
                result = result.PadRight(Len);
            }
            else
            {
                result = result.Substring(0, Len);
            }
            return result;
        }
        
        /// <summary>
        /// Writes the character count of Value at Offset - 2 (0 for null), then passes Value, the
        /// text address and that count to CopyBufferAnsi. ReadStringValue trims to the stored
        /// count, so any earlier, longer text left in the field is not returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void WriteStringValue(int Offset, string Value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, Offset - 2, (short)(
                    Value?.Length ?? 0));
            JallaRel.Dac.Units.MemUtils.CopyBufferAnsi(Value, FXSQLVAR + Offset, (uint)(Value?.Length ?? 0));
        }
        
        /// <summary>
        /// Returns the stored type word with bit 0 cleared; IsNullable reports that bit separately.
        /// Example: a stored 449 gives 448 here and true from IsNullable.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetSqlType()
        {
            short result = default(System.Int16);
            short Value = default(System.Int16);
            short NewSqlType = default(System.Int16);
            Value = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR);
            NewSqlType = (short)(Value & ~1);
            result = NewSqlType;
            return result;
        }
        
        /// <summary>
        /// Writes the value unmasked, so bit 0 of Value becomes the IsNullable flag; writing 448
        /// over a stored 449 clears it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqlType([In] short Value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, Value);
        }
        
        /// <summary>
        /// Scale sits at offset 2 in both layouts, so this getter and its setter do not branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetSqlScale()
        {
            short result = default(System.Int16);
            result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 2);
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSQLScale([In] short Value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 2, Value);
        }
        
        /// <summary>
        /// Only the vtGDS7 layout has a precision field, at offset 4. For the other layout the
        /// getter returns 0 and the setter writes nothing, because offset 4 there holds the
        /// subtype.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetSqlPrecision()
        {
            short result = default(System.Int16);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 4);
            }
            else
            {
                result = 0;
            }
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqlPrecision([In] short Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 4, Value);
            }
        }
        
        /// <summary>
        /// The subtype is at offset 6 for vtGDS7 and at offset 4 for vtGDS6, one field earlier
        /// because that layout has no precision.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetSqlSubtype()
        {
            short result = default(System.Int16);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 6);
            }
            else
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 4);
            }
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqlSubtype([In] short Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 6, Value);
            }
            else
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 4, Value);
            }
        }
        
        /// <summary>
        /// The length is stored as 16 bits at offset 8 (vtGDS7) or 6 (vtGDS6) and reinterpreted as
        /// unsigned, so values 32768 to 65535 come back intact; a stored -1 reads as 65535.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal ushort GetSqlLen()
        {
            ushort result = default(System.UInt16);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = (ushort)System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 8);
            }
            else
            {
                result = (ushort)System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 6);
            }
            return result;
        }
        
        /// <summary>
        /// The setter casts back to short, so the round trip with the getter preserves all 16 bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqlLen([In] ushort Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 8, (short)Value);
            }
            else
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 6, (short)Value);
            }
        }
        
        /// <summary>
        /// Pointer-sized data address at offset 12 (vtGDS7) or 8 (vtGDS6). Only the pointer is read
        /// or written here, never the buffer it refers to, and the zero fill leaves it zero until
        /// set.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal IntPtr GetSqlData()
        {
            IntPtr result = default(System.IntPtr);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = System.Runtime.InteropServices.Marshal.ReadIntPtr(FXSQLVAR, 12);
            }
            else
            {
                result = System.Runtime.InteropServices.Marshal.ReadIntPtr(FXSQLVAR, 8);
            }
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqlData([In] IntPtr Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                System.Runtime.InteropServices.Marshal.WriteIntPtr(FXSQLVAR, 12, Value);
            }
            else
            {
                System.Runtime.InteropServices.Marshal.WriteIntPtr(FXSQLVAR, 8, Value);
            }
        }
        
        /// <summary>
        /// Pointer-sized indicator address at offset 16 for vtGDS7 and at 12 + PtrPad for vtGDS6.
        /// Like sqldata, only the address is handled here.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal IntPtr GetSqlInd()
        {
            IntPtr result = default(System.IntPtr);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = System.Runtime.InteropServices.Marshal.ReadIntPtr(FXSQLVAR, 16);
            }
            else
            {
                result = System.Runtime.InteropServices.Marshal.ReadIntPtr(FXSQLVAR, 12 + Units.IBCClasses.PtrPad);
            }
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqlInd([In] IntPtr Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                System.Runtime.InteropServices.Marshal.WriteIntPtr(FXSQLVAR, 16, Value);
            }
            else
            {
                System.Runtime.InteropServices.Marshal.WriteIntPtr(FXSQLVAR, 12 + Units.IBCClasses.PtrPad, Value);
            }
        }
        
        /// <summary>
        /// Each name field has its 16-bit length just before its text: vtGDS7 at 20/22, 90/92,
        /// 160/162 and 230/232, and vtGDS6 at 16/18, 50/52, 84/86 and 118/120 (each 2 * PtrPad later in a
        /// 64-bit process, as sqlind is PtrPad later). The lengths must be
        /// kept consistent with the text that follows.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetSqlName_length()
        {
            short result = default(System.Int16);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 20);
            }
            else
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 16 + 2 * Units.IBCClasses.PtrPad);
            }
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqlName_length([In] short Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 20, Value);
            }
            else
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 16 + 2 * Units.IBCClasses.PtrPad, Value);
            }
        }
        
        /// <summary>
        /// The text begins two bytes after the length field that GetSqlName_length reads, and
        /// ReadStringValue fits it to that length.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string GetSqlName()
        {
            string result = default(System.String);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = ReadStringValue(22);
            }
            else
            {
                result = ReadStringValue(18 + 2 * Units.IBCClasses.PtrPad);
            }
            return result;
        }
        
        /// <summary>
        /// WriteStringValue also rewrites the length field, so sqlname_length does not need a
        /// separate write after this.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetSqlName([In] string Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                WriteStringValue(22, Value);
            }
            else
            {
                WriteStringValue(18 + 2 * Units.IBCClasses.PtrPad, Value);
            }
        }
        
        /// <summary>
        /// Length of the second name field, which follows the same length-then-text scheme as
        /// sqlname.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetRelName_Length()
        {
            short result = default(System.Int16);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 90);
            }
            else
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 50 + 2 * Units.IBCClasses.PtrPad);
            }
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetRelName_Length([In] short Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 90, Value);
            }
            else
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 50 + 2 * Units.IBCClasses.PtrPad, Value);
            }
        }
        
        /// <summary>
        /// Text for the second name field, read two bytes after its length and fitted to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string GetRelName()
        {
            string result = default(System.String);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = ReadStringValue(92);
            }
            else
            {
                result = ReadStringValue(52 + 2 * Units.IBCClasses.PtrPad);
            }
            return result;
        }
        
        /// <summary>
        /// Updates both the text and its length in one call.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetRelName([In] string Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                WriteStringValue(92, Value);
            }
            else
            {
                WriteStringValue(52 + 2 * Units.IBCClasses.PtrPad, Value);
            }
        }
        
        /// <summary>
        /// Length of the third name field; vtGDS7 fields are 70 bytes apart (20, 90, 160, 230) and
        /// vtGDS6 fields 34 bytes apart (16, 50, 84, 118).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetOwnName_Length()
        {
            short result = default(System.Int16);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 160);
            }
            else
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 84 + 2 * Units.IBCClasses.PtrPad);
            }
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetOwnName_Length([In] short Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 160, Value);
            }
            else
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 84 + 2 * Units.IBCClasses.PtrPad, Value);
            }
        }
        
        /// <summary>
        /// Text for the third name field, read two bytes after its length.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string GetOwnName()
        {
            string result = default(System.String);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = ReadStringValue(162);
            }
            else
            {
                result = ReadStringValue(86 + 2 * Units.IBCClasses.PtrPad);
            }
            return result;
        }
        
        /// <summary>
        /// Writes the text and its length together, keeping them consistent.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetOwnName([In] string Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                WriteStringValue(162, Value);
            }
            else
            {
                WriteStringValue(86 + 2 * Units.IBCClasses.PtrPad, Value);
            }
        }
        
        /// <summary>
        /// Length of the fourth and last name field in the slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal short GetAliasName_Length()
        {
            short result = default(System.Int16);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 230);
            }
            else
            {
                result = System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR, 118 + 2 * Units.IBCClasses.PtrPad);
            }
            return result;
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetAliasName_Length([In] short Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 230, Value);
            }
            else
            {
                System.Runtime.InteropServices.Marshal.WriteInt16(FXSQLVAR, 118 + 2 * Units.IBCClasses.PtrPad, Value);
            }
        }
        
        /// <summary>
        /// Text for the fourth name field, fitted to its stored length.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal string GetAliasName()
        {
            string result = default(System.String);
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                result = ReadStringValue(232);
            }
            else
            {
                result = ReadStringValue(120 + 2 * Units.IBCClasses.PtrPad);
            }
            return result;
        }
        
        /// <summary>
        /// As with the other names, the length at Offset - 2 is rewritten along with the text.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void SetAliasName([In] string Value)
        {
            if (FXSQLVARType == TXSQLVARType.vtGDS7) 
            {
                WriteStringValue(232, Value);
            }
            else
            {
                WriteStringValue(120 + 2 * Units.IBCClasses.PtrPad, Value);
            }
        }
        
        /// <summary>
        /// Tests bit 0 of the raw type word at offset 0, the bit that GetSqlType masks out; a
        /// zero-filled slot reads as false.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal bool GetIsNullable()
        {
            bool result = default(System.Boolean);
            result = (System.Runtime.InteropServices.Marshal.ReadInt16(FXSQLVAR) & 1) == 1;
            return result;
        }
        
        /// <summary>
        /// Points the accessor at a slot and records its layout; AllocSQLDA calls it for every new
        /// accessor. Until it runs, FXSQLVAR is zero and any field access would read through a null
        /// address.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected internal void SetXSQLVAR(IntPtr XSQLVAR, TXSQLVARType XSQLVARType)
        {
            FXSQLVAR = XSQLVAR;
            FXSQLVARType = XSQLVARType;
        }
        
        /// <summary>
        /// These public properties use the lower-case field names and forward to the Get and Set
        /// pairs above. Nothing is cached, so each access reads or writes the unmanaged slot
        /// directly.
        /// </summary>
        [Browsable(false)]
        public short sqltype
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetSqlType();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqlType(value);
            }
        }
        
        [Browsable(false)]
        public short sqlscale
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetSqlScale();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSQLScale(value);
            }
        }
        
        [Browsable(false)]
        public short sqlprecision
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetSqlPrecision();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqlPrecision(value);
            }
        }
        
        [Browsable(false)]
        public short sqlsubtype
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetSqlSubtype();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqlSubtype(value);
            }
        }
        
        /// <summary>
        /// Unsigned view of the 16-bit length field, with the layout-dependent offset chosen by
        /// GetSqlLen.
        /// </summary>
        [Browsable(false)]
        public ushort sqllen
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                ushort result = default(System.UInt16);
                result = GetSqlLen();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqlLen(value);
            }
        }
        
        [Browsable(false)]
        public IntPtr sqldata
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                IntPtr result = System.IntPtr.Zero;
                result = GetSqlData();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqlData(value);
            }
        }
        
        [Browsable(false)]
        public IntPtr sqlind
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                IntPtr result = System.IntPtr.Zero;
                result = GetSqlInd();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqlInd(value);
            }
        }
        
        /// <summary>
        /// Writing this alone changes how much of the existing sqlname text ReadStringValue
        /// returns, or how many spaces it pads with.
        /// </summary>
        [Browsable(false)]
        public short sqlname_length
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetSqlName_length();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqlName_length(value);
            }
        }
        
        /// <summary>
        /// The setter writes both the text and its length field.
        /// </summary>
        [Browsable(false)]
        public string sqlname
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                string result = default(System.String);
                result = GetSqlName();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetSqlName(value);
            }
        }
        
        [Browsable(false)]
        public short relname_length
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetRelName_Length();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetRelName_Length(value);
            }
        }
        
        [Browsable(false)]
        public string relname
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                string result = default(System.String);
                result = GetRelName();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetRelName(value);
            }
        }
        
        [Browsable(false)]
        public short ownname_length
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetOwnName_Length();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetOwnName_Length(value);
            }
        }
        
        [Browsable(false)]
        public string ownname
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                string result = default(System.String);
                result = GetOwnName();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetOwnName(value);
            }
        }
        
        [Browsable(false)]
        public short aliasname_length
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                short result = default(System.Int16);
                result = GetAliasName_Length();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetAliasName_Length(value);
            }
        }
        
        [Browsable(false)]
        public string aliasname
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                string result = default(System.String);
                result = GetAliasName();
                return result;
            }
            
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            [param: In]
            set
            {
                SetAliasName(value);
            }
        }
        
        /// <summary>
        /// Read-only; the flag changes only through bit 0 of a value written to sqltype.
        /// </summary>
        [Browsable(false)]
        public bool IsNullable
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get
            {
                bool result = default(System.Boolean);
                result = GetIsNullable();
                return result;
            }
        }
        
        /// <summary>
        /// This member and the ones after it forward to TObjectHelper, passing this instance or the
        /// metaclass argument Self, exactly as TSQLDA does.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Free()
        {
             Borland.Delphi.TObjectHelper.Free(this);
        }
        
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        [return: TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
        public Borland.Delphi.__na21253d601aa31a4612b438b ClassType()
        {
             return Borland.Delphi.TObjectHelper.ClassType(this);
        }
        
        /// <summary>
        /// Class-level queries take the TSQLVARAccessor metaclass object rather than an instance.
        /// </summary>
        [Borland.Delphi.TMethod(4u)]
        public static string ClassName(TSQLVARAccessor.MetaTSQLVARAccessor Self)
        {
             return Borland.Delphi.TObjectHelper.ClassName(Self);
        }
        
        [Borland.Delphi.TMethod(4u)]
        public static bool ClassNameIs(TSQLVARAccessor.MetaTSQLVARAccessor Self, [In] string Name)
        {
             return Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
        }
        
        [Borland.Delphi.TMethod(4u)]
        [return: TAliasType(typeof(Borland.Delphi.__na21253d601aa31a4612b438b))]
        public static Borland.Delphi.__na21253d601aa31a4612b438b ClassParent(TSQLVARAccessor.MetaTSQLVARAccessor Self)
        {
             return Borland.Delphi.TObjectHelper.ClassParent(Self);
        }
        
        [Borland.Delphi.TMethod(4u)]
        public static System.Type ClassInfo(TSQLVARAccessor.MetaTSQLVARAccessor Self)
        {
             return Borland.Delphi.TObjectHelper.ClassInfo(Self);
        }
        
        [Borland.Delphi.TMethod(4u)]
        public static bool InheritsFrom(TSQLVARAccessor.MetaTSQLVARAccessor Self, Borland.Delphi.__na21253d601aa31a4612b438b AClass)
        {
             return Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
        }
        
        /// <summary>
        /// The method lookup by name is resolved by TObjectHelper against the metaclass given in
        /// Self.
        /// </summary>
        [Borland.Delphi.TMethod(4u)]
        public static System.Reflection.MemberInfo MethodAddress(TSQLVARAccessor.MetaTSQLVARAccessor Self, [In] string 
                AName)
        {
             return Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
        }
        
        [Borland.Delphi.TMethod(4u)]
        public static string MethodName(TSQLVARAccessor.MetaTSQLVARAccessor Self, System.Reflection.MemberInfo ACode)
        {
             return Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
        }
        
        /// <summary>
        /// Field lookup by name is delegated with this instance as the target.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public object FieldAddress([In] string AName)
        {
             return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
        }
        
        /// <summary>
        /// The message is passed by reference, so any change made by TObjectHelper.Dispatch reaches
        /// the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Dispatch(ref object Message)
        {
             Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
        }
    }
}
