/*
 * Gives the Oracle query dataset a parameterless ExecSQL that only calls Execute. It also adds an
 * SQLLock list that reads the update-SQL list at index 4 directly, and whose setter copies lines
 * into that existing list through Assign instead of replacing it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.Odac
{
    [TUnitName("JallaRel.Odac.Ora")]
    public partial class TCustomOraQuery : TOraDataSet
    {
        #region Methods

        public void ExecSQL()
        {
            Execute();
        }

        #region Properties

        [Browsable(false)]
        public Borland.Vcl.TStrings SQLLock
        {
            get
            {
                var Result = GetUpdateSQLIndex(4);
                return Result;
            }

            set { GetUpdateSQLIndex(4).Assign(value); }
        }

        #endregion

        #endregion

        public TCustomOraQuery(Component Owner)
            : base(Owner)
        {
        }

        static TCustomOraQuery()
        {
            // Makes the Units.Ora class constructor run before this type's static members are
            // first used.
            RuntimeHelpers.RunClassConstructor(typeof(Units.Ora).TypeHandle);
        }
    }
}
