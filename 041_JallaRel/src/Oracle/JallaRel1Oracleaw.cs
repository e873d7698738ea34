using JallaRel.Common;

namespace JallaRel.Oracle
{
	internal class JallaRel1Oracleaw : JallaRel1Oraclez
	{
		public JallaRel1Oracleaw(string str) : base(str)
		{
		}

        /// <summary>
        /// Combines flags a, b and e of JallaRel1Oracley: 0x01 | 0x02 | 0x10 = 0x13.
        /// </summary>
        protected override JallaRel1Oraclel a()
        {
            return new JallaRel1Oraclel(sf, JallaRel1Oracleae.s, JallaRel1Oracleae.t,
                JallaRel1Oracley.a | JallaRel1Oracley.b | JallaRel1Oracley.e);
        }
	}
}
