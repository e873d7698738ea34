/*
 * Keeps the list of named macros that appear in a SQL text and substitutes their values back into
 * that text. TMacros.Scan tokenizes the SQL with a replaceable parser class and rebuilds the list
 * in order of first appearance, carrying over Value and Active from same-named macros already
 * present. Expand then writes out the SQL with each known macro replaced by its value. Setting a
 * macro's Value or Active reaches the owning dataset or SQL component through TMacro.NotifyOwner,
 * and collection updates make the owner reassemble its SQL. ReadBinaryData restores stored values
 * onto macros that already exist, so the list has to be populated before it runs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{

    [TUnitName("JallaRel.Dac.DBAccess")]
    public partial class TMacros : TCollection
    {
        /// <summary>
        /// Lexem codes the parser returns for identifiers and numbers. Keywords are recognized
        /// separately, by codes lying just after the symbol codes, and 0 marks the end of input.
        /// </summary>
        private const int LexIdent = -103;
        private const int LexNumber = -105;

        /// <summary>
        /// Owning dataset or SQL component; null for the temporary list built in Scan, and Update
        /// and NotifyOwner do nothing in that case.
        /// </summary>
        internal MarshalByRefObject FOwner;

        /// <summary>
        /// Stream layout: a marker byte, then one entry per macro already in the list, each made of
        /// a 1-byte name length, the name bytes, a 2-byte value length, the value bytes and, in the
        /// marker-100 layout only, a 1-byte Active flag.
        /// </summary>
        internal void ReadBinaryData(TStream Stream)
        {
            TMacro Macro;
            ushort i2, SaveCount;
            byte I1 = 0;
            bool Value = false;
            byte[] Buf = new byte[1001];
            string S;

            Stream.ReadBuffer(ref I1, 1);
            if (I1 == 100)
            {
                SaveCount = default(ushort);
                // In the marker-100 layout one more header byte follows; it is read and then
                // discarded, because SaveCount is reset inside the loop.
                Stream.ReadBuffer(ref SaveCount, 1);
            }
            // The number of entries is taken from the current Count, not from the stream.
            var _stepvar1 = base.Count - 1;
            for (i2 = (ushort)0; i2 <= _stepvar1; i2++)
            {
                // Zeroed first because only one byte of this two-byte variable is read for the
                // name length.
                SaveCount = 0;
                Stream.ReadBuffer(ref SaveCount, 1);
                // Lengths are capped at 1000 so the read and the terminator at Buf[SaveCount] fit
                // in the 1001-byte buffer.
                if (SaveCount > 1000)
                    SaveCount = 1000;
                Stream.ReadBuffer(Buf, SaveCount);
                Buf[SaveCount] = 0;
                S = Encoding.Default.GetString(Buf, 0, SaveCount);

                // MacroByName raises a database error when the stored name has no matching macro,
                // so reading stops there.
                Macro = MacroByName(S);
                Stream.ReadBuffer(ref SaveCount, 2);
                if (SaveCount > 1000)
                    SaveCount = 1000;
                Stream.ReadBuffer(Buf, SaveCount);
                Buf[SaveCount] = 0;
                S = Encoding.Default.GetString(Buf, 0, SaveCount);
                Macro.Value = S;
                // Setting Value and Active goes through the setters, so each one may notify the
                // owner.
                if (I1 == 100)
                {
                    Stream.ReadBuffer(ref Value, 1);
                    Macro.Active = Value;
                }
            }
        }

        internal TMacro GetItem(int Index)
        {
            return (base[Index] as TMacro);
        }

        internal void SetItem(int Index, TMacro Value)
        {
            base.SetItem(Index, Value);
        }

        internal int GetUpdateCount()
        {
            return base.UpdateCount;
        }

        /// <summary>
        /// Copies another macro list through TMacros.Assign; any other target falls back to the
        /// base behavior.
        /// </summary>
        protected internal override void AssignTo(MarshalByRefObject Dest)
        {
            if ((Dest is TMacros))
            {
                (Dest as TMacros).Assign(this);
            }
            else
            {
                base.AssignTo(Dest);
            }
        }

        protected internal override void DefineProperties(TFiler Filer)
        {
            // Only a reader is registered and the has-data flag is false, so "Data" is read from
            // older streams but never written.
            Filer.DefineBinaryProperty("Data", new TStreamProc(ReadBinaryData), null, false);
        }

        protected internal override MarshalByRefObject GetOwner()
        {
            return FOwner;
        }

        /// <summary>
        /// After the base update, the owner is told to rebuild its SQL from the current macros.
        /// </summary>
        protected internal override void Update(TCollectionItem Item)
        {
            base.Update(Item);
            if ((FOwner != null))
            {
                // Any non-null owner that is not a TCustomDADataSet is treated as a TCustomDASQL.
                if ((FOwner is TCustomDADataSet))
                {
                    (FOwner as TCustomDADataSet).AssembleSQL();

                }
                else
                    (FOwner as TCustomDASQL).AssembleSQL();
            }
        }

        /// <summary>
        /// An inactive macro expands to an empty string, so its reference disappears from the
        /// expanded SQL.
        /// </summary>
        protected internal virtual string GetMacroValue(TMacro Macro)
        {
            string result;
            if (Macro.Active)
            {
                result = Macro.Value;

            }
            else
                result = "";
            return result;
        }

        protected internal int UpdateCount
        {
            get
            {
                return GetUpdateCount();
            }
        }

        /// <summary>
        /// Starts with the default parser class; SetParserClass replaces it for later Scan and
        /// Expand calls.
        /// </summary>
        public TMacros(MarshalByRefObject Owner) : base(typeof(TMacro))
        {
            FOwner = Owner;
            FParserClass = TParser.ParserClass2.Instance;
        }

        public void Scan(string SQL)
        {
            // A SQL text without the macro character empties the list without parsing.
            if (SQL.IndexOf(DBAccess.MacroChar) == -1)
            {
                Clear();

            }
            else
            {
                int LexType;
                TParser Parser;
                bool Proceed;
                string Lexem;
                TMacro NewMacro;
                // The null owner keeps the temporary list from triggering AssembleSQL, and
                // BeginUpdate keeps its items' setters from calling NotifyOwner while values are
                // copied in.
                TMacros NewMacros = new TMacros(null);
                NewMacros.BeginUpdate();
                Parser = FParserClass.Create(SQL) as TParser;
                string MacroChar = DBAccess.MacroChar.ToString();
                // Blanks are kept as lexems and case is preserved, so macro names keep their
                // spelling.
                Parser.OmitBlank = false;
                Parser.Uppered = false;
                try
                {
                    Parser.ToBegin();
                    do
                    {
                        LexType = Parser.GetNext(out Lexem);
                        // Lexems other than the macro character are skipped until the end of
                        // input.
                        if (LexType != 0 && Lexem != MacroChar)
                            continue;
                        do
                        {
                            // Proceed is set to false when the lexem after a numeric name has
                            // already been read; the inner loop then re-examines that lexem, for
                            // example a second macro character, instead of losing it.
                            Proceed = true;
                            if (Lexem == MacroChar && Parser.IsMacroAllowed(LexType))
                            {
                                LexType = Parser.GetNext(out Lexem);
                                // A name may be an identifier, a keyword or, if the parser allows
                                // it, a number.
                                if (LexType == LexIdent || (Parser.IsNumericMacroNameAllowed() && LexType == LexNumber || (LexType > Parser.SymbolLexems.Count && LexType <= Parser.SymbolLexems.Count + Parser.KeywordLexems.Count)))
                                {
                                    string MacroName = Lexem;
                                    // A numeric start joins the following identifier or keyword:
                                    // "&1abc" gives "1abc". If no such lexem follows, the number
                                    // alone ("1") becomes the name.
                                    if (LexType == LexNumber)
                                    {
                                        LexType = Parser.GetNext(out Lexem);
                                        if (LexType == LexIdent || (LexType > Parser.SymbolLexems.Count && LexType <= Parser.SymbolLexems.Count + Parser.KeywordLexems.Count))
                                            MacroName = MacroName + Lexem;
                                        else
                                            Proceed = false;
                                    }
                                    // A name used more than once in the SQL produces one entry.
                                    // The lookup ignores case.
                                    NewMacro = NewMacros.FindMacro(MacroName);
                                    if (NewMacro == null)
                                    {
                                        NewMacro = NewMacros.Add() as TMacro;
                                        // An existing macro of the same name supplies its Value
                                        // and Active to the new entry. A new name starts with a
                                        // null value and Active true.
                                        if (FindMacro(MacroName) != null)
                                            NewMacro.Assign(FindMacro(MacroName));
                                        else
                                            NewMacro.Name = MacroName;
                                    }
                                }
                            }
                        } while (!(Proceed));

                    } while (!(LexType == 0));

                    // The list is compared by position, using IsEqual on each item.
                    bool Changed = false;
                    if (base.Count != NewMacros.Count)
                    {
                        Changed = true;

                    }
                    else
                    {
                        Changed = false;
                        var _stepvar1 = base.Count - 1;
                        for (int i = 0; i <= _stepvar1; i++)
                        {
                            if (!this[i].IsEqual(NewMacros[i]))
                            {
                                Changed = true;
                                break;
                            }

                        }
                    }
                    // Replacing only on a real difference avoids rebuilding items and notifying
                    // the owner when rescanning unchanged SQL.
                    if (Changed)
                        Assign(NewMacros);
                }
                finally
                {
                    // Both the parser and the temporary list are released even if parsing throws.
                    Parser.Free();
                    NewMacros.Free();
                }
            }
        }

        /// <summary>
        /// Copies Name, Value and Active from macros in Value whose names match existing ones,
        /// ignoring case. Unmatched macros are ignored, and nothing is added or removed.
        /// </summary>
        public void AssignValues(TMacros Value)
        {
            TMacro Macro;
            var _stepvar1 = Value.Count - 1;
            for (int i = 0; i <= _stepvar1; i++)
            {
                Macro = FindMacro(Value[i].Name);
                if (Macro != null)
                    Macro.Assign(Value[i]);
            }
        }

        /// <summary>
        /// True for the same instance, or for equal counts with every position matching on name,
        /// value and Active. A null and an empty string count as equal.
        /// </summary>
        public bool IsEqual(TMacros Value)
        {
            bool result = true;
            int i;
            if (!ReferenceEquals(this, Value))
            {
                if (base.Count == Value.Count)
                {
                    var _stepvar1 = base.Count - 1;
                    for (i = 0; i <= _stepvar1; i++)
                    {
                        // Names are compared case-sensitively here, unlike FindMacro.
                        if (!((this[i].Name ?? "") != (Value[i].Name ?? "") || (this[i].Value ?? "") != (Value[i].Value ?? "") || this[i].Active != Value[i].Active))
                            continue;
                        result = false;
                        break;
                    }
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Linear search comparing names with AnsiCompareText, so "Where" finds "WHERE". Returns
        /// the first match, or null.
        /// </summary>
        public TMacro FindMacro(string Value)
        {
            TMacro result;
            int i;
            var _stepvar1 = base.Count - 1;
            for (i = 0; i <= _stepvar1; i++)
            {
                result = (this[i] as TMacro);
                if (MemUtils.AnsiCompareText(result.Name, Value) == 0)
                    return result;

            }
            return null;
        }

        /// <summary>
        /// Like FindMacro, but a missing name raises a database error naming the macro, with the
        /// owner as the component in the message.
        /// </summary>
        public TMacro MacroByName(string Value)
        {
            TMacro result;
            result = FindMacro(Value);
            if (result == null)
                Db.DatabaseErrorFmt(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SMacroNotFound), new object[] { Value }, FOwner as Component);
            return result;
        }

        /// <summary>
        /// Rebuilds the SQL lexem by lexem. The text is written back only after the loop completes,
        /// so an exception leaves the caller's string unchanged.
        /// </summary>
        public void Expand(ref string SQL)
        {
            int LexType;
            TParser Parser = FParserClass.Create(SQL) as TParser;
            bool Proceed;
            TMacro Macro;
            string Lexem;
            string MacroName;
            string MacroChar = DBAccess.MacroChar.ToString();
            Parser.OmitBlank = false;
            Parser.Uppered = false;
            Parser.QuotedString = true;
            string result;
            try
            {
                result = "";
                Lexem = "";
                Proceed = true;
                LexType = 0;
                Parser.ToBegin();
                while (true)
                {
                    // When Proceed is false, the lexem already read after a numeric name is
                    // processed without fetching a new one.
                    if (Proceed)
                        LexType = Parser.GetNext(out Lexem);
                    if (LexType == 0)
                        break;
                    Proceed = true;
                    // A macro character the parser does not allow at this position is copied
                    // through as an ordinary lexem.
                    if (Lexem == MacroChar && Parser.IsMacroAllowed(LexType))
                    {
                        LexType = Parser.GetNext(out Lexem);
                        // If no valid name follows the macro character, both are written back
                        // unchanged.
                        if (LexType == LexIdent || (Parser.IsNumericMacroNameAllowed() && LexType == LexNumber || (LexType > Parser.SymbolLexems.Count && LexType <= Parser.SymbolLexems.Count + Parser.KeywordLexems.Count)))
                        {
                            MacroName = Lexem;
                            if (LexType == LexNumber)
                            {
                                LexType = Parser.GetNext(out Lexem);
                                if (LexType == LexIdent || (LexType > Parser.SymbolLexems.Count && LexType <= Parser.SymbolLexems.Count + Parser.KeywordLexems.Count))
                                    MacroName = MacroName + Lexem;
                                else
                                    Proceed = false;
                            }
                            Macro = FindMacro(MacroName);
                            // A name with no macro in the list is dropped from the output together
                            // with its macro character. Example: with tbl = "emp" and active,
                            // "FROM &tbl" becomes "FROM emp".
                            if (Macro != null)
                            {
                                result = result + GetMacroValue(Macro);
                            }
                        }
                        else
                            result = result + MacroChar + Lexem;
                    }
                    else
                        result = result + Lexem;
                }
            }
            finally
            {
                Parser.Free();
            }
            SQL = result;
        }

        public void SetParserClass(TParser.ParserClass2 Value)
        {
            FParserClass = Value;
        }

        /// <summary>
        /// Typed indexer hiding the base one. It is exposed under the name Items.
        /// </summary>
        [IndexerName("Items")]
        [Browsable(false)]
        public new TMacro this[int Index]
        {
            get
            {
                TMacro result = GetItem(Index);
                return result;
            }
            set
            {
                SetItem(Index, value);
            }
        }
    }

    [TUnitName("JallaRel.Dac.DBAccess")]
    public partial class TMacro : TCollectionItem
    {
        internal string FName;
        internal string FValue;
        internal bool FActive;

        /// <summary>
        /// Pushes a changed macro into the owner's SQL. FLockMacros is held true only during
        /// SQLChanged and is reset in finally, even if SQLChanged throws.
        /// </summary>
        internal void NotifyOwner()
        {
            MarshalByRefObject Owner = (Collection as TMacros).FOwner;
            if (Owner != null)
            {
                if ((Owner is TCustomDADataSet))
                {
                    TCustomDADataSet DataSet = Owner as TCustomDADataSet;
                    // An open dataset is only touched when its SQL text contains the macro
                    // character followed by this macro's name. A closed dataset is always updated.
                    if (!DataSet.Active || Borland.Delphi.Units.System.Pos(DBAccess.MacroChar.ToString() + Name, DataSet.SQL.Text) != 0)
                    {
                        // FBaseSQL is saved and restored, so whatever SQLChanged writes there does
                        // not persist.
                        string BaseSQL = DataSet.FBaseSQL;
                        DataSet.FCommand.FLockMacros = true;
                        try
                        {
                            DataSet.FCommand.SQLChanged(this);
                        }
                        finally
                        {
                            DataSet.FCommand.FLockMacros = false;
                            DataSet.FBaseSQL = BaseSQL;
                        }
                    }
                }
                else
                {
                    (Owner as TCustomDASQL).FLockMacros = true;
                    // A TCustomDASQL owner is notified without any check on its state or text.
                    try
                    {
                        (Owner as TCustomDASQL).SQLChanged(this);
                    }
                    finally
                    {
                        (Owner as TCustomDASQL).FLockMacros = false;
                    }
                }
            }
        }

        internal void SetValue(string Value)
        {
            // A null and an empty string count as equal, so switching between them changes nothing
            // and sends no notification.
            if ((Value ?? "") != (FValue ?? ""))
            {
                FValue = Value;
                // While the list is inside BeginUpdate, changes are stored without notifying the
                // owner.
                if ((Collection as TMacros).UpdateCount == 0)
                    NotifyOwner();
            }
        }

        internal void SetActive(bool Value)
        {
            if (Value != FActive)
            {
                FActive = Value;
                if ((Collection as TMacros).UpdateCount == 0)
                    NotifyOwner();
            }
        }

        /// <summary>
        /// Trims the value, strips one leading and one trailing single quote, and converts the rest
        /// with StrToDateTime using the current format settings.
        /// </summary>
        internal TDateTime GetAsDateTime()
        {
            int StartPos;
            int EndPos;
            TDateTime result;
            string SaveValue = SysUtils.Trim(FValue);
            string S = SaveValue;
            int len = (S == null) ? 0 : S.Length;
            // StartPos and EndPos are 1-based. For "'abc'": StartPos 2, EndPos 4, Substring(1, 3)
            // gives "abc". For a single "'", Max clamps the length to 0.
            if (len > 0 && SaveValue[0] == '\'')
                StartPos = 2;
            else
                StartPos = 1;
            if (len > 0)
            {
                if (SaveValue[(SaveValue == null) ? 0 : SaveValue.Length - 1] == '\'')
                {
                    EndPos = ((SaveValue == null) ? 0 : SaveValue.Length) - 1;

                }
                else
                    EndPos = (SaveValue == null) ? 0 : SaveValue.Length;
            }
            else
                EndPos = (SaveValue == null) ? 0 : SaveValue.Length;
            result = SysUtils.StrToDateTime(SaveValue.Substring(StartPos - 1, System.Math.Max(0, EndPos - StartPos + 1)));
            return result;
        }

        internal void SetAsDateTime(TDateTime Value)
        {
            // The value is stored quoted, so GetAsDateTime can strip the quotes again.
            this.Value = "'" + SysUtils.DateTimeToStr(Value) + "'";
        }

        internal double GetAsFloat()
        {
            // Converts the raw value with no quote stripping. A non-numeric value makes StrToFloat
            // raise.
            return SysUtils.StrToFloat(FValue);
        }

        internal void SetAsFloat(double Value)
        {
            this.Value = SysUtils.FloatToStr(Value);
        }

        internal int GetAsInteger()
        {
            // Like AsFloat, the raw value goes straight to StrToInt.
            return SysUtils.StrToInt(FValue);
        }

        internal void SetAsInteger(int Value)
        {
            this.Value = SysUtils.IntToStr(Value);
        }

        /// <summary>
        /// Uses the same quote stripping as GetAsDateTime. "abc" stays "abc", "'abc'" becomes
        /// "abc", and an empty value gives "".
        /// </summary>
        internal string GetAsString()
        {
            int StartPos;
            int EndPos;
            string result;
            string SaveValue = SysUtils.Trim(FValue);
            string S = SaveValue;
            int len = (S == null) ? 0 : S.Length;
            if (len > 0 && SaveValue[0] == '\'')
                StartPos = 2;
            else
                StartPos = 1;
            if (len > 0)
            {
                if (SaveValue[(SaveValue == null) ? 0 : SaveValue.Length - 1] == '\'')
                {
                    EndPos = ((SaveValue == null) ? 0 : SaveValue.Length) - 1;

                }
                else
                    EndPos = (SaveValue == null) ? 0 : SaveValue.Length;
            }
            else
                EndPos = (SaveValue == null) ? 0 : SaveValue.Length;
            result = SaveValue.Substring(StartPos - 1, System.Math.Max(0, EndPos - StartPos + 1));
            return result;
        }

        internal void SetAsString(string Value)
        {
            // Wraps the text in single quotes as it is. Setting "x" stores "'x'", which AsString
            // reads back as "x".
            this.Value = "'" + Value + "'";
        }

        /// <summary>
        /// Each assignment goes through the target's setters, so Value and Active may each notify
        /// the target's owner.
        /// </summary>
        protected internal override void AssignTo(MarshalByRefObject Dest)
        {
            if ((Dest is TMacro))
            {
                (Dest as TMacro).Name = Name;
                (Dest as TMacro).Value = Value;
                (Dest as TMacro).Active = Active;
            }
            else
            {
                base.AssignTo(Dest);
            }
        }

        /// <summary>
        /// Matches on name (case-sensitive), value and Active. A null and an empty string count as
        /// equal.
        /// </summary>
        protected internal bool IsEqual(TMacro Value)
        {
            bool result;
            if ((Name ?? "") != (Value.Name ?? ""))
            {
                result = false;

            }
            else
            {
                if ((this.Value ?? "") != (Value.Value ?? ""))
                {
                    result = false;

                }
                else
                    result = Active == Value.Active;
            }
            return result;
        }

        protected internal override string GetDisplayName()
        {
            string result;
            // An empty name falls back to the base display name.
            if (string.IsNullOrEmpty(FName))
            {
                result = base.GetDisplayName();

            }
            else
                result = FName;
            return result;
        }

        public TMacro(TCollection Collection) : base(Collection)
        {
            // New macros start active, so they expand as soon as a value is set.
            FActive = true;
        }

        [Browsable(false)]
        public TDateTime AsDateTime
        {
            get
            {
                return GetAsDateTime();
            }
            set
            {
                SetAsDateTime(value);
            }
        }

        [Browsable(false)]
        public double AsFloat
        {
            get
            {
                return GetAsFloat();
            }
            set
            {
                SetAsFloat(value);
            }
        }

        [Browsable(false)]
        public int AsInteger
        {
            get
            {
                return GetAsInteger();
            }
            set
            {
                SetAsInteger(value);
            }
        }

        [Browsable(false)]
        public string AsString
        {
            get
            {
                return GetAsString();
            }
            set
            {
                SetAsString(value);
            }
        }

        /// <summary>
        /// Renaming stores the name directly, without a uniqueness check and without notifying the
        /// owner.
        /// </summary>
        [Browsable(true)]
        public string Name
        {
            get
            {
                return FName;
            }
            set
            {
                FName = value;
            }
        }

        [Browsable(true)]
        public string Value
        {
            get
            {
                return FValue;
            }
            set
            {
                SetValue(value);
            }
        }

        [DefaultValue((short)-1)]
        [Browsable(true)]
        public bool Active
        {
            get
            {
                return FActive;
            }
            set
            {
                SetActive(value);
            }
        }
    }

    /// <summary>
    /// Plain record of public fields. LayoutKind.Auto lets the runtime choose the field order.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    [TUnitName("JallaRel.Dac.DBAccess")]
    public struct TLocalMDLink
    {
        public bool IsNull;
        public IntPtr Buffer;
        public int BufferType;
        public bool NativeBuffer;
        public int FieldNo;
    }
}
