/*
 * Holds a minimum and maximum match count, unboxed from two object arguments.
 */
namespace DevExpress.XtraEditors.Mask
{
	internal class DupSymbol {
		public readonly int MinMatches, MaxMatches;
		public DupSymbol(object minMatches, object maxMatches) {
			MinMatches = (int)minMatches;
			MaxMatches = (int)maxMatches;
		}
	}
}
