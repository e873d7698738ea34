/*
 * Lets HashTransformAdapter objects be created through a factory object. CreateInstance takes a
 * THashAlgorithm and passes it straight to the adapter's constructor. The static constructor sets
 * the shared Instance and then forces HashTransformAdapter's static initialisation.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

#pragma warning disable 109

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScHashTransform")]
	public partial class HashTransformAdapter : HashTransform, IDisposable
	{
		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class HashTransformAdapterFactory : ClassReference
		{
			public HashTransformAdapterFactory()
			{
				this.FInstanceTypeHandle = typeof(HashTransformAdapter).TypeHandle;
			}

			public static HashTransformAdapterFactory Instance;
			static HashTransformAdapterFactory()
			{
				HashTransformAdapterFactory.Instance = new HashTransformAdapter.HashTransformAdapterFactory();
				RuntimeHelpers.RunClassConstructor(typeof(HashTransformAdapter).TypeHandle);
			}

			/// <summary>
			/// There is no parameterless overload, so a caller must supply the hash algorithm.
			/// </summary>
			public virtual object CreateInstance(THashAlgorithm alg)
			{
				return new HashTransformAdapter(alg);
			}
		}
	}
}
