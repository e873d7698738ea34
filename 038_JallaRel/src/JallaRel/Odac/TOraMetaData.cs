/*
 * Metadata component whose constructor only passes its owner to TDAMetaData.
 */
using JallaRel.Dac;

namespace JallaRel.Odac
{
	public partial class TOraMetaData : TDAMetaData
	{
		public TOraMetaData(System.ComponentModel.Component AOwner) :
		base(AOwner)
		{
		}
	}
}
