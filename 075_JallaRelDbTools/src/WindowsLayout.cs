/*
 * Two layouts valued zero and one; an unset field reads as Default.
 */
namespace JallaRel.DbTools
{
	public enum WindowsLayout
	{
		Default,
		Debug
	}
}
