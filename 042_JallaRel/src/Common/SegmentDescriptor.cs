/*
 * Holds a named text with an offset and a size; the offset can be read or set directly or through
 * an end offset derived from offset and size, so the two views always stay consistent.
 */
namespace JallaRel.Common
{
	internal class SegmentDescriptor
	{
		// Methods
		public SegmentDescriptor(string text, string name, int offset, int size) 
		{
			this.text = text;
			this.name = name;
			this.offset = offset;
			// A size of zero means the size comes from the text: "abc" gives 3 + 1 = 4, so text
			// must then be non-null.
			if (size == 0) {
				this.size = text.Length + 1;
			} else {
				this.size = size;
			}
		}

		public SegmentDescriptor(SegmentDescriptor source) 
		{
			text = source.text;
			name = source.name;
			offset = source.offset;
			size = source.size;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string GetText()
		{
			return text;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string GetName()
		{
			return name;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetName(string value)
		{
			name = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetOffset()
		{
			return offset;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetOffset(int value)
		{
			offset = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetSize()
		{
			return this.size;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetEndOffset()
		{
			// Computed each call rather than stored: offset 10 and size 4 give 10 - 4 - 1 = 5.
			return ((this.offset - this.size) - 1);
		}

        [System.Runtime.CompilerServices.SpecialName]
		public void SetEndOffset(int value)
		{
			// Inverse of GetEndOffset: setting 5 with size 4 stores offset 5 + 4 + 1 = 10, which
			// reads back as 5.
			offset = (value + size) + 1;
		}

		// Fields
		private string text;
		private string name;
		private int offset;
		private int size;
	}
}
