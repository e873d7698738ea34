/*
 * Pairs a FORMATETC and a data direction with an unmanaged global-memory handle, which this object
 * owns and frees with Marshal.FreeHGlobal on Dispose or finalization.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;

sealed class FormatEtcHolder : IDisposable
{
	#region Private fields

	private static volatile object synchRoot = new Object();
	private bool disposed = false;
	private FORMATETC formatEtc;
	private long medium;
	private DATADIR direction;
	#endregion

	#region Constructors

	public FormatEtcHolder( FORMATETC formatEtc, IntPtr medium, DATADIR direction )
	{
		this.formatEtc = formatEtc;
		this.medium = (long)medium;
		this.direction = direction;
	}

	~FormatEtcHolder()
	{
		Dispose(false);
	}

	#endregion

	#region Internal methods
	
	internal FORMATETC GetFormat()
	{
		return formatEtc;
	}

	internal long GetHandle()
	{
		return medium;
	}

	internal DATADIR GetDirection()
	{
		return direction;
	}
	#endregion

	#region IDisposable Members

	public void Dispose() 
	{
		Dispose(true);
		// Take yourself off the Finalization queue
		// to prevent finalization code for this object
		// from executing a second time.
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The Dispose path and the finalizer path both free the handle. Medium is set to zero, so a
	/// second call frees nothing and GetHandle returns 0 afterwards. The lock uses one static
	/// object shared by every holder.
	/// </summary>
	private void Dispose(bool disposing)
	{
		if (!this.disposed) 
		{
			lock (synchRoot)
			{
				if (this.medium != 0) 
				{
					Marshal.FreeHGlobal((IntPtr)this.medium);
					this.medium = 0;
				}

				disposed = true;
			}
		}
	}
	#endregion
}
