/*
 * Declares the abstract connection-level operations that subclasses supply. Several methods take a
 * JallaRel1Oraclef strategy and return JallaRel1Oraclet or JallaRel1Oraclea objects, and others
 * are integer and boolean accessors. Reading the UseWAN flag through g() is the one member
 * implemented here.
 */
using System.Data.Common;
using System.Net.Sockets;
using JallaRel.Common;
using JallaRel.Cryptography;

namespace JallaRel.Oracle
{
	internal abstract class JallaRel1Oracleam
	{
		public abstract void b();

		public abstract JallaRel1Oraclef c();

		public abstract JallaRel1Oraclet a(JallaRel1Oraclef connectionStrategy, bool flag);

		public abstract JallaRel1Oraclea a(JallaRel1Oraclef connectionStrategy, JallaRel1Oracleau item, bool flag);

		public abstract JallaRel1Oraclea a(JallaRel1Oraclef connectionStrategy);

		public abstract int a(int value);

		[System.Runtime.CompilerServices.SpecialName]
		public abstract int a();

		[System.Runtime.CompilerServices.SpecialName]
		public abstract bool d();

		private readonly bool UseWAN;

		[System.Runtime.CompilerServices.SpecialName]
		public bool g()
		{
			return this.UseWAN;
		}
	}
}
