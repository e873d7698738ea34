/*
 * Exception with the three standard constructors; it adds no state beyond the message and optional
 * inner exception.
 */
using System;

namespace JallaRel.Common
{
    public class QueryRecordCountException : Exception
    {
        public QueryRecordCountException()
        {
        }

        public QueryRecordCountException(string message)
            : base(message)
        {
        }

        public QueryRecordCountException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
