#pragma warning restore 176
using System;
using System.Data.SqlTypes;
using System.ComponentModel;
using System.Globalization;

namespace JallaRel.Oracle
{
	/// <summary>
	/// Represents a character string that is a VARCHAR2 in the data source.
	/// </summary>
	[TypeConverter(typeof(OracleStringTypeConverter))]
    public struct OracleString : IComparable, INullable
	{
		/// <summary>
		/// Represents a 0-character OracleString structure.
		/// </summary>
		public static readonly OracleString Empty = new OracleString (string.Empty);
		/// <summary>
		/// Represents the null value that can be assigned to the Value property of an instance of the OracleString structure.
		/// </summary>
		public static readonly OracleString Null = new OracleString();
		
		/// <summary>
		/// A null reference here is the only null marker. A default-constructed struct therefore
		/// equals Null, while Empty holds a real zero-length string and is not null.
		/// </summary>
		private string str;

		/// <summary>
		/// Initializes a new instance of the OracleString structure using the specified string value.
		/// </summary>
		/// <param name="value">The string value.</param>
		public OracleString(String value)
		{
			// Passing a null string produces an instance for which IsNull is true.
			this.str = value;
		}

		/// <summary>
		/// Gets a Boolean value that indicates whether this OracleString structure is null.
		/// </summary>
		public bool IsNull
		{
			get
			{
				return (str == null);
			}
		}

		/// <summary>
		/// Gets the number of characters in this OracleString structure.
		/// </summary>
		public int Length
		{
			get 
			{
				// Null and Empty both give 0 here, so use IsNull to tell them apart.
				return (IsNull) ? 0 : str.Length;
			}
		}

		/// <summary>
		/// Gets the underlying .NET Framework string value of the Value property.
		/// </summary>
		public string Value
		{
			get
			{
				return str;
			}
		}

		/// <summary>
		/// Compares the specified object with the current instance.
		/// </summary>
		/// <param name="obj">An Object or an instance of the OracleString structure.</param>
		/// <returns>A value indicating the relative values of the two objects.</returns>
		public int CompareTo(object obj)
		{
			// if obj is null
			if (obj == null || obj == DBNull.Value)
			{
				// A null reference and DBNull.Value both count as a null OracleString. They equal
				// Null and sort below every non-null value.
				if (IsNull) return 0;
				else return 1;
			}
			// if obj is OracleString
			OracleString s;
			if (obj is OracleString)
				s = (OracleString)obj;
			// otherwise convert
			else
				s = (OracleString)obj.ToString();

			// Null sorts before every non-null value, including Empty, even though both report a
			// Length of 0.
			if (IsNull)
			{
				if (s.IsNull) return 0;
				else return -1;
			}
			else if (s.IsNull) return 1;

			// The comparison uses the calling thread's current culture, so the same two values can
			// order differently, or compare equal, on machines with different culture settings.
			return CultureInfo.CurrentCulture.CompareInfo.Compare(str, s.str);
		}

		/// <summary>
		/// Concatenates two OracleString structures.
		/// </summary>
		/// <param name="x">A first OracleString structure.</param>
		/// <param name="y">A second OracleString structure.</param>
		/// <returns>An OracleString structure whose Value contains the concatenated value of the two OracleString structures.</returns>
		public static OracleString Concat(OracleString x, OracleString y)
		{
			// A null operand does not make the result null. The other operand is returned
			// unchanged, so Null + "ab" gives "ab", and Null + Null gives Null.
			if (x.IsNull) return y;
			if (y.IsNull) return x;
			else return new OracleString (x.str + y.str);
		}

		/// <summary>
		/// Indicates whether the Value properties of this OracleString structure and a specified OracleString structure are equal.
		/// </summary>
		/// <param name="x">OracleString structure to compare.</param>
		/// <param name="y">OracleString structure to compare.</param>
		/// <returns>true if the values are equal; otherwise, false.</returns>
		public static bool Eq(OracleString x, OracleString y)
		{
			// Equality goes through CompareTo, so two Null values count as equal and culture rules
			// decide whether two texts match.
			return x.CompareTo(y) == 0;
		}

		/// <summary>
		/// Indicates whether the specified Object is equal to the current instance.
		/// </summary>
		/// <param name="value">The Object to evaluate.</param>
		/// <returns>A Boolean value indicating the result.</returns>
		public override bool Equals(object value)
		{
			// The value is passed straight to CompareTo, so null, DBNull and objects of other
			// types follow the rules described there.
			return (CompareTo(value) == 0);
		}

		/// <summary>
		/// Indicates whether the value of a first OracleString structure is greater than or equal to that of a second OracleString structure.
		/// </summary>
		/// <param name="x">An OracleString structure.</param>
		/// <param name="y">An OracleString structure.</param>
		/// <returns>true if x is greater than or equal to y; otherwise, false.</returns>
		public static bool Ge(OracleString x, OracleString y)
		{
			return x.CompareTo(y) >= 0;
		}

		/// <summary>
		/// Indicates whether the value of a first OracleString structure is greater than that of a second OracleString structure.
		/// </summary>
		/// <param name="x">An OracleString structure.</param>
		/// <param name="y">An OracleString structure.</param>
		/// <returns>true if x is greater than y; otherwise, false.</returns>
		public static bool Gt(OracleString x, OracleString y)
		{
			return x.CompareTo(y) == 1;
		}

		/// <summary>
		/// Indicates whether the value of a first OracleString structure is less than or equal to that of a second OracleString structure.
		/// </summary>
		/// <param name="x">An OracleString structure.</param>
		/// <param name="y">An OracleString structure.</param>
		/// <returns>true if x is less than or equal to y; otherwise, false.</returns>
		public static bool Le(OracleString x, OracleString y)
		{
			return x.CompareTo(y) <= 0;
		}

		/// <summary>
		/// Returns a hash code for the value of this OracleString structure.
		/// </summary>
		/// <returns>The hash code for this instance.</returns>
		public override int GetHashCode()
		{
			// Null instances all share the hash of DBNull.Value, which keeps equal nulls in the
			// same hash bucket.
			if (str == null)
				return DBNull.Value.GetHashCode();
			else return str.GetHashCode();
		}

		/// <summary>
		/// Indicates whether the value of a first OracleString structure is less than that of a second OracleString structure.
		/// </summary>
		/// <param name="x">An OracleString structure.</param>
		/// <param name="y">An OracleString structure.</param>
		/// <returns>true if x is less than y; otherwise, false.</returns>
		public static bool Lt(OracleString x, OracleString y)
		{
			return x.CompareTo(y) == -1;
		}

		/// <summary>
		/// Evaluates the non-equality of two OracleString structures.
		/// </summary>
		/// <param name="x">An OracleString structure.</param>
		/// <param name="y">An OracleString structure.</param>
		/// <returns>The result of the non-equality evaluation.</returns>
		public static bool Ne(OracleString x, OracleString y)
		{
			return !(x.CompareTo(y) == 0);
		}

		/// <summary>
		/// Converts the value of this instance to a string.
		/// </summary>
		/// <returns>A string that contains the value of this OracleString instance.</returns>
		public override string ToString()
		{
			// This returns a null reference for a Null instance, not an empty string, so callers
			// must check before using the result.
			return str;
		}
		
		/// <summary>
		/// Concatenates two OracleString structures.
		/// </summary>
		/// <param name="x">A first OracleString structure.</param>
		/// <param name="y">A second OracleString structure.</param>
		/// <returns>An OracleString structure whose Value contains the concatenated value of the two OracleString structures.</returns>
		public static OracleString operator +(OracleString x, OracleString y)
		{
			return Concat(x,y);
		}

		/// <summary>
		/// Indicates whether the Value properties of two OracleString structures are equal.
		/// </summary>
		/// <param name="x">An OracleString structure to compare.</param>
		/// <param name="y">An OracleString structure to compare.</param>
		/// <returns>true if the values are equal; otherwise, false.</returns>
		public static bool operator ==(OracleString x, OracleString y)
		{
			return Eq(x, y);
		}

		/// <summary>
		/// Indicates whether the value of a first OracleString structure is greater than that of a second OracleString structure.
		/// </summary>
		/// <param name="x">An OracleString structure.</param>
		/// <param name="y">An OracleString structure.</param>
		/// <returns>true if x is greater than y; otherwise, false.</returns>
		public static bool operator >(OracleString x, OracleString y)
		{
			return Gt(x, y);
		}

        /// <summary>
        /// This returns true whenever CompareTo does not report 0, including when exactly one side
        /// is Null.
        /// </summary>
        public static bool operator !=(OracleString x, OracleString y)
        {
            return Ne(x, y);
        }

		/// <summary>
		/// Indicates whether the value of a first OracleString structure is less than that of a second OracleString structure.
		/// </summary>
		/// <param name="x">An OracleString structure.</param>
		/// <param name="y">An OracleString structure.</param>
		/// <returns>true if x is less than y; otherwise, false.</returns>
		public static bool operator <(OracleString x, OracleString y)
		{
			return Lt(x, y);
		}

		/// <summary>
		/// Indicates whether the value of a first OracleString structure is less than or equal to that of a second OracleString structure.
		/// </summary>
		/// <param name="x">An OracleString structure.</param>
		/// <param name="y">An OracleString structure.</param>
		/// <returns>true if x is less than or equal to y; otherwise, false.</returns>
		public static bool operator <=(OracleString x, OracleString y)
		{
			return Le(x, y);
		}

		/// <summary>
		/// Indicates whether the value of a first OracleString structure is greater than or equal to that of a second OracleString structure.
		/// </summary>
		/// <param name="x">An OracleString structure.</param>
		/// <param name="y">An OracleString structure.</param>
		/// <returns>true if x is greater than or equal to y; otherwise, false.</returns>
		public static bool operator >=(OracleString x, OracleString y)
		{
			return Ge(x, y);
		}

		/// <summary>
		/// Converts an OracleString structure to a string.
		/// </summary>
		/// <param name="x">An OracleString structure.</param>
		/// <returns>A string that contains the value of the converted OracleString structure.</returns>
		public static explicit operator string(OracleString x)
		{
			// A Null instance converts to a null reference, through ToString.
			return x.ToString();
		}

		/// <summary>
		/// Converts a string to an OracleString structure.
		/// </summary>
		/// <param name="x">A string.</param>
		/// <returns>An OracleString structure whose Value contains the value of the converted string.</returns>
		public static explicit operator OracleString(string x)
		{
			// Casting a null string yields a Null instance rather than Empty.
			return new OracleString(x);
		}

        internal IntPtr Get_OCIStringPtr()
        {
            return IntPtr.Zero;
        }
	}
}
