// The class references (Delphi metaclasses) that the part's classes take as the Self of their class methods, declared
// nowhere in the part, for the SSL/TLS and CryptoAPI classes whose files are still out of the build (kept out with them): written from their callers (the class each one refers to, and the static names they read it by); and the CryptoAPI key container that the ScCryptoAPIStorage unit opens.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
	partial class TCipherSuite
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ik : ClassReference
		{
			public static ik Instance;
			public ik() { this.FInstanceTypeHandle = typeof(TCipherSuite).TypeHandle; }
			static ik() { Instance = new ik(); RuntimeHelpers.RunClassConstructor(typeof(TCipherSuite).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TAsyncResult
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class AsyncResultClassRef : ClassReference
		{
			public static AsyncResultClassRef Instance;
			public AsyncResultClassRef() { this.FInstanceTypeHandle = typeof(TAsyncResult).TypeHandle; }
			static AsyncResultClassRef() { Instance = new AsyncResultClassRef(); RuntimeHelpers.RunClassConstructor(typeof(TAsyncResult).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TSsl3CipherSuites
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ObjectInstance : ClassReference
		{
			public static ObjectInstance Instance, wi;
			public ObjectInstance() { this.FInstanceTypeHandle = typeof(TSsl3CipherSuites).TypeHandle; }
			static ObjectInstance() { Instance = new ObjectInstance(); wi = Instance; RuntimeHelpers.RunClassConstructor(typeof(TSsl3CipherSuites).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class TRecordMessage
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class RecordMessageSelf : ClassReference
		{
			public static RecordMessageSelf Instance;
			public RecordMessageSelf() { this.FInstanceTypeHandle = typeof(TRecordMessage).TypeHandle; }
			static RecordMessageSelf() { Instance = new RecordMessageSelf(); RuntimeHelpers.RunClassConstructor(typeof(TRecordMessage).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge
{
	partial class THandshakeMessage
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class HandshakeMessageSelf : ClassReference
		{
			public static HandshakeMessageSelf Instance;
			public HandshakeMessageSelf() { this.FInstanceTypeHandle = typeof(THandshakeMessage).TypeHandle; }
			static HandshakeMessageSelf() { Instance = new HandshakeMessageSelf(); RuntimeHelpers.RunClassConstructor(typeof(THandshakeMessage).TypeHandle); }
		}
	}
}

namespace JallaRel.SecureBridge.Units
{
	partial class ScCryptoAPIStorage
	{
		/// <summary>The CryptoAPI key container ContainerHandle opens (CryptAcquireContext, made when missing); Free releases it.</summary>
		internal sealed class CryptoServiceContext : IDisposable
		{
			[DllImport("advapi32.dll", EntryPoint = "CryptAcquireContextW", CharSet = CharSet.Unicode, SetLastError = true)]
			private static extern bool CryptAcquireContext(out uint Handle, string Container, string Provider, uint ProviderType, uint Flags);
			[DllImport("advapi32.dll", SetLastError = true)]
			private static extern bool CryptReleaseContext(uint Handle, uint Flags);
			public readonly uint Handle;

			public CryptoServiceContext(string Container, string Provider, int ProviderType, bool MachineKeySet)
			{
				uint Flags = MachineKeySet ? 32u : 0u;
				string Name = Provider == "" ? null : Provider;
				if (!CryptAcquireContext(out Handle, Container, Name, (uint)ProviderType, Flags) && !CryptAcquireContext(out Handle, Container, Name, (uint)ProviderType, Flags | 8u))
					throw new EScError(new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message);
			}

			public void Dispose() { CryptReleaseContext(Handle, 0); }
		}
	}
}
