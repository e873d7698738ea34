using System;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac.Design;
using Component = System.ComponentModel.Component;

// The namespaces the MyDAC editor units open; they declare nothing the editors call.
namespace JallaRel.MyDac.Design.Native { }
namespace JallaRel.Dac.Design.Native { }

namespace JallaRel.MyDac.Design
{
	// The frames the query and stored procedure editors add as tabs, with their class references. Their bodies (the MySQL
	// data types, the call generator) stand in MyMenu.cs, left out with the menu (TMyBuilder): the frames are the DAC's
	// own until then; drop these when MyMenu.cs builds.
	[TUnitName("JallaRel.MyDac.Design.MySPCallFrame")]
	public class TMySPCallFrame : TDASPCallFrame
	{
		public TMySPCallFrame(Component AOwner) : base(AOwner) { }
		public new class Meta : TDASPCallFrame.__n9abb57621a7a9a1c89975021
		{
			public static Meta Instance = new Meta(typeof(TMySPCallFrame));
			public Meta(Type t) : base(t) { }
		}
	}

	[TUnitName("JallaRel.MyDac.Design.MyParamsFrame")]
	public class TMyParamsFrame : TDAParamsFrame
	{
		public TMyParamsFrame(Component AOwner) : base(AOwner) { }
		public new class Meta : TDAParamsFrame.__n6612461db8282018ef4e69bf
		{
			public static Meta Instance = new Meta(typeof(TMyParamsFrame));
			public Meta(Type t) : base(t) { }
		}
	}

	// The designed controls of the editors (their form files are not in the tree), as in the DAC's editors.
	public partial class TMyEmbConParamsEditorForm
	{
		protected internal TMyEmbConnection FConnection;
		public TMemo Memo;

		protected internal override void CreateFormControls()
		{
			base.CreateFormControls();
			Memo = new TMemo(this) { Parent = this, Align = TAlign.alClient, Name = "Memo" };
			Memo.OnChange = MemoChange;
		}
	}
}
