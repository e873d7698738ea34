/*
 * Exception event arguments that also carry the navigator button involved. The shorter constructor
 * supplies the active localizer's error caption and DisplayError mode, then passes everything to
 * the full constructor.
 */
using System;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors {
	public class NavigatorExceptionEventArgs : ExceptionEventArgs {
		private NavigatorButton button;
		public NavigatorExceptionEventArgs(string errorText, Exception exception, NavigatorButton button) : 
			this(errorText, Localizer.Active.GetLocalizedString(StringId.CaptionError), exception, ExceptionMode.DisplayError, button) { }
		public NavigatorExceptionEventArgs(string errorText, string windowCaption, Exception exception, ExceptionMode exceptionMode, NavigatorButton button) : 
			base(errorText, windowCaption, exception, exceptionMode) {
			this.button = button;
		}
		public NavigatorButton Button { get { return button; } }
	}
}
