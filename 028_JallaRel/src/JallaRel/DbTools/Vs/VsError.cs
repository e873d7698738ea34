/*
 * Wraps an IError as a Visual Studio ErrorTask, copying its category, position, document and text,
 * and handles the task's navigate and help events. Navigating opens the error's document when
 * needed and hands the error to that document's IErrorProvider.
 */
using System;

using Microsoft.VisualStudio.Shell;
using JallaRel.DbTools;

using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;

namespace JallaRel.DbTools.Vs
{
	internal sealed class VsError
	{
		private ErrorTask mErrorTask;
		private IError error;

		public VsError(IError error)
		{
			this.error = error;

			mErrorTask = new ErrorTask();
		
			// A category outside these three leaves the task's default category in place.
			switch(error.Category)
			{
				case ErrorCategory.Error:
					mErrorTask.ErrorCategory = TaskErrorCategory.Error;
					break;
				case ErrorCategory.Warning:
					mErrorTask.ErrorCategory = TaskErrorCategory.Warning;
					break;
				case ErrorCategory.Info:
					mErrorTask.ErrorCategory = TaskErrorCategory.Message;
					break;
			}
			mErrorTask.Line = error.Line > 0 ? error.Line - 1 : 0;
			mErrorTask.Column = error.Column > 0 ? error.Column - 1 : 0;
			mErrorTask.Document = error.Moniker;
			mErrorTask.Text = error.Description;
			mErrorTask.Navigate +=new EventHandler(this.OnErrorNavigate);
			mErrorTask.Help += new EventHandler(this.OnHelp);
		}

		public ErrorTask ErrorTask
		{
			get
			{
				return mErrorTask;
			}
		}

		public IError Error
		{
			get
			{
				return error;
			}
		}

#region Private Methods
		private void OnErrorNavigate(object sender, EventArgs arguments)
		{
			// Get the associated document
			try
			{
				IErrorProvider errorHelper = null;

				if (error != null)
				{
					errorHelper = error.ErrorProvider;
					// Without a provider, the document is opened from the moniker and provider
					// GUID, and that document then serves as the provider.
					if (errorHelper == null
						&& error.Moniker != null
						&& error.Moniker != ""
						&& error.Provider != Guid.Empty)
					{
						IDocument document = ServiceManager.Documents.CreateDocument(error.Moniker, error.Provider,
							Utils.ConfigRes.Text, false, null, null);
						if (document != null)
						{
							// Create window for this document if it has no window
							ServiceManager.Windows.CreateDocumentWindow(document);
							errorHelper = document as IErrorProvider;

							// Every listed error with the same moniker gets this provider, so
							// navigating to those errors later skips reopening the document.
							int count = ServiceManager.ErrorList.Count;
							for (int i = 0; i < count; i ++)
							{
								IError err2 = ServiceManager.ErrorList[i];
								if (err2.Moniker == error.Moniker)
									err2.ErrorProvider = errorHelper;
							}
						}
					}
				}
				if (errorHelper != null)
				{
					errorHelper.NavigateToError(error);
				}
			}
			catch (Exception e)
			{
				// Failures are only traced, so navigation does not raise out of the event handler.
				Utils.Tracer.WriteException(e);
			}
		}

		private void OnHelp(object sender, EventArgs arguments)
		{
			ServiceManager.Messages.ShowError(null, "Help is not available.");
		}
#endregion
	}
}
