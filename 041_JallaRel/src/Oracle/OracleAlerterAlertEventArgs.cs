using System;

using JallaRel.Common;

namespace JallaRel.Oracle
{
	/// <summary>
	/// 包含调用 OracleAlerter 组件的 Alert 事件处理方法所需要的数据。
	/// </summary>
	public class OracleAlerterAlertEventArgs : EventArgs
	{
		/// <summary>
		/// Both values are stored as given, with no null checks, and are never changed after
		/// construction.
		/// </summary>
		string message;
		string name;


		/// <summary>
		/// OracleAlerterAlertEventArgs 构造函数。
		/// </summary>
		public OracleAlerterAlertEventArgs(string alertName, string alertMessage)
		{
			this.message = alertMessage;
			this.name = alertName;
		}


		/// <summary>
		/// 得到警报消息。
		/// </summary>
		public string AlertMessage
		{
			get
			{
				return message;
			}
		}

		/// <summary>
		/// 得到警报名。
		/// </summary>
		public string AlertName
		{
			get
			{
				return name;
			}
		}
	}
}
