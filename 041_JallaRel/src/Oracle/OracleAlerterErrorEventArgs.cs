using System;

namespace JallaRel.Oracle
{
	/// <summary>
	/// 包含调用 OracleAlerter 组件的 Error 事件处理方法所需要的数据。
	/// </summary>
	public class OracleAlerterErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Stored as given; FireError never passes null, but direct callers may.
		/// </summary>
		System.Exception exception;

		/// <summary>
		/// OracleAlerterErrorEventArgs 构造函数。
		/// </summary>
		public OracleAlerterErrorEventArgs(Exception exception)
		{
			this.exception = exception;
		}

		/// <summary>
		/// 返回产生的异常
		/// </summary>
		public Exception AlerterException
		{
			// The exception caught on the background waiting thread, whether an OracleException or
			// any other.
			get
			{
				return exception;
			}
		}
	}
}
