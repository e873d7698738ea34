/*
 * Interface for values that report through IsNull whether they hold null.
 */
namespace JallaRel.Common {

	public interface INullable {

		bool IsNull { get; }
	}
}
