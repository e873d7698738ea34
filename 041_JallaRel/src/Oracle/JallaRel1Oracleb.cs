/*
 * Four values from 0 to 3 in order, so an unassigned field equals a.
 */
namespace JallaRel.Oracle
{
	internal enum JallaRel1Oracleb
	{
		a = 0,
		b = 1,
		c = 2,
		d = 3
	}
}
