/*
 * Pooling options tied to an owning connection and handed straight to TPoolingOptions.
 */
using JallaRel.Dac;

namespace JallaRel.Odac
{
	public class TOraPoolingOptions : TPoolingOptions
	{
		public TOraPoolingOptions(JallaRel.Dac.TCustomDAConnection Owner) :
		base(Owner)
		{
		}
	}
}
