/*
 * Presents one document context to the Visual Studio debugger as a document context, telling the
 * IDE which document and which text span a stop location refers to. The constructor builds one
 * VsDebugDocument over the same context; GetDocument hands it out and Dispose releases it. GetName
 * also records the document moniker as the last debugged document through VsDebugSessionManager,
 * so later moniker lookups can reuse its exact spelling. The range queries copy rectangle edges
 * into the caller's TEXT_POSITION arrays.
 */
using System;
using System. Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Debugger;
using Microsoft.VisualStudio.Debugger.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;

namespace JallaRel.DbTools.Vs
{
    public class VsDebugDocumentContext : IDebugDocumentContext2, IDisposable
    {
        ///////////////////////////////////////////////////////////////////
        #region VsDebugDocumentContext

        public VsDebugDocumentContext(IDocumentContext cxt)
        {
            m_context = cxt;
            // Created once here, so every GetDocument call returns this same instance until
            // Dispose.
            m_document = new VsDebugDocument(m_context);
        }

        #endregion
        ///////////////////////////////////////////////////////////////////
        #region IDebugDocumentContext members

        public int GetDocument(out IDebugDocument2 ppDocument)
        {
            ppDocument = m_document;
            return VSConstants.S_OK;
        }

        public int GetName(enum_GETNAME_TYPE gnType, out string pbstrFileName)
        {
            // Every requested name type yields the same string: the context's document moniker,
            // stored as the last debug document and returned unchanged.
            pbstrFileName = global::VsDebugSessionManager.StoreLastDebugDocument(m_context.Document);
            return VSConstants.S_OK;
        }

        public int GetSourceRange(
            TEXT_POSITION[] pBegPosition, TEXT_POSITION[] pEndPosition)
        {
            // Only element 0 of each array is written, so callers must pass arrays with at least
            // one entry; Top and Bottom become lines, Left and Right become columns.
            pBegPosition[0].dwLine = (uint)m_context.SourceRange.Top;
            pBegPosition[0].dwColumn = (uint)m_context.SourceRange.Left;
            pEndPosition[0].dwLine = (uint)m_context.SourceRange.Bottom;
            pEndPosition[0].dwColumn = (uint)m_context.SourceRange.Right;
            return VSConstants.S_OK;
        }

        public int GetStatementRange(
            TEXT_POSITION[] pBegPosition, TEXT_POSITION[] pEndPosition)
        {
            // Same mapping as GetSourceRange, but read from the statement range instead of the
            // source range.
            pBegPosition[0].dwLine = (uint)m_context.StatementRange.Top;
            pBegPosition[0].dwColumn = (uint)m_context.StatementRange.Left;
            pEndPosition[0].dwLine = (uint)m_context.StatementRange.Bottom;
            pEndPosition[0].dwColumn = (uint)m_context.StatementRange.Right;
            return VSConstants.S_OK;
        }

        public int Compare(
            enum_DOCCONTEXT_COMPARE Compare, IDebugDocumentContext2[] rgpDocContextSet, 
            uint dwDocContextSetLen, out uint pdwDocContext)
        {
            pdwDocContext = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int EnumCodeContexts(out IEnumDebugCodeContexts2 ppEnumCodeCxts)
        {
            ppEnumCodeCxts = null;
            return VSConstants.E_NOTIMPL;
        }

        public int GetLanguageInfo(ref string pbstrLanguage, ref Guid pguidLanguage)
        {
            return VSConstants.E_NOTIMPL;
        }

        public int Seek(int nCount, out IDebugDocumentContext2 ppDocContext)
        {
            ppDocContext = null;
            return VSConstants.E_NOTIMPL;
        }

        #endregion
        ///////////////////////////////////////////////////////////////////
        #region IDisposable members

        public void Dispose()
        {
            // The context is only dropped, while the owned document is disposed; a later
            // GetDocument yields null.
            m_context = null;
            if (m_document != null)
            {
                m_document.Dispose();
                m_document = null;
            }
        }

        #endregion
        ///////////////////////////////////////////////////////////////////
        #region Private members

        private IDocumentContext m_context;
        private VsDebugDocument m_document;

        #endregion
    }
}
