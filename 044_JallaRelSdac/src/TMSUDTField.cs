/*
 * Represents a SQL Server user-defined-type column as a variable-length binary field carrying the
 * UDT's schema, name, catalog and assembly type name. The constructor sets its own field-type
 * constant, and SetUDTTypeInfo fills the four names that the read-only properties return.
 */
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using System.ComponentModel;

namespace JallaRel.Sdac
{
    [TUnitName("JallaRel.Sdac.MSAccess")]
    public partial class TMSUDTField : TVarBytesField
    {
        private const TFieldType ftMSUDT = (TFieldType) 51;

        internal string FUDTSchemaname;
        internal string FUDTName;
        internal string FUDTCatalogname;
        internal string FAssemblyTypename;

        /// <summary>
        /// Stores all four names together; nothing here checks them, so null or empty values are
        /// kept as given.
        /// </summary>
        protected internal void SetUDTTypeInfo(string AUDTSchemaname, string AUDTName, string AUDTCatalogname, string AAssemblyTypename)
        {
            this.FUDTSchemaname = AUDTSchemaname;
            this.FUDTName = AUDTName;
            this.FUDTCatalogname = AUDTCatalogname;
            this.FAssemblyTypename = AAssemblyTypename;
        }

        /// <summary>
        /// Lets the owning code replace the data type that the constructor set.
        /// </summary>
        protected internal void SetFieldDataType(TFieldType Value)
        {
            SetDataType(Value);
        }

        public TMSUDTField(System.ComponentModel.Component AOwner) : base(AOwner)
        {
            SetDataType(ftMSUDT);
        }

        #region Properties

        [Browsable(false)]
        public string UDTSchemaname
        {
            get
            {
                var result = FUDTSchemaname;
                return result;
            }
        }

        [Browsable(false)]
        public string UDTName
        {
            get
            {
                var result = FUDTName;
                return result;
            }
        }

        [Browsable(false)]
        public string UDTCatalogname
        {
            get
            {
                var result = FUDTCatalogname;
                return result;
            }
        }

        [Browsable(false)]
        public string AssemblyTypename
        {
            get
            {
                var result = FAssemblyTypename;
                return result;
            }
        }

        #endregion
    }
}
