/*
 * Type converter that lets design-time serialization rebuild an OracleLoaderColumn as a call to
 * its six-argument constructor. It returns an InstanceDescriptor that pairs that constructor with
 * the column's current values and leaves other conversions to ExpandableObjectConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;
using JallaRel.Common;

namespace JallaRel.Oracle
{
  internal class OracleLoaderColumnConverter: ExpandableObjectConverter
  {
    public OracleLoaderColumnConverter()
    {
    }

    /// <summary>
    /// Reporting InstanceDescriptor as a supported target is what leads serializers to call
    /// ConvertTo; other targets keep the base behavior.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(InstanceDescriptor))
        return true;
      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == null)
        throw new ArgumentException(r.a("InvalidDestinationType"));

      if (destinationType == typeof(InstanceDescriptor) && value is OracleLoaderColumn)
      {
        OracleLoaderColumn column = (OracleLoaderColumn)value;

        ConstructorInfo ci = typeof(OracleLoaderColumn).GetConstructor(new Type[] 
          {
            typeof(string), typeof(OracleDbType), typeof(int), typeof(byte), typeof(byte), typeof(string)});

        // If no constructor matches these six types exactly, or the value is not an
        // OracleLoaderColumn, conversion falls through to the base converter.
        if (ci != null)
        {
          // The two byte arguments carry the column's precision and scale.
          object[] paramObjs = new object[6] 
            {
              column.Name, column.OracleDbType, column.Size, (byte)column.Precision, (byte)column.Scale, column.DateFormat};

          // The values are positional, so their order must match the Type array passed to
          // GetConstructor.
          return new InstanceDescriptor(ci, paramObjs);
        }
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
