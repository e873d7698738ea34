/*
 * Decides whether a field counts as modified when SQL is generated, and treats three internal data
 * type codes specially. For codes 18 and 16, cached updates make the field always count as
 * modified; otherwise the field's own Modified flag is used. For code 116, the field counts as
 * modified when its new and old values differ. All other types fall back to the base rule.
 */
using Borland.Delphi;
using System.Runtime.CompilerServices;
using Borland.Vcl;
using JallaRel.Dac;
namespace JallaRel.Odac
{
    [TUnitName("JallaRel.Odac.Ora")]
    public partial class TOraSQLGenerator : TCustomOraSQLGenerator
    {
        static TOraSQLGenerator()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Units.Ora).TypeHandle);
        }



        protected override bool FieldModified(TCRFieldDesc FieldDesc)
        {
            bool result = default;
            if (FieldDesc.DataType == 18)
            {
                // With cached updates on, the field reports modified whatever its flag says, so it
                // is always included.
                if (((TOraDataSet)FDataSet).CachedUpdates)
                {
                    result = true;
                }
                else
                {
                    // Without cached updates, the dataset field for this descriptor is cast to
                    // TOraDataSetField and its Modified flag is read.
                    result = ((TOraDataSetField)FDataSet.GetField(FieldDesc)).Modified;
                }
            }
            else if (FieldDesc.DataType == 16)
            {
                if (((TOraDataSet)FDataSet).CachedUpdates)
                {
                    result = true;
                }
                else
                {
                    result = ((TOraReferenceField)FDataSet.GetField(FieldDesc)).Modified;
                }
            }
            else if (FieldDesc.DataType == 116)
            {
                TField Field = default;
                // The field is looked up by name instead of through GetField. The call below
                // reports an assertion failure when no such field exists.
                Field = ((TOraDataSet)FDataSet).FindField(FieldDesc.Name);
                if (Field == null)
                {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\Ora.pas", 5767);
                }
                // VarEqual compares the values. For example, an old value of 5 and a new value of
                // 5 give false, while 5 and 6 give true.
                result = !JallaRel.Dac.Units.MemUtils.VarEqual((object)Field.NewValue, (object)Field.OldValue);
            }
            else
            {
                result = base.FieldModified(FieldDesc);
            }
            return result;
        }

        public TOraSQLGenerator(TDADataSetService Owner) : base(Owner)
        {
        }
    }
}
