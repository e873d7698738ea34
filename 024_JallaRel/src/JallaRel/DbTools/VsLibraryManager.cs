/*
 * Implements LibraryManager with exactly one library, named "Project Library", created in the
 * constructor along with a fresh GUID from CoCreateGuid, so each manager instance gets its own
 * identity. Index 0 is the only library index accepted; any other returns E_INVALIDARG.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using VSConstants = Microsoft.VisualStudio.VSConstants;

namespace JallaRel.DbTools
{
	internal sealed class VsLibraryManager : LibraryManager
	{
		private VsLibrary library;
		private Guid libManGuid = Guid.Empty;

		public VsLibraryManager()
		{
			JallaRel.Common.UnsafeNativeMethods.CoCreateGuid(ref libManGuid);
			library = new VsLibrary("Project Library");
		}

		#region LibraryManager Members

		public Guid LibManGuid
		{
			get { return libManGuid; }
		}
		public int GetCount(out uint pnCount)
		{
			pnCount = 1;
			return VSConstants.S_OK;
		}

		public int GetLibraryAt(uint nLibIndex, out Library ppLibrary)
		{
			if (nLibIndex == 0)
			{
				ppLibrary = library;
				return VSConstants.S_OK;
			}
			ppLibrary = null;
			return VSConstants.E_INVALIDARG;
		}
		public int GetNameAt(uint nLibIndex, IntPtr pszName)
		{
			if (nLibIndex == 0)
			{
				// Allocates a new BSTR on every call and writes its pointer into the slot that
				// pszName points to.
				IntPtr name = Marshal.StringToBSTR(library.Name);
				Marshal.WriteIntPtr(pszName, name);
				return VSConstants.S_OK;
			}
			return VSConstants.E_INVALIDARG;
		}
		/// <summary>
		/// Check state, toggling and group enabling are not supported and return E_NOTIMPL.
		/// </summary>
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
