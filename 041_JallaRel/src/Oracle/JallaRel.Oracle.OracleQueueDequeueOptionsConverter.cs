/*
 * Lets design-time code serialization rebuild an OracleQueueDequeueOptions by describing it as a
 * call to its nine-argument constructor. Any other conversion, or a type without that constructor,
 * falls back to the expandable-object behaviour of the base converter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace JallaRel.Oracle
{
  internal class OracleQueueDequeueOptionsConverter : ExpandableObjectConverter
  {
    public OracleQueueDequeueOptionsConverter()
    {
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      // Adding InstanceDescriptor here is what makes serializers ask ConvertTo for a constructor
      // description.
      return destinationType == typeof (InstanceDescriptor) || base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(
      ITypeDescriptorContext context,
      CultureInfo culture,
      object value,
      Type destinationType)
    {
      // A null destination type is rejected before any type comparison is made.
      if (destinationType == null)
        throw new ArgumentException("Invalid destination type");
      if (!(destinationType == typeof (InstanceDescriptor)) || !(value is OracleQueueDequeueOptions))
        return base.ConvertTo(context, culture, value, destinationType);
      OracleQueueDequeueOptions dequeueOptions = (OracleQueueDequeueOptions) value;
      // The parameter types must match a public constructor exactly, in this order; a mismatch
      // makes GetConstructor return null.
      System.Reflection.ConstructorInfo constructor = typeof (OracleQueueDequeueOptions).GetConstructor(new Type[9]
      {
        typeof (string),
        typeof (OracleQueueDequeueMode),
        typeof (OracleQueueNavigation),
        typeof (OracleQueueVisibility),
        typeof (int),
        typeof (string),
        typeof (string),
        typeof (string),
        typeof (OracleQueueDeliveryMode)
      });
      // Property values are passed in the same order as the constructor parameters above, so
      // reordering one list without the other would misassign values, such as swapping the
      // Correlation and DequeueCondition strings.
      return constructor == null ? base.ConvertTo(context, culture, value, destinationType) : new InstanceDescriptor(constructor, new object[9]
      {
        dequeueOptions.ConsumerName,
        dequeueOptions.DequeueMode,
        dequeueOptions.Navigation,
        dequeueOptions.Visibility,
        dequeueOptions.WaitTimeout,
        dequeueOptions.Correlation,
        dequeueOptions.DequeueCondition,
        dequeueOptions.Transformation,
        dequeueOptions.DeliveryMode
      });
    }
  }
}
