/*
 * Supplies Meta class objects for the low-level connection, transaction, record set, command,
 * parameter and SQL descriptor types. It also supplies the table-info class object that decides
 * how identifiers are normalized and quoted. Most Meta classes only record the type handle, link
 * the parent class object and return new instances. TGDSRecordSet's Meta returns the TIBCTableInfo
 * class object, whose QuotesNeeded and NormalizeName upper-case unquoted names, split dotted names
 * into parts and quote any part that is not a plain identifier.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac;

namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TGDSConnection : JallaRel.Dac.TCRConnection
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TCRConnection.__nbc6aaa1ce336c8605f8503d2
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TGDSConnection).TypeHandle;
				FClassParent = JallaRel.Dac.TCRConnection.__nbc6aaa1ce336c8605f8503d2.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				ee = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSConnection).TypeHandle);
			}
			/// <summary>
			/// Overrides the TCRConnection class object's parameterless overload, so creation
			/// through a base-typed reference yields a TGDSConnection.
			/// </summary>
			public override object __n44d8890f883820620ec58307()
			{
				return new TGDSConnection();
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TGDSTransaction : System.IDisposable
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : Borland.Delphi.__na21253d601aa31a4612b438b
		{
			public Meta()
			{
				// Only the type handle is set, and FClassParent stays as the base Meta class
				// leaves it. The same holds for the other Meta classes here that derive from that
				// base.
				FInstanceTypeHandle = typeof(TGDSTransaction).TypeHandle;
			}
			static Meta()
			{
				ef = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSTransaction).TypeHandle);
			}
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TGDSTransaction();
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TGDSConnections : JallaRel.Dac.TDAList
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TGDSConnections).TypeHandle;
				FClassParent = JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4.__nb235c1e93c71e7796b98d39c;
			}
			static Meta()
			{
				eg = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSConnections).TypeHandle);
			}
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TGDSConnections();
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TGDSRecordSet : JallaRel.Dac.TCRRecordSet
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TCRRecordSet.TCRRecordSetClass
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TGDSRecordSet).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCRRecordSet));
			}
			static Meta()
			{
				eh = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSRecordSet).TypeHandle);
			}
			[return: global::Borland.Delphi.TAliasTypeAttribute(typeof(TCRTableInfo.TCRTableInfoClass))]
			protected internal virtual JallaRel.Dac.TCRTableInfo.TCRTableInfoClass GetTableInfoClass()
			{
				return global::JallaRel.IbDac.TIBCTableInfo.Meta.ei;
			}
			public override object __n44d8890f883820620ec58307()
			{
				return new TGDSRecordSet();
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TIBCTableInfo : JallaRel.Dac.TCRTableInfo
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : TCRTableInfo.TCRTableInfoClass
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCTableInfo).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCRTableInfo));
			}
			static Meta()
			{
				ei = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCTableInfo).TypeHandle);
			}
			/// <summary>
			/// Strips quotes with UnQuote first, then accepts only ASCII letters, digits, '_' or
			/// '$', with a letter required first. Lower-case letters pass too; NormalizeName
			/// upper-cases unquoted names before it calls this. For example, EMP_1 and A$B need no
			/// quotes, 1ABC fails at index 0, MY TABLE fails at the space, and a letter outside
			/// A-Z, such as É, also forces quoting. If UnQuote returns null or empty, the length is
			/// 0, the loop never runs and the result is false.
			/// </summary>
			public override bool QuotesNeeded(string Value)
			{
				Value = TCRTableInfo.UnQuote(this, Value);
				bool needed = false;
				int length = Value?.Length ?? 0;
				for (int index = 0; index < length; index++)
				{
					char c = Value[index];
					bool isLetter = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
					// Index 0 must be a letter, so a leading digit, '_' or '$' needs quoting even
					// though those characters are accepted later on.
					bool valid = index == 0
						? isLetter
						: isLetter || c == '_' || c == '$' || (c >= '0' && c <= '9');
					if (!valid)
					{
						needed = true;
						break;
					}
				}
				return needed;
			}
			/// <summary>
			/// Splits at the first dot found, normalizes both sides by recursion and joins them
			/// with a dot, so A.B.C becomes A joined to the normalized B.C. Pos is the Delphi
			/// 1-based search that returns 0 when nothing is found.
			/// </summary>
			public override string NormalizeName(string Value, [In] char LeftQ, [In] char RightQ, [In] [DefaultParameterValue(false)] bool QuoteNames)
			{
				int dotPos;
				if (IsQuoted(Value))
				{
					// For a quoted value, the search is for the text produced from RightQ followed
					// by a dot, and the position found is kept without subtracting one, unlike in
					// the unquoted branch.
					dotPos = Borland.Delphi.Units.System.Pos(Borland.Delphi.Units.System.__n52585a4b315c98648166f32b(RightQ) + ".", Value);
				}
				else
				{
					// For SCHEMA.TAB, Pos returns 7, so dotPos is 6, the count of characters
					// before the dot. With no dot, Pos returns 0 and dotPos becomes -1.
					dotPos = Borland.Delphi.Units.System.Pos(".", Value) - 1;
				}
				string result;
				// A dotPos of 0 or less means no split. This also covers a name starting with a
				// dot: Pos gives 1, dotPos is 0, and .X is handled as one part.
				if (dotPos > 0)
				{
					// Tracing SCHEMA.TAB (length 10, dotPos 6): the left part is taken with
					// arguments (Value, 1, 6) and the right part with (Value, 8, 5). These come
					// from dotPos + 2 and length - dotPos + 1.
					result = NormalizeName(Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(Value, 1, dotPos), LeftQ, RightQ, QuoteNames) + "." + NormalizeName(Borland.Delphi.Units.System.__n96faef23f3f411bd0cf79c45(Value, dotPos + 2, (Value?.Length ?? 0) - dotPos + 1), LeftQ, RightQ, QuoteNames);
				}
				else
				{
					// Only unquoted names are upper-cased, so emp becomes EMP, while a quoted name
					// keeps its case.
					if (!IsQuoted(Value))
					{
						Value = MemUtils.AnsiUpperCase(Value);
					}
					// QuoteNames forces quoting of every single part. Otherwise only parts that
					// QuotesNeeded flags are quoted, so my table becomes MY TABLE and is then
					// wrapped with LeftQ and RightQ.
					if (QuoteNames || QuotesNeeded(Value))
					{
						result = TCRTableInfo.Quote(this, Value, LeftQ, RightQ);
					}
					else
					{
						result = Value;
					}
				}
				return result;
			}
			/// <summary>
			/// This two-argument form passes straight to the base implementation, so none of the
			/// rules above are applied in this method itself.
			/// </summary>
			public override string NormalizeName(string Value, [In] [DefaultParameterValue(false)] bool QuoteNames)
			{
				return base.NormalizeName(Value, QuoteNames);
			}
			public override object __n44d8890f883820620ec58307(JallaRel.Dac.TCRTablesInfo Owner)
			{
				return new TIBCTableInfo(Owner);
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TSQLDA : System.IDisposable
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : Borland.Delphi.__na21253d601aa31a4612b438b
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TSQLDA).TypeHandle;
			}
			static Meta()
			{
				ej = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSQLDA).TypeHandle);
			}
			/// <summary>
			/// SQLVARType is forwarded unchanged. TSQLDA is IDisposable, so whoever holds the
			/// returned object must dispose of it.
			/// </summary>
			public virtual object __n44d8890f883820620ec58307(TXSQLVARType SQLVARType)
			{
				return new TSQLDA(SQLVARType);
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TSQLVARAccessor
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : Borland.Delphi.__na21253d601aa31a4612b438b
		{
			public Meta()
			{
				// Like the TSQLDA Meta, this one sets only the type handle and leaves FClassParent
				// unset.
				FInstanceTypeHandle = typeof(TSQLVARAccessor).TypeHandle;
			}
			static Meta()
			{
				ek = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TSQLVARAccessor).TypeHandle);
			}
			public virtual object __n44d8890f883820620ec58307()
			{
				return new TSQLVARAccessor();
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TGDSCommand : JallaRel.Dac.TCRCommand
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TCRCommand.__ne24cc889a3b1db99dd7c14a1
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TGDSCommand).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCRCommand));
			}
			static Meta()
			{
				el = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TGDSCommand).TypeHandle);
			}
			/// <summary>
			/// Overrides the TCRCommand class object's overload, so creation through a base-typed
			/// reference yields a TGDSCommand.
			/// </summary>
			public override object __n44d8890f883820620ec58307()
			{
				return new TGDSCommand();
			}
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TIBCParamDesc : JallaRel.Dac.TParamDesc
	{
		[ComVisible(false)]
		[global::System.CLSCompliantAttribute(false)]
		public partial class Meta : JallaRel.Dac.TParamDesc.TParamDescClass
		{
			public Meta()
			{
				FInstanceTypeHandle = typeof(TIBCParamDesc).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TParamDesc));
			}
			static Meta()
			{
				em = new Meta();
				global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCParamDesc).TypeHandle);
			}
			/// <summary>
			/// Overrides the TParamDesc class object's parameterless overload, so creation through
			/// it yields a TIBCParamDesc.
			/// </summary>
			public override object __n44d8890f883820620ec58307()
			{
				return new TIBCParamDesc();
			}
		}
	}
}
