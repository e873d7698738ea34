/*
 * Releases an object by the matching mechanism: COM objects through ReleaseComObject, other
 * objects through Dispose if they implement IDisposable, otherwise nothing.
 */
namespace JallaRel.DbTools.Vs
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.InteropServices;
	
	public static class ComUtils
	{
		public static void ReleaseObject(object o)
		{
			if(Marshal.IsComObject(o))
				Marshal.ReleaseComObject(o);
			else
			{
				IDisposable d = o as IDisposable;
				if(d != null)
					d.Dispose();
			}
		}
	}
}
