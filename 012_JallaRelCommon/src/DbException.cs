/*
 * Abstract base for provider database errors that keeps its error code in the exception's HResult;
 * constructors without an explicit code store DefaultHResult, and ErrorCode reads the value back.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace JallaRel.Common
{
	/// <include file='.\dotnet_docs\DbExeption.Doc.xml' path='docs/class[@name="DbException"]/*' /> 
	public abstract class DbException : SystemException
	{
		/// <summary>
		/// The unchecked cast lets the high-bit pattern become a negative int instead of failing as
		/// an out-of-range constant.
		/// </summary>
		internal const int DefaultHResult = unchecked((int)0x80000000);
		/// <include file='.\dotnet_docs\DbExeption.Doc.xml' path='docs/method[@name="DbException.DbException"]/*' /> 
		protected DbException() : base(Res.GetString("DbException"))
		{
			// The message is looked up through Res under the key DbException.
			SetErrorCode(DefaultHResult);
		}

		/// <include file='.\dotnet_docs\DbExeption.Doc.xml' path='docs/method[@name="DbException.DbException1"]/*' /> 
		protected DbException(string message) : base(message)
		{
			SetErrorCode(DefaultHResult);
		}

		/// <include file='.\dotnet_docs\DbExeption.Doc.xml' path='docs/method[@name="DbException.DbException2"]/*' /> 
		protected DbException(string message, Exception innerException) : base(message, innerException)
		{
			SetErrorCode(DefaultHResult);
		}

		/// <include file='.\dotnet_docs\DbExeption.Doc.xml' path='docs/method[@name="DbException.DbException4"]/*' /> 
		protected DbException(string message, int errorCode) : base(message)
		{
			// Here the caller's code replaces the default.
			SetErrorCode(errorCode);
		}

		/// <include file='.\dotnet_docs\DbExeption.Doc.xml' path='docs/method[@name="DbException.DbException5"]/*' /> 
		protected DbException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <include file='.\dotnet_docs\DbExeption.Doc.xml' path='docs/property[@name="DbException.ErrorCode"]/*' /> 
		public virtual int ErrorCode
		{
			get
			{
				// ErrorCode is HResult itself, so SetErrorCode and any later HResult change show
				// through it.
				return HResult;
			}
		}

		/// <include file='.\dotnet_docs\DbExeption.Doc.xml' path='docs/method[@name="DbException.SetErrorCode"]/*' /> 
		protected void SetErrorCode(int errorCode)
		{
			HResult = errorCode;
		}
	}
}
