namespace JallaRel.DbTools
{
	/// <summary>
	/// One frame of a suspended debug program's call stack: where it stands and what it can evaluate.
	/// </summary>
	public interface IStackFrame
	{
		/// <summary>Gets the document position of the frame's current statement.</summary>
		IDocumentContext DocumentContext { get; }

		/// <summary>Gets or sets the frame's number in the call stack.</summary>
		int StackDepth { get; set; }

		/// <summary>Gets the debug program the frame belongs to.</summary>
		IDebugProgram DebugProgram { get; }

		/// <summary>Gets the frame's display name.</summary>
		string Name { get; }

		/// <summary>Evaluates an expression in the frame; false when it fails, value then holds the message.</summary>
		bool EvaluateExpression(string expression, out string value);

		/// <summary>Sets a variable of the frame to the value of an expression; false when it fails.</summary>
		bool ModifyVariable(string variable, string expression);
	}

	/// <summary>
	/// Event data naming one stack frame.
	/// </summary>
	public class StackFrameEventArgs : System.EventArgs
	{
		private IStackFrame frame;

		public StackFrameEventArgs(IStackFrame frame)
		{
			this.frame = frame;
		}

		public IStackFrame Frame
		{
			get { return frame; }
		}
	}

	public delegate void StackFrameEventHandler(object sender, StackFrameEventArgs e);
}
