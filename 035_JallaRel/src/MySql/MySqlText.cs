using System;
using System.Data.Common;
using System.IO;
using System.Text;

namespace JallaRel.MySql
{
	/// <summary>
	/// Summary description for MySqlText.
	/// </summary>
    public class MySqlText : MySqlBlob, IComparable
	{
		/// <summary>
		/// Shared null instance; IsNull is true for it.
		/// </summary>
		static public readonly MySqlText Null = new MySqlText(true);
		internal bool UsesUnicodeText = false;
		internal string TextValue = null;

		#region .ctor

		public MySqlText() {}
		
	
		public MySqlText(string value) : base()
		{
			TextValue = value;
		}	


		public MySqlText(string value, bool unicode) : base()
		{
			TextValue = value;
			UsesUnicodeText = unicode;
		}	
		
		internal MySqlText(int size) : base(size) {}
		
		internal MySqlText(bool isNull) : base(isNull) { }
		#endregion	
		
		
		#region internal methods used by driver

		/// <summary>
		/// Encodes TextValue into the inherited stream once and then clears it, so later reads of
		/// Value decode from the stream.
		/// </summary>
		protected internal override MemoryStream GetStream()
		{
			if (TextValue != null)
			{	
				string sVal = TextValue;
				Encoding enc;
				if (UsesUnicodeText)
					enc = Encoding.UTF8;
				else
					enc = Encoding.Default;
				// The stream is first sized to the encoded byte count and then cut to the byte
				// count GetBytes actually wrote.
				afc.SetLength(enc.GetByteCount(sVal));
				afc.SetLength( enc.GetBytes(sVal, 0, sVal.Length, afc.GetBuffer(), 0) );
				afc.Position = 0;
				TextValue = null;
			}
			return afc;
		}

		#endregion
	
		#region Public methods
	
		/// <summary>
		/// Gets a System.String that represents the current Object.
		/// </summary>
		/// <value></value>
		/// <returns>A System.String that represents the current Object.</returns>
		public string Value 
		{
			get
			{
				if (TextValue == null)
				{
					// With afd set or no stream, an empty string is returned rather than null.
					if (afd || afc == null)
						return "";
					Encoding enc;
					if (UsesUnicodeText)
						enc = Encoding.UTF8;
					else
						enc = Encoding.Default;
					Byte[] bytes = afc.GetBuffer();
					// Only Length bytes are decoded, because GetBuffer can return a larger array.
					return enc.GetString(bytes, 0, (int) afc.Length);
				}
				else
					return TextValue;
			}
		}

		/// <summary> 
		/// Returns a <see cref="System.String">String</see> that 
		/// represents the current <see cref="System.Object">Object</see>. 
		/// </summary> 
		/// <returns> 
		/// A <see cref="System.String">String</see> that represents the 
		/// current <see cref="System.Object">Object</see>. 
		/// </returns> 
		public override string ToString() 
		{ 
			if (!IsNull) 
				return Value; 
			return "Null"; 
		} 
		#endregion

		#region IComparable Members

		/// <summary>
		/// A null reference ranks below any instance, and a null value ranks below any non-null
		/// value. Two null values compare equal.
		/// </summary>
		public int CompareTo(MySqlText obj)
		{
			if (obj == null) return 1;
			if (IsNull)
			{
				if (!obj.IsNull) return -1;
				return 0;
			}	
			else
			{
				if (obj.IsNull) return 1;
			}
			return Value.CompareTo(obj.Value);
		}

		public int CompareTo(object obj)
		{
			if (obj == null) return 1;
			// Any other type throws ArgumentException instead of being compared.
			if (! (obj is MySqlText) )
				throw new ArgumentException(string.Format("Expecting argument of type {0}, but received type {1}",
					typeof(MySqlText).ToString(), obj.GetType().ToString()));
			return CompareTo((MySqlText) obj);
		}

		#endregion
	}
}
