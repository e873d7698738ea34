/*
 * Defines the provider's database exception, which carries an Oracle error code plus an offset and
 * error collection set through internal setters after construction, and the event args for
 * connection failover.
 */
using System;
using System.Data.Common;
using System.Runtime.Serialization;

namespace JallaRel.Oracle
{
	#region Exceptions
	[Serializable]
	public class OracleException : DbException, ISerializable
	{
		private int _code;
		private int _offset;
		private OracleErrorCollection _errors;

		internal OracleException(int code, string message)
			: base(message)
		{
			this._code = code;
		}

		internal OracleException(int code, string message, Exception innerException)
			: base(message, innerException)
		{
			this._code = code;
		}

		protected OracleException(SerializationInfo si, StreamingContext context)
			: base(si, context)
		{
			_code = si.GetInt32("code");
		}

		public int Code
		{
			get
			{
				return _code;
			}
		}

		public int Offset
		{
			get
			{
				return _offset;
			}
		}

		internal void SetOffset(int offset)
		{
			this._offset = offset;
		}

		public OracleErrorCollection Errors
		{
			get
			{
				return _errors;
			}
		}

		internal void SetErrors(OracleErrorCollection errors)
		{
			this._errors = errors;
		}
		
		/// <summary>
		/// Writes only the code, matching the serialization constructor. The offset and errors come
		/// back as defaults after deserialization.
		/// </summary>
		public override void GetObjectData(SerializationInfo si, StreamingContext context)
		{
			base.GetObjectData(si, context);
			si.AddValue("code", _code);
		}
	}

	#endregion
	#region OracleFailoverEventsArgs
	/// <summary>
	/// State and type are fixed when the args are built. Retry is the one value an event handler
	/// can change.
	/// </summary>
	public sealed class OracleFailoverEventsArgs : EventArgs
	{
		#region Fields

		OracleFailoverState _state;
		OracleFailoverType _failoverType;
		bool _retry;

		#endregion

		#region Constructor

		internal OracleFailoverEventsArgs(OracleFailoverState state, OracleFailoverType foType)
		{
			this._state = state;
			_failoverType = foType;
		}

		#endregion

		#region Properties

		public OracleFailoverState State
		{
			get { return _state; }
		}

		public OracleFailoverType Type
		{
			get { return _failoverType; }
		}

		public bool Retry
		{
			get
			{
				return _retry;
			}
			set
			{
				_retry = value;
			}
		}

		#endregion
	}
	#endregion

}
