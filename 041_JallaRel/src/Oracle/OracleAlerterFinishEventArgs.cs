using System;

namespace JallaRel.Oracle
{
	/// <summary>
	/// 包含调用 OracleAlerter 组件的 Stopped 或 WaitTimeout 事件处理方法所需
	/// 要的数据。
	/// </summary>
	public class OracleAlerterFinishEventArgs : EventArgs
	{
		/// <summary>
		/// OracleAlerterFinishEventArgs 构造函数。
		/// </summary>
		public OracleAlerterFinishEventArgs()
		{
		}
	}
}
