using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JallaRel.DbTools.Vs
{
	/// <summary>
	/// One frame of the database program's call stack as the IDE sees it: its document position,
	/// and the context in which watch and quick-watch expressions are evaluated.
	/// </summary>
	public class VsDebugStackFrame : IDebugStackFrame2, IDebugExpressionContext2
	{
		private IStackFrame m_frame;
		private VsDebugEngine m_engine;

		public VsDebugStackFrame(IStackFrame frame, VsDebugEngine engine)
		{
			m_frame = frame;
			m_engine = engine;
		}

		/// <summary>
		/// Fills the requested fields the frame has: its name, the frame object and debug info.
		/// </summary>
		public int GetInfo(enum_FRAMEINFO_FLAGS dwFieldSpec, uint nRadix, FRAMEINFO[] pFrameInfo)
		{
			pFrameInfo[0].m_dwValidFields = 0;
			if ((dwFieldSpec & enum_FRAMEINFO_FLAGS.FIF_FUNCNAME) != 0)
			{
				pFrameInfo[0].m_bstrFuncName = m_frame.Name;
				pFrameInfo[0].m_dwValidFields |= enum_FRAMEINFO_FLAGS.FIF_FUNCNAME;
			}
			if ((dwFieldSpec & enum_FRAMEINFO_FLAGS.FIF_FRAME) != 0)
			{
				pFrameInfo[0].m_pFrame = this;
				pFrameInfo[0].m_dwValidFields |= enum_FRAMEINFO_FLAGS.FIF_FRAME;
			}
			if ((dwFieldSpec & enum_FRAMEINFO_FLAGS.FIF_DEBUGINFO) != 0)
			{
				pFrameInfo[0].m_fHasDebugInfo = 1;
				pFrameInfo[0].m_dwValidFields |= enum_FRAMEINFO_FLAGS.FIF_DEBUGINFO;
			}
			return VSConstants.S_OK;
		}

		public int GetDocumentContext(out IDebugDocumentContext2 ppCxt)
		{
			ppCxt = new VsDebugDocumentContext(m_frame.DocumentContext);
			return VSConstants.S_OK;
		}

		public int GetExpressionContext(out IDebugExpressionContext2 ppExprCxt)
		{
			ppExprCxt = this;
			return VSConstants.S_OK;
		}

		public int GetName(out string pbstrName)
		{
			pbstrName = m_frame.Name;
			return VSConstants.S_OK;
		}

		public int GetThread(out IDebugThread2 ppThread)
		{
			ppThread = m_engine.DebugProgram;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// The expression is evaluated in this frame now; an expression the frame can't evaluate is
		/// refused with the frame's message.
		/// </summary>
		public int ParseText(string pszCode, enum_PARSEFLAGS dwFlags, uint nRadix, out IDebugExpression2 ppExpr,
			out string pbstrError, out uint pichError)
		{
			string value;
			ppExpr = null;
			pbstrError = null;
			pichError = 0;
			if (!m_frame.EvaluateExpression(pszCode, out value))
			{
				pbstrError = value;
				return VSConstants.E_FAIL;
			}
			ppExpr = new VsDebugExpression(m_frame, pszCode, value, m_engine);
			return VSConstants.S_OK;
		}

		public int EnumProperties(enum_DEBUGPROP_INFO_FLAGS dwFields, uint nRadix, ref Guid guidFilter, uint dwTimeout,
			out uint pcelt, out IEnumDebugPropertyInfo2 ppEnum)
		{
			pcelt = 0;
			ppEnum = null;
			return VSConstants.E_NOTIMPL;
		}

		public int GetCodeContext(out IDebugCodeContext2 ppCodeCxt)
		{
			ppCodeCxt = null;
			return VSConstants.E_NOTIMPL;
		}

		public int GetDebugProperty(out IDebugProperty2 ppProperty)
		{
			ppProperty = null;
			return VSConstants.E_NOTIMPL;
		}

		public int GetLanguageInfo(ref string pbstrLanguage, ref Guid pguidLanguage)
		{
			return VSConstants.E_NOTIMPL;
		}

		public int GetPhysicalStackRange(out ulong paddrMin, out ulong paddrMax)
		{
			paddrMin = 0;
			paddrMax = 0;
			return VSConstants.E_NOTIMPL;
		}
	}
}
