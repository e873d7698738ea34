/*
 * Lets data binding read and write one named attribute of an Oracle object value through two kinds
 * of component. An OracleObjectView handles both directions itself and is passed this descriptor.
 * For a DbDataRowView the name is split at its first dot, and the part before the dot names the
 * row column. Reads hand that column's raw value to the row's OracleDataTable for conversion.
 * Dotted writes set the part after the dot on the OracleObject that the table returns for editing,
 * and undotted writes go straight into the view.
 */
using System;
using System.Data;
using System.ComponentModel;
using JallaRel.Common;

namespace JallaRel.Oracle
{
    /// <summary>
    /// Property descriptor for Oracle Object User defined attributes
    /// </summary>
    internal class OracleAttributeDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Create a new OracleAttributeDescriptor instance.
        /// </summary>
        public OracleAttributeDescriptor(Type propertyType, string propertyName)
            : base(propertyName, null)
        {
            _name = propertyName;
            _propertyType = propertyType;
        }

        /// <summary>
        /// True only when a DefaultValueAttribute is present and the component's current value,
        /// read through GetValue, equals its value; with no such attribute the value can never be
        /// reset.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            DefaultValueAttribute attribute = (DefaultValueAttribute)Attributes[typeof(DefaultValueAttribute)];
            if (attribute == null)
            {
                return false;
            }
            return attribute.Value.Equals(GetValue(component));
        }

        public override object GetValue(object component)
        {
            OracleObjectView rowView = component as OracleObjectView;
            if (rowView != null)
                return rowView.GetAttributeValue(this);

            DbDataRowView view = component as DbDataRowView;
            if (view != null)
            {
                DataRow row = view.Row;
                // A view without a row yields null instead of failing on the column lookup.
                if (row == null)
                {
                    return null;
                }

                // Only the column part of the name is used here, so "ADDRESS.CITY" and "ADDRESS"
                // both read column "ADDRESS"; picking the attribute out of that value is left to
                // the table, which receives this descriptor.
                int dotIndex = _name.IndexOf('.');
                string columnName;

                if (dotIndex >= 0)
                {
                    columnName = _name.Substring(0, dotIndex);
                }
                else
                {
                    columnName = _name;
                }

                object value = row[columnName];

				value = ((OracleDataTable)row.Table).GetAttributeValue(value, _propertyType, view, this);

                return value;
            }
            return null;
        }

        public override void SetValue(object component, object value)
        {
            OracleObjectView rowView = component as OracleObjectView;
            if (rowView != null)
            {
                rowView.SetAttributeValue(this, value);

                return;
            }

            DbDataRowView view = component as DbDataRowView;
            if (view != null)
            {
                DataRow row = view.Row;

                if (row == null)
                {
                    return;
                }

                // Example: "ADDRESS.CITY" gives column "ADDRESS" and attribute "CITY", while
                // "A.B.C" splits at the first dot only and gives attribute "B.C".
                int dotIndex = _name.IndexOf('.');

                if (dotIndex >= 0)
                {
                    string columnName = _name.Substring(0, dotIndex);
                    string attributeName = _name.Substring(dotIndex + 1);
                    object valueObj = row[columnName];

					object baseValue = ((OracleDataTable)view.Row.Table).GetEditableValue(view, valueObj, this);

                    // If the editable value is not an OracleObject, for instance a null cell, no
                    // assignment happens.
                    OracleObject value1 = baseValue as OracleObject;
                    if (value1 != null)
                    {
                        value1.SetAttributeValue(attributeName, value);
                        return;
                    }
                }
                else
                    view[_name] = value;
            }
        }

        public override void ResetValue(object component)
        {
            DefaultValueAttribute attribute = (DefaultValueAttribute)Attributes[typeof(DefaultValueAttribute)];
            if (attribute != null)
            {
                // Goes through SetValue, so the default value is routed exactly like any other
                // assignment.
                SetValue(component, attribute.Value);
            }
        }

        public override bool IsReadOnly
        {
            get
            {
				return Attributes.Contains(ReadOnlyAttribute.Yes);
			}
        }

        public override Type PropertyType { get { return _propertyType; } }

        /// <summary>
        /// Reported as OracleObject even though GetValue and SetValue work on view components.
        /// </summary>
        public override Type ComponentType { get { return typeof(OracleObject); } }

        public override bool ShouldSerializeValue(object component)
        {
            // Returning false means serializers never persist this property's value.
            return false;
        }

        /// <summary>
        /// Column name
        /// </summary>
        private string _name;

        /// <summary>
        /// Property type.
        /// </summary>
        private Type _propertyType;
    }
}
