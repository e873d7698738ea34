using System;
using System.Windows.Forms;
using Borland.Studio.ToolsAPI;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
namespace JallaRel.DbTools.Bds
{
	///<summary>
	///This class defines the outout tool window.
	///</summary>
	internal class BdsOutputWindow : IToolWindow
	{
		///<summary>
		///Constructor
		///</summary>
		public BdsOutputWindow()
		{
		}

		///<summary>
		///Dispose the object
		///</summary>
		public void Dispose()
		{
		}

		#region IToolWindow Members

		/// <summary>
		/// The setters in this region are empty, so values written by the IDE are dropped and the
		/// getters always return fixed values.
		/// </summary>
		public string Caption
		{
			// we should return something, but the BDS never calls it
			get { return SR.OutputCaption; }
			set
			{
			}
		}

		public bool Visible
		{
			// we should return something, but the BDS never calls it
			get { return true; }
			set
			{
			}
		}

		public WindowVisibility DefaultVisibility
		{
			// we should return something, but the BDS never calls it
			get { return WindowVisibility.Always; }
			set
			{
			}
		}

		public string HelpContext { get; set; }

		public object SelectedObject
		{
			// we should return something, but the BDS never calls it
			get { return null; }
			set
			{
			}
		}

		public bool AutoHides
		{
			// we should return something, but the BDS never calls it
			get { return false; }
			set
			{
			}
		}

		public string FullCaption
		{
			// we should return something, but the BDS never calls it
			get { return SR.OutputCaption; ; }
			set
			{
			}
		}

		public string Id
		{
			// The id is read from ConfigRes.OutputWindowId, the same key the window service uses
			// to register this window.
			get { return ConfigRes.OutputWindowId; }
		}

		public bool IsControlCreated
		{
			// we should return something, but the BDS never calls it
			get { return false; }
		}

		public bool IsFloating
		{
			// we should return something, but the BDS never calls it
			get { return false; }
			set
			{
			}
		}

		public Control HostedControl
		{
			// we should return something, but the BDS never calls it
			get { return null; }
		}

		public bool Linkable
		{
			// we should return something, but the BDS never calls it
			get { return true; }
			set
			{
			}
		}

		/// <summary>
		/// Passing a null group shows the message view without choosing a particular group.
		/// </summary>
		public void Activate()
		{
			((IOTAMessageService)BorlandIDE.GetService(typeof(IOTAMessageService))).ShowMessageView((IOTAMessageGroup)null);
		}

		public void ShowNoActivate()
		{
			// The focused window handle is saved before activation and restored afterwards,
			// because showing the message view moves keyboard focus away from the current control.
			IntPtr hFocus = UnsafeNativeMethods.GetFocus();
			((IWindow)this).Activate();
			UnsafeNativeMethods.SetFocus(hFocus);
		}

		public void Close()
		{
		}

		#endregion
	}
}
