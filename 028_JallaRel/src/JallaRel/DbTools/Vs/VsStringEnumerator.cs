/*
 * Exposes an ArrayList of strings as an IVsEnumBSTR, walking it with one cursor that Next, Skip
 * and Reset move.
 */
namespace JallaRel.DbTools.Vs
{
	using System;
	using System.Collections;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.InteropServices;
	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.TextManager.Interop;

	[ComVisible(true)]
	[CLSCompliant(false)]
    public class VsStringEnumerator : IVsEnumBSTR
	{

		public VsStringEnumerator(ArrayList list)
		{
			this.list = list;
		}

		#region IVsEnumBSTR Members

		/// <summary>
		/// The clone shares the same list but starts at position 0 rather than at this enumerator's
		/// cursor.
		/// </summary>
		public int Clone(out IVsEnumBSTR ppEnum)
		{
			ppEnum = new VsStringEnumerator(list);
			return VSConstants.S_OK;
		}

		public int GetCount(out uint pceltCount)
		{
			pceltCount = (uint)this.list.Count;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Copies up to celt strings from the cursor onward. With three items, Next(2) returns S_OK
		/// with 2 fetched, a second Next(2) returns S_FALSE with 1 fetched, and a third call
		/// returns E_FAIL.
		/// </summary>
		public int Next(uint celt, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] string[] rgelt, out uint pceltFetched)
		{
			pceltFetched = 0;

			if(pos >= this.list.Count)
				return VSConstants.E_FAIL;

			for(int i = 0; i < celt && pos < this.list.Count; i++)
			{
				rgelt[i] = (string)this.list[pos];
				pceltFetched++;
				pos++;
			}

			if(pceltFetched == celt)
				return VSConstants.S_OK;
			return VSConstants.S_FALSE;
		}

		public int Reset()
		{
			pos = 0;
			return VSConstants.S_OK;
		}

		public int Skip(uint celt)
		{
			if(pos >= this.list.Count)
				return VSConstants.E_FAIL;

			// The cursor may move past the end; S_FALSE then reports the overshoot.
			pos += (int)celt;
			if(pos >= this.list.Count)
				return VSConstants.S_FALSE;
			return VSConstants.S_OK;
		}

		#endregion

		private ArrayList list;
		private int pos;
	}
}
