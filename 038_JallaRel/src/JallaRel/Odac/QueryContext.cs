/*
 * Groups a table array, a dataset, a column list and a user name so they can be passed together.
 */
namespace JallaRel.Odac
{
    using JallaRel.Dac;
    using Borland.Vcl;

    internal struct QueryContext
    {
        public ah[] Tables;
        public TCustomDADataSet Query;
        public TList Columns;
        public string UserName;
    }
}
