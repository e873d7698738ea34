/*
 * Three values from 1 to 3, so a default field holds 0, which matches none of them.
 */
using JallaRel.Common;

namespace JallaRel.Oracle
{
	internal enum JallaRel1Oracleau
	{
		a = 1,
		b = 2,
		c = 3
	}
}
