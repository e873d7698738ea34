/*
 * Provides a factory for TStreamUtils whose shared object is kept in the static field PemIndent
 * rather than in a field named Instance. CreateInstance returns a new TStreamUtils.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScUtils")]
	public partial class TStreamUtils
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class StreamUtilsFactory : ClassReference
		{
			public StreamUtilsFactory()
			{
				this.FInstanceTypeHandle = typeof(TStreamUtils).TypeHandle;
			}

			public static StreamUtilsFactory PemIndent;
			static StreamUtilsFactory()
			{
				StreamUtilsFactory.PemIndent = new TStreamUtils.StreamUtilsFactory();
				// PemIndent is assigned before TStreamUtils' class constructor runs, so that
				// constructor would see the field already set.
				RuntimeHelpers.RunClassConstructor(typeof(TStreamUtils).TypeHandle);
			}

			public virtual object CreateInstance()
			{
				return new TStreamUtils();
			}
		}
	}
}
