/*
 * Represents one SQL Server command parameter, adjusting the base parameter's size, string and
 * variant handling for binary, UDT, XML and blob types. Size is only kept for types flagged in the
 * MSAccess size mask, plus UDT. When no explicit size is set, it is derived from the current
 * value. Binary and UDT parameters store assigned strings as their raw value. Assigning a field
 * copies that field's OLE DB type when the field comes from an MS dataset.
 */
using JallaRel.Dac;
using JallaRel.Sdac.Units;
using Borland.Delphi;
namespace JallaRel.Sdac

{
    using System.ComponentModel;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using System;
    using System.Runtime.CompilerServices;

    public partial class TMSParam : TDAParam
    {
        private const TFieldType ftMSXML = (TFieldType)50;
        private const TFieldType ftMSUDT = (TFieldType)51;

        internal ushort FOLEDBType;

        private static bool IsTypeWithSize(TFieldType dataType)
        {
            // Tests the data type's bit in a 64-bit mask; the range check keeps type codes of 64
            // or more from being shifted, since C# masks the shift count and they would otherwise
            // alias low bits.
            return (int)dataType < 64 && ((ulong)MSAccess.FieldTypesWithSize & (1ul << (int)dataType)) != 0ul;
        }

        protected override int GetSize()
        {
            int result;
            // An explicit positive base size wins. Otherwise a binary or UDT variant array counts
            // its elements, so bounds 0..9 give 10. Otherwise the length of the string form is
            // used, with null giving 0. Unsized types always report 0.
            if(IsTypeWithSize(DataType) || DataType == ftMSUDT)
            {
                if(base.GetSize() > 0)
                    result = base.GetSize();
                else
                    if((DataType == TFieldType.ftBytes || DataType == TFieldType.ftVarBytes ||  DataType == ftMSUDT) && Variants.VarIsArray(Value))
                    result = Variants.VarArrayHighBound(Value, 1) - Variants.VarArrayLowBound(Value, 1) + 1;
                else
                {
                    string text = GetAsString();
                    result = text == null ? 0 : text.Length;
                }
            }
            else
                result = 0;
            return result;
        }
        
        protected override void SetSize(int Value)
        {
            // Writes for unsized types are dropped, so their size stays 0 through GetSize.
            if(IsTypeWithSize(DataType) || DataType == ftMSUDT)
                base.SetSize(Value);
        }
        
        protected override void SetAsString(string Value)
        {
            // Binary and UDT values skip the base string conversion and keep the string as is.
            if(DataType == TFieldType.ftBytes || DataType == TFieldType.ftVarBytes || DataType == ftMSUDT)
                base.Value = Value;
            else
                base.SetAsString(Value);
        }
        
        protected override void SetAsWideString(string Value)
        {
            // Binary and UDT parameters take the string as their raw value; other types are set
            // to ftWideString and the value goes to the base wide-string setter.
            if(DataType == TFieldType.ftBytes || DataType == TFieldType.ftVarBytes || DataType == ftMSUDT)
                base.Value = Value;
            else
            {
                DataType = TFieldType.ftWideString;
                base.SetAsWideString(Value);
            }
        }
        
        protected override void SetAsVariant(object Value)
        {
            int size;
            int len;
            // The base assignment runs first so DataType reflects the new value before the size
            // check.
            base.SetAsVariant(Value);
            if(IsTypeWithSize(DataType) || DataType == ftMSUDT)
            {
                if(!Variants.VarIsNull(Value) && !Variants.VarIsEmpty(Value))
                {
                    size = base.GetSize();
                    // Size is only grown, never shrunk, and only when a positive size already
                    // exists; for example size 10 with a 15-character value becomes 15. A size of
                    // 0 is left for GetSize to derive.
                    if(size > 0)
                    {
                        // Byte-array variants are measured by array length, and all other values
                        // by the length of their string form.
                        if(Variants.VarType(Value) == 8209)
                        {
                            byte[] bytes = Value as byte[];
                            len = bytes == null ? 0 : bytes.Length;
                        }
                        else
                        {
                            string text = Convert.ToString(Value);
                            len = text == null ? 0 : text.Length;
                        }
                        
                        if(len > size)
                            base.SetSize(len);
                    }
                }
            }
            
            // Marks the parameter bound after every assignment, null included.
            Bound = true;
        }
        
        protected override void CreateObject()
        {
            // Precondition: no parameter object exists yet, otherwise an assertion is raised.
            if(FParamObject != null)
                Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 1638);
            // Only blob, memo, wide memo and XML types get a TBlob; other types keep no object.
            if(DataType == TFieldType.ftBlob || DataType == TFieldType.ftMemo || DataType == TFieldType.ftWideMemo || DataType == ftMSXML)
                FParamObject = new TBlob(false);
        }
        
        protected internal bool IsObjectDataType()
        {
            return base.IsObjectDataType();
        }
        protected internal JallaRel.Dac.TSharedObject ParamObject
        {
            get
            {
                return base.ParamObject;
            }
            set
            {
                base.ParamObject = value;
            }
        }
        protected internal ushort OLEDBType
        {
            get
            {
                return FOLEDBType;
            }
            set
            {
                FOLEDBType = value;
            }
        }

        public TMSParam(TCollection Collection) : base(Collection)
        {
            // New parameters start out bound.
            Bound = true;
        }
        
        public override void AssignFieldValue(TField Field, object Value)
        {
            base.AssignFieldValue(Field, Value);
            // The OLE DB type is copied only for fields whose dataset is a TCustomMSDataSet.
            if(JallaRel.Dac.Units.MemUtils.IsClass(Field.DataSet, typeof(TCustomMSDataSet)))
            {
                TOLEDBFieldDesc fieldDescOLEDB = ((JallaRel.Dac.TMemDataSet)(Field.DataSet as TCustomDADataSet)).GetFieldDesc(Field) as TOLEDBFieldDesc;
                OLEDBType = fieldDescOLEDB.OLEDBType;
            }
        }
        [Browsable(false)]
        new public string AsString
        {
            get
            {
                return GetAsString();
            }
            set
            {
                SetAsString(value);
            }
        }
        [Browsable(false)]
        new public string AsWideString
        {
            get
            {
                return GetAsWideString();
            }
            set
            {
                SetAsWideString(value);
            }
        }


		/// <summary>
		/// Runs the MSAccess class constructor before this type is used, so the size mask read by
		/// IsTypeWithSize is initialized.
		/// </summary>
		static TMSParam(){RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);}
        public TMSParam(TParams AParams, TParamType AParamType) : base(AParams, AParamType)
        {
        }
    }
}
