using System;

namespace JallaRel.DbTools
{
	#region DocumentEventHandler Delegate

	/// <summary>
	/// Defines the delegate for DocumentEventHandler
	/// </summary>
	public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

	#region DocumentSavedEventHandler

	/// <summary>
	/// Defines the delegate for DocumentSavedEventHandler
	/// </summary>
	public delegate void DocumentSavedEventHandler(object sender, DocumentSavedEventArgs e);

	#endregion

	#region DocumentWindowEventHandler

	/// <summary>
	/// Defines the delegate for DocumentWindowEventHandler
	/// </summary>
	public delegate void DocumentWindowEventHandler(IDocumentWindow window,
		IDocumentView view, IDocumentView oldView);

	#endregion

	#endregion
}
