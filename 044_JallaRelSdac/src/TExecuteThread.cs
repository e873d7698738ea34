/*
 * Runs a method supplied by the caller on a worker thread in a multithreaded COM apartment, with
 * COM initialized before the call and released afterwards even if the method throws.
 */
using System;
using System.Data.OleDb;
using Borland.Vcl;
using Borland.Vcl.Design.DesignIntf;
using Borland.Vcl.Design.DesignEditors;
using Borland.Vcl.Design.VCLEditors;
using System.Windows.Forms;
using Borland.Delphi;
using Borland.Delphi.System;
using Microsoft.Win32;
using Borland.Vcl.Units;
using Borland.Vcl.Forms;
using Borland.Vcl.Controls;
using Borland.Vcl.Consts;
using Borland.Vcl.Graphics;
using Borland.Vcl.Types;
using Borland.Vcl.Buttons;
using Borland.Vcl.Messages;
using Borland.Vcl.Samples.Spin;
using Borland.Vcl.Classes;
using Borland.Vcl.Menus;
using Borland.Vcl.SysConst;
using Borland.Vcl.PlatformDefaultStyleActnCtrls;
namespace JallaRel.Sdac
{
	[TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public partial class TExecuteThread : TCRThread
	{
		
		
		protected internal TRunMethod FRunMethod;
		
		protected internal override void InternalExecute()
		{
			// OleCheck throws on failure before the try is entered, so CoUninitialize runs only
			// after CoInitializeEx has succeeded.
			ComObj.OleCheck(ActiveX.CoInitializeEx(IntPtr.Zero, ActiveX.COINIT_MULTITHREADED));
			try
			{
				// If no method is set, the thread only initializes and then releases COM.
				if (FRunMethod != null)
				{
					FRunMethod();
				}
			}
			finally
			{
				ActiveX.CoUninitialize();
			}
		}
		
		/// <summary>
		/// Re-exposes the inherited stop flag at protected internal visibility, so code in this
		/// assembly can read it.
		/// </summary>
		protected internal bool Terminated
		{
			get
			{
				return base.Terminated;
			}
		}
		
		static TExecuteThread()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.OLEDBAccess).TypeHandle);
		}
		
		public TExecuteThread(TCRThreadWrapper Owner) : base(Owner)
		{
		}
	}
}
