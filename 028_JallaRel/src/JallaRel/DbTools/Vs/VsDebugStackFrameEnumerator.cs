using System;
using System.Collections;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// The frames of the database program's call stack, read when the enumerator is made.
	/// </summary>
	public class VsDebugStackFrameEnumerator : IEnumDebugFrameInfo2
	{
		private FRAMEINFO[] m_frames;
		private uint m_current;

		public VsDebugStackFrameEnumerator(IDebugProgram program, enum_FRAMEINFO_FLAGS dwFieldSpec, uint nRadix,
			VsDebugEngine engine)
		{
			IList stack = program != null && program.CallStack != null ? program.CallStack : new ArrayList();
			m_frames = new FRAMEINFO[stack.Count];
			FRAMEINFO[] info = new FRAMEINFO[1];
			for (int i = 0; i < stack.Count; i++)
			{
				new VsDebugStackFrame((IStackFrame)stack[i], engine).GetInfo(dwFieldSpec, nRadix, info);
				m_frames[i] = info[0];
			}
		}

		private VsDebugStackFrameEnumerator(FRAMEINFO[] frames)
		{
			m_frames = frames;
		}

		public int Clone(out IEnumDebugFrameInfo2 ppEnum)
		{
			ppEnum = new VsDebugStackFrameEnumerator(m_frames);
			return VSConstants.S_OK;
		}

		public int GetCount(out uint pcelt)
		{
			pcelt = (uint)m_frames.Length;
			return VSConstants.S_OK;
		}

		public int Next(uint celt, FRAMEINFO[] rgelt, ref uint pceltFetched)
		{
			pceltFetched = 0;
			while (pceltFetched < celt && m_current < m_frames.Length)
				rgelt[pceltFetched++] = m_frames[m_current++];
			return pceltFetched == celt ? VSConstants.S_OK : VSConstants.S_FALSE;
		}

		public int Reset()
		{
			m_current = 0;
			return VSConstants.S_OK;
		}

		public int Skip(uint celt)
		{
			m_current = Math.Min(m_current + celt, (uint)m_frames.Length);
			return m_current < m_frames.Length ? VSConstants.S_OK : VSConstants.S_FALSE;
		}
	}
}
