/*
 * Adds an IdentityInsert flag, false by default, to the generic dump options and copies it along
 * with the base settings when assigned to another TMSDumpOptions.
 */
using System;
using System.ComponentModel;
using Borland.Vcl;
using JallaRel.Sdac.Units;
using JallaRel.Dac;

namespace JallaRel.Sdac
{
	[Borland.Delphi.TUnitName("JallaRel.Sdac.MSDump")]
	public partial class TMSDumpOptions : TDADumpOptions
	{

		protected internal bool FIdentityInsert;

		protected override void AssignTo(MarshalByRefObject Dest)
		{
			base.AssignTo(Dest);
			// Other target types receive only the base settings.
			if (Dest is TMSDumpOptions)
				(Dest as TMSDumpOptions).IdentityInsert = IdentityInsert;
		}

		public TMSDumpOptions(TMSDump Owner)
			: base(Owner)
		{
			FIdentityInsert = false;
		}


		[DefaultValue((short)0)]
		[Browsable(true)]
		public bool IdentityInsert
		{
			get
			{
			 	return FIdentityInsert;
			}
			set
			{
				FIdentityInsert = value;
			}
		}
	}
}
