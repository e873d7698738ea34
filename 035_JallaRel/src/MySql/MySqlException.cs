/*
 * An exception type that carries a MySQL error number and a SQLSTATE next to its message. Its text
 * is either passed in directly or built from a MySqlErrorMessages template. The three fields are
 * written to and read back from serialization data under fixed keys, and Message and ToString both
 * return the stored text.
 */
using System;
using JallaRel.Common;

namespace JallaRel.MySql
{
	[Serializable]
	public class MySqlException : DbException, System.Runtime.Serialization.ISerializable
	{
        #region Fields

        private readonly int code;
        private readonly string message;
        /// <summary>
        /// Only the constructor that takes sqlState sets a real value; all the others store
        /// "00000".
        /// </summary>
        private readonly string sqlState;

		#endregion

        #region Constructors and Destructors

        internal MySqlException(int errno, string message)
            : base(message)
        {
            this.code = errno;
            this.message = message;
            this.sqlState = "00000";
        }

        /// <summary>
        /// The message comes from the client-code table, so errno must be between 2000 and 2047.
        /// Otherwise GetMessage throws before the exception is built.
        /// </summary>
        internal MySqlException(int errno)
            : base(MySqlErrorMessages.GetMessage(errno))
        {
            this.code = errno;
            this.message = base.Message;
            this.sqlState = "00000";
        }

		/// <summary>
		/// Same lookup as above, with e kept as the inner exception.
		/// </summary>
		internal MySqlException(int errno, Exception e) 
            : base(MySqlErrorMessages.GetMessage(errno), e)
        {
			this.code = errno;
			this.message = base.Message;
			this.sqlState = "00000";
		}

        internal MySqlException(int errno, string message, string sqlState)
            : base(message)
        {
            this.code = errno;
            this.message = base.Message;
            this.sqlState = sqlState;
        }

        private MySqlException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            this.message = (string) info.GetValue("message", typeof(string));
            // The error number is stored under the key "source". GetObjectData writes the same
            // three keys, so renaming one on either side breaks the round trip.
            this.code = (int) info.GetValue("source", typeof(int));
            this.sqlState = (string) info.GetValue("sqlstate", typeof(string));
        }

        #endregion

        #region Methods

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo si, System.Runtime.Serialization.StreamingContext context)
        {
            Utils.CheckArgumentNull(si, "si");
            base.GetObjectData(si, context);

            si.AddValue("message", this.message, typeof(string));
            si.AddValue("source", this.code, typeof(int));
            si.AddValue("sqlstate", this.sqlState, typeof(string));
        }

        public override string ToString()
        {
            return this.message;
        }

        #endregion

        #region Properties

		/// <summary>
		/// Overridden so that Message returns the stored text, which the deserializing constructor
		/// restores from the "message" key.
		/// </summary>
		public override string Message
        {
			get
            {
                return this.message;
            }
		}

        public int Code
        {
            get
            {
                return this.code;
            }
        }

        public string SqlState
        {
            get
            {
                return this.sqlState;
            }
        }

        #endregion
	}
}
