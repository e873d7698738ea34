using System;
using JallaRel.Dac;
using Borland.Delphi;
using Borland.Vcl;


namespace JallaRel.Odac
{
	public class TOraSQL : TCustomDASQL
	{
		public TOraSQL(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	
	/// <summary>
	/// Parameter collection. Its owner is any MarshalByRefObject.
	/// </summary>
	public class TOraParams : TDAParams
	{
		public TOraParams(MarshalByRefObject Owner) :
		base(Owner)
		{
		}
	}

	
	
	/// <summary>
	/// Accepts either a collection or a parameter list with a type, matching the two TDAParam
	/// constructors.
	/// </summary>
	public class TOraParam : TDAParam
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
