/*
 * Sets up TIBCScript for the IBC provider. Its metaclass builds scripts for an Owner, and the two
 * overrides give the base TDAScript the IBC parser's class reference and a fresh IBC SQL command.
 */
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using JallaRel.Dac;
using Borland.Vcl.SysUtils;
using System;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBCScript")]
	public partial class TIBCScript : TDAScript
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public new partial class _Class : TDAScript._Class
		{
			public _Class()
			{
				FInstanceTypeHandle = typeof(TIBCScript).TypeHandle;
				FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(TDAScript));
			}
			static _Class()
			{
				fContainer = new _Class();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCScript).TypeHandle);
			}
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner) {
				return new TIBCScript(Owner);
			}
		}

		protected override TParser.__n73a5d83052b67db37e7d5dc5 GetParserClass()
		{
			// Returns the parser's class reference, not a parser instance.
			return TIBCParser.MetaTIBCParser.Instance;
		}

		protected override TCustomDASQL CreateCommand()
		{
			// Each call makes a new TIBCSQL with a null owner.
			return new TIBCSQL(null);
		}
	}
}
