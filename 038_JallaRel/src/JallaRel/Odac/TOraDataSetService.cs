/*
 * Supplies the Oracle versions of the dataset updater and SQL generator and adjusts them for the
 * owning dataset. Installing the updater sets its CheckOnLock flag from the dataset's CheckMode.
 * Field classes are chosen per data type, and an Oracle CLOB becomes a wide memo field when the
 * session uses Unicode.
 */
using Borland.Delphi;
using Borland.Vcl;
using System.Runtime.CompilerServices;
using JallaRel.Dac;
namespace JallaRel.Odac
{
    [TUnitName("JallaRel.Odac.Ora")]
    public partial class TOraDataSetService : TCustomOraDataSetService
    {
        static TOraDataSetService()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Units.Ora).TypeHandle);
        }



        protected override void CreateDataSetUpdater()
        {
            SetDataSetUpdater(new TOraDataSetUpdater(this));
        }

        protected override void CreateSQLGenerator()
        {
            SetSQLGenerator(new TOraSQLGenerator(this));
        }

        protected override void SetDataSetUpdater(TDataSetUpdater Value)
        {
            base.SetDataSetUpdater(Value);
            // The flag is set only if base.SetDataSetUpdater left an updater in place. For
            // example, cmException gives true and any other mode gives false.
            if (FUpdater != null)
            {
                FUpdater.CheckOnLock = ((TOraDataSet)FDataset).CheckMode == TCheckMode.cmException;
            }
        }

        protected internal override bool CompatibilityMode()
        {
            bool result = default;
            // Both the unit-wide switch and a TOraQuery dataset are required. A TOraTable-like
            // dataset that is not a TOraQuery gets false even while the switch is on.
            result = Units.Ora.OraQueryCompatibilityMode && FDataSet is TOraQuery;
            return result;
        }

        [return: TAliasType(typeof(TField.__n0a334d9a714ffb93c2afa89e))]
        protected override TField.__n0a334d9a714ffb93c2afa89e GetFieldClass(TFieldType FieldType)
        {
            TField.__n0a334d9a714ffb93c2afa89e result = default;
            // For example, ftOraClob with UseUnicode set yields TWideMemoField. With UseUnicode
            // off, or for any other type, the choice is left to GetODACFieldClass.
            if (FieldType == TFieldType.ftOraClob && ((TOraSession)UsedConnection()).Options.UseUnicode)
            {
                result = new TField.__n0a334d9a714ffb93c2afa89e(typeof(TWideMemoField));
            }
            else
            {
                result = Units.Ora.GetODACFieldClass(FieldType);
            }
            return result;
        }

        public TOraDataSetService(TMemDataSet AOwner) : base(AOwner)
        {
        }
    }
}
