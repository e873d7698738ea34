/*
 * Carries a failed DDL step to event handlers: the object name and the exception, plus Handled and
 * DialogResult, which handlers set to report how the error was dealt with.
 */
using System;

namespace JallaRel.DbTools.Wizards
{
  /// <summary>
  /// Arguments of an error raised while executing DDL.
  /// </summary>
  internal class DdlErrorEventArgs : EventArgs
  {
    private string objectName;
    private Exception exception;
    private bool handled;
    /// <summary>
    /// Stays Ignore unless a handler sets another value.
    /// </summary>
    private DdlErrorDialogResult dialogResult = DdlErrorDialogResult.Ignore;

    public DdlErrorEventArgs(string objectName, Exception exception)
    {
      this.objectName = objectName;
      this.exception = exception;
    }

    public string ObjectName
    {
      get { return objectName; }
    }

    public Exception Exception
    {
      get { return exception; }
    }

    public bool Handled
    {
      get { return handled; }
      set { handled = value; }
    }

    public DdlErrorDialogResult DialogResult
    {
      get { return dialogResult; }
      set { dialogResult = value; }
    }
  }
}
