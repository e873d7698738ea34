using System;

using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.Debugging.Oracle
{
    /// <summary>
    /// Represents a stack frame from the containing call stack.
    /// </summary>
	public class OracleStackFrame: IStackFrame
	{
        #region Private Fields

        private OracleDebugProgram debugProgram;
		private OracleDocumentContext documentContext;
		private int stackDepth;
        #endregion

        #region Constructors and destructor

        public OracleStackFrame(OracleDocumentContext document, OracleDebugProgram program, int stackDepth):this(document, program)
        {
            this.stackDepth = stackDepth;
        }

        public OracleStackFrame(OracleDocumentContext document, OracleDebugProgram program)
        {
            this.debugProgram = program;
            this.documentContext = document;
        }

        #endregion

        #region IStackFrame Members

        /// <summary>
        /// Gets the associated context information for the current position in the containing call stack.  
        /// </summary>
        /// <value>
        /// The document context instance 
        /// that describes the current point of execution.
        /// </value>
        public IDocumentContext DocumentContext
        {
            get { return this.documentContext; }
        }

        /// <summary>
        /// Gets the stack frame number.
        /// </summary>
        public int StackDepth
        {
            get { return this.stackDepth; }
            set { this.stackDepth = value; }
        }

        /// <summary>
        /// Gets the associated debug program 
        /// containing the current stack frame instance.
        /// </summary>
        /// <value>Returns the current containing debug program instance.</value>
        public IDebugProgram DebugProgram
        {
            get { return this.debugProgram; }
        }

        /// <summary>
        /// Gets a value that identifies the friendly name of the current call stack frame.
        /// </summary>
        /// <value>
        /// String containing the friendly frame name.
        /// </value>
        public string Name
        {
            get
            {
                // Последний символ может быть ")"
                string docName = string.Empty;
                if(documentContext.Document[documentContext.Document.Length-1]==')')
                {
                    docName = ((OracleDocumentContext)documentContext).UnitName;
                }
                else
                {
                    docName = ((OracleDocumentContext)documentContext).Document;
                }
                // StatementRange.Y is zero-based, so 1 is added; Y 4 is shown as Line 5.
                return docName+" Line "+(((OracleDocumentContext)documentContext).StatementRange.Y+1).ToString();
            }
        }
        public bool EvaluateExpression(string expression, out string value)
        {
            value = string.Empty;
            try
            {
                value = debugProgram.EvaluateExpression(expression, this.stackDepth);
                return true;
            }
            catch (DebugException e)
            {
                // This server message is shown as the value NULL and counts as success.
                if (e.Message.Equals(WizardText.ac()))
                {
                    value = "NULL";
                    return true;
                }
                // On failure the error text is returned as the value.
                value = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Modifies a program variable. 
        /// </summary>
        /// <param name="variable">Program variable.</param>
        /// <param name="expression">Expression to modify the variable.</param>
        /// <returns>True when the variable is modified, false otherwise.</returns>
        public bool ModifyVariable(string variable, string expression)
        {
            try
            {
                debugProgram.ModifyVariable(variable, expression, this.stackDepth);
                return true;
            }
            catch (DebugException)
            {
                return false;
            }
        }

        #endregion

    }
}
