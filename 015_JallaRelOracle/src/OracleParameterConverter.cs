using System;
using System.Reflection;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using JallaRel.Common;

namespace JallaRel.Oracle
{
	/// <summary>
	///   Component to convert the Value <see cref="T:OracleParameter"/>
	///   to the respective OracleParameter constructor call
	/// </summary>
	internal class OracleParameterConverter : ExpandableObjectConverter
	{
		/// <summary>
		///   Indicates if it is possible to convert the <b>OracleParameter</b>
		///   to the InstanceDescriptor component
		/// </summary>
		/// <param name="context">
		///   An ITypeDescriptorContext that provides a format context
		/// </param>
		/// <param name="destinationType">
		///   A Type that represents the type you want to convert to.
		/// </param>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type
			destinationType)
		{
			// Designer code generation asks for an InstanceDescriptor, and this converter produces
			// one.
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		///   Changes the Value to the specific Constructor call
		///   with the information contained in the OracleParameter
		/// </summary>
		/// <param name="context">
		///   An ITypeDescriptorContext that provides a format context.
		/// </param>
		/// <param name="culture">
		///   A CultureInfo object. If a null reference is passed, the current culture is
		///   assumed.
		/// </param>
		/// <param name="value">
		///   The Value to convert.
		/// </param>
		/// <param name="destinationType">
		///   The Type to convert the Value parameter to.
		/// </param>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo
			culture,
											object value,
											Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentException(Res.a("InvalidDestinationType"));
			}

			if (destinationType == typeof(InstanceDescriptor) &&
				value is OracleParameter)
			{
				OracleParameter parameter = (OracleParameter) value;
				ConstructorInfo ctor;
				Type[] ctorParams;
				object[] ctorValues;

				object paramValue = parameter.Value;
				OracleDbType type = parameter.OracleDbType;
				bool binaryOrCursor = (type == OracleDbType.BFile ||
						type == OracleDbType.Blob ||
						type == OracleDbType.LongRaw ||
						type == OracleDbType.Raw ||
						type == OracleDbType.Cursor);
				// Binary and cursor values are dropped so generated code never holds them; the
				// parameter is still rebuilt with its type and the rest of its settings.
				if (binaryOrCursor) paramValue = null;

				// Array length and object type name can only be carried by the twelve-argument
				// constructor, so either one forces the longest form.
				if (parameter.ArrayLength != 0 ||
					!string.IsNullOrEmpty(parameter.ObjectTypeName))
				{
					ctorParams = new Type[12] {typeof(string), typeof(OracleDbType),
							typeof(int), typeof(ParameterDirection), typeof(bool), typeof(byte),
							typeof(byte), typeof(string), typeof(DataRowVersion), typeof(object),
							typeof(int), typeof(string)};

					ctor = typeof(OracleParameter).GetConstructor(ctorParams);

					// If the constructor is not found, control falls through to the base converter
					// rather than trying a shorter overload.
					if (ctor != null)
					{
						// Scale and precision are read from the parameter.
						ctorValues = new object[12] {parameter.ParameterName, parameter.OracleDbType,
							parameter.Size, parameter.Direction, parameter.IsNullable, parameter.Precision,
							parameter.Scale, parameter.SourceColumn, parameter.SourceVersion, paramValue,
							parameter.ArrayLength, parameter.ObjectTypeName};

						return new InstanceDescriptor(ctor, ctorValues);
					}
				}
				else if (parameter.SourceVersion != DataRowVersion.Current ||
					parameter.Scale != 0 ||
					parameter.Precision != 0 ||
					!parameter.IsNullable ||
					parameter.Direction != ParameterDirection.Input ||
					((paramValue != null && parameter.OracleDbType != OracleDbType.VarChar) ||
					(parameter.SourceColumn != String.Empty && paramValue != null) ||
					(parameter.Size != 0 && paramValue != null)))
				{
					// This branch is reached when some setting cannot be expressed by a shorter
					// call: a non-Current source version, nonzero scale or precision, not
					// nullable, a direction other than Input, or a value combined with a
					// non-VarChar type, a source column or a size.
					ctorParams = new Type[10] {typeof(string), typeof(OracleDbType),
							typeof(int), typeof(ParameterDirection), typeof(bool), typeof(byte),
							typeof(byte), typeof(string), typeof(DataRowVersion), typeof(object)};

					ctor = typeof(OracleParameter).GetConstructor(ctorParams);

					if (ctor != null)
					{
						// As above, scale and precision are read from the parameter.
						ctorValues = new object[10] {parameter.ParameterName, parameter.OracleDbType,
							parameter.Size, parameter.Direction, parameter.IsNullable, parameter.Precision,
							parameter.Scale, parameter.SourceColumn, parameter.SourceVersion,
							paramValue};

						return new InstanceDescriptor(ctor, ctorValues);
					}
				}
				else if (parameter.SourceColumn != String.Empty)
				{
					// Reached only with all defaults and either no value or a VarChar value with
					// no size. That value is not passed to this constructor.
					ctorParams = new Type[4] {typeof(string), typeof(OracleDbType),
							typeof(int), typeof(string)};

					ctor = typeof(OracleParameter).GetConstructor(ctorParams);

					if (ctor != null)
					{
						ctorValues = new object[4] {parameter.ParameterName, parameter.OracleDbType,
							parameter.Size, parameter.SourceColumn};

						return new InstanceDescriptor(ctor, ctorValues);
					}
				}
				else if (parameter.Size != 0)
				{
					// No source column, so name, type and size are enough.
					ctorParams = new Type[3] {typeof(string), typeof(OracleDbType),
							typeof(int)};

					ctor = typeof(OracleParameter).GetConstructor(ctorParams);

					if (ctor != null)
					{
						ctorValues = new object[3] {parameter.ParameterName, parameter.OracleDbType,
							parameter.Size};

						return new InstanceDescriptor(ctor, ctorValues);
					}
				}
				else if (parameter.OracleDbType != OracleDbType.VarChar)
				{
					// The name-and-value form below carries no type, so any type other than
					// VarChar must be written here explicitly.
					ctorParams = new Type[2] {typeof(string), typeof(OracleDbType)};

					ctor = typeof(OracleParameter).GetConstructor(ctorParams);

					if (ctor != null)
					{
						ctorValues = new object[2] {parameter.ParameterName, parameter.OracleDbType};

						return new InstanceDescriptor(ctor, ctorValues);
					}
				}
				else
				{
					// Remaining case: VarChar, no size, no source column and default settings, so
					// only the name and any value are emitted.
					ctorParams = new Type[2] {typeof(string), typeof(object)};

					ctor = typeof(OracleParameter).GetConstructor(ctorParams);

					if (ctor != null)
					{
						ctorValues = new object[2] {parameter.ParameterName, paramValue};

						return new InstanceDescriptor(ctor, ctorValues);
					}
				}
			}

			// Other destination types, values that are not an OracleParameter, and cases where no
			// constructor matched go to the base converter.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
