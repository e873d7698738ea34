/*
 * Table options that publish SetFieldsReadOnly and ExtendedFieldsInfo for design-time browsing,
 * with each getter and setter forwarding straight to the inherited smart-query option.
 */
using Borland.Delphi.Units;
using Borland.Delphi;
using System.ComponentModel;
using JallaRel.Dac;
using JallaRel.Odac.Units;
namespace JallaRel.Odac
{
	[TUnitName("JallaRel.Odac.OraSmart")]
	public class TOraTableOptions : TSmartQueryOptions
	{
		/// <summary>
		/// Both options start out false here, whatever the base constructor set.
		/// </summary>
		public TOraTableOptions(TCustomDADataSet Owner) : base(Owner)
		{
			ExtendedFieldsInfo = false;
			SetFieldsReadOnly = false;
		}
		[Browsable(true)]
		[DefaultValue((short)0)]
		public bool SetFieldsReadOnly
		{
			get
			{
				var __result = base.SetFieldsReadOnly;
				return __result;
			}
			set
			{
				base.SetFieldsReadOnly = value;
			}
		}
		[DefaultValue((short)0)]
		[Browsable(true)]
		public bool ExtendedFieldsInfo
		{
			get
			{
				var __result = base.ExtendedFieldsInfo;
				return __result;
			}
			set
			{
				base.ExtendedFieldsInfo = value;
			}
		}
		/// <summary>
		/// Forces the static constructor of OraSmart to run before this type is used.
		/// </summary>
		static TOraTableOptions()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraSmart).TypeHandle);
		}
	}

	
}
