/*
 * An empty utility class and a blob stream that forwards its constructor to TBlobStream.
 */
using JallaRel.Dac;
using Borland.Vcl;

namespace JallaRel.Odac
{
	public class TOraUtils 
	{
		public TOraUtils() 
		{
		}
	}

	
	public class TBFileStream : TBlobStream
	{
		public TBFileStream(TBlobField Field, TBlobStreamMode Mode) :
		base(Field, Mode)
		{
		}
	}
}
