/*
 * Holds one alert as a read-only name and message pair; ToString joins them with a colon, so name
 * "jobs" and message "done" give "jobs: done".
 */
namespace JallaRel.Oracle
{
	/// <summary>
	/// 表示一个警报，包含警报名和警报消息。
	/// </summary>
	public class OracleAlert
	{
		private readonly string name;
		private readonly string message;

		public OracleAlert(string name, string message)
		{
			this.name = name;
			this.message = message;
		}


		/// <summary>
		/// 得到警报名。
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
		}

		
		/// <summary>
		/// 得到警报消息。
		/// </summary>
		public string Message
		{
			get
			{
				return this.message;
			}
		}


		public override string ToString()
		{
			return this.name + ": " + this.message;
		}
	}
}
