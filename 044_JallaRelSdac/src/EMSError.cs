/*
 * Holds the details of a SQL Server error reported through OLE DB. The SSERRORINFO constructor
 * copies the native code, server, procedure, state, severity class, line number and message into
 * fields, and passes the same native code with the caller's text to the base error. Read-only
 * properties expose these fields, and Assign copies them between instances.
 */
using System.ComponentModel;
using System.Data.OleDb;
using System.Runtime.InteropServices;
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
	public partial class EMSError : EOLEDBError
	{
		
		
		protected internal int FMSSQLErrorCode;
		
		protected internal string FServerName;
		
		protected internal string FProcName;
		
		protected internal byte FState;
		
		protected internal byte FSeverityClass;
		
		protected internal ushort FLineNumber;
		
		protected internal string FLastMessage;
		
		/// <summary>
		/// Base fields are always copied, but the server-side fields are copied only when Source is
		/// itself an EMSError, so assigning from a plain EOLEDBError leaves them unchanged.
		/// </summary>
		protected internal override void Assign(EOLEDBError Source)
		{
			base.Assign(Source);
			if (Source is EMSError)
			{
				EMSError s = (EMSError) Source;
				FMSSQLErrorCode = s.FMSSQLErrorCode;
				FServerName = s.ServerName;
				FProcName = s.ProcName;
				FState = s.State;
				FSeverityClass = s.SeverityClass;
				FLineNumber = s.LineNumber;
				FLastMessage = s.LastMessage;
			}
		}
		
		/// <summary>
		/// lNative becomes both the base error code and MSSQLErrorCode, so the two read back equal
		/// for errors built here.
		/// </summary>
		public EMSError([In] SSERRORINFO pServerErrorInfo, int OLEDBErrorCode, string Msg)
			: base(pServerErrorInfo.lNative, Msg)
		{
			FMSSQLErrorCode = pServerErrorInfo.lNative;
			FServerName = pServerErrorInfo.pwszServer;
			FProcName = pServerErrorInfo.pwszProcedure;
			FState = pServerErrorInfo.bState;
			FSeverityClass = pServerErrorInfo.bClass;
			FLineNumber = pServerErrorInfo.wLineNumber;
			FLastMessage = pServerErrorInfo.pwszMessage;
		}
		
		/// <summary>
		/// Browsable(false) hides this and the sibling properties from the designer's property
		/// grid. None has a setter, so the values change only through a constructor or Assign.
		/// </summary>
		[Browsable(false)]
		public int MSSQLErrorCode
		{
			get
			{
				return FMSSQLErrorCode;
			}
		}
		
		[Browsable(false)]
		public string ServerName
		{
			get
			{
				return FServerName;
			}
		}
		
		[Browsable(false)]
		public string ProcName
		{
			get
			{
				return FProcName;
			}
		}
		
		[Browsable(false)]
		public byte State
		{
			get
			{
				return FState;
			}
		}
		
		[Browsable(false)]
		public byte SeverityClass
		{
			get
			{
				return FSeverityClass;
			}
		}
		
		[Browsable(false)]
		public ushort LineNumber
		{
			get
			{
				return FLineNumber;
			}
		}
		
		[Browsable(false)]
		public string LastMessage
		{
			get
			{
				return FLastMessage;
			}
		}
		
		/// <summary>
		/// Forces the OLEDBAccess unit's type initializer to run before this type is first used.
		/// </summary>
		static EMSError()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.OLEDBAccess).TypeHandle);
		}
		
		/// <summary>
		/// Leaves every server-side field at its default: zero numbers and null strings.
		/// </summary>
		public EMSError(int ErrorCode, string Msg)
			: base(ErrorCode, Msg)
		{
		}
	}
}
