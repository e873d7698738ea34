using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
    /// <summary>
    /// Bridge between a TDataSet and an ADO.NET DataSet. Fill reads the records of DataSet into a DataTable;
    /// Update writes the table's changed rows back through DataSet: added rows are appended, modified and
    /// deleted rows are found again by their original values (Locate on every locatable field) and edited or deleted.
    /// </summary>
    [TUnitName("JallaRel.Dac.DataAdapter")]
    public class DADataAdapter : DataAdapter
    {
        TDataSet FDataSet;

        static DADataAdapter()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DataAdapter).TypeHandle);
        }

        public DADataAdapter(Component AOwner)
        {
            TComponentHelper.Create(this, AOwner);
        }

        public DADataAdapter() : this(null)
        {
        }

        public TDataSet DataSet
        {
            get { return FDataSet; }
            set { FDataSet = value; }
        }

        string TableName
        {
            get { return TableMappings.Contains("Table") ? TableMappings["Table"].DataSetTable : "Table"; }
        }

        void CheckDataSet()
        {
            if (FDataSet == null)
                throw new InvalidOperationException("DataSet is not assigned");
            if (!FDataSet.Active)
                FDataSet.Open();
        }

        /// <summary>Adds the table (one column per field of DataSet) to dataSet unless it is there.</summary>
        public override DataTable[] FillSchema(System.Data.DataSet dataSet, SchemaType schemaType)
        {
            CheckDataSet();
            string name = TableName;
            DataTable table = dataSet.Tables.Contains(name) ? dataSet.Tables[name] : dataSet.Tables.Add(name);
            for (int i = 0; i < FDataSet.FieldCount; i++)
            {
                TField field = FDataSet.get_Fields(i);
                if (!table.Columns.Contains(field.FieldName))
                    table.Columns.Add(field.FieldName, GetItemType(field));
            }
            return new DataTable[] { table };
        }

        /// <summary>Reads every record of DataSet into the table; returns the number of rows added.</summary>
        public override int Fill(System.Data.DataSet dataSet)
        {
            DataTable table = FillSchema(dataSet, SchemaType.Mapped)[0];
            int count = 0;
            FDataSet.DisableControls();
            try
            {
                FDataSet.First();
                while (!FDataSet.Eof)
                {
                    DataRow row = table.NewRow();
                    foreach (DataColumn column in table.Columns)
                    {
                        TField field = FDataSet.FindField(column.ColumnName);
                        if (field != null)
                            row[column] = GetItemValue(field);
                    }
                    table.Rows.Add(row);
                    count++;
                    FDataSet.Next();
                }
            }
            finally
            {
                FDataSet.EnableControls();
            }
            if (AcceptChangesDuringFill)
                table.AcceptChanges();
            return count;
        }

        public override IDataParameter[] GetFillParameters()
        {
            return new IDataParameter[0];
        }

        /// <summary>Applies the added, modified and deleted rows of the table to DataSet; returns how many were applied.</summary>
        public override int Update(System.Data.DataSet dataSet)
        {
            CheckDataSet();
            DataTable table = dataSet.Tables[TableName];
            if (table == null)
                throw new InvalidOperationException("Table '" + TableName + "' is not in the DataSet");
            List<TableRowPair> changed = new List<TableRowPair>();
            foreach (DataRow row in table.Rows)
                if (row.RowState != DataRowState.Unchanged)
                    changed.Add(new TableRowPair { dataTable = table, dataRow = row });
            int count = 0;
            foreach (TableRowPair pair in changed)
            {
                try
                {
                    switch (pair.dataRow.RowState)
                    {
                        case DataRowState.Added:
                            FDataSet.Append();
                            SetRowValues(pair);
                            FDataSet.Post();
                            break;
                        case DataRowState.Modified:
                            LocateRow(pair);
                            FDataSet.Edit();
                            SetRowValues(pair);
                            FDataSet.Post();
                            break;
                        case DataRowState.Deleted:
                            LocateRow(pair);
                            FDataSet.Delete();
                            break;
                    }
                }
                catch (Exception e)
                {
                    if (FDataSet.State == TDataSetState.dsEdit || FDataSet.State == TDataSetState.dsInsert)
                        FDataSet.Cancel();
                    if (!ContinueUpdateOnError)
                        throw;
                    pair.dataRow.RowError = e.Message;
                    continue;
                }
                pair.dataRow.AcceptChanges();
                count++;
            }
            return count;
        }

        void SetRowValues(TableRowPair pair)
        {
            DataRow row = pair.dataRow;
            foreach (DataColumn column in pair.dataTable.Columns)
            {
                TField field = FDataSet.FindField(column.ColumnName);
                if (field == null || field.ReadOnly || field.FieldKind != TFieldKind.fkData)
                    continue;
                if (row.RowState == DataRowState.Modified && Equals(row[column, DataRowVersion.Original], row[column]))
                    continue;
                if (row.RowState == DataRowState.Added && row.IsNull(column))
                    continue;
                SetItemValue(field, row[column]);
            }
        }

        KeyInfo GetKeyInfo(TableRowPair pair)
        {
            KeyInfo key = new KeyInfo();
            List<object> values = new List<object>();
            foreach (DataColumn column in pair.dataTable.Columns)
            {
                TField field = FDataSet.FindField(column.ColumnName);
                if (field == null || !CanLocateField(field))
                    continue;
                key.KeyFields = key.KeyCount == 0 ? field.FieldName : key.KeyFields + ";" + field.FieldName;
                values.Add(ItemToVariant(field, pair.dataRow[column, DataRowVersion.Original]));
                key.KeyCount++;
            }
            key.KeyValues = key.KeyCount == 1 ? values[0] : values.ToArray();
            return key;
        }

        /// <summary>Moves DataSet to the record the row was read from; throws DBConcurrencyException when it is gone.</summary>
        void LocateRow(TableRowPair pair)
        {
            KeyInfo key = GetKeyInfo(pair);
            if (key.KeyCount == 0 || !FDataSet.Locate(key.KeyFields, key.KeyValues, (TLocateOptions)0))
                throw new DBConcurrencyException("The record to update or delete was not found", null, new DataRow[] { pair.dataRow });
        }

        /// <summary>Whether the field takes part in finding a record again; blob and calculated fields don't.</summary>
        protected virtual bool CanLocateField(TField Field)
        {
            return Field.FieldKind == TFieldKind.fkData && !Field.IsBlob();
        }

        /// <summary>The .NET type of the DataTable column that holds the field.</summary>
        protected virtual Type GetItemType(TField Field)
        {
            switch (Field.DataType)
            {
                case TFieldType.ftString:
                case TFieldType.ftFixedChar:
                case TFieldType.ftWideString:
                case TFieldType.ftFixedWideChar:
                case TFieldType.ftMemo:
                case TFieldType.ftFmtMemo:
                case TFieldType.ftOraClob:
                    return typeof(string);
                case TFieldType.ftSmallint:
                    return typeof(short);
                case TFieldType.ftInteger:
                case TFieldType.ftWord:
                case TFieldType.ftAutoInc:
                    return typeof(int);
                case TFieldType.ftLargeint:
                    return typeof(long);
                case TFieldType.ftBoolean:
                    return typeof(bool);
                case TFieldType.ftFloat:
                    return typeof(double);
                case TFieldType.ftCurrency:
                case TFieldType.ftBCD:
                case TFieldType.ftFMTBcd:
                    return typeof(decimal);
                case TFieldType.ftDate:
                case TFieldType.ftTime:
                case TFieldType.ftDateTime:
                case TFieldType.ftTimeStamp:
                case TFieldType.ftOraTimeStamp:
                    return typeof(DateTime);
                case TFieldType.ftBytes:
                case TFieldType.ftVarBytes:
                case TFieldType.ftBlob:
                case TFieldType.ftGraphic:
                case TFieldType.ftTypedBinary:
                case TFieldType.ftOraBlob:
                    return typeof(byte[]);
                case TFieldType.ftGuid:
                    return typeof(Guid);
                default:
                    return typeof(object);
            }
        }

        /// <summary>The field's value as an item of the column type (DBNull for a null field).</summary>
        protected virtual object GetItemValue(TField Field)
        {
            if (Field.IsNull)
                return DBNull.Value;
            Type type = GetItemType(Field);
            if (type == typeof(string))
                return Field.AsString;
            if (type == typeof(Guid))
                return new Guid(Field.AsString);
            object value = Field.Value;
            if (type != typeof(object) && value is IConvertible && value.GetType() != type)
                return Convert.ChangeType(value, type);
            return value;
        }

        protected virtual void SetItemValue(TField Field, object Value)
        {
            Field.Value = ItemToVariant(Field, Value);
        }

        /// <summary>A column item as the variant the field takes (a null for DBNull, a GUID as its string).</summary>
        [return: Variant()]
        protected virtual object ItemToVariant(TField Field, object Value)
        {
            if (Value == null || Value is DBNull)
                return DBNull.Value;
            if (Value is Guid)
                return Borland.Vcl.Units.SysUtils.GUIDToString((Guid)Value);
            return Value;
        }

        /// <summary>
        /// Class reference of DADataAdapter. Descendants derive their class reference from it (under one of
        /// its names: c, __nce094fa1709b5ecf5e1f769f or TClass) and override the creator; the default creates
        /// InstanceType().
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class c : __na21253d601aa31a4612b438b
        {
            public static c k = new c();
            /// <summary>The class reference a descendant registers when its class constructor runs.</summary>
            public static c l;

            public c() : base(typeof(DADataAdapter))
            {
            }

            public virtual object __n44d8890f883820620ec58307(Component AOwner)
            {
                return Activator.CreateInstance(InstanceType(), AOwner);
            }

            public virtual object __n44d8890f883820620ec58307()
            {
                return Activator.CreateInstance(InstanceType());
            }

            public virtual object CreateInstance(Component AOwner)
            {
                return Activator.CreateInstance(InstanceType(), AOwner);
            }
        }

        [CLSCompliant(false), ComVisible(false)]
        public class __nce094fa1709b5ecf5e1f769f : c
        {
            public static __nce094fa1709b5ecf5e1f769f __nb235c1e93c71e7796b98d39c = new __nce094fa1709b5ecf5e1f769f();
            public static __nce094fa1709b5ecf5e1f769f d;
        }

        [CLSCompliant(false), ComVisible(false)]
        public class TClass : c
        {
            public static TClass Instance = new TClass();
            protected static TClass ms_tclass;
        }
    }
}
