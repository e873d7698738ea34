/*
 * Turns an ADO.NET command for a stored routine into one SQL batch built on user variables. It
 * does this inside a lazily created singleton that supplies a provider factory and parameter type
 * to AdoNetProviderSupport. CreateProcCall walks command.Parameters three times: SET statements
 * for inputs, then the routine call over all other parameters, then a SELECT of every non-input
 * variable when there is one.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Data;
using System.Globalization;

namespace JallaRel.DbTools.MySql
{
	[Guid("14299833-9313-4e35-8076-e1c8da43aa41")]
	internal class MySqlDirectSupport : AdoNetProviderSupport
	{
		private static MySqlDirectSupport instance;
		/// <summary>
		/// Hides the base Instance; the first get builds the object and sets its Factory and DDEX
		/// provider GUID, and later gets return that same object.
		/// </summary>
		public static new MySqlDirectSupport Instance
		{
			get
			{
				if (instance == null)
				{
					MySqlDirectSupport.instance = new MySqlDirectSupport();
					MySqlDirectSupport.instance.Factory = MySqlProviderModule.Instance;
					MySqlDirectSupport.instance.DdexProvider = new Guid("01EFBC1C-AFC6-4d22-8845-40916919F6C4");
				}
				return instance;
			}
		}

		/// <summary>
		/// Private, so Instance is the only way to obtain one.
		/// </summary>
		private MySqlDirectSupport()
			: base()
		{
			this.assemblyName = "JallaRel.MySql";
			this.namespascePrefix = "JallaRel.MySql.MySql";
		}


		public override string CreateProcCall(IDbCommand command)
		{
			System.Text.StringBuilder stb = new System.Text.StringBuilder();

			// Stays empty when no parameter is a return value; with several, the last one's name
			// is kept.
			string returnName = "";
			bool queryingResults = false;
			foreach (System.Data.IDbDataParameter parameter in command.Parameters)
			{
				if (parameter.Direction != ParameterDirection.Input)
					queryingResults = true;
				// Return-value and pure output parameters get no SET; only input and input/output
				// parameters are assigned before the call.
				if (parameter.Direction == ParameterDirection.ReturnValue)
					returnName = parameter.ParameterName;
				else if (parameter.Direction != ParameterDirection.Output)
				{
					stb.AppendFormat("SET @");
					stb.AppendFormat(parameter.ParameterName);
					string svalue;
					// Null and DBNull both become the bare null keyword. Example: bytes 0x0A, 0xFF
					// give BitConverter text 0A-FF and so X'0AFF'.
					if (parameter.Value == null || parameter.Value is DBNull)
						svalue = "null";
					else
					{
						// Strings are quoted, and backslashes and single quotes inside them are
						// doubled. Dates are quoted, byte arrays are written as hex literals, and other
						// values use invariant-culture text.
						if (parameter.Value is DateTime)
							svalue = "'" + ((DateTime)parameter.Value).ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture) + "'";
						else if (parameter.Value is byte[])
							svalue = "X'" + BitConverter.ToString((byte[])parameter.Value).Replace("-", "") + "'";
						else if (parameter.Value is IFormattable)
							svalue = ((IFormattable)parameter.Value).ToString(null, CultureInfo.InvariantCulture);
						else
							svalue = parameter.Value.ToString();
						// Strings skip the IFormattable branch, so svalue holds their raw text
						// until it is quoted here: it's becomes 'it''s' and a\b becomes 'a\\b'.
						if (parameter.Value is string)
							svalue = "'" + svalue.Replace("\\", "\\\\").Replace("'", "''") + "'";
					}
					stb.AppendFormat(" = ");
					stb.Append(svalue);
					stb.AppendFormat(";\n");
				}
			}
			// With a return value, the routine is called as a function inside an assignment;
			// otherwise a CALL statement is written.
			if (returnName != "")
			{
				stb.AppendFormat("SET @");
				stb.AppendFormat(returnName);
				stb.AppendFormat(" = ");
			}
			else
				stb.Append("CALL ");
			stb.Append(command.CommandText);
			stb.Append("(");
			for (int i = 0; i < command.Parameters.Count; i++)
			{
				IDbDataParameter parameter = (IDbDataParameter)command.Parameters[i];
				if (parameter.Direction != ParameterDirection.ReturnValue)
				{
					// The comma rule counts positions, so the list comes out well formed when the
					// return-value parameter is first: [ret, a, b] gives f(@a, @b), and [a, b]
					// without one gives p(@a, @b).
					if ((returnName != "" && i > 1) || (returnName == "" && i > 0))
						stb.Append(", ");
					stb.Append('@');
					stb.Append(parameter.ParameterName);
				}
			}
			stb.Append(')');
			// Lists every non-input parameter in collection order, the return value included.
			// Example: [ret, a in, b out] ends with SELECT @ret, @b, and no semicolon follows the
			// last statement.
			if (queryingResults)
			{
				stb.Append(";\nSELECT ");

				int outputCount = 0;
				foreach (IDbDataParameter parameter in command.Parameters)
				{
					if (parameter.Direction != ParameterDirection.Input)
					{
						if (outputCount > 0)
							stb.Append(", ");
						stb.Append('@');
						stb.Append(parameter.ParameterName);
						outputCount++;
					}
				}
			}
			return stb.ToString();
		}

		/// <summary>
		/// Gives the base class the driver's own parameter type.
		/// </summary>
		protected override IDbDataParameter CreateParameter()
		{
			return new JallaRel.MySql.MySqlParameter();
		}
	}
}
