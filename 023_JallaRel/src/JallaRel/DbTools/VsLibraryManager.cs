/*
 * Implements Visual Studio's library manager interface over exactly one VsLibrary, named Project
 * Library. Only index 0 is valid for lookups, and other indexes return E_INVALIDARG. The
 * check-state, toggle and group methods return E_NOTIMPL.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.Common;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using LIB_CHECKSTATE = Microsoft.VisualStudio.Shell.Interop.LIB_CHECKSTATE;
using LIB_PERSISTTYPE = Microsoft.VisualStudio.Shell.Interop.LIB_PERSISTTYPE;
using ILibraryManager = Microsoft.VisualStudio.Shell.Interop.IVsLibraryMgr;
using ILibrary = Microsoft.VisualStudio.Shell.Interop.IVsLibrary;

namespace JallaRel.DbTools
{
	internal sealed class VsLibraryManager : ILibraryManager
	{
		#region Private fields

		private VsLibrary library;
		private Guid libManGuid = Guid.Empty;

		#endregion

		#region Constructors

		public VsLibraryManager()
		{
			// A new GUID is made per instance, so separate managers report different LibManGuid
			// values.
			this.libManGuid = Guid.NewGuid();
			library = new VsLibrary("Project Library");
		}

		#endregion

		#region ILibraryManager Members

		public Guid LibManGuid
		{
			get { return this.libManGuid; }
		}

		public int GetCount(out uint pnCount)
		{
			// Fixed at one, matching the single library that GetLibraryAt serves.
			pnCount = 1;
			return VSConstants.S_OK;
		}

		public int GetLibraryAt(uint nLibIndex, out ILibrary ppLibrary)
		{
			if (nLibIndex == 0)
			{
				ppLibrary = this.library;
				return VSConstants.S_OK;
			}
			ppLibrary = null;
			return VSConstants.E_INVALIDARG;
		}

		public int GetNameAt(uint nLibIndex, IntPtr pszName)
		{
			if (nLibIndex == 0)
			{
				// The BSTR is allocated here and its pointer is written into pszName; this method
				// does not free it.
				IntPtr bstrName = Marshal.StringToBSTR(this.library.Name);
				Marshal.WriteIntPtr(pszName, bstrName);
				return VSConstants.S_OK;
			}
			return VSConstants.E_INVALIDARG;
		}

		public int GetCheckAt(uint nLibIndex, LIB_CHECKSTATE[] pstate)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int ToggleCheckAt(uint nLibIndex)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int SetLibraryGroupEnabled(LIB_PERSISTTYPE lpt, int fEnable)
		{
			return VSConstants.E_NOTIMPL;
		}

		#endregion
	}
}
