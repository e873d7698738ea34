using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// Provider whose factory is fetched from a shell service registered under the provider's own
	/// Guid.
	/// </summary>
	internal class VsDatabaseProvider : DatabaseProvider
	{
		DbToolsPackage package;
		IVsPackage ownerPackage;

		public VsDatabaseProvider(DbToolsPackage package, Guid providerId, Guid moduleId)
			: base(providerId, moduleId)
		{
			this.package = package;
		}

		public override void Initialize()
		{
			IVsDatabasePackage dbPackage;

			// A saved error that is not an abort is thrown before anything else; an abort is only
			// thrown when forced.
			ThrowLoadErrorException(false);

			if (Factory != null)
			{
				// A factory was supplied but a load error was recorded, so the owning package
				// shows it before the throw.
				if (loadFailedException != null)
				{
					dbPackage = ownerPackage as IVsDatabasePackage;
					if (dbPackage != null)
						dbPackage.ShowLoadError(true);

					ThrowLoadErrorException(true);
				}
				return;
			}
			
			// Find our factory. The Factory is registered with the VsShell package service
			IntPtr poDBInitFactory = IntPtr.Zero;
			int hr;
			// The provider Guid doubles as the service id.
			Guid sidDatabaseService = Guid;
			Guid iid = Microsoft.VisualStudio.VSConstants.IID_IUnknown;

			hr = package.VsServiceProvider.QueryService(ref sidDatabaseService, ref iid, out poDBInitFactory);
			// With no service, a generic error is recorded so the forced throw below always fires.
			if (poDBInitFactory == IntPtr.Zero)
			{
				if (loadFailedException == null)
					loadFailedException = new Exception();
				ThrowLoadErrorException(true);
			}
			try
			{
				// Create the object from an IUnknown ptr (this is a Runtime Callable Wrapper [RCW], which handles marshaling between managed and unmanaged code)
				factory = (IDatabaseProviderObjectFactory)Marshal.GetObjectForIUnknown(poDBInitFactory);
			}
			catch (Exception e)
			{
				factory = null;
				loadFailedException = e;
				Utils.Tracer.WriteException(e);
				ThrowLoadErrorException(true);
				throw;
			}
			finally
			{
				// We must release our own RCW on the said factory, else the object will never get freed! (for more info, search "Runtime Callable Wrappers Manage COM Objects" in msdn)
					Marshal.Release(poDBInitFactory);
			}
			// Throws only if a load error is recorded; otherwise the factory is ready.
			ThrowLoadErrorException(true);
		}

		public void SetLoadException(Exception ex)
		{
			loadFailedException = ex;
		}

		public void SetFactory(IDatabaseProviderObjectFactory factory)
		{
			this.factory = factory;
		}

		public void SetPackage(IVsPackage ownerPackage)
		{
			this.ownerPackage = ownerPackage;
		}
	}
}
