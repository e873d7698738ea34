/*
 * Exposes a column of a data row, or an attribute of an object stored in a column, as a bindable
 * property. For a name containing a dot, the text before the first dot selects the column and the
 * text after it selects an attribute. Reads and writes go to a RowValueProvider if the component
 * is one. Otherwise they go through a DbDataRowView, whose row must belong to an OracleDataTable.
 * Any other component reads as null, and writes to it are ignored.
 */
using System;
using System.Data;
using System.ComponentModel;
using JallaRel.Common;

namespace JallaRel.Oracle
{
    class DataRowPropertyDescriptor : PropertyDescriptor
    {
        System.Type propertyType; 
        string propertyName; 

		public DataRowPropertyDescriptor(Type dataType, string name) 
			: base(name, null) 
		{
            propertyName = name;
            propertyType = dataType;
		}

		public override bool CanResetValue(object component) 
		{
			DefaultValueAttribute attr = (DefaultValueAttribute) this.Attributes[typeof(System.ComponentModel.DefaultValueAttribute)];

            if (attr == null) 
			{
				return false;
			}

			// The value can be reset only when a DefaultValueAttribute is present and the current
			// value already equals it.
			return attr.Value.Equals(GetValue(component));
		}

		public override object GetValue(object component)
		{
			RowValueProvider provider = component as RowValueProvider;

			if ( provider != null )
            {
				return provider.a( this );
            }
			
			DbDataRowView rowView = component as DbDataRowView;
			
			if ( rowView != null )   
			{
				DataRow row = rowView.Row;
				
				if (row == null)
                {        
                    return null;
                }

				// For "ADDR.CITY" the dot is at index 4, so column ADDR is read. The full name
				// still reaches the table through this descriptor.
				int dotIndex = propertyName.IndexOf('.');
				string columnName;
				
				if ( dotIndex >= 0 )        
                {
					columnName = propertyName.Substring(0, dotIndex);
                }
				else        
                {
                    columnName = propertyName;
                }

				object value = row[columnName];

                // The table's a method turns the raw column value into the result. The cast throws
                // InvalidCastException if the row's table is not an OracleDataTable.
                value = ((OracleDataTable)row.Table).a(value, this.propertyType, rowView, this);

				return value;
			}

			return null;
		}

		public override void SetValue(object component, object value) 
		{
			RowValueProvider provider = component as RowValueProvider;

			if ( provider != null )
            {
				provider.a( this, value );

                return ;
            }

			DbDataRowView rowView = component as DbDataRowView;

			if ( rowView != null )
            {
				DataRow row = rowView.Row;
			
				if (row == null )
                {
                    return ;
                }

				int dotIndex = propertyName.IndexOf('.');

				if ( dotIndex >= 0 )
				{
					String columnName = propertyName.Substring(0, dotIndex);
					String attributeName = propertyName.Substring(dotIndex + 1);
					object columnValue = row[columnName];
					// This fetches the object held in the column, so the attribute can be set on
					// it instead of replacing the column value.
					object objectValue = ((OracleDataTable)rowView.Row.Table).a(rowView, columnValue, this);

					OracleObject oracleObject = objectValue as OracleObject; 

					// If the column does not hold an OracleObject, for example because it is null,
					// the write is silently dropped.
					if (oracleObject != null)
					{
						oracleObject.a(attributeName, value);
					}
				}
				else
				{
					// A name without a dot writes the column through the view's indexer.
					rowView[propertyName] = value;
				}
			}
		}

		public override  void ResetValue(Object component)
		{
			DefaultValueAttribute dva = (DefaultValueAttribute) this.Attributes[typeof(DefaultValueAttribute)];

			if (dva != null)
			{
				// Without a DefaultValueAttribute, ResetValue does nothing.
				SetValue(component, dva.Value);
			}
		}

		public override bool IsReadOnly
		{
			get
			{
				return this.Attributes.Contains(ReadOnlyAttribute.Yes);
			}
		}

		public override System.Type PropertyType
		{
			get
			{
				return propertyType; 
            }
		}

		public override System.Type ComponentType
		{
			get
			{
				return typeof(OracleObject);
			}
		}

		public override bool ShouldSerializeValue(Object component)
		{
			// Returning false means designers never persist this value.
			return false;
		}
	}
}
