/*
 * Obtains a database provider factory from the shell's service provider and records whether
 * loading it failed. Initialize first clears the initialized flag, then either reuses a factory
 * that is already held or queries the service by Guid and wraps the returned COM pointer. Failures
 * are kept in m_Exception so later calls see them. SetProviderFactory, SetLoadError and
 * SetShellPackage write the same state.
 */
using System;
using Microsoft.VisualStudio.Shell.Interop;
using System.Runtime.InteropServices;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;


class DatabaseProviderLoader : PackageBase
{
    DbToolsPackage m_Package;
    IVsPackage m_Vsp;

    public DatabaseProviderLoader(DbToolsPackage package, Guid cmdSetPid, Guid cmdSetGuid)
        : base(cmdSetPid, cmdSetGuid)
    {
        m_Package = package;
    }

    public override void Initialize()
    {
        SetInitialized(false);

        // When a factory is already held, no query is made. A recorded error is shown only if the
        // shell package implements IVsDatabasePackage.
        if (m_ServiceProvider != null)
        {
            if (m_Exception == null)
                SetInitialized(true);
            else
            {
                IVsDatabasePackage databasePackage = m_Vsp as IVsDatabasePackage;

                if (databasePackage != null)
                    databasePackage.ShowLoadError(true);

                SetInitialized(true);
            }

            return;
        }

        IntPtr pIOleCommandTarget;
        Guid guid = Guid;
        Guid iidIUnknown = Microsoft.VisualStudio.VSConstants.IID_IUnknown;
        m_Package.VsServiceProvider.QueryService(ref guid, ref iidIUnknown, out pIOleCommandTarget);

        // A zero pointer means no service was returned. A plain exception records the failure
        // unless one is already stored.
        if (pIOleCommandTarget == IntPtr.Zero)
        {
            if (m_Exception == null)
                m_Exception = new Exception();

            SetInitialized(true);
            return;
        }

        try
        {
            // If the cast fails, the error is recorded and rethrown, and initialization is still
            // marked complete.
            m_ServiceProvider = (IDatabaseProviderObjectFactory)Marshal.GetObjectForIUnknown(pIOleCommandTarget);
        }
        catch (Exception e)
        {
            m_ServiceProvider = null;
            m_Exception = e;
            Tracer.WriteException(e);

            SetInitialized(true);
            throw;
        }
        finally
        {
            // This runs on every path and releases the reference that QueryService returned.
            Marshal.Release(pIOleCommandTarget);
        }

        SetInitialized(true);
    }

    public void SetLoadError(Exception e)
    {
        m_Exception = e;
    }

    public void SetProviderFactory(IDatabaseProviderObjectFactory val)
    {
        m_ServiceProvider = val;
    }

    public void SetShellPackage(IVsPackage val)
    {
        m_Vsp = val;
    }
}
