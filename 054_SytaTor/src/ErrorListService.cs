using System;
using System.Collections;
using Devart.SytaTor;
using Devart.SytaTor.Utils;


/// <summary>
/// Represents a list of errors.
/// </summary>
internal class ErrorListService : IErrorListService
{

	#region Constructor

	public ErrorListService()
	{
		toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.ErrorListWindowId);
		ServiceManager.Documents.DocumentSaved += delegate(object sender, DocumentSavedEventArgs e) { OnDocumentSaved(e.Document, e.OldMoniker); };
	}

	#endregion

	#region Public

	#region Public properties

	/// <summary>
	/// Gets an Error object that represent an error.
	/// </summary>
	public IError this[int index] {
			get { return (IError) errors[index]; }
	}

	/// <summary>
	/// Gets the number of the errors in the list.
	/// </summary>
	public int Count {
		get { return errors.Count; }
	}

	/// <summary>
	/// Gets the module window that contains this service.
	/// </summary>
	public IWindow Window {
		get { return toolWindow; }
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Adds the specified error to the end of the error list.
	/// </summary>
	/// <param name="error"></param>
	public void Add(IError error)
	{
		errors.Add(error);

		OnErrorAdded(new ErrorListEventArgs(error));
	}

	/// <summary>
	/// Removes all errors from the error list.
	/// </summary>
	public void Clear()
	{
		// Errors are removed from the end so the remaining indexes stay valid; each one is passed
		// to its provider before it leaves the list and ErrorRemoved is raised after it has gone.
		while (Count > 0)
		{
			int index = Count - 1;
			IError error = this[index];

			if (error.ErrorProvider != null)
				error.ErrorProvider.OnRemoveError(error);

			errors.RemoveAt(index);

			OnErrorRemoved(new ErrorListEventArgs(error));
		}
	}

	/// <summary>
	/// Removes an error from the error list at the specified index.
	/// </summary>
	/// <param name="index"></param>
	public void RemoveError(int index)
	{
		// An out-of-range index is ignored rather than throwing, so nothing is removed and no
		// event is raised.
		if ((index >= 0) && (index < errors.Count))
		{
			IError error = (IError) errors[index];

			if (error.ErrorProvider != null)
				error.ErrorProvider.OnRemoveError(error);

			errors.RemoveAt(index);

			OnErrorRemoved(new ErrorListEventArgs(error));
		}
	}

	/// <summary>
	/// Removes a specified error from error list.
	/// </summary>
	/// <param name="error"></param>
	public void RemoveError(IError error)
	{
		// The provider is called and ErrorRemoved raised even when the error is not in the list,
		// since ArrayList.Remove does nothing on a missing item.
		if (error.ErrorProvider != null)
			error.ErrorProvider.OnRemoveError(error);

		errors.Remove(error);

		OnErrorRemoved(new ErrorListEventArgs(error));
	}

	/// <summary>
	/// Removes all errors relative to the specified Error Provider object.
	/// </summary>
	/// <param name="errorProvider"></param>
	public void RemoveErrors(IErrorProvider errorProvider)
	{
		if (errorProvider == null)
			throw new ArgumentNullException();

		// The index only advances when nothing was removed, because a removal shifts the next
		// error down into slot i.
		for (int i = 0; i < Count; )
			if (this[i].ErrorProvider == errorProvider)
				RemoveError((IError) errors[i]);
			else
				i++;
	}

	/// <summary>
	/// Removes all errors with the specified moniker from the ErrorList.
	/// </summary>
	/// <param name="moniker"></param>
	public void RemoveErrors(string moniker)
	{
		for (int i = 0; i < Count; )
		{
			IError error = this[i];

			if (error.Moniker == moniker)
				RemoveError(error);
			else
				i++;
		}
	}

	/// <summary>
	/// Navigates to the specified error.
	/// </summary>
	/// <param name="error"></param>
	public void OpenErrorLocation(IError error)
	{
		IErrorProvider errorProvider = error.ErrorProvider;
		bool documentOpened = false;

		// A document is opened only for an error without a provider that has both a non-empty
		// moniker and a provider Guid; otherwise navigation uses the existing provider or does
		// nothing.
		if ((errorProvider == null) && (error.Moniker != null) && (error.Moniker != "") &&
			(error.Provider != Guid.Empty))
		{
			IDocumentWindow docWindow = ServiceManager.UIShell.OpenEditor(error.Moniker, "Text", error.Provider, null, null);
			if (docWindow != null)
			{
				documentOpened = true;
				errorProvider = docWindow.Document as IErrorProvider;

				int errCount = ServiceManager.ErrorList.Count;
				// Every error from the same document gets the newly opened document as its
				// provider, so later navigation and removal reach it without reopening.
				for (int i = 0; i < errCount; i++)
				{
				  IError err = ServiceManager.ErrorList[i];
				  if (err.Moniker == error.Moniker)
					err.ErrorProvider = errorProvider;
				}
			}
		}

		if (errorProvider != null)
			errorProvider.NavigateToError(error);
		else
		{
			// The failure message appears only when a document was opened but does not act as an
			// error provider; an error with nothing to open fails silently.
			if (documentOpened)
				ServiceManager.Messages.ShowError(null, SR.ErrorNavigationFailed);
		}
	}

	/// <summary>
	/// Selects the specified error.
	/// </summary>
	/// <param name="error"></param>
	public void SelectError(IError error)
	{
		// The tool window or its control may not exist yet, and selection is then skipped.
		if (toolWindow == null || toolWindow.HostedControl == null)
		{
			return;
		}

		ErrorListControl ctrl = (ErrorListControl)toolWindow.HostedControl;
		ctrl.SelectError(error);
	}

	/// <summary>
	/// Clears all errors.
	/// </summary>
	public void Unload()
	{
		// After Unload the errors field is null, so any further call on this service throws.
		errors.Clear();
		errors = null;
		toolWindow = null;
		GC.SuppressFinalize(this);
	}

	#endregion

	#endregion

	#region Private

	/// <summary>
	/// Called when an error has been added to an ErrorList.
	/// </summary>
	/// <param name="e"></param>
	private void OnErrorAdded(ErrorListEventArgs e)
	{
		if (ErrorAdded != null)
			ErrorAdded(this, e);
	}

	/// <summary>
	/// Called when an error has been deleted.
	/// </summary>
	/// <param name="e"></param>
	private void OnErrorRemoved(ErrorListEventArgs e)
	{
		if (ErrorRemoved != null)
			ErrorRemoved(this, e);
	}

	/// <summary>
	/// Called when an error has been changed.
	/// </summary>
	/// <param name="e"></param>
	private void OnErrorChanged(ErrorListEventArgs e)
	{
		if (ErrorChanged != null)
			ErrorChanged(this, e);
	}

	/// <summary>
	/// When a document is saved, updates all project errors that have the same moniker as the document.
	/// </summary>
	/// <param name="doc"></param>
	/// <param name="oldMoniker"></param>
	private void OnDocumentSaved(IDocument doc, string oldMoniker)
	{
		// A save under the same name changes nothing; after a rename every error on the old
		// moniker follows the document and ErrorChanged is raised for each one.
		if (doc.Moniker != oldMoniker)
		{
			for (int i=0; i<Count; i++)
				if (this[i].Moniker == oldMoniker)
				{
					this[i].Moniker = doc.Moniker;
					OnErrorChanged(new ErrorListEventArgs(this[i]));
				}
		}
	}

	#endregion

	#region Fields

	/// <summary>
	/// The array that stores the errors.
	/// </summary>
	private ArrayList				errors = new ArrayList();

	/// <summary>
	/// A reference to the error list tool window.
	/// </summary>
	private IToolWindow				toolWindow;

	#endregion

	#region Events

	public event ErrorListEventHandler ErrorAdded;
	public event ErrorListEventHandler ErrorChanged;
	public event ErrorListEventHandler ErrorRemoved;
	#endregion

}
