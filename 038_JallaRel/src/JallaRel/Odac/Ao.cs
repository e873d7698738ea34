using System;
using JallaRel.Dac;
using Borland.Delphi;
using Borland.Vcl;


namespace JallaRel.Odac
{
	// TOraSQL and TOraParams stand in full in TOraSQL.cs and TOraParams.cs.

	/// <summary>
	/// Accepts either a collection or a parameter list with a type, matching the two TDAParam
	/// constructors.
	/// </summary>
	public partial class TOraParam : TDAParam
	{
		public TOraParam(TCollection Collection):
		base(Collection)
		{
		}

		public TOraParam(TParams AParams, TParamType AParamType) :
		base(AParams, AParamType)
		{
		}
	}
}
