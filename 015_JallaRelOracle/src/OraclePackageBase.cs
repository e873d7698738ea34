namespace JallaRel.Oracle
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Data.Common;
	using JallaRel.Common;

	///<summary>
	///<para>
	/// The root class of oracle package.
	///</para>
	///</summary>
	///<exception cref="System.InvalidOperationException">Property Connection is not initialized.</exception>
	public abstract class OraclePackageBase : Component
	{
		/// <summary>
		/// These fields hold the connection, the shared command and the package name used as the
		/// prefix of every call.
		/// </summary>
		[CLSCompliant(false)] protected OracleConnection sw;
		protected OracleCommand sx;
		protected string sv = string.Empty;


		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		///<summary>
		///<para>
		/// Sets or gets connection that the current object connects to.
		///</para>
		///<para>
		/// 设置或获取当前对象所连接的数据库连接。
		///</para>
		///</summary>
		[DefaultValue(null)]
		[ResDescription("OraclePackageBase_Connection")]
		public OracleConnection Connection
		{
			get {	return sw; }
			set
			{
				// The command is created on the first assignment and then reused, with every later
				// connection passed on to it.
				if(sw != value)
				{
					sw = value;
					if(sx == null)
						sx = new OracleCommand();
					sx.Connection = sw;
				}
			}
		}

		///<summary>
		///<para>
		/// Execute procedures of oracle package.
		///</para>
		///<para>
		/// 执行 Oracle Package 的方法。
		///</para>
		///</summary>
		///<param name="name">
		///<para>
		/// The method name.
		///</para>
		///</param>
		///<param name="args">
		///<para>
		/// Arguments of the method, can be an empty collection.
		///</para>
		///<para>
		/// 方法的参数，可以为空集合。
		///</para>
		///</param>
		protected object a(string name, params object[] args)
		{
			CheckPackageName();
			CheckConnection();
			if (name == null)
				throw new System.ArgumentException(Res.a("ProcNameNotDef"));
			sx.CommandText = sv + '.' + name;
			sx.CommandType = System.Data.CommandType.StoredProcedure;
			// This runs before the values are assigned, so the parameter collection matches the
			// new CommandText when the loop walks it.
			sx.i();
			if(args != null)
			{
				int i = 0;
				// Arguments are matched to parameters by position, skipping any parameter named
				// RESULT. Extra arguments are ignored, and parameters beyond the argument count
				// keep their earlier values.
				foreach (OracleParameter par in sx.Parameters)
				{
					if(par.ParameterName.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "RESULT")
						continue;
					if(i >= args.Length)
						break;

					par.Value = args[i];
					i++;
				}
			}
			sx.ExecuteNonQuery();


			// The value is returned only when the procedure has a parameter named "Result";
			// otherwise the call yields null.
			if(sx.Parameters.Contains("Result"))
				return sx.Parameters["Result"].Value;

			return null;
		}

		///<summary>
		///<para>
		/// Gets property from a specified oracle package.
		///</para>
		///<para>
		/// 从指定的 Oracle Package 中获取属性值。
		///</para>
		///</summary>
		///<param name="name">
		///<para>
		/// 属性名。
		///</para>
		///</param>
		///<param name="type">
		///<para>
		/// 属性的类型。
		///</para>
		///</param>
		///<returns>
		///<para>
		/// Value of property.
		///</para>
		///<para>
		/// 属性值。
		///</para>
		///</returns>
		public object a(string name, OracleDbType type)
		{
			CheckPackageName();
			CheckConnection();
			if (name == null)
				throw new System.ArgumentException(Res.a("VarNameNotDef"));
			// The variable is read through an anonymous block that assigns it to the output bind
			// :value. For example, package PKG and name X give "begin :value := PKG.X; end;".
			string commandText = string.Format("begin :value := {0}; end;", 
				sv + '.' + name);

			if(sx.CommandType != System.Data.CommandType.Text)
				sx.CommandType = System.Data.CommandType.Text;
			sx.CommandText = commandText;
			// This needs a parameter named "value" already in the shared command's collection; the
			// shown code never adds one.
			sx.Parameters["value"].OracleDbType = type;
			sx.Parameters["value"].Direction = System.Data.ParameterDirection.Output;
			sx.ExecuteNonQuery();
			object result = sx.Parameters["value"].Value;
			// The command is shared with the procedure calls, so it is switched back to
			// StoredProcedure once the read is done.
			sx.CommandType = System.Data.CommandType.StoredProcedure;
			return result;
		}

		///<summary>
		///<para>
		/// Sets property to a specified oracle package.
		///</para>
		///<para>
		/// 向指定的 Oracle Package 中写入属性。
		///</para>
		///</summary>
		///<param name="name">
		///<para>
		/// The property name.
		///</para>
		///</param>
		///<param name="par">
		///<para>
		/// value of property.
		///</para>
		///<para>
		/// 属性值。
		///</para>
		///</param>
		public void a(string name, object par)
		{
			CheckPackageName();
			CheckConnection();
			if (name == null)
				throw new System.ArgumentException(Res.a("VarNameNotDef"));
			// The assignment runs the other way round: with package PKG and name X the text is
			// "begin PKG.X := :value; end;".
			string commandText = string.Format("begin {0} := :value; end;",
				sv + '.' + name);
			if(sx.CommandType != System.Data.CommandType.Text)
				sx.CommandType = System.Data.CommandType.Text;
			sx.CommandText = commandText;
			(sx.Parameters["value"]).Value = par;
			sx.ExecuteNonQuery();
			// This restores StoredProcedure mode for later calls on the shared command.
			sx.CommandType = System.Data.CommandType.StoredProcedure;
		}

		private void CheckConnection()
		{
			if(sw == null)
				throw new System.InvalidOperationException(Res.a("ConnectionNotInit"));
			// Only a Closed connection is opened here. Other states are passed on unchanged, and
			// the connection is left open afterwards.
			if(sw.State == System.Data.ConnectionState.Closed)
				sw.Open();
		}

		private void CheckPackageName()
		{
			// Only the empty string is rejected, so a null package name gets past this check.
			if(sv == string.Empty)
				throw new System.InvalidOperationException(Res.a("PackgeNameNotInit"));
		}
	}

	///<summary>
	/// <para>
	/// The status that indicates the action that occurs when the process returns
	/// based on a passed-in SQL statement that fails.
	/// </para>
	/// <para>
	/// 传入失败SQL语句时返回处理状态的状态。
	/// </para>
	///</summary>
	public enum OracleSqlStatementStatus
	{
		///<summary>
		/// <para>
		/// When a SQL statement is passed in and the execution fails, the
		/// operation is canceled and an exception is thrown.
		/// </para>
		/// <para>
		/// 传入执行失败的SQL语句时，将取消操作并抛出异常。
		/// </para>
		/// </summary>
		Cancel = 0,

		///<summary>
		/// <para>
		/// When a SQL statement is passed in and the execution fails, the
		/// operation continues and the next SQL statement is executed.
		/// </para>
		/// <para>
		/// 传入执行失败的SQL语句时，操作继续并执行下一个SQL语句。
		/// </para>
		/// </summary>
		Continue = 1,

		///<summary>
		/// <para>
		/// When a SQL statement is passed in and the execution fails,
		/// the system implicitly performs a rollback operation.
		/// </para>
		/// <para>
		/// 传入执行失败的SQL语句时，系统将隐式执行回滚操作。
		/// </para>
		/// </summary>
		SkipStatement = 2		
	}
}
