/*
 * Prepares the query that applies updates by copying the main dataset's LOB caching, string
 * conversion and temporary LOB update options onto it. This keeps the update query reading and
 * writing values the same way the main dataset does. Refreshing a record is left entirely to the
 * base class.
 */
using Borland.Delphi;
using Borland.Vcl;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JallaRel.Dac;
namespace JallaRel.Odac
{
    [TUnitName("JallaRel.Odac.Ora")]
    public partial class TOraDataSetUpdater : TCustomOraDataSetUpdater
    {
        static TOraDataSetUpdater()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Units.Ora).TypeHandle);
        }



        protected override void SetUpdateQueryOptions([In] TStatementType StatementType)
        {
            TOraDataSet MainDataSet = default;
            TOraDataSet Query = default;
            MainDataSet = (TOraDataSet)FDataSet;
            Query = (TOraDataSet)UpdateQuery;
            // UpdateQuery is cast to TOraDataSet, so set_CacheLobs runs its CheckInactive on the
            // update query, which therefore must not be active at this point.
            Query.Options.set_CacheLobs(MainDataSet.Options.get_CacheLobs());
            Query.Options.set_FieldsAsString(MainDataSet.Options.get_FieldsAsString());
            Query.Options.set_RawAsString(MainDataSet.Options.get_RawAsString());
            Query.Options.TemporaryLobUpdate = MainDataSet.Options.TemporaryLobUpdate;
        }

        protected override bool PerformRefreshRecord()
        {
            bool result = default;
            result = base.PerformRefreshRecord();
            return result;
        }

        public TOraDataSetUpdater(TDataSetService AOwner) : base(AOwner)
        {
        }
    }
}
