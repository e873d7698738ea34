/*
 * Converts colors to and from text and stores the look of one editor element that can be
 * highlighted. ColorDataConvertor writes a known color by name and any other color as its signed
 * ARGB number, and reads either form back. TextElement uses it in SerializationString, which
 * writes the font and colors as "Key = value" pairs joined by semicolons and parses such a string
 * back field by field.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Converts colors to and from strings so PropertyGrid displays their
	/// values properly.
	/// </summary>
	public class ColorDataConvertor : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, 
			Type sourceType)
		{
			return sourceType.Equals(typeof(string));
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, 
			Type destinationType)
		{
			return destinationType.Equals(typeof(string));
		}

		public override object ConvertTo(ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, object value, 
			Type destinationType)
		{
			// value must be a boxed Color, or the cast throws. Color.Red gives "Red". Opaque RGB
			// 1,2,3 is not a known color, so it gives ToArgb 0xFF010203 as a signed int,
			// "-16711165".
			if (((Color)value).IsKnownColor)
				return ((Color)value).Name;
			else
				return ((Color)value).ToArgb().ToString();
		}

		public override object ConvertFrom(ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, object value)
		{
			// A leading letter means a color name and anything else a number, so "-16711165" goes
			// to int.Parse and becomes RGB 1,2,3 again. An empty string makes char.IsLetter throw.
			if (char.IsLetter((string)value, 0))
				return Color.FromName((string)value);
			else
				return Color.FromArgb(int.Parse((string)value));
		}
	}

	/// <summary>
	/// Used to store named items of element which could be syntactically
	/// highlighted.
	/// </summary>
	public struct TextElement
	{
		#region Elements of serialization string

		/// <summary>
		/// Used for serialization. After deserialization
		/// these will be moved into EditorSettings structure.
		/// </summary>
		internal const string ElementDisplayName = "DisplayName";
		internal const string ElementFontName = "FontName";
		internal const string ElementFontSize = "FontSize";
		internal const string ElementFontStyle = "FontStyle";
		internal const string ElementForeColor = "ForeColor";
		internal const string ElementBackColor = "BackColor";

		#endregion

		public string FontName;
		public float FontSize;
		public FontStyle ItemFontStyle;
		public Color ForeColor;
		public Color BackColor;
		public string DisplayName;
		public bool Bordered;

		bool isLineStyle;
		public TextElementControls EnabledControls;

		public TextElement(FontStyle itemFontStyle, Color foreColor, 
			Color backColor, string displayName) 
			: this(itemFontStyle, foreColor, backColor, displayName, false, false)
		{
		}

		public TextElement(FontStyle itemFontStyle, Color foreColor, 
			Color backColor, string displayName, bool isLineStyle, bool bordered)
		{
			// A struct constructor must assign every field before it may call a property, so
			// EnabledControls is zeroed here and IsLineStyle, which overwrites it, is set last.
			EnabledControls = 0;

			this.ItemFontStyle = itemFontStyle;
			this.ForeColor = foreColor;
			this.BackColor = backColor;
			this.Bordered = bordered;
			this.DisplayName = displayName;
			this.isLineStyle = isLineStyle;
			// Every element starts as Courier New, size 10, whatever the arguments;
			// SerializationString can replace both values.
			this.FontName = "Courier New";
			this.FontSize = 10;
			IsLineStyle = isLineStyle;
		}

		public bool IsLineStyle
		{
			get 
			{
				return isLineStyle;
			}
			set 
			{
				// Line-style elements get ForeColor|BackColor, and all other elements get
				// ForeColor|Styles.
				if (value)  
				{
					// LineStyle elements do not have EnabledControls.Font
					this.EnabledControls = 
						TextElementControls.ForeColor | 
						TextElementControls.BackColor;
				}
				else
				{
					// every non-lineStyle elements has font name, size, weight, 
					// forecolor
					this.EnabledControls = 
						TextElementControls.ForeColor | 
						TextElementControls.Styles;
				}
				this.isLineStyle = value;
			}
		}

		/// <summary>
		/// Gets serialization string for all parameters of this item entry.
		/// </summary>
		/// <remarks>
		///		Can be thought of as serialization.
		///	</remarks>
		public string SerializationString
		{
			set
			{
				ColorDataConvertor colorConv = new ColorDataConvertor();

				// Each piece between semicolons must contain '='. A piece without one, such as the
				// empty piece after a trailing ';', leaves a single item, and indexing [1] throws.
				// Unknown keys are skipped, and a repeated key keeps its last value.
				string[] elements = value.Split(";".ToCharArray());

				foreach (string element in elements)
				{
					string[] elementValues = element.Split("=".ToCharArray());
					elementValues[0] = elementValues[0].Trim();
					elementValues[1] = elementValues[1].Trim();
					if (elementValues[0].CompareTo(ElementDisplayName) == 
						0) DisplayName = elementValues[1];

					if (elementValues[0].CompareTo(ElementFontName) == 
						0) FontName = elementValues[1];
					if (elementValues[0].CompareTo(ElementFontSize) == 
						0) FontSize =  
						   float.Parse(elementValues[1]);
					if (elementValues[0].CompareTo(ElementFontStyle) == 
						0) ItemFontStyle = (FontStyle) 
							Convert.ToInt32(elementValues[1]);
					if (elementValues[0].CompareTo(ElementForeColor) == 
						0) ForeColor = (Color) 
							colorConv.ConvertFrom(elementValues[1]);
					if (elementValues[0].CompareTo(ElementBackColor) == 
						0) BackColor = (Color) 
							colorConv.ConvertFrom(elementValues[1]);
				}
			}
			get
			{
				ColorDataConvertor colorConv = new ColorDataConvertor();

				// Writes five keys, leaving out DisplayName. For example: "FontName = Courier New;
				// FontSize = 10; FontStyle = 1; ForeColor = Black; BackColor = White".
				return string.Format("{0} = {1}; {2} = {3}; {4} = {5}; " +
					"{6} = {7}; {8} = {9}", 
					ElementFontName, FontName, 
					ElementFontSize, FontSize,
					ElementFontStyle, (int)ItemFontStyle,
					ElementForeColor, colorConv.ConvertTo(ForeColor, typeof(string)),
					ElementBackColor, colorConv.ConvertTo(BackColor, typeof(string)));
			}
		}
	}
}
