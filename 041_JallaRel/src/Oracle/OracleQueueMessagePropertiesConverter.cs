/*
 * Type converter that lets design-time serialization rebuild an OracleQueueMessageProperties
 * object as a call to its eight-argument constructor. It returns an InstanceDescriptor holding
 * that constructor and the object's current property values. Any other target, value type or
 * missing constructor goes to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;

namespace JallaRel.Oracle
{
  internal class OracleQueueMessagePropertiesConverter: ExpandableObjectConverter
  {
    public OracleQueueMessagePropertiesConverter()
    {
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(InstanceDescriptor))
        return true;
      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // A null target type is rejected before any conversion is tried.
      if (destinationType == null)
        throw new ArgumentException("Invalid destination type");

      if (destinationType == typeof(InstanceDescriptor) && value is OracleQueueMessageProperties)
      {
        OracleQueueMessageProperties properties = (OracleQueueMessageProperties)value;

        ConstructorInfo ci = typeof(OracleQueueMessageProperties).GetConstructor(new Type[] 
          {
            typeof(int), typeof(int), typeof(int), typeof(string), typeof(OracleQueueAgent[]),
            typeof(string), typeof(OracleQueueAgent), typeof(OracleQueueDeliveryMode)
          });

        if (ci != null)
        {
          // The slots follow the order of the Type array above, because the descriptor passes them
          // to the constructor by position.
          object[] paramObjs = new object[8];
          paramObjs[0] = properties.Priority;
          paramObjs[1] = properties.Delay;
          paramObjs[2] = properties.Expiration;
          paramObjs[3] = properties.Correlation;
          // The constructor takes an array, so the recipient collection is copied into one of the
          // same size; an empty list gives an empty array.
          OracleQueueAgent[] recipientList = new OracleQueueAgent[properties.RecipientList.Count];
          properties.RecipientList.CopyTo(recipientList, 0);
          paramObjs[4] = recipientList;
          paramObjs[5] = properties.ExceptionQueue;
          paramObjs[6] = properties.SenderId;
          paramObjs[7] = properties.DeliveryMode;

          return new InstanceDescriptor(ci, paramObjs);
        }
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
