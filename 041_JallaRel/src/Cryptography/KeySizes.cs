/*
 * Describes a set of legal sizes in bits: MinSize alone when SkipSize is zero, and otherwise
 * MinSize to MaxSize in SkipSize steps, as ValidKeySize reads them.
 */
namespace JallaRel.Cryptography
{
	public class KeySizes
	{
		// Fields
		private int maxSize;
		private int minSize;
		private int skipSize;

		// Properties
		public int MaxSize
		{
			get
			{
				return this.maxSize;
			}
		}

		public int MinSize
		{
			get
			{
				return this.minSize;
			}
		}

		public int SkipSize
		{
			get
			{
				return this.skipSize;
			}
		}

	}

}
