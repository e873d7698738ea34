/*
 * Holds two small helper types. One is an event argument object that reports a failed operation on
 * a named object and carries the handler's chosen reaction. The other is an asynchronous operation
 * that runs a caller-supplied debugging delegate as its work.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using System.ComponentModel.Design;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.DbObjects;
using Borland.Studio.ToolsAPI;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.QueryBuilder;

namespace JallaRel.DbTools.Data
{
    /// <summary>
    /// Operation, object name and exception are fixed at construction, while DialogResult,
    /// LineNumber and LinePosition have setters so handlers can change them on the same instance.
    /// </summary>
    internal class DumpErrorEventArgs : EventArgs
    {
        private string fOperation;
        private string fObjectName;
        private Exception fException;
        private DdlErrorDialogResult fDialogResult;
        private int fLineNumber;
        private int fLinePosition;

        /// <summary>
        /// The shorter constructors chain to the full one, defaulting the dialog result to Ignore
        /// and both line number and line position to 0.
        /// </summary>
        public DumpErrorEventArgs(string operation, string objectName, Exception exception) : this(operation, objectName, exception, DdlErrorDialogResult.Ignore)
        {
        }

        public DumpErrorEventArgs(string operation, string objectName, Exception exception, DdlErrorDialogResult dialogResult) : this(operation, objectName, exception, dialogResult, 0, 0)
        {
        }

        public DumpErrorEventArgs(string operation, string objectName, Exception exception, DdlErrorDialogResult dialogResult, int lineNumber, int linePosition)
        {
            fOperation = operation;
            fObjectName = objectName;
            fException = exception;
            fDialogResult = dialogResult;
            fLineNumber = lineNumber;
            fLinePosition = linePosition;
        }

        public string Operation
        {
            get
            {
                return fOperation;
            }
        }

        public string ObjectName
        {
            get
            {
                return fObjectName;
            }
        }

        public Exception Exception
        {
            get
            {
                return fException;
            }
        }

        public DdlErrorDialogResult DialogResult
        {
            get
            {
                return fDialogResult;
            }

            set
            {
                fDialogResult = value;
            }
        }

        public int LineNumber
        {
            get
            {
                return fLineNumber;
            }

            set
            {
                fLineNumber = value;
            }
        }

        public int LinePosition
        {
            get
            {
                return fLinePosition;
            }

            set
            {
                fLinePosition = value;
            }
        }
    }
}
namespace JallaRel.DbTools.Debugging
{
    internal class DebugAsyncOperation : AsyncOperation
    {
        private DebugOperationDelegate fOperation;

        public DebugAsyncOperation() : base(null)
        {
        }

        /// <summary>
        /// The delegate is stored before the inherited Start is called, so any DoWork run begun by
        /// that call finds it in place; a later Start replaces it.
        /// </summary>
        public void Start(DebugOperationDelegate operation)
        {
            fOperation = operation;
            Start();
        }

        /// <summary>
        /// A null delegate makes the work a no-op instead of throwing.
        /// </summary>
        protected override void DoWork()
        {
            if (fOperation != null)
                fOperation();
        }
    }
}
