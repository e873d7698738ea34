/*
 * Holds provider error objects, configures a SQL lexer and describes command parameters.
 * TOLEDBErrors owns a list of EOLEDBError objects, and each EOLEDBError owns its own TOLEDBErrors,
 * so errors form a tree that Assign deep-copies level by level. TMSParser adjusts the base
 * TParser's character classes, quoting, comment markers and lexeme tables. TOLEDBParamDesc adds a
 * stored OLE DB type code and returns blob contents as a string value. Each static constructor
 * forces the class constructor of its unit type to run before the class is first used.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.Sdac {
	[TUnitName( "JallaRel.Sdac.OLEDBAccess" )]
	public partial class TOLEDBErrors : System.IDisposable {
		/// <summary>
		/// Entries are owned: Clear frees each one before emptying the list, so an entry must not
		/// also sit in another list.
		/// </summary>
		protected internal Borland.Vcl.TList FList;
		protected internal bool Disposed_;

		protected internal int GetCount() {
			return FList.Count;
		}
		/// <summary>
		/// The cast uses "as", so an entry that is not an EOLEDBError comes back as null.
		/// </summary>
		protected internal EOLEDBError GetError( int Index) {
			return this.FList[ Index ] as EOLEDBError;
		}
		/// <summary>
		/// Replaces the current entries with new objects rather than sharing Source's entries. The
		/// EMSError test comes first so that such entries are rebuilt as EMSError and keep their
		/// type in the copy.
		/// </summary>
		protected internal void Assign( TOLEDBErrors Source) {
			Clear(  );
			for ( int I = 0; I < Source.Count; I++ ) {
				EOLEDBError Error = Source[ I ];
				EOLEDBError F = null;
				if ( Error is EMSError ) {
					F = new EMSError( Error.ErrorCode, Error.Message );
				}
				else {
					if ( Error != null ) {
						F = new EOLEDBError( Error.ErrorCode, Error.Message );
					}
					else {
						System.Diagnostics.Debug.Assert( false, "Assertion failure");
					}
				}
				// EOLEDBError.Assign calls back into TOLEDBErrors.Assign on the nested list, so
				// the whole tree below each entry is copied too.
				F.Assign( Error );
				FList.Add( F );
			}
		}
		/// <summary>
		/// Entries are freed before the list drops its references to them.
		/// </summary>
		protected internal void Clear() {
			for ( int I = 0; I < FList.Count; I++ ) {
				TObjectHelper.Free( FList[ I ] );
			}
			FList.Clear();
		}

		public TOLEDBErrors() : base() {
			FList = new Borland.Vcl.TList();
		}

		/// <summary>
		/// Disposed_ makes a second call do nothing. Otherwise it would free the entries and the
		/// list twice.
		/// </summary>
		public virtual void Dispose() {
			if ( !Disposed_ ) {
				Clear(  );
				FList.Free();
				Disposed_ = true;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int Count {
			get {
				return GetCount();
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Errors")]
		[System.ComponentModel.Browsable(false)]
		public EOLEDBError this[int Index] {
			get {
				return GetError( Index );
			}
		}
		public void Free() {
			TObjectHelper.Free( this );
		}
		[return: TAliasType(typeof(Borland.Delphi._TClass))]
		public Borland.Delphi._TClass ClassType() {
			return TObjectHelper.ClassType( this );
		}
		[TMethod(4u)]
		public static string ClassName( MetaTOLEDBErrors Self) {
			return TObjectHelper.ClassName( Self );
		}
		[TMethod(4u)]
		public static bool ClassNameIs( MetaTOLEDBErrors Self, [In] string Name) {
			return TObjectHelper.ClassNameIs( Self, Name );
		}
		[TMethod(4u)]
		[return: TAliasType(typeof(Borland.Delphi._TClass))]
		public static Borland.Delphi._TClass ClassParent( MetaTOLEDBErrors Self) {
			return TObjectHelper.ClassParent( Self );
		}
		[TMethod(4u)]
		public static System.Type ClassInfo( MetaTOLEDBErrors Self) {
			return TObjectHelper.ClassInfo( Self );
		}
		[TMethod(4u)]
		public static bool InheritsFrom( MetaTOLEDBErrors Self, Borland.Delphi._TClass AClass) {
			return TObjectHelper.InheritsFrom( Self, AClass );
		}
		[TMethod(4u)]
		public static System.Reflection.MemberInfo MethodAddress( MetaTOLEDBErrors Self, [In] string AName) {
			return TObjectHelper.MethodAddress( Self, AName );
		}
		[TMethod(4u)]
		public static string MethodName( MetaTOLEDBErrors Self, System.Reflection.MemberInfo ACode) {
			return TObjectHelper.MethodName( Self, ACode );
		}
		public object FieldAddress( [In] string AName) {
			return TObjectHelper.FieldAddress( this, AName );
		}
		public void Dispatch( /* var */ ref object Message) {
			TObjectHelper.Dispatch( this, ref Message );
		}
		/// <summary>
		/// Makes sure the unit-level initialization in OLEDBAccess has run before any instance
		/// exists.
		/// </summary>
		static TOLEDBErrors(  ) {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof (JallaRel.Sdac.Units.OLEDBAccess).TypeHandle );
		}
	}

}

/*
 * JallaRel.Sdac.MSParser
 */
namespace JallaRel.Sdac {
	[TUnitName( "JallaRel.Sdac.MSParser" )]
	public partial class TMSParser : JallaRel.Dac.TParser {
		/// <summary>
		/// Identifiers may also contain '$' and '#', besides the characters the base parser
		/// accepts.
		/// </summary>
		protected override bool IsAlpha( char Ch) {
			return base.IsAlpha( Ch ) || Ch == '$' || Ch == '#';
		}
		protected override bool IsStringQuote( char Ch) {
			return Ch == '\'';
		}
		/// <summary>
		/// Both square brackets count as identifier quotes. ToRightQuote below pairs an opening '['
		/// with ']'.
		/// </summary>
		protected override bool IsIdentQuote( char Ch) {
			bool Result;
			switch ( Ch ) {
			case '\"' :
			case '[' :
			case ']' :
				Result = true;
				break;
			default :
				Result = false;
				break;
			}
			return Result;
		}
		/// <summary>
		/// True only when Pos+2 does not exceed TextLength and the characters at Pos and Pos+1 are
		/// both '-'. For the text "a--b" with Pos 1, 4 &gt;= 3 and both characters match, so the
		/// result is true.
		/// </summary>
		protected override bool IsInlineComment( int Pos) {
			return !( ( base.TextLength < Pos + 2 ) || ( base.get_Text( Pos ) != '-' ) || ( base.get_Text( Pos + 1 ) != '-' ) );
		}
		/// <summary>
		/// An opening '[' must be closed by ']'. Every other quote closes with the same character.
		/// </summary>
		protected override void ToRightQuote( char LeftQuote) {
			if ( LeftQuote == '[' ) {
				base.ToRightQuote( ']' );
			}
			else {
				base.ToRightQuote( LeftQuote );
			}
		}
		/// <summary>
		/// The base setup runs first so that the assignments below override it. FClauses is grown
		/// or shrunk to seven slots, keeping up to seven old values, and then all seven slots are
		/// overwritten with this parser's clause codes. The lexeme tables, comment markers and
		/// decimal separator are replaced in the same way.
		/// </summary>
		protected override void InitParser() {
			base.InitParser(  );
			{
				int[  ] OldClauses = FClauses;
				FClauses = new int[ 7 ];
				if ( OldClauses != null ) {
					Array.Copy( OldClauses, FClauses, Math.Min( OldClauses.Length, 7 ) );
				}
			}
			FClauses[ 0 ] = 46;
			FClauses[ 1 ] = 24;
			FClauses[ 2 ] = 25;
			FClauses[ 3 ] = 34;
			FClauses[ 4 ] = 12;
			FClauses[ 5 ] = 19;
			FClauses[ 6 ] = 32;
			FSymbolLexems = JallaRel.Sdac.Units.MSParser.MSSymbolLexems;
			FKeywordLexems = JallaRel.Sdac.Units.MSParser.MSKeywordLexems;
			CommentBegin = "/*";
			CommentEnd = "*/";
			DecSeparator = ".";
		}
		/// <summary>
		/// Only lexeme code 7 is treated as a statement separator.
		/// </summary>
		public override bool IsSemicolon( int Code) {
			return ( Code == 7 );
		}
		static TMSParser(  ) {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof (JallaRel.Sdac.Units.MSParser).TypeHandle );
		}
		public TMSParser( [In] string Text) : base( Text ) {
		}
		public TMSParser( [In] Borland.Vcl.TStream Stream) : base( Stream ) {
		}
		public TMSParser() {
		}
	}

}

/*
 * JallaRel.Sdac.OLEDBAccess
 */
namespace JallaRel.Sdac {
	[TUnitName( "JallaRel.Sdac.OLEDBAccess" )]
	public partial class TOLEDBParamDesc : JallaRel.Dac.TParamDesc {
		/// <summary>
		/// Raw OLE DB type code. The setters store any value unchecked.
		/// </summary>
		protected internal ushort FOLEDBType;
		protected internal bool FUseDefaultValue;

		protected internal ushort OLEDBType { get { return FOLEDBType; } set { FOLEDBType = value; } }

		protected internal bool UseDefaultValue { get { return FUseDefaultValue; } set { FUseDefaultValue = value; } }


		public ushort GetOLEDBType() {
			return FOLEDBType;
		}
		public virtual void SetOLEDBType( ushort Value) {
			FOLEDBType = Value;
		}
		public bool GetUseDefaultValue() {
			return FUseDefaultValue;
		}
		public void SetUseDefaultValue( bool Value) {
			FUseDefaultValue = Value;
		}
		[return: Borland.Vcl.Variant]
		public override object GetValue() {
			object Result;
			if ( !( GetNull(  ) || Borland.Vcl.Units.Variants.VarIsEmpty( FData ) || Borland.Vcl.Units.Variants.VarIsNull( FData ) ) && FData is JallaRel.Dac.TSharedObject ) {
				Result = GetAsBlobRef(  ).IsUnicode ? Borland.Vcl.VariantHelper.op_Implicit( GetAsBlobRef(  ).AsWideString ) : Borland.Vcl.VariantHelper.op_Implicit( GetAsBlobRef(  ).AsString );
			}
			else {
				Result = base.GetValue(  );
			}
			return Result;
		}
		public JallaRel.Dac.TBlob GetAsBlobRef() {
			return FData as JallaRel.Dac.TBlob;
		}
		/// <summary>
		/// For data types 13, 14 and 30 the existing FData object is kept when the null flag
		/// changes. For every other type the value is reset to Unassigned.
		/// </summary>
		public override void SetNull( [In] bool Value) {
			FIsNull = Value;
			if ( ( DataType != 13 ) && ( DataType != 14 ) && ( DataType != 30 ) ) {
				FData = Borland.Vcl.Units.Variants.Unassigned(  );
			}
		}
		static TOLEDBParamDesc(  ) {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof (JallaRel.Sdac.Units.OLEDBAccess).TypeHandle );
		}
		public TOLEDBParamDesc() {
		}
	}

}

/*
 * JallaRel.Sdac.OLEDBAccess
 */
namespace JallaRel.Sdac {
	/// <summary>
	/// Marker type whose attribute records byte as the element type.
	/// </summary>
	[TSetElementType(typeof(byte))]
	public class TByteSet : TUniqueTypeModifier {
		public TByteSet() {
		}
	}
	[TUnitName( "JallaRel.Sdac.OLEDBAccess" )]
	public partial class EOLEDBError : JallaRel.Dac.EDAError, IDisposable {
		/// <summary>
		/// Nested errors, created in the constructor and released in Dispose.
		/// </summary>
		protected internal TOLEDBErrors FErrors;
		protected internal int FOLEDBErrorCode;
		protected internal System.Guid Fiid;
		/// <summary>
		/// Keeps the constructor message as given. Assign does not copy it, so copies made by
		/// TOLEDBErrors.Assign receive it through their own constructor.
		/// </summary>
		protected internal string FMessageWide;
		protected internal bool Disposed_;

		protected internal int GetErrorCount() {
			return this.FErrors.Count;
		}
		protected internal EOLEDBError GetError( int Index) {
			return this.FErrors[ Index ];
		}
		/// <summary>
		/// Copies the code, iid and Component, then deep-copies the nested errors. Any nested
		/// entries this object already had are freed and replaced.
		/// </summary>
		protected internal virtual void Assign( EOLEDBError Source) {
			FOLEDBErrorCode = Source.FOLEDBErrorCode;
			Fiid = Source.Fiid;
			base.Component = Source.Component;
			FErrors.Assign( Source.FErrors );
		}
		protected internal System.Guid iid { get { return Fiid; } }

		public EOLEDBError( int ErrorCode, string Msg) : base( ErrorCode, Msg ) {
			FMessageWide = Msg;
			FErrors = new JallaRel.Sdac.TOLEDBErrors();
		}

		/// <summary>
		/// Frees the nested list only once, even if Dispose is called again.
		/// </summary>
		public virtual void Dispose() {
			if ( !Disposed_ ) {
				FErrors.Free();
				Disposed_ = true;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int ErrorCount {
			get {
				return GetErrorCount();
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Errors")]
		[System.ComponentModel.Browsable(false)]
		public EOLEDBError this[int Index] {
			get {
				return GetError( Index );
			}
		}

		[System.ComponentModel.Browsable(false)]
		public int OLEDBErrorCode {
			get {
				return FOLEDBErrorCode;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public string MessageWide {
			get {
				return FMessageWide;
			}
		}
		static EOLEDBError(  ) {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof (JallaRel.Sdac.Units.OLEDBAccess).TypeHandle );
		}
	}
}
