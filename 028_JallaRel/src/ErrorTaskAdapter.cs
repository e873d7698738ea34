/*
 * Wraps an IError as a Visual Studio ErrorTask for the task list, copying its category, position,
 * document moniker and text. When the task is navigated, the handler finds or opens an error
 * provider for the error's document and asks it to move to the error. The Help handler only shows
 * a message. The adapter keeps the source error so callers can map a task back to it.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

// ########################################################################
/// <summary>
/// Enviar errores directamente al la ventana task, tener en cuenta que asigna
/// columnas en vez de caracteres.
/// </summary>
internal sealed class ErrorTaskAdapter
{
    private Microsoft.VisualStudio.Shell.ErrorTask _errorTask = null;
    private IError _error = null;

    public ErrorTaskAdapter(IError error)
    {
        this._error = error;
        this._errorTask = new Microsoft.VisualStudio.Shell.ErrorTask();
        // A category other than the three mapped here leaves the task's default category in place.
        switch (error.Category)
        {
            case ErrorCategory.Error:
                this._errorTask.ErrorCategory =
                    Microsoft.VisualStudio.Shell.TaskErrorCategory.Error;
                break;

            case ErrorCategory.Warning:
                this._errorTask.ErrorCategory =
                    Microsoft.VisualStudio.Shell.TaskErrorCategory.Warning;
                break;

            case ErrorCategory.Message:
                this._errorTask.ErrorCategory =
                    Microsoft.VisualStudio.Shell.TaskErrorCategory.Message;
                break;
        }

        this._errorTask.Line = error.Line > 0 ? error.Line - 1 : 0;
        this._errorTask.Column = error.Column > 0 ? error.Column - 1 : 0;
        this._errorTask.Document = error.Moniker;
        this._errorTask.Text = error.Description;
        this._errorTask.Navigate += new EventHandler(
            _errorTask_Navigate);
        this._errorTask.Help += new EventHandler(
            _errorTask_Help);
    }

    //**********************************************************************
    public Microsoft.VisualStudio.Shell.ErrorTask GetTask()
    {
        return _errorTask;
    }
    //**********************************************************************
    public IError GetError()
    { 
        return _error; 
    }
    //**********************************************************************
    private void _errorTask_Navigate(object sender, EventArgs e)
    {
        try
        {
            IErrorProvider errorProvider = null;
            if (_error != null)
            {
                errorProvider = _error.ErrorProvider;
                // A document is opened only when the error has no provider yet but carries both a
                // non-empty moniker and a provider Guid.
                if (errorProvider == null && _error.Moniker != null && 
                    _error.Moniker != "" && _error.Provider != Guid.Empty)
                {

                    IDocument doc = ServiceManager.Documents.CreateDocument(
                        _error.Moniker, _error.Provider, 
                        ConfigRes.Text, false, (IHierarchy)null, (INode)null);
                    if (doc != null)
                    {
                        ServiceManager.Windows.CreateDocumentWindow(doc);
                        // If the opened document is not an IErrorProvider, the as cast yields null
                        // and no navigation happens.
                        errorProvider = doc as IErrorProvider;
                        // Each listed error with the same moniker gets the new provider, so later
                        // navigations into that document skip opening it.
                        int count = ServiceManager.ErrorList.Count;
                        for (int i = 0; i < count; i++)
                        {
                            IError err = ServiceManager.ErrorList[i];
                            if (err.Moniker == _error.Moniker)
                                err.ErrorProvider = errorProvider;
                           
                        }
                    }
                }
            }

            if (errorProvider != null)
                errorProvider.NavigateToError(_error);
        }
        catch (Exception exception)
        {
            // Failures while opening or navigating are traced rather than passed to the event's
            // caller.
            Tracer.WriteException(exception);
        }
    }

    private void _errorTask_Help(object sender, EventArgs e)
    {
        ServiceManager.Messages.ShowError((System.Windows.Forms.IWin32Window)null, 
            "Help is not available.");
    }
    //**********************************************************************
}
