/*
 * Gives each class of the MySQL data-access layer a nested __ClassMetadata type that serves as a
 * runtime class reference. The metadata object records the class's type handle, links to its
 * parent class's metadata singleton, and offers create methods that construct an instance of the
 * class. Each metadata type builds its singleton in __This from a static constructor and then
 * forces the owning class's static constructor to run, so touching a metadata type also
 * initializes the class it describes. A derived metadata constructor reads its parent's __This, so
 * parent singletons are created first and the FClassParent chain is built from the root down. A
 * few metadata types add class-level behavior that callers reach through a metadata reference: the
 * native client library name, the table-info class for recordsets, the shared SQL monitor and
 * caption, and identifier quoting rules built around the backtick.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.MyDac
{
	/// <summary>
	/// Unit: MySqlVioTcp
	/// </summary>
	[TUnitName("JallaRel.MyDac.MySqlVioTcp")]
	public partial class TMySqlVioTcp : TMySqlVio
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __ClassMetadata : TMySqlVio.__ClassMetadata
		{
			/// <summary>
			/// Stores the runtime type this metadata stands for in the inherited
			/// FInstanceTypeHandle; the parent link is set right after from the parent metadata's
			/// singleton.
			/// </summary>
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySqlVioTcp).TypeHandle;
				// Reading TMySqlVio.__ClassMetadata.__This runs that type's static constructor
				// first if it has not run yet, so the parent singleton exists before it is linked
				// here.
				FClassParent = TMySqlVio.__ClassMetadata.__This;
			}

			/// <summary>
			/// __This is assigned before RunClassConstructor is called, so any code in the owning
			/// class's static initializer that reads the singleton finds it already set rather than
			/// null.
			/// </summary>
			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				// RunClassConstructor runs the type initializer of TMySqlVioTcp only if it has not
				// run yet, and later calls do nothing more, so the order in which the metadata and
				// the class are first touched does not change the outcome.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySqlVioTcp).TypeHandle);
			}

			/// <summary>
			/// Returns the new transport typed as Object, so callers cast the result; hostname and
			/// port go straight to the constructor with no checks here.
			/// </summary>
			public virtual Object create([In] String hostname, [In] int port)
			{
				Object result = new TMySqlVioTcp(hostname, port);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MySqlVioTcpSSL
	/// </summary>
	[TUnitName("JallaRel.MyDac.MySqlVioTcpSSL")]
	public partial class TMySqlVioTcpSSL : TMySqlVioTcp
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __ClassMetadata : TMySqlVioTcp.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySqlVioTcpSSL).TypeHandle;
				// The SSL metadata's parent is the TCP metadata, matching TMySqlVioTcpSSL deriving
				// from TMySqlVioTcp.
				FClassParent = TMySqlVioTcp.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				// Same ordering as the TCP metadata: the singleton is set before the SSL class's
				// type initializer is forced.
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySqlVioTcpSSL).TypeHandle);
			}

			/// <summary>
			/// Adds the seven-argument overload for the SSL transport; the key, certificate, CA, CA
			/// path and cipher strings pass through unchanged to the TMySqlVioTcpSSL constructor.
			/// </summary>
			public virtual Object create([In] String hostname, [In] int port, [In] String SSL_key, [In] String SSL_cert, [In] String SSL_ca, [In] String SSL_capath, [In] String SSL_cipher)
			{
				Object result = new TMySqlVioTcpSSL(hostname, port, SSL_key, SSL_cert, SSL_ca, SSL_capath, SSL_cipher);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MySqlResultSet
	/// </summary>
	[TUnitName("JallaRel.MyDac.MySqlResultSet")]
	public partial class TMySqlResultSet : IDisposable
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __ClassMetadata : Borland.Delphi.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				// Root-level metadata derived straight from Borland.Delphi.__ClassMetadata, so no
				// FClassParent is assigned in this constructor.
				FInstanceTypeHandle = typeof(TMySqlResultSet).TypeHandle;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySqlResultSet).TypeHandle);
			}

			/// <summary>
			/// One create overload exists per TMySqlResultSet constructor; this one takes only the
			/// owning session.
			/// </summary>
			public virtual Object create(TMySqlSession session)
			{
				Object result = new TMySqlResultSet(session);
				return result;
			}

			/// <summary>
			/// The fields array, its count and the result bind are passed as given; nothing here
			/// checks that fieldCount matches the array length or that the arguments are non-null.
			/// </summary>
			public virtual Object create(TMySqlSession session, TMySqlFieldInfo[] fields, int fieldCount, TMySqlBinds resultBind)
			{
				Object result = new TMySqlResultSet(session, fields, fieldCount, resultBind);
				return result;
			}

			/// <summary>
			/// Parameterless overload, for which no session is passed to the constructor.
			/// </summary>
			public virtual Object create()
			{
				Object result = new TMySqlResultSet();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MySqlSession
	/// </summary>
	[TUnitName("JallaRel.MyDac.MySqlSession")]
	public partial class TMySqlSession : IDisposable
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __ClassMetadata : Borland.Delphi.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySqlSession).TypeHandle;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySqlSession).TypeHandle);
			}

			/// <summary>
			/// Builds a new session on each call and keeps no reference to it, so the caller owns
			/// the IDisposable instance and its disposal.
			/// </summary>
			public virtual Object create()
			{
				Object result = new TMySqlSession();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MySqlSession
	/// </summary>
	[TUnitName("JallaRel.MyDac.MySqlSession")]
	public partial class TSHA1Managed
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __ClassMetadata : Borland.Delphi.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				// TSHA1Managed carries the same TUnitName as TMySqlSession, yet its metadata is a
				// separate root with its own singleton and no parent link.
				FInstanceTypeHandle = typeof(TSHA1Managed).TypeHandle;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSHA1Managed).TypeHandle);
			}

			/// <summary>
			/// Returns a new TSHA1Managed per call; nothing is cached in the metadata.
			/// </summary>
			public virtual Object create()
			{
				Object result = new TSHA1Managed();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MySqlApiDirect
	/// </summary>
	[TUnitName("JallaRel.MyDac.MySqlApiDirect")]
	public partial class TMySQLAPIDirect : TMySQLAPI, IDisposable
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __ClassMetadata : TMySQLAPI.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySQLAPIDirect).TypeHandle;
				// The parent link goes to the TMySQLAPI singleton, which the client API metadata
				// also uses as its parent.
				FClassParent = TMySQLAPI.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySQLAPIDirect).TypeHandle);
			}

			public virtual Object create()
			{
				// Each call constructs a fresh TMySQLAPIDirect; the caller owns it and its
				// disposal.
				Object result = new TMySQLAPIDirect();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MySqlApi
	/// </summary>
	[TUnitName("JallaRel.MyDac.MySqlApi")]
	public partial class TMySQLAPI
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __ClassMetadata : Borland.Delphi.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				// Root of the API metadata family; the direct and client API metadata both name
				// this singleton as their parent.
				FInstanceTypeHandle = typeof(TMySQLAPI).TypeHandle;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySQLAPI).TypeHandle);
			}

			public virtual Object create()
			{
				Object result = new TMySQLAPI();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MySqlApi
	/// </summary>
	[TUnitName("JallaRel.MyDac.MySqlApi")]
	public partial class TMySQLAPIClient : TMySQLAPI, IDisposable
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __ClassMetadata : TMySQLAPI.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySQLAPIClient).TypeHandle;
				FClassParent = TMySQLAPI.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySQLAPIClient).TypeHandle);
			}

			/// <summary>
			/// Virtual so that subclass metadata can name a different native library. Example:
			/// calling GetLibraryName on TMySQLAPIClient.__ClassMetadata.__This yields
			/// "libmysql.dll", while the same call on TMySQLAPIEmbedded.__ClassMetadata.__This
			/// dispatches to its override and yields "libmysqld.dll".
			/// </summary>
			protected internal virtual String GetLibraryName()
			{
				String result = "libmysql.dll";
				return result;
			}

			public virtual Object create()
			{
				Object result = new TMySQLAPIClient();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MySqlApi
	/// </summary>
	[TUnitName("JallaRel.MyDac.MySqlApi")]
	public partial class TMySQLAPIEmbedded : TMySQLAPIClient
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __ClassMetadata : TMySQLAPIClient.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySQLAPIEmbedded).TypeHandle;
				// The parent is the client metadata, so the embedded metadata derives from the
				// client one and overrides GetLibraryName.
				FClassParent = TMySQLAPIClient.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySQLAPIEmbedded).TypeHandle);
			}

			/// <summary>
			/// Returns the embedded-server library name; a caller that reads the name through a
			/// TMySQLAPIClient metadata reference holding this singleton gets this value, not the
			/// client one.
			/// </summary>
			protected internal override String GetLibraryName()
			{
				String result = "libmysqld.dll";
				return result;
			}

			public virtual Object create()
			{
				Object result = new TMySQLAPIEmbedded();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MySqlStmt
	/// </summary>
	[TUnitName("JallaRel.MyDac.MySqlStmt")]
	public partial class TMySqlStmt : IDisposable
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class __ClassMetadata : Borland.Delphi.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySqlStmt).TypeHandle;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySqlStmt).TypeHandle);
			}

			public virtual Object create(TMySqlSession session)
			{
				// A statement is built around the given session; the metadata neither keeps nor
				// checks that session.
				Object result = new TMySqlStmt(session);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyParser
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyParser")]
	public partial class TMyParser : TParser
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TParser.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMyParser).TypeHandle;
				// The parser metadata hides the base nested type of the same name with new while
				// still deriving from it, and links to the base parser singleton.
				FClassParent = TParser.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyParser).TypeHandle);
			}

			/// <summary>
			/// Overrides the base parser metadata's text factory, so a TParser metadata reference
			/// holding this singleton builds TMyParser objects from text.
			/// </summary>
			public override Object create([In] String Text)
			{
				Object result = new TMyParser(Text);
				return result;
			}

			/// <summary>
			/// The stream is passed to the constructor as is; this method neither reads nor closes
			/// it.
			/// </summary>
			public override Object create([In] TStream Stream)
			{
				Object result = new TMyParser(Stream);
				return result;
			}

			/// <summary>
			/// Parameterless overload declared only on this metadata, so it is reachable only
			/// through a TMyParser metadata reference.
			/// </summary>
			public virtual Object create()
			{
				Object result = new TMyParser();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyClasses
	/// File: MyClasses.pas
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyClasses")]
	public partial class EMyError : EDAError
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : EDAError.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(EMyError).TypeHandle;
				FClassParent = EDAError.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EMyError).TypeHandle);
			}

			public virtual Object create(Int32 ErrorCode, String Msg)
			{
				// Builds the error object from the code and message but does not raise it; the
				// caller decides whether to throw the returned value.
				Object result = new EMyError(ErrorCode, Msg);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyClasses
	/// File: MyClasses.pas
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyClasses")]
	public partial class TMySQLConnection : TCRConnection
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCRConnection.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySQLConnection).TypeHandle;
				FClassParent = TCRConnection.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySQLConnection).TypeHandle);
			}

			/// <summary>
			/// Overrides the base connection factory, so a TCRConnection metadata reference holding
			/// this singleton yields a TMySQLConnection.
			/// </summary>
			public override Object create()
			{
				Object result = new TMySQLConnection();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyClasses
	/// File: MyClasses.pas
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyClasses")]
	public partial class TMySQLCommand : TCRCommand
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCRCommand.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySQLCommand).TypeHandle;
				FClassParent = TCRCommand.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySQLCommand).TypeHandle);
			}

			/// <summary>
			/// Overrides the base command factory in the same way, yielding a TMySQLCommand through
			/// a TCRCommand metadata reference.
			/// </summary>
			public override Object create()
			{
				Object result = new TMySQLCommand();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyClasses
	/// File: MyClasses.pas
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyClasses")]
	public partial class TMySQLRecordset : TCRRecordSet
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCRRecordSet.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySQLRecordset).TypeHandle;
				FClassParent = TCRRecordSet.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySQLRecordset).TypeHandle);
			}

			[return: Borland.Delphi.TAliasType(typeof(TCRTableInfo.__ClassMetadata))]
			protected internal override TCRTableInfo.__ClassMetadata GetTableInfoClass()
			{
				// Returns the TMyTableInfo singleton upcast to the base metadata type, so table
				// info built through it by create(Owner) uses the backtick quoting rules defined
				// below.
				TCRTableInfo.__ClassMetadata result = TMyTableInfo.__ClassMetadata.__This;
				return result;
			}

			public override Object create()
			{
				// Overrides the base recordset factory, yielding a TMySQLRecordset through a
				// TCRRecordSet metadata reference.
				Object result = new TMySQLRecordset();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyClasses
	/// File: MyClasses.pas
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyClasses")]
	public partial class TMyTableInfo : TCRTableInfo
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCRTableInfo.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMyTableInfo).TypeHandle;
				FClassParent = TCRTableInfo.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyTableInfo).TypeHandle);
			}

			/// <summary>
			/// Supplies the backtick as both left and right delimiter and defers to the
			/// four-argument overload; QuoteNames defaults to false.
			/// </summary>
			public override String NormalizeName(String Value, [In, DefaultParameterValue(false)] Boolean QuoteNames)
			{
				String result = NormalizeName(Value, '`', '`', QuoteNames);
				return result;
			}

			public override String NormalizeName(String Value, [In] Char LeftQ, [In] Char RightQ, [In, DefaultParameterValue(false)] Boolean QuoteNames)
			{
				// Passes all arguments through to the base implementation unchanged; the
				// two-argument overload reaches the base logic through this virtual call.
				String result = base.NormalizeName(Value, LeftQ, RightQ, QuoteNames);
				return result;
			}

			/// <summary>
			/// Reports whether one name part is wrapped in a matching pair of backticks, double
			/// quotes or single quotes.
			/// </summary>
			public override Boolean IsQuoted([In] String Value)
			{
				// Pos returns a 1-based index and 0 when the substring is absent, so any dot
				// anywhere triggers the assertion; qualified names such as db.tbl must be split
				// into parts before this call.
				if (Borland.Delphi.Units.System.Pos(".", Value) != 0)
				Borland.Delphi.Units.System._Assert("In func IsQuotedName delimited values not allowed", "D:\\Projects\\Delphi\\Mydac\\Source\\MyClasses.pas", 2935);
				// A null Value gives length 0, which makes the result false before any character
				// is indexed.
				int ValueLen = Value != null ? Value.Length : 0;
				// Needs at least two characters and the same quote at both ends. Examples: "`id`"
				// gives true, "'x'" gives true, "`" gives false because its length is 1, and
				// "`id\"" gives false because the two ends differ.
				Boolean result = ValueLen > 1 && ((Value[0] == '`' && Value[ValueLen - 1] == '`') || (Value[0] == '"' && Value[ValueLen - 1] == '"') || (Value[0] == '\'' && Value[ValueLen - 1] == '\''));
				return result;
			}

			/// <summary>
			/// Returns true when the name holds any character outside ASCII letters, digits,
			/// underscore, '#', '$' and '@'; only character content is checked, so a name made only
			/// of allowed characters returns false whatever it spells.
			/// </summary>
			public override Boolean QuotesNeeded(String Value)
			{
				// Same single-part rule as IsQuoted: a dot anywhere in the raw value triggers the
				// assertion.
				if (Borland.Delphi.Units.System.Pos(".", Value) != 0)
				Borland.Delphi.Units.System._Assert("In func IsBracketNeeds delimited values not allowed", "D:\\Projects\\Delphi\\Mydac\\Source\\MyClasses.pas", 2951);
				// The scan runs over the value returned by TCRTableInfo.UnQuote, called with this
				// metadata, not over the raw argument.
				Value = TCRTableInfo.UnQuote(this, Value);
				Boolean result = false;
				// A null or empty value leaves the loop body unrun, so result stays false.
				int ValueLen = Value != null ? Value.Length : 0;
				int __stop0 = ValueLen;
				// The counter is 1-based and Value[i - 1] converts it, so i runs from 1 to the
				// length while the string is indexed from 0 to length minus 1.
				for (int i = 1; i <= __stop0; i++)
				{
					Char ch = Value[i - 1];
					Boolean _Temp1;
					// Examples: "order_id" holds only listed characters and returns false; "order
					// id" hits the space and returns true; "1st" returns false because digits are
					// allowed in any position; "naïve" returns true because 'ï' is not in the
					// ASCII letter ranges.
					switch (ch)
					{
						case '0':
						case '1':
						case '2':
						case '3':
						case '4':
						case '5':
						case '6':
						case '7':
						case '8':
						case '9':
						case '#':
						case '$':
						case '@':
						case 'A':
						case 'B':
						case 'C':
						case 'D':
						case 'E':
						case 'F':
						case 'G':
						case 'H':
						case 'I':
						case 'J':
						case 'K':
						case 'L':
						case 'M':
						case 'N':
						case 'O':
						case 'P':
						case 'Q':
						case 'R':
						case 'S':
						case 'T':
						case 'U':
						case 'V':
						case 'W':
						case 'X':
						case 'Y':
						case 'Z':
						case '_':
						case 'a':
						case 'b':
						case 'c':
						case 'd':
						case 'e':
						case 'f':
						case 'g':
						case 'h':
						case 'i':
						case 'j':
						case 'k':
						case 'l':
						case 'm':
						case 'n':
						case 'o':
						case 'p':
						case 'q':
						case 'r':
						case 's':
						case 't':
						case 'u':
						case 'v':
						case 'w':
						case 'x':
						case 'y':
						case 'z':
						{
							_Temp1 = true;
							break;
						}
						default:
						{
							_Temp1 = false;
							break;
						}
					}
					// Stops at the first disallowed character, since one is enough to make the
					// result true.
					if (!_Temp1)
					{
						result = true;
						break;
					}
				}
				return result;
			}

			public override Object create(TCRTablesInfo Owner)
			{
				// Builds table info bound to the given owner collection; the owner is passed as
				// given.
				Object result = new TMyTableInfo(Owner);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyClasses
	/// File: MyClasses.pas
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyClasses")]
	public partial class TMySQLFieldDesc : TCRFieldDesc
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCRFieldDesc.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySQLFieldDesc).TypeHandle;
				FClassParent = TCRFieldDesc.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySQLFieldDesc).TypeHandle);
			}

			public override Object create()
			{
				// Overrides the base field-descriptor factory, yielding a TMySQLFieldDesc through
				// a TCRFieldDesc metadata reference.
				Object result = new TMySQLFieldDesc();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyConnectionPool
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyConnectionPool")]
	public partial class TMyConnectionPoolManager : TCRConnectionPoolManager
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCRConnectionPoolManager.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMyConnectionPoolManager).TypeHandle;
				FClassParent = TCRConnectionPoolManager.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyConnectionPoolManager).TypeHandle);
			}

			public virtual Object create()
			{
				// Returns a new pool manager on each call; the metadata keeps no shared manager.
				Object result = new TMyConnectionPoolManager();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyConnectionPool
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyConnectionPool")]
	public partial class TMyLocalConnectionPool : TCRLocalConnectionPool
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCRLocalConnectionPool.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMyLocalConnectionPool).TypeHandle;
				FClassParent = TCRLocalConnectionPool.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyLocalConnectionPool).TypeHandle);
			}

			/// <summary>
			/// Overrides the base pool factory with the same signature, so a TCRLocalConnectionPool
			/// metadata reference holding this singleton yields a TMyLocalConnectionPool for the
			/// given manager and parameters.
			/// </summary>
			public override Object create(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
			{
				Object result = new TMyLocalConnectionPool(Manager, ConnectionParameters);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyConnectionPool
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyConnectionPool")]
	public partial class TMyConnectionParameters : TCRConnectionParameters
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCRConnectionParameters.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMyConnectionParameters).TypeHandle;
				FClassParent = TCRConnectionParameters.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyConnectionParameters).TypeHandle);
			}

			public override Object create()
			{
				// Overrides the base parameters factory, yielding TMyConnectionParameters through
				// a TCRConnectionParameters metadata reference.
				Object result = new TMyConnectionParameters();
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyAccess
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public abstract partial class TCustomMyConnectionOptions : TDAConnectionOptions
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TDAConnectionOptions.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TCustomMyConnectionOptions).TypeHandle;
				FClassParent = TDAConnectionOptions.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomMyConnectionOptions).TypeHandle);
			}

			public virtual Object create(TCustomDAConnection Owner)
			{
				// Uses Activator.CreateInstance with Owner as the only constructor argument
				// instead of a new expression, which C# does not allow for an abstract type such
				// as TCustomMyConnectionOptions.
				Object result = Activator.CreateInstance(typeof(TCustomMyConnectionOptions), Owner);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyAccess
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public abstract partial class TCustomMyConnection : TCustomDAConnection
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCustomDAConnection.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TCustomMyConnection).TypeHandle;
				FClassParent = TCustomDAConnection.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomMyConnection).TypeHandle);
			}

			public override Object create(Component Owner)
			{
				// Same reflective construction as the options metadata, since TCustomMyConnection
				// is also abstract; Owner is the only constructor argument.
				Object result = Activator.CreateInstance(typeof(TCustomMyConnection), Owner);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyAccess
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public partial class TMyCommand : TCustomDASQL
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCustomDASQL.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMyCommand).TypeHandle;
				FClassParent = TCustomDASQL.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyCommand).TypeHandle);
			}

			public override Object create(Component Owner)
			{
				// Overrides the base SQL component factory, yielding a TMyCommand owned by the
				// given component.
				Object result = new TMyCommand(Owner);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyDacMonitor
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyDacMonitor")]
	public partial class TCustomMySQLMonitor : TCustomDASQLMonitor
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCustomDASQLMonitor.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TCustomMySQLMonitor).TypeHandle;
				FClassParent = TCustomDASQLMonitor.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomMySQLMonitor).TypeHandle);
			}

			protected internal override TCustomDASQLMonitor GetMonitor()
			{
				// Returns the value of Units.MyDacMonitor.MyMonitor at the moment of the call;
				// every instance shares that one monitor rather than holding its own.
				TCustomDASQLMonitor result = Units.MyDacMonitor.MyMonitor;
				return result;
			}

			public override Object create(Component AOwner)
			{
				Object result = new TCustomMySQLMonitor(AOwner);
				return result;
			}

			public override String GetCaption()
			{
				// The caption is a fixed string, the same for every instance and every call.
				String result = "MyDAC";
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyAccess
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public partial class TCustomMyDataSet : TCustomDADataSet
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCustomDADataSet.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TCustomMyDataSet).TypeHandle;
				FClassParent = TCustomDADataSet.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomMyDataSet).TypeHandle);
			}

			public override Object create(Component Owner)
			{
				// Overrides the base dataset factory, yielding a TCustomMyDataSet owned by the
				// given component.
				Object result = new TCustomMyDataSet(Owner);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyAccess
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public partial class TMyUpdateSQL : TCustomDAUpdateSQL
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCustomDAUpdateSQL.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMyUpdateSQL).TypeHandle;
				FClassParent = TCustomDAUpdateSQL.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyUpdateSQL).TypeHandle);
			}

			public override Object create(Component Owner)
			{
				// Overrides the base update-SQL factory, yielding a TMyUpdateSQL for the given
				// owner.
				Object result = new TMyUpdateSQL(Owner);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyAccess
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public partial class TMyDataSetOptions : TDADataSetOptions
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TDADataSetOptions.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMyDataSetOptions).TypeHandle;
				FClassParent = TDADataSetOptions.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyDataSetOptions).TypeHandle);
			}

			public virtual Object create(TCustomDADataSet Owner)
			{
				// Builds dataset options bound to the owning dataset passed in.
				Object result = new TMyDataSetOptions(Owner);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyAccess
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public partial class TCustomMyTable : TCustomMyDataSet
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TCustomMyDataSet.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TCustomMyTable).TypeHandle;
				FClassParent = TCustomMyDataSet.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomMyTable).TypeHandle);
			}

			public override Object create(Component Owner)
			{
				// The table metadata's parent is the dataset metadata, and this override yields a
				// TCustomMyTable through a TCustomMyDataSet metadata reference.
				Object result = new TCustomMyTable(Owner);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyAccess
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public partial class TMyTableOptions : TMyDataSetOptions
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TMyDataSetOptions.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMyTableOptions).TypeHandle;
				FClassParent = TMyDataSetOptions.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyTableOptions).TypeHandle);
			}

			public virtual Object create(TCustomDADataSet Owner)
			{
				// Builds table options for the owning dataset; the parent link above makes the
				// dataset options metadata its parent.
				Object result = new TMyTableOptions(Owner);
				return result;
			}
		}
	}

	/// <summary>
	/// Unit: MyAccess
	/// </summary>
	[TUnitName("JallaRel.MyDac.MyAccess")]
	public partial class TMySQLGenerator : TDASQLGenerator
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class __ClassMetadata : TDASQLGenerator.__ClassMetadata
		{
			public __ClassMetadata() 
			{
				FInstanceTypeHandle = typeof(TMySQLGenerator).TypeHandle;
				FClassParent = TDASQLGenerator.__ClassMetadata.__This;
			}

			static __ClassMetadata() 
			{
				__This = new __ClassMetadata();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySQLGenerator).TypeHandle);
			}

			public virtual Object create(TCustomDADataSet Owner)
			{
				// Builds a SQL generator tied to the owning dataset passed in; the metadata keeps
				// no reference to it.
				Object result = new TMySQLGenerator(Owner);
				return result;
			}
		}
	}
}
