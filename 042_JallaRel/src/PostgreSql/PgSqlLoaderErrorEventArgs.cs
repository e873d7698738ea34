/*
 * Passes a loader error's PgSqlException to event handlers, along with an Ignore flag that
 * handlers may set.
 */
using System;

namespace JallaRel.PostgreSql
{
    public class PgSqlLoaderErrorEventArgs : EventArgs
    {
        bool _ignore;
        PgSqlException _exception;

        internal PgSqlLoaderErrorEventArgs(PgSqlException exception)
        {
            _exception = exception;
        }

        public PgSqlException Exception
        {
            get { return _exception; }
        }

        public bool Ignore
        {
            get { return _ignore; }
            set { _ignore = value; }
        }
    }
}
