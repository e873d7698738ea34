using System;

namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// The outcome of one background parse of a project file: the file's moniker and the completion
	/// provider its objects were parsed into. Written from its callers (ProjectHierarchy).
	/// </summary>
	public class ParseTaskCompleteArgs : EventArgs
	{
		private IDbCompletionProvider completionProvider;
		private string moniker;

		public ParseTaskCompleteArgs(IDbCompletionProvider completionProvider, string moniker)
		{
			this.completionProvider = completionProvider;
			this.moniker = moniker;
		}

		public IDbCompletionProvider CompletionProvider
		{
			get {return completionProvider;}
		}

		public string Moniker
		{
			get {return moniker;}
		}
	}
}
