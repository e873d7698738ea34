/*
 * Carries a database error's code, number, message and SQL error text as one exception. Its Sender
 * component starts null and is assigned by whoever raises or handles the error.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.IbDac
{

	[TUnitName("JallaRel.IbDac.IBCError")]
	public partial class EIBCError : EDAError, IDisposable
	{
		internal string FSQLErrorMsg;
		internal int FErrorNumber;
		internal Component FSender;
		
		public EIBCError([In] int ErrorCode, [In] int ErrorNumber, [In] string ErrorMsg, [In] string SQLErrorMsg) : base(ErrorCode, ErrorMsg) 
		{
			FSQLErrorMsg = SQLErrorMsg;
			FErrorNumber = ErrorNumber;
			FErrorCode = ErrorCode;
			FSender = null;
		}

		[Browsable(false)]
		public string SQLErrorMsg 
		{
			get { return FSQLErrorMsg; }
		}

		[Browsable(false)]
		public int ErrorNumber 
		{
			get { return FErrorNumber; }
		}

		[Browsable(false)]
		public Component Sender 
		{
			get { return FSender; }
			set { FSender = value; }
		}

		// Dispose
		protected internal bool Disposed_;
		
		/// <summary>
		/// Only sets the Disposed_ flag, so repeated calls change nothing.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_) {
				Disposed_ = true;
			}
		}

	}  // EIBCError

}  // namespace JallaRel.IbDac
