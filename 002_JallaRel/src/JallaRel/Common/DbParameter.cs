/*
 * Abstract base for provider parameters implementing IDbDataParameter; deriving from
 * MarshalByRefObject lets an instance be used by reference across application domain boundaries.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;

namespace JallaRel.Common
{
	public abstract class DbParameter : MarshalByRefObject, IDbDataParameter
	{
		/// <summary>
		/// Precision and Scale are explicit interface members reachable only through
		/// IDbDataParameter; they always read 0 and their setters discard the value.
		/// </summary>
		byte IDbDataParameter.Precision
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		byte IDbDataParameter.Scale
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Subclasses supply the rest of the parameter state through these abstract members.
		/// </summary>
		public abstract void ResetDbType();

		public abstract DbType DbType { get; set; }

		public abstract ParameterDirection Direction { get; set; }

		public abstract bool IsNullable { get; set; }

		public abstract string ParameterName { get; set; }

		public abstract int Size { get; set; }

		public abstract string SourceColumn { get; set; }

		public abstract bool SourceColumnNullMapping { get; set; }

		public abstract DataRowVersion SourceVersion { get; set; }

		public abstract object Value { get; set; }
	}
}
