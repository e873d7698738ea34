/*
 * Adapts an OracleCommandBuilder to the IDbCommandBuilderWrapper interface. Every member hands the
 * call to the single builder that the constructor creates.
 */
using System.Data;
using JallaRel.DbTools.Common;
using JallaRel.Oracle;

namespace JallaRel.DbTools.Data.Oracle
{
    /// <summary>
    /// Oracle implementation of <see cref="IDbCommandBuilderWrapper"/>.
    /// </summary>
    public class OracleCommandBuilderWrapper : IDbCommandBuilderWrapper
    {
        private OracleCommandBuilder impl;

        public OracleCommandBuilderWrapper()
        {
            impl = new OracleCommandBuilder();
        }

        #region IDbCommandBuilderWrapper Members

        IDbDataAdapterWrapper IDbCommandBuilderWrapper.DataAdapter
        {
            // Casting through object means the cast works only if the builder's adapter object
            // itself implements IDbDataAdapterWrapper. Otherwise it throws InvalidCastException,
            // though a null adapter passes through as null.
            get { return (IDbDataAdapterWrapper)(object)impl.DataAdapter; }
            // The value must itself be an OracleDataAdapter, because casting a different wrapper
            // type throws here. Null is passed on unchanged.
            set { impl.DataAdapter = (OracleDataAdapter)(object)value; }
        }

        public bool Quoted
        {
            get { return impl.Quoted; }
            set { impl.Quoted = value; }
        }

        IDbCommand IDbCommandBuilderWrapper.GetInsertCommand()
        {
            return impl.GetInsertCommand();
        }

        IDbCommand IDbCommandBuilderWrapper.GetUpdateCommand()
        {
            return impl.GetUpdateCommand();
        }

        IDbCommand IDbCommandBuilderWrapper.GetDeleteCommand()
        {
            return impl.GetDeleteCommand();
        }

        void IDbCommandBuilderWrapper.RefreshSchema()
        {
            impl.RefreshSchema();
        }

        #endregion
    }
}
