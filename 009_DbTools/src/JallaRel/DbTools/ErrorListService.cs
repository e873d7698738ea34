using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools
{
    /// <summary>
    /// Provides access of the error list of the IDE
    /// </summary>
    /// <remarks>
    /// Provides access to the error list or error collection of the IDE, created
    /// through the build or IDE actions. Clients can use this class to query for
    /// or modify the content of this error list.
    /// </remarks>
    internal class ErrorListService : IErrorListService
    {
        #region variables
        private IToolWindow mErrorListWindow;
        #endregion variables

		#region event handling

		public event ErrorListEventHandler ErrorAdded;
		public event ErrorListEventHandler ErrorChanged;
		public event ErrorListEventHandler ErrorRemoved;

		private void OnErrorAdded( ErrorListEventArgs e )
		{
			if ( ErrorAdded != null )
				ErrorAdded( this, e );
		}

		private void OnErrorChanged( ErrorListEventArgs e )
		{
			if ( ErrorChanged != null )
				ErrorChanged( this, e );
		}

		private void OnErrorRemoved( ErrorListEventArgs e )
		{
			if ( ErrorRemoved != null )
				ErrorRemoved( this, e );
		}
		#endregion

        /// <summary>
        /// Keeps errors pointing at a document after Save As by moving them from the old moniker to
        /// the new one.
        /// </summary>
        private void OnDocumentSaved(object sender, DocumentSavedEventArgs e)
        {
            // A plain save keeps the moniker, so no error needs updating.
            if (e.NewMoniker != e.OldMoniker)
                for (int k = 0; k < Count; k++)
                {
                    IError error = this[k];
                    if (error.Moniker == e.OldMoniker)
                    {
                        error.Moniker = e.NewMoniker;
                        OnErrorChanged(new ErrorListEventArgs(error));
                    }
                }
        }

        public ErrorListService()
        {
            // Create the Error List window
            mErrorListWindow = ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(ErrorListControl_Creator),
                SR.ErrorListCaption, ServiceManager.ImageRepository.GetImage(114), Utils.ConfigRes.ErrorListWindowId);
            ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(OnDocumentSaved);
        }

        private Control ErrorListControl_Creator()
        {
            ErrorListControl errorListControl = new ErrorListControl();
            return errorListControl;
        }

        /// <summary>
        /// Gets the error in the error list at the specified index.
        /// </summary>
        /// <value>
        /// Index of the error in the error list.
        /// </value>
        /// <remarks>
        /// Gets the error in the error list at the specified zero based index.
        /// </remarks>
        public IError this[int index]
        {
            get
            {
                return (IError)mErrorList[index];
            }
        }

        /// <summary>
        /// Gets the number of errors in the error list.
        /// </summary>
        /// <value>
        /// The number of errors in the error list.
        /// </value>
        /// <remarks>
        /// Gets the number of errors in the error list. You can use the
        /// property to loop through each error in the error list.
        /// </remarks>
        public int Count
        {
            get
            {
                return mErrorList.Count;
            }
        }

		private ArrayList mErrorList = new ArrayList();

        /// <summary>
        /// Adds an error to the error list.
        /// </summary>
        /// <param name="error">
        /// The error object to add to the error list.
        /// </param>
        /// <remarks>
        /// Adds an error to the error list. The error object must implement
        /// the <see cref="IError"/> interface.
        /// </remarks>

        public void Add(IError error)
        {
            // Duplicates are not checked; the same error can be added twice.
            mErrorList.Add(error);
            OnErrorAdded(new ErrorListEventArgs(error));
        }

        /// <summary>
        /// Clears all errors from the error list.
        /// </summary>
        /// <remarks>
        /// Clears all errors from the error list.
        /// </remarks>
        public void Clear()
        {
            // Removes from the end so each RemoveAt takes no shifting and indexes stay valid;
            // every error gets a provider callback and a removed event.
            while (Count > 0)
            {
                int lastIndex = Count - 1;
                IError error = this[lastIndex];
                // The provider is told before the error leaves the list.
                if ( error.ErrorProvider != null ) 
                    error.ErrorProvider.OnRemoveError( error );
                mErrorList.RemoveAt(lastIndex);
                OnErrorRemoved(new ErrorListEventArgs(error));
            }
        }

        /// <summary>
        /// Removes an error from the error list.
        /// </summary>
        /// <param name="error">
        /// The error to remove.
        /// </param>
        /// <remarks>
        /// Removes an error from the error list.
        /// </remarks>
        public void RemoveError(IError error)
        {
			if ( error.ErrorProvider != null ) 
				error.ErrorProvider.OnRemoveError( error );
            // Removes only the first matching entry; the removed event fires even when the error
            // was not in the list.
            mErrorList.Remove(error);
            OnErrorRemoved(new ErrorListEventArgs(error));
        }

        /// <summary>
        /// Removes all errors for the specified provider from the error list.
        /// </summary>
        /// <param name="errorProvider">
        /// The error provider owning the errors.
        /// </param>
        public void RemoveErrors(IErrorProvider errorProvider)
        {
			if ( errorProvider == null ) 
				throw new ArgumentNullException(); 

            // The index only advances when nothing was removed, because removal shifts the next
            // error into slot i.
            int i = 0;
			while ( i < Count ) 
            {   
				IError error = this[i]; 
				if ( error.ErrorProvider == errorProvider )
                    RemoveError( (IError)mErrorList[i] );
				else
				   i++;
            }
        }

        /// <summary>
        /// Removes all errors for the given monkier (typically a file path) from the error list.
        /// </summary>
        /// <param name="moniker">
        /// The moniker of the errors.
        /// </param>
        public void RemoveErrors( string moniker )
        {
            // Matches monikers by string equality, so a null moniker removes all errors without
            // one.
            int i = 0;
			while ( i < Count ) 
            {   
				IError error = this[i]; 
				if ( error.Moniker == moniker )
                    RemoveError( error );
				else
				   i++;
            }
        }

        /// <summary>
        /// Navigates to an error
        /// </summary>
        /// <param name="error">
        /// An error object that implements
        /// the <see cref="IError"/> interface.
        /// </param>
        /// <remarks>
        /// Navigates to the error specified by the error object.
        /// </remarks> 
        public void NavigateToError(IError error)
        {
            IErrorProvider errorProvider = error.ErrorProvider;
            
            bool newErrorProvider = false;
            // Errors loaded without a provider get one by opening their document, which needs a
            // non-empty moniker and a provider id.
            if (errorProvider == null && error.Moniker != null && error.Moniker != "" && error.Provider != Guid.Empty)
            {
                IDocument docView = ServiceManager.Documents.CreateDocument(error.Moniker, error.Provider, Utils.ConfigRes.Text, false, null, null);
                if ( docView != null )
                {
                    newErrorProvider = true;
                    ServiceManager.Windows.CreateDocumentWindow( docView );
                    errorProvider = docView as IErrorProvider;
                    
                    // Every error with the same moniker is bound to the new document so later
                    // navigation does not open it again.
                    int cnt = ServiceManager.ErrorList.Count;
                    for ( int i = 0; i < cnt; i++ )
                    {
                        IError err = ServiceManager.ErrorList[i];
                        if ( err.Moniker == error.Moniker ) 
                            err.ErrorProvider = errorProvider;
                    }
                }
            }         
            // A failure message is shown only when a document was opened but does not act as an
            // error provider.
            if ( errorProvider != null )
                errorProvider.NavigateToError(error);
            else
                if ( newErrorProvider )
                    ServiceManager.Messages.ShowError(null, SR.ErrorNavigationFailed);
        }

        /// <summary>
        /// Gets the IDE error list window.
        /// </summary>
        /// <value>
        /// The IDE error list window.
        /// </value>
        /// <remarks>
        /// Gets the IDE error list window.
        /// </remarks>
        public IWindow Window
        {
            get
            {
                return mErrorListWindow;
            }
        }

        /// <summary>
        /// Selects the error in the error list UI.
        /// </summary>
        /// <param name="error">The error to select.</param>
        public void SelectError(IError error)
        {
            // The hosted control may not exist yet, so selection is silently skipped.
            if (mErrorListWindow == null || mErrorListWindow.HostedControl == null)
                return;
            ErrorListControl errorListControl = (ErrorListControl)mErrorListWindow.HostedControl;
            errorListControl.SelectError(error);
        }

		public void Unload()
		{
			// After Unload the list is null, and Count, the indexer and Add then throw.
			mErrorList.Clear();
			mErrorList = null;
			mErrorListWindow = null;
			GC.SuppressFinalize( this ) ;
 		}
	}
}
