/*
 * Exception type for this Oracle layer, with the usual three constructors passing any message and
 * inner exception straight to Exception.
 */
namespace JallaRel.Oracle
{
    using System;

    internal class OracleDataException : Exception
    {
        public OracleDataException()
        {
            
        }
        public OracleDataException(string message) : base(message)
        {
            
        }
        public OracleDataException(string message,Exception innerException) : base(message, innerException)
        {
            
        }
    }
}
