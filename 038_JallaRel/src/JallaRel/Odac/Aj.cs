/*
 * Declares Ora-prefixed subclasses of the shared parser, field, thread-list, connection and
 * connection-options types. Each class only forwards its constructor arguments to its base class,
 * so all behaviour is inherited unchanged.
 */
using JallaRel.Dac;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Odac
{
	internal class TOraParser : TParser
	{
		/// <summary>
		/// The parser can be built from a string, from a stream, or with no input, and each form
		/// calls the matching base constructor.
		/// </summary>
		public TOraParser(string Text) :
		base(Text)
		{
		}

		public TOraParser(TStream Stream) :
		base(Stream)
		{
		}

		public TOraParser() :
		base()
		{
		}
	}

	
	
	public class TCursorField : TDACursorField
	{
		public TCursorField(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	
	public class TOraReferenceField : TReferenceField
	{
		public TOraReferenceField(System.ComponentModel.Component AOwner) :
		base(AOwner)
		{
		}
	}

	
	
	public class TOraDataSetField : TDataSetField
	{
		public TOraDataSetField(System.ComponentModel.Component AOwner) :
		base(AOwner)
		{
		}
	}

	
	public class TOraTimeStampField : TField
	{
		public TOraTimeStampField(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	public class TOraIntervalField : TField
	{
		public TOraIntervalField(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	public class TSessionList : TThreadList
	{
		public TSessionList() :
		base()
		{
		}
	}

	
	/// <summary>
	/// Connection component; its options class takes the owning TCustomDAConnection rather than a
	/// plain component as owner.
	/// </summary>
	public class TOraSession : TCustomDAConnection
	{
		public TOraSession(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	public class TOraSessionOptions : TDAConnectionOptions
	{
		public TOraSessionOptions(TCustomDAConnection Owner) :
		base(Owner)
		{
		}
	}
}
