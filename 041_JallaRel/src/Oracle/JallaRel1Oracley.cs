/*
 * Holds named integer codes and a few static error helpers. b throws a plain Exception carrying
 * the NETUnknownError text and the number. a(int) maps a network error number to an exception, and
 * a() does nothing.
 */
using System;
using System.Data.Common;

namespace JallaRel.Oracle
{
	class JallaRel1Oracley
	{
		internal const int TTI_VCS = 0x1000;
		internal const int TTI_RTH = 0x0800;
		internal const int AUTH_MAJ = 0;
		internal const int AUTH_MIN = 1;
		internal const int CodeA2 = 2;
		internal const int CodeA3 = 3;
		internal const int CodeA4 = 4;
		internal const int CodeA5 = 5;
		internal const int BUILD_RULE_ARG = 8;
		internal const int SER_OCI_FDO = 11;
		internal const int SER_OCI_CR2 = 12;
		internal const int SER_OCI_SQLST = 23;
		internal const int CodeA24 = 24;
		internal const int TTINCON = 96;
		internal const int CON_REF_KPN = 97;
		internal const int AQ_SERVICE_OPT = 102;
		/// <summary>
		/// Several names share one value, for example 1000 and 12, so a number alone does not show
		/// which name produced it. JallaRel1Oraclel compares lob.j() with 1000 to choose two-byte
		/// length counting.
		/// </summary>
		internal const int CS_UCS2 = 1000;
		internal const int CodeA1000 = 1000;
		internal const int CodeB1 = 1;
		internal const int CodeB2 = 2;
		internal const int CodeB4 = 4;
		internal const int CodeB5 = 5;
		internal const int CodeB6 = 6;
		internal const int CodeB12 = 12;
		internal const int CodeB11 = 11;
		internal const int CodeC1 = 1;
		internal const int CodeC2 = 2;
		internal const int CodeC3 = 3;
		internal const int CodeC4 = 4;
		internal const int CodeC6 = 6;
		internal const int CodeC7 = 7;
		internal const int CodeC8 = 8;
		internal const int CodeC9 = 9;
		internal const int CodeC11 = 11;
		internal const int CodeC12 = 12;
		internal const int CodeC13 = 13;
		internal const int CodeC14 = 14;
		internal const int CodeC15 = 15;
		internal const int CodeD1 = 1;
		internal const int CodeD222 = 222;
		internal const int CodeD81 = 81;
		internal const int CodeD82 = 82;
		internal const int CodeD9 = 9;
		internal const int CodeD14 = 14;
		internal const int CodeD15 = 15;
		internal const int CodeD12 = 12;
		internal const int CodeD13 = 13;
		internal const int TTIFDOLEN = 58;
		internal const int TTIFDO = 59;
		internal const int TTCFUN_CALL = 2;
		internal const int OP_ATTACH = 8;
		internal const int AUTH_LOGON = 71;
		internal const int TTIDTY = 74;
		internal const int OP_COMPAT = 4;
		internal const int TTIOFETCH = 20;
		internal const int AQ_SERVICE_START = 43;
		internal const int OP_GETHOSTID = 92;
		internal const int OPW4724 = 98;
		internal const int OP_LOBOPS = 96;
		internal const int KPCFROW0DATA = 1;
		internal const int KPCFINPLSQL = 8;
		internal const int KPCFREGOUT = 16;
		internal const int KPCFSQLEXE = 32;
		internal const int KPCFEXE = 64;
		internal const int TTIRPAA = 128;
		internal const int KPCFNEWN = 256;
		internal const int TTIRPAF = 512;
		internal const int KPCFDTY = 1024;
		internal const int OPGETHOSTID = 32768;
		internal const int CodeE1 = 1;
		internal const int TTIPSTR = 31;
		internal const int TTIPPH = 171;
		internal const int TTIOBJECT = 196;
		internal const int TTIFO = 870;
		internal const int TTIFUNTPC = 871;
		internal const int TTIFUNMFN = 873;
		internal const int TPIAT = 1000;
		internal const int SER_OCI_BUILD_BLOB_ROW = 4;
		internal const int SER_OCI_BUILD_RASYNC = 5;
		internal const int SER_OCI_HDL1 = 6;

		/// <summary>
		/// Throws the unknown network error
		/// </summary>
		/// <param name="number">The error number.</param>
		internal static void b(int number)
		{
			// JallaRel1Oracleg calls this with 106 when its hex output buffer is too small.
			throw new Exception( JallaRel.Common.JallaRel1Oracler.a( "NETUnknownError" ) + " " + number.ToString() );
		}

		/// <summary>
		/// This method always throws. 0 gives OracleException -12571, 0xCE gives a plain Exception
		/// with the NETInvalidSID text, and any other number gives an OracleException that carries
		/// that number.
		/// </summary>
		internal static void a(int number)
		{
			switch ( number )
			{
				case 0x00:
					throw new OracleException( -12571, "ORA-12571" );
				case 0xCE:
					throw new Exception( JallaRel.Common.JallaRel1Oracler.a( "NETInvalidSID" ) );
				default:
					throw new OracleException( number, JallaRel.Common.JallaRel1Oracler.a( "NETNetworkError" ) + " " + number.ToString() );
			}
		}

		/// <summary>
		/// Calling this method has no effect.
		/// </summary>
		internal static void a()
		{
		}
	}
}
