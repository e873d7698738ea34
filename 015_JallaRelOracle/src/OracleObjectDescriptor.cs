/*
 * Wraps another property descriptor. Reads return Oracle table, array and object values as views
 * tied to the owning component, and writes unwrap those views again. Other members defer to the
 * wrapped descriptor.
 */
using System;
using System.Data;
using System.ComponentModel;

namespace JallaRel.Oracle
{
	internal class OracleObjectDescriptor : PropertyDescriptor
	{
		internal PropertyDescriptor innerDescriptor;
		public OracleObjectDescriptor(PropertyDescriptor pd)
			: base(pd.Name, null)
		{
			this.innerDescriptor = pd;
		}
		public override bool CanResetValue(object component)
		{
			return innerDescriptor.CanResetValue(component);
		}
		public override object GetValue(object component)
		{
			object o = innerDescriptor.GetValue(component);
			// The table test runs before the array and object tests, so the first match picks the
			// view. The component must implement IEditableObject or the cast throws.
			if (o is OracleTable)
				return new OracleTableView((OracleTable)o, (IEditableObject)component, this);
			if (o is OracleArray)
				return new OracleArrayView((OracleArray)o, (IEditableObject)component, this);
			if (o is OracleObject)
				return new OracleObjectView((OracleObject)o, (IEditableObject)component, this);
			// Database nulls come back as null.
			if (o == DBNull.Value)
				return null;
			return o;
		}
		public override void SetValue(object component, object value)
		{
			// Views are unwrapped to their Value, so the inner descriptor stores the underlying
			// Oracle value; anything else passes through unchanged.
			OracleTableView tableView = value as OracleTableView;
			if (tableView != null)
				innerDescriptor.SetValue(component, tableView.Value);
			else
			{
				OracleArrayView arrayView = value as OracleArrayView;
				if (arrayView != null)
					innerDescriptor.SetValue(component, arrayView.Value);
				else
				{
					OracleObjectView objectView = value as OracleObjectView;
					if (objectView != null)
						innerDescriptor.SetValue(component, objectView.Value);
					else
						innerDescriptor.SetValue(component, value);
				}
			}
		}
		public override void ResetValue(object component)
		{
			innerDescriptor.ResetValue(component);
		}
		public override bool IsReadOnly
		{
			get
			{
				return innerDescriptor.IsReadOnly;
			}
		}
		public override Type PropertyType
		{
			get
			{
				// Reported as the object view type whatever value is wrapped.
				return typeof(OracleObjectView);
			}
		}
		public override Type ComponentType
		{
			get
			{
				return innerDescriptor.ComponentType;
			}
		}
		public override bool ShouldSerializeValue(object component)
		{
			return innerDescriptor.ShouldSerializeValue(component);
		}
	}
}
