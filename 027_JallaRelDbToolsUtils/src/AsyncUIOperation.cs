/*
 * Adds to AsyncOperation a status text and an animation bitmap for display, and raises
 * StatusTextChanged the same way the base raises its events.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Configuration.Assemblies;
using System.Security;
using System.Security.Principal;
using System.Security.Policy;
using Microsoft.Win32;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;


namespace JallaRel.DbTools.Utils {
	public abstract class AsyncUIOperation:AsyncOperation,IAsyncUIOperation
	{
		#region fields
		protected Bitmap animation;
		string _statusText="";
		StatusTextChangedDelegate _changedEvent;
		#endregion
		#region ctor
		/// <summary>
		/// Passing null makes the base take its target from the registered IAsyncOperationService.
		/// </summary>
		public AsyncUIOperation():base(null)
		{
		}
		#endregion
		#region properties
		public Bitmap Animation
		{
			get
			{
				return animation;
			}
		}
		public string StatusText
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _statusText;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Assigning an equal text raises nothing. A change is delivered directly under
				// Invoke, and otherwise is queued with FireAsync onto the target's thread.
				if (_statusText!=value) {
					_statusText=value;
					if (syncInvoke) {
						if (_changedEvent!=null)
							_changedEvent(this,_statusText);
					}
					else
						FireAsync(_changedEvent,new object[] {this,_statusText});
				}	
			}
		}
		#endregion
		#region events
		public event StatusTextChangedDelegate StatusTextChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_changedEvent=(StatusTextChangedDelegate)Delegate.Combine(_changedEvent,value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_changedEvent=(StatusTextChangedDelegate)Delegate.Remove(_changedEvent,value);
			}
		}


		#endregion
	}
}
