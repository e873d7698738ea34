namespace JallaRel.DbTools
{
	/// <summary>Correspondents to IDocument requirements for source code debugging support.</summary>
	public interface IDebugDocument : IDocument, IConnectable
	{
		/// <summary>Indicates whether this document can launch a debug session or not.</summary>
		bool CanLaunchDebug { get; }

		/// <summary>Indicates whether the document is considered debuggable or not.</summary>
		bool Debuggable { get; }
	}
}
