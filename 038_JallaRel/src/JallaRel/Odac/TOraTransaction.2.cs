/*
 * Transaction component that adds nothing to TDATransaction beyond its constructor.
 */
using JallaRel.Dac;

namespace JallaRel.Odac
{
	public class TOraTransaction : TDATransaction
	{
		public TOraTransaction(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}
}
