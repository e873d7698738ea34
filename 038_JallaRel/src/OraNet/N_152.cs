/*
 * Implements the client side of a binary network login and call protocol for a database server,
 * with N_26 (N_242) as the wire reader and writer and N_180 (N_243) as the wrapper that hands it
 * out. Connect parses "host:port:sid", opens the socket, and runs ordered exchanges. The first
 * reads and writes global parameters and settles the client charset N_317. The login then runs
 * twice: the first round obtains the server key N_313, and the second sends the transformed
 * password. The N_195/N_196/N_197 overrides set options before Connect. N_340 turns any caught
 * exception into an error code and text on the N_148 reached through the caller's handle.
 */
namespace OraNet
{
	using System;
	using System.Runtime.InteropServices;
	using System.Text;
	
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Vcl.Units;
	using JallaRel.Dac;
	using JallaRel.Odac;
	
	internal class N_152:N_143
	{
		
		/// <summary>
		/// Runs its body once, guarded by Disposed_. It calls N_243.N_184 before dropping the
		/// references, so N_243 must still be set at that point.
		/// </summary>
		public override void Dispose()
		{
			if (Disposed_ == false)
			{
				N_243.N_184();
				N_243 = null;
				N_242 = null;
				base.Dispose();
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// Reached through the GC handle passed with option 6 to N_196. Connect reads its N_238 as
		/// the connect string.
		/// </summary>
		internal N_149 N_311;
		/// <summary>
		/// Reached through the GC handle passed with option 7. Login reads its N_239 and N_240
		/// strings.
		/// </summary>
		internal N_151 N_312;
		internal N_26 N_242;
		internal N_180 N_243;
		/// <summary>
		/// Key bytes read during the first login reply, at most 16 bytes. The second login round
		/// fails with N_418(106) if this is longer.
		/// </summary>
		internal Byte[] N_313;
		/// <summary>
		/// Derived in N_322 from N_315: 4 gives 7230, 5 gives 8030, 6 gives 8100. Below 8000 it
		/// makes N_318 2000, otherwise 4000.
		/// </summary>
		internal UInt16 N_314;
		internal Byte N_315;
		/// <summary>
		/// Server charset id read in N_322. It is used as the fallback when deriving N_317.
		/// </summary>
		internal UInt16 N_316;
		/// <summary>
		/// Client charset id set through options 20 or 31. If it is still 0 after N_322, Connect
		/// derives it. It is sent twice in N_323.
		/// </summary>
		internal UInt16 N_317;
		/// <summary>
		/// True after a completed Connect. Connect and N_40 return -1 when it is already in the
		/// state they would produce.
		/// </summary>
		internal Boolean N_22;
		internal Int32 N_318;
		internal Int32 FConnectionTimeout;
		protected internal N_150 N_319;
		protected internal N_150 N_320;
		
		
		/// <summary>
		/// Raises N_417(12571) when N_243.N_186 is false, then returns N_243.N_183 cast to N_26.
		/// </summary>
		internal N_26 N_259()
		{
			if (!N_243.N_186)
			{
				OraNet.Units.OraNet.N_417(12571);
			}
			N_26 l_Result = (N_243.N_183 as N_26);
			return l_Result;
		}
		
		
		/// <summary>
		/// Maps the process's Encoding.Default code page to the numeric id this protocol uses, for
		/// example 1252 gives 178 and 65001 gives 871. Code pages 936 and 54936 both give 854. Any
		/// code page not listed returns DefaultValue unchanged, which Connect passes as the server
		/// charset N_316.
		/// </summary>
		internal UInt16 GetDefaultCodePage(UInt16 DefaultValue)
		{
			UInt16 l_Result;
            switch (Encoding.Default.CodePage)
			{
				case 37:  // EBCDIC US
					l_Result = 5;
					break;
				case 437:  // OEM US
					l_Result = 4;
					break;
				case 500:  // EBCDIC-CP
					l_Result = 6;
					break;
				case 850:  // OEM Multilingual Latin-1
					l_Result = 10;
					break;
				case 852:  // EE
					l_Result = 150;
					break;
				case 855:  // Cyrillic
					l_Result = 155;
					break;
				case 857:  // Turkish
					l_Result = 156;
					break;
				case 858:  // 850 + euro
					l_Result = 28;
					break;
				case 860:  // Portuguese
					l_Result = 160;
					break;
				case 861:  // Icelandic
					l_Result = 161;
					break;
				case 862:  // Hebrew
					l_Result = 154;
					break;
				case 863:  // French-Canadian
					l_Result = 390;
					break;
				case 865:  // Nordic
					l_Result = 190;
					break;
				case 866:  // Russian
					l_Result = 152;
					break;
				case 869:  // Greek
					l_Result = 385;
					break;
				case 870:  // EBCDIC-CP-2
					l_Result = 184;
					break;
				case 874:  // Thai
					l_Result = 41;
					break;
				case 921:  // Baltic
					l_Result = 176;
					break;
				case 923:  // ISO-Baltic
					l_Result = 172;
					break;
				case 932:  // Japanese
					l_Result = 832;
					break;
				case 936:  // Simplified Chinese
					l_Result = 854;
					break;
				case 949:  // Korean
					l_Result = 846;
					break;
				case 950:  // Traditional Chinese
					l_Result = 867;
					break;
				case 1026:  // EBCDIC Turkish
					l_Result = 93;
					break;
				case 1140:  // EBCDIC US + euro
					l_Result = 7;
					break;
				case 1141:  // EBCDIC-CP + euro
					l_Result = 189;
					break;
				case 1142:  // EBCDIC Danish/Norwegian + euro
					l_Result = 198;
					break;
				case 1143:  // EBCDIC Finnish/Swedish + euro
					l_Result = 199;
					break;
				case 1144:  // EBCDIC Italian + euro
					l_Result = 200;
					break;
				case 1145:  // EBCDIC Spanish + euro
					l_Result = 98;
					break;
				case 1146:  // EBCDIC UK + euro
					l_Result = 9;
					break;
				case 1147:  // EBCDIC-CP + euro
					l_Result = 208;
					break;
				case 1148:  // EBCDIC Latin-1 + euro
					l_Result = 27;
					break;
				case 1200:  // Unicode
					l_Result = 1000;
					break;
				case 1201:  // Unicode Big-Endian
					l_Result = 2000;
					break;
				case 1250:  // EE
					l_Result = 170;
					break;
				case 1251:  // Cyrillic
					l_Result = 171;
					break;
				case 1252:  // Western European
					l_Result = 178;
					break;
				case 1253:  // Greek
					l_Result = 174;
					break;
				case 1254:  // Turkish
					l_Result = 177;
					break;
				case 1255:  // Hebrew
					l_Result = 175;
					break;
				case 1256:  // Arabic
					l_Result = 560;
					break;
				case 1257:  // Baltic
					l_Result = 179;
					break;
				case 1258:  // Vietnamese
					l_Result = 45;
					break;
				case 10000:  // Mac Roman
					l_Result = 351;
					break;
				case 20106:  // German
					l_Result = 11;
					break;
				case 20107:  // Swedish
					l_Result = 15;
					break;
				case 20108:  // Norwegian/Danish
					l_Result = 204;
					break;
				case 20127:  // US-ASCII
					l_Result = 1;
					break;
				case 20273:  // German
					l_Result = 180;
					break;
				case 20277:  // Norwegian/Danish
					l_Result = 182;
					break;
				case 20278:  // Finnish/Swedish
					l_Result = 183;
					break;
				case 20280:  // Italian
					l_Result = 181;
					break;
				case 20284:  // Spanish
					l_Result = 95;
					break;
				case 20285:  // UK
					l_Result = 8;
					break;
				case 20297:  // French
					l_Result = 186;
					break;
				case 20420:  // Arabic
					l_Result = 70;
					break;
				case 20423:  // Greek
					l_Result = 327;
					break;
				case 20424:  // Hebrew
					l_Result = 92;
					break;
				case 20866:  // Russian
					l_Result = 196;
					break;
				case 20871:  // Icelandic
					l_Result = 94;
					break;
				case 20924:  // EBCDIC-INT + euro
					l_Result = 101;
					break;
				case 21866:  // Ukrainian
					l_Result = 51;
					break;
				case 28591:  // ISO 8859-1
					l_Result = 31;
					break;
				case 28592:  // ISO 8859-2
					l_Result = 32;
					break;
				case 28593:  // ISO 8859-3
					l_Result = 33;
					break;
				case 28594:  // ISO 8859-4
					l_Result = 34;
					break;
				case 28595:  // ISO 8859-5
					l_Result = 35;
					break;
				case 28596:  // ISO 8859-6
					l_Result = 36;
					break;
				case 28597:  // ISO 8859-7
					l_Result = 37;
					break;
				case 28599:  // ISO 8859-9 (Turkish)
					l_Result = 39;
					break;
				case 28603:  // ISO-8859-13 (Estonian)
					l_Result = 47;
					break;
				case 28605:  // ISO-8859-15 (ISO-Latin-9)
					l_Result = 46;
					break;
				case 38598:  // ISO-8859-8 (Hebrew) visual ordering
					l_Result = 38;
					break;
				case 51932:  // Japanese
					l_Result = 829;
					break;
				case 51949:  // Korean EUC
					l_Result = 840;
					break;
				case 54936:  // Simplified Chinese
					l_Result = 854;
					break;
				case 65001:  // Unicode UTF-8
					l_Result = 871;
					break;
				default:
					l_Result = DefaultValue;
					break;
			}
			return l_Result;
		}
		
		
		/// <summary>
		/// Goes through N_259 on every read, so reaching it before N_243 is ready raises
		/// N_417(12571).
		/// </summary>
		internal N_26 Net
		{
			get
			{
				N_26 l_Result = N_259();
				return l_Result;
			}
		}
		
		
		//***************************************************************************
		// Global parameters exchange
		//***************************************************************************
		protected internal void N_321()
		{
			// The first byte goes through Net, so the N_259 readiness check runs before the two
			// fixed blocks are written with N_62.
			Net.N_52(1);
			N_242.N_62(OraNet.Units.OraNet.N_426(c.proCliVerTTC81));
			N_242.N_62(OraNet.Units.OraNet.N_426(c.proCliStrTTC81));
		}
		
		
		// Reads backend global parameters
		protected internal void N_322()
		{
			// The reply must start with 1, the same tag N_321 sent. Any other value goes to
			// N_418(1).
			if (N_242.N_67() != 1)
			{
				OraNet.Units.OraNet.N_418(1);
			}
			N_315 = (byte)N_242.N_67();
			// Reads a second byte and discards it, then reads a 50-byte string so that the next
			// read lands on the charset field.
			N_242.N_67();
			string l_ServerString = N_242.N_79(50);
			switch (N_315)
			{
				case 4:
					N_314 = 7230;
					break;
				case 5:
					N_314 = 8030;
					break;
				case 6:
					N_314 = 8100;
					break;
				default:
					OraNet.Units.OraNet.N_418(444);
					break;
			}
			N_316 = N_242.N_70();
			UInt16 l_HintCount = N_242.N_68();
			UInt16 l_ServerExtra = N_242.N_70();
			if (l_ServerExtra > 0)
			{
				// Skips 5 bytes for each extra entry the server announced, for example 3 entries
				// skip 15 bytes.
				N_242.N_73(l_ServerExtra * 5);
			}
			if ((N_315 >= 5))
			{
				// Flag 1 is cleared only while this length is read and is then restored. The later
				// reads on N_242 still see the original setting.
				byte l_VcsdOld = N_242.N_49(1);
				N_242.N_48(1, (byte)0);
				UInt16 l_VcsdLength = N_242.N_70();
				N_242.N_48(1, l_VcsdOld);
				N_242.N_73(l_VcsdLength);
				// Level 6 adds two counted lists of N_68 values. They are read only to move past
				// them.
				if ((N_315 >= 6))
				{
					UInt16 l_CharsetCountList = N_242.N_68();
					for (Int32 I = 0; I < l_CharsetCountList; I++)
					{
						N_242.N_68();
					}
					UInt16 l_CharsetCountElem = N_242.N_68();
					for (Int32 i = 0; i < l_CharsetCountElem; i++)
					{
						N_242.N_68();
					}
				}
			}
		}
		
		
		// Set backend global parameters
		protected internal void N_323()
		{
			// The field order mirrors what N_322 read, and the capability blocks are added only at
			// level 6. Sending N_317 in both slots declares the same client charset twice.
			N_242.N_52(2);
			N_242.N_54(N_317);
			N_242.N_54(N_317);
			N_242.FServerFlags = 2;
			N_242.N_52(N_242.FServerFlags);
			if ((N_315 >= 6))
			{
				N_242.N_52((byte)(OraNet.Units.OraNet.N_426(d.CTcap)==null?0:OraNet.Units.OraNet.N_426(d.CTcap).Length));
				N_242.N_62(OraNet.Units.OraNet.N_426(d.CTcap));
				N_242.N_52(1);
				N_242.N_62(OraNet.Units.OraNet.N_426(d.RTcap));
			}
			N_242.N_62(OraNet.Units.OraNet.N_426(d.typeReps8));
		}
		
		
		// Response for set global parameters
		protected internal void N_324()
		{
			// The reply tag must echo the 2 sent in N_323.
			if (N_242.N_67() != 2)
			{
				OraNet.Units.OraNet.N_418(1);
			}
			Int32 I = 0;
			// Reads N_68 values until two zeros in a row. A nonzero value resets the count, so
			// 5,0,7,0,0 stops after the last zero.
			do 
			{
				if (N_242.N_68() != 0)
				{
					I = 0;
				}
				else
				{
					I++;
				}
			}
			while(I < 2);
			// After the exchange, flag 0 is cleared and flags 1 to 3 are set on N_242. These
			// affect how later reads and writes are encoded.
			N_242.N_48(0, (byte)0);
			N_242.N_48(1, (byte)1);
			N_242.N_48(2, (byte)1);
			N_242.N_48(3, (byte)1);
		}
		
		
		//***************************************************************************
		// Login exchange
		//***************************************************************************
		protected internal void N_325(uint mode, Boolean First)
		{
			// A 255-character buffer is reused for GetUserName and GetModuleFileName. Longer
			// values are cut to what fits.
			StringBuilder l_StringBuilder = new StringBuilder(255);
			Int32 l_Result;
			Byte w;
			Byte[] @Key, l_KeyClear, l_KeyWantToClear, l_KeyEnc, l_NewKeyEnc = null;
			String lO, l_TermName, l_MachineName, l_UserName, l_ProcessName, l_ModuleName;
			l_TermName = OraNet.Units.OraNet.GetTerminalName();
			l_MachineName = OraNet.Units.OraNet.GetMachineName();
			UInt32 l_Size = (UInt32)(l_StringBuilder.Capacity);
			Windows.GetUserName(l_StringBuilder, ref l_Size);
			l_UserName = l_StringBuilder.ToString();
			// The process field is "pid:tid", for example "4120:6632".
			l_ProcessName = ((SysUtils.IntToStr((Int64)Windows.GetCurrentProcessId()) + ":") + SysUtils.IntToStr((Int64)Windows.GetCurrentThreadId()));
			l_Size = (UInt32)(l_StringBuilder.Capacity);
			Windows.GetModuleFileName(default(IntPtr), l_StringBuilder, l_Size);
			l_ModuleName = SysUtils.ExtractFileName(l_StringBuilder.ToString());
			l_KeyClear = null;
			l_KeyWantToClear = null;
			l_KeyEnc = null;
			// The first round sends no password data. The second round needs N_313 from the first
			// round's reply.
			if (First)
			{
				l_NewKeyEnc = null;
			}
			else
			{
				if ((N_313==null?0:N_313.Length) > 16)
				{
					OraNet.Units.OraNet.N_418(106);
				}
				lO = SysUtils.Trim(N_312.N_239);
				// Builds a key from the trimmed N_239 and N_240 strings, then uses it with
				// wb_decrypt on the server bytes N_313.
				l_KeyClear = OraCrypt.Units.OraCrypt.normO(lO, SysUtils.Trim(N_312.N_240));
				l_KeyWantToClear = OraCrypt.Units.OraCrypt.wb_decrypt(l_KeyClear, N_313);
				@Key = Encoding.Default.GetBytes(SysUtils.Trim(N_312.N_240));
				// w is the number of bytes needed to pad the N_240 bytes to a multiple of 8. For
				// example, 5 bytes give w = 3 and a buffer of 8.
				if ((@Key==null?0:@Key.Length) % 8 > 0)
				{
					w = (byte)(8 - ((@Key==null?0:@Key.Length) % 8));
				}
				else
				{
					w = 0;
				}
				Byte[] lTmp = @Key;
				Int32 lBuflen = (@Key==null?0:@Key.Length) + w;
				byte[] l_IntermResult = lTmp;
				Int32 l_Count = (lBuflen < 0)?0:lBuflen;
				Byte[] l_Tmp = new Byte[l_Count];
				Byte[] l_NewBuf = l_Tmp;
				if ((lBuflen > 0) && (l_IntermResult != null))
				{
					Int32 l_CopyFrom = l_IntermResult.Length;
					if (l_CopyFrom > lBuflen)
					{
						l_CopyFrom = lBuflen;
					}
					if (l_CopyFrom > 0)
					{
						Array.Copy(l_IntermResult, l_NewBuf, l_CopyFrom);
					}
				}
				@Key = l_Tmp;
				// Copies the N_240 bytes to the front of the zero-filled padded buffer, which then
				// becomes the key for wb_encrypt.
				OraCrypt.Units.OraCrypt.ByteArrayCopy(Encoding.Default.GetBytes(SysUtils.Trim(N_312.N_240)), 0, @Key, 0, (Encoding.Default.GetBytes(SysUtils.Trim(N_312.N_240))==null?0:Encoding.Default.GetBytes(SysUtils.Trim(N_312.N_240)).Length));
				l_KeyEnc = OraCrypt.Units.OraCrypt.wb_encrypt(l_KeyWantToClear, @Key);
				Byte[] lTmp_2 = l_NewKeyEnc;
				// The output holds two bytes per key byte plus one extra, for example 8 key bytes
				// give 17 bytes. The check below needs room for twice the encrypted length.
				Int32 l_BufLen = (2 * (@Key==null?0:@Key.Length)) + 1;
				byte[] l_IntermResult_2 = lTmp_2;
				Int32 l_Count_2 = (l_BufLen < 0)?0:l_BufLen;
				Byte[] l_Tmp_2 = new Byte[l_Count_2];
				Byte[] l_NewBuf_2 = l_Tmp_2;
				if ((l_BufLen > 0) && (l_IntermResult_2 != null))
				{
					Int32 l_CopyFrom = l_IntermResult_2.Length;
					if (l_CopyFrom > l_BufLen)
					{
						l_CopyFrom = l_BufLen;
					}
					if (l_CopyFrom > 0)
					{
						Array.Copy(l_IntermResult_2, l_NewBuf_2, l_CopyFrom);
					}
				}
				l_NewKeyEnc = l_Tmp_2;
				if (((l_NewKeyEnc==null?0:l_NewKeyEnc.Length) < 2 * (l_KeyEnc==null?0:l_KeyEnc.Length)))
				{
					OraNet.Units.OraNet.N_418(106);
				}
				OraCrypt.Units.OraCrypt.bArray2nibbles(l_KeyEnc, l_NewKeyEnc);
				// The last byte carries the pad count w through nibbleToHex, after the
				// bArray2nibbles output.
				l_NewKeyEnc[(l_NewKeyEnc==null?0:l_NewKeyEnc.Length) - 1] = OraCrypt.Units.OraCrypt.nibbleToHex(w);
			}
			
			// Header is 3, then 82 for the first round or 81 for the second, then 0. N_327 writes
			// the same 3-code-0 shape.
			N_242.N_52(3);
			if (First)
			{
				N_242.N_52(82);
			}
			else
			{
				N_242.N_52(81);
			}
			N_242.N_52((byte)0);
			// Each string gets a marker, N_66 when empty or N_65 otherwise, followed by its
			// length. The string values themselves follow at the end in the same order.
			if ((N_312.N_239==null?0:N_312.N_239.Length) == 0)
			{
				N_242.N_66();
			}
			else
			{
				N_242.N_65();
			}
			N_242.N_55((N_312.N_239==null?0:N_312.N_239.Length));
			if ((l_NewKeyEnc==null?0:l_NewKeyEnc.Length) == 0)
			{
				N_242.N_66();
			}
			else
			{
				N_242.N_65();
			}
			N_242.N_55((l_NewKeyEnc==null?0:l_NewKeyEnc.Length));
			N_242.N_55((Int32)0);
			l_Result = 0;
			// mode 2 sends 8, mode 4 sends 16, and any other mode sends 0.
			if (mode == 2)
			{
				l_Result = 8;
			}
			else if (mode == 4)
			{
				l_Result = 16;
			}
			N_242.N_56((UInt32)l_Result);
			N_242.N_55(0);
			N_242.N_57(false);
			if ((l_TermName==null?0:l_TermName.Length) == 0)
			{
				N_242.N_66();
			}
			else
			{
				N_242.N_65();
			}
			N_242.N_55((l_TermName==null?0:l_TermName.Length));
			if ((l_MachineName==null?0:l_MachineName.Length) == 0)
			{
				N_242.N_66();
			}
			else
			{
				N_242.N_65();
			}
			N_242.N_55((l_MachineName==null?0:l_MachineName.Length));
			if ((l_UserName==null?0:l_UserName.Length) == 0)
			{
				N_242.N_66();
			}
			else
			{
				N_242.N_65();
			}
			N_242.N_55((l_UserName==null?0:l_UserName.Length));
			N_242.N_55(4096);
			if ((l_ProcessName==null?0:l_ProcessName.Length) == 0)
			{
				N_242.N_66();
			}
			else
			{
				N_242.N_65();
			}
			N_242.N_55((l_ProcessName==null?0:l_ProcessName.Length));
			if ((l_ModuleName==null?0:l_ModuleName.Length) == 0)
			{
				N_242.N_66();
			}
			else
			{
				N_242.N_65();
			}
			N_242.N_55((l_ModuleName==null?0:l_ModuleName.Length));
			N_242.N_53(0);
			N_242.N_55((Int32)0);
			N_242.N_57(false);
			N_242.N_55((Int32)0);
			N_242.N_57(First);
			N_242.N_55(16);
			N_242.N_57(First);
			// The values are written in the order their lengths were declared above. Reordering
			// these lines would break the match with those lengths.
			N_242.N_59(N_312.N_239);
			N_242.N_58(l_NewKeyEnc);
			N_242.N_59(l_TermName);
			N_242.N_59(l_MachineName);
			N_242.N_59(l_UserName);
			N_242.N_59(l_ProcessName);
			N_242.N_59(l_ModuleName);
		}
		
		
		/// <summary>
		/// Loops over reply tags until a status arrives. Tag 8 carries the key, is allowed only in
		/// the first round, and may appear only once. Tag 4 returns the N_260 result, and tag 15
		/// returns the N_331 result. Any other tag goes to N_418(1).
		/// </summary>
		protected internal Int32 N_326(Boolean First, IntPtr N_194)
		{
			Int32 l_Result;
			Boolean l_Getkey = false;
			do 
			{
				switch ((byte)N_242.N_67())
				{
					case 8:
						if (First)
						{
							if (l_Getkey)
							{
								OraNet.Units.OraNet.N_418(1);
							}
							N_242.N_70();
							// An empty key goes to N_418(210). A nonempty key is kept for the
							// second login round.
							N_313 = N_242.N_74(16);
							if ((N_313==null?0:N_313.Length) == 0)
							{
								OraNet.Units.OraNet.N_418(210);
							}
							l_Getkey = true;
						}
						else
						{
							OraNet.Units.OraNet.N_418(1);
						}
						break;
					case 4:
						l_Result = N_260(N_194);
						return l_Result;
					case 15:
						l_Result = N_331(N_194);
						return l_Result;
					default:
						OraNet.Units.OraNet.N_418(1);
						break;
				}
			}
			while(true);
		}
		
		
		//***************************************************************************
		// RPC exchange
		//***************************************************************************
		protected internal void N_327(byte N_328)
		{
			N_242.N_52(3);
			N_242.N_52(N_328);
			N_242.N_52(0);
		}
		
		
		/// <summary>
		/// Reads the reply to an N_327 call. Tag 4 decodes the status through N_260, tag 9 returns
		/// 0, and any other tag goes to N_418(1).
		/// </summary>
		protected internal Int32 N_329(IntPtr N_194)
		{
			Int32 l_Result = 0;
			do 
			{
				switch ((byte)N_242.N_67())
				{
					case 4:
						l_Result = N_260(N_194);
						return l_Result;
					case 9:
						l_Result = 0;
						return l_Result;
					default:
						OraNet.Units.OraNet.N_418(1);
						break;
				}
			}
			while(true);
		}
		
		
		/// <summary>
		/// The five fields are read in wire order. The two 32-bit and two 16-bit numbers have their
		/// byte order reversed, while filler is kept as read.
		/// </summary>
		protected internal TRowId81 N_330()
		{
			TRowId81 l_Result;
			l_Result.ridobjnum = ReverseBytes32(N_242.N_72());
			l_Result.ridfilenum = ReverseBytes16(N_242.N_70());
			l_Result.filler = N_242.N_68();
			l_Result.ridblocknum = ReverseBytes32(N_242.N_72());
			l_Result.ridslotnum = ReverseBytes16(N_242.N_70());
			return l_Result;
		}
		
		
		protected internal Int32 N_260(IntPtr N_194, N_150 Stmt = null)
		{
			Int32 l_RetCode = 0;
			Int32 l_Result = N_261(N_194, ref l_RetCode, Stmt);
			return l_Result;
		}
		
		
		/// <summary>
		/// Decodes a status block whose field order is fixed, so every N_67 to N_72 call, including
		/// the discarded ones, must stay in place. It returns 0 when retCode is 0. Otherwise it
		/// reads the message with N_76, stores it on the N_148 when a handle is given, and returns
		/// -1.
		/// </summary>
		protected internal Int32 N_261(IntPtr N_194, ref Int32 retCode, N_150 Stmt = null)
		{
			N_148 objERR;
			Byte[] l_Error;
			Int32 l_Result;
			Int32 l_RowCount = (Int32)(N_242.N_72());
			retCode = N_242.N_70();
			N_242.N_70();
			N_242.N_70();
			UInt16 l_CursorID = N_242.N_70();
			// The server cursor id is adopted only while Stmt.N_248 is 0.
			if (Stmt != null && Stmt.N_248 == 0)
			{
				Stmt.CursorID = l_CursorID;
			}
			Int16 l_ErrorPos = N_242.N_69();
			UInt16 l_AEsOffset = (UInt16)(N_242.N_68());
			N_242.N_67();
			N_242.N_69();
			N_242.N_69();
			N_242.N_68();
			N_242.N_68();
			TRowId81 l_RowId = N_330();
			N_242.N_71();
			N_242.N_68();
			N_242.N_68();
			N_242.N_70();
			N_242.N_72();
			if (Stmt != null)
			{
				Stmt.N_251 = (UInt32)l_RowCount;
				Stmt.N_252 = l_ErrorPos;
				Stmt.N_250 = l_AEsOffset;
				Stmt.N_257 = l_RowId;
			}
			if (N_194 != IntPtr.Zero)
			{
				// With a handle, the N_148 always receives retCode. Its N_237 is set to the
				// message, or to "" when retCode is 0.
				objERR = JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(N_194) as N_148;
				objERR.N_236 = retCode;
			}
			else
			{
				objERR = null;
			}
			if (retCode != 0)
			{
				l_Error = N_242.N_76();
				if (objERR != null)
				{
					objERR.N_237 = Encoding.Default.GetString(l_Error);
				}
				l_Result = -1;
			}
			else
			{
				l_Error = null;
				if (objERR != null)
				{
					objERR.N_237 = "";
				}
				l_Result = 0;
			}
			return l_Result;
		}
		
		
		/// <summary>
		/// Reads a response code and a result-set count and discards a third value. A message is
		/// read only when both are nonzero. It then resets N_34 to N_33 and returns 0 in every
		/// case.
		/// </summary>
		protected internal Int32 N_331(IntPtr N_194, N_150 Stmt = null)
		{
			/*     RespCode  */
			Int32 l_Result = N_242.N_70();
			Int32 l_ResSetCount = N_242.N_70();
			N_242.N_70();
			if ((l_Result != 0) && (l_ResSetCount > 0))
			{
				N_242.N_76();
			}
			N_242.N_34 = N_242.N_33;
			Int32 I = 0;
			return I;
		}
		
		
		/// <summary>
		/// Each instance owns its own N_26 and wraps it in an N_180. Dispose releases both.
		/// </summary>
		public N_152(N_143 Parent):
			base(Parent)
		{
			N_242 = new N_26();
			N_243 = new N_180(N_242);
		}
		
		
		public Int32 Connect(IntPtr N_194, UInt32 N_332, UInt32 mode)
		{
			Int32 trap_return = default(Int32);
			try
			{
				if (!(N_22))
				{
					Int32 l_Pos;
					Int32 ConnPort;
					String ConnHost;
					String ConnSID;
					String S;
					// Parses host:port:sid with Pos, which is 1-based. For example, "db1:1600:XE"
					// gives host "db1", port 1600 and SID "XE". A string ":1600" keeps host
					// "local", and a string without ":" is taken whole as the host. A port that is
					// not a number goes to N_416("Invalid port").
					S = N_311.N_238;
					ConnHost = "local";
					ConnPort = 1521;
					ConnSID = "orcl";
					if ((S==null?0:S.Length) != 0)
					{
						l_Pos = Borland.Delphi.Units.System.Pos(":", S);
						if (l_Pos > 0)
						{
							if (l_Pos > 1)
							{
								ConnHost = S.Substring(0, l_Pos - 1);
							}
							S = S.Substring(l_Pos);
							l_Pos = Borland.Delphi.Units.System.Pos(":", S);
							String l_Port;
							if (l_Pos > 0)
							{
								l_Port = S.Substring(0, l_Pos - 1);
								S = S.Substring(l_Pos);
								if ((S==null?0:S.Length) != 0)
								{
									ConnSID = S;
								}
							}
							else
							{
								l_Port = S;
							}
							if ((l_Port==null?0:l_Port.Length) != 0)
							{
								try
								{
									ConnPort = SysUtils.StrToInt(l_Port);
								}
								catch (Exception)
								{
									OraNet.Units.OraNet.N_416("Invalid port");
								}
							}
						}
						else if ((S==null?0:S.Length) != 0)
						{
							ConnHost = S;
						}
					}
					N_242.N_47();
					N_242.Connect(ConnHost, ConnPort, ConnSID, FConnectionTimeout);
					N_321();
					N_322();
					// A preset N_317 is kept. Otherwise server id 873 becomes 871, and any other
					// id goes through GetDefaultCodePage with the server id as the fallback.
					if (N_317 == 0)
					{
						if (N_316 == 873)
						{
							N_317 = 871;
						}
						else
						{
							N_317 = GetDefaultCodePage(N_316);
						}
					}
					// Passes whether the client and server charsets differ.
					N_242.N_50(!(N_317 == N_316));
					if (N_314 < 8000)
					{
						N_318 = 2000;
					}
					else
					{
						N_318 = 4000;
					}
					N_323();
					N_324();
					// The two login rounds must run in this order. The first reply stores N_313,
					// which the second round turns into the password data. N_22 becomes true only
					// after both rounds return 0.
					N_325(mode, true);
					trap_return = N_326(true /* First */, N_194);
					if (trap_return != 0)
					{
						return trap_return;
					}
					N_325(mode, false /* First */);
					trap_return = N_326(false /* First */, N_194);
					if (trap_return != 0)
					{
						return trap_return;
					}
					N_22 = true;
				}
				else
				{
					trap_return = -1;
				}
				return trap_return;
			}
			catch (Exception E)
			{
				// Every exception from the handshake, including N_418 failures, comes back as
				// N_340's code on the error object behind N_194.
				trap_return = N_340(E, N_194);
			}
			return trap_return;
		}
		
		
		public Int32 N_40(IntPtr N_194)
		{
			Int32 trap_return = default(Int32);
			try
			{
				if (N_22)
				{
					// The two N_150 objects are freed before the disconnect message is sent.
					if (N_319 != null)
					{
						
						object _temp_3 = N_319;
						SysUtils.FreeAndNil(ref _temp_3);
						N_319 = _temp_3 as N_150;
					}
					if (N_320 != null)
					{
						
						object _temp_4 = N_320;
						SysUtils.FreeAndNil(ref _temp_4);
						N_320 = _temp_4 as N_150;
					}
					try
					{
						N_327(9);
						trap_return = N_329(N_194);
					}
					finally
					{
						N_242.N_40();
						N_22 = false;
					}
				}
				else
				{
					trap_return = -1;
				}
				return trap_return;
			}
			catch (Exception E)
			{
				trap_return = N_340(E, N_194);
			}
			return trap_return;
		}
		
		
		public Int32 N_333(IntPtr N_194)
		{
			Int32 trap_return = default(Int32);
			try
			{
				// Sends call code 14 and returns the N_329 reply status.
				N_327(14);
				trap_return = N_329(N_194);
				return trap_return;
			}
			catch (Exception E)
			{
				trap_return = N_340(E, N_194);
			}
			return trap_return;
		}
		
		
		public Int32 N_334(IntPtr N_194)
		{
			Int32 trap_return = default(Int32);
			try
			{
				// Sends call code 15 and returns the N_329 reply status.
				N_327(15);
				trap_return = N_329(N_194);
				return trap_return;
			}
			catch (Exception E)
			{
				trap_return = N_340(E, N_194);
			}
			return trap_return;
		}
		
		
		public Int32 N_335(IntPtr N_194)
		{
			Int32 trap_return = default(Int32);
			try
			{
				N_242.N_85();
				trap_return = 0;
				return trap_return;
			}
			catch (Exception E)
			{
				trap_return = N_340(E, N_194);
			}
			return trap_return;
		}
		
		
		public override Int32 N_195(ref Int32 N_191, IntPtr N_192, UInt32 N_193, IntPtr N_194)
		{
			Int32 l_Result = 0;
			// Option 5 reports N_187.N_200, or 0 when N_187 is null. All other options go to the
			// base class.
			if (N_193 == (UInt32)5)
			{
				if (N_187 == null)
				{
					N_191 = 0;
				}
				else
				{
					N_191 = (Int32)N_187.N_200;
				}
			}
			else
			{
				l_Result = base.N_195(ref N_191, N_192, N_193, N_194);
			}
			return l_Result;
		}
		
		
		public override Int32 N_196(IntPtr N_191, UInt32 size, UInt32 N_193, IntPtr N_194)
		{
			Int32 trap_return = default(Int32);
			Int32 l_Index = 0;
			switch (N_193)
			{
				case (UInt32)6:
					// Options 6 and 7 treat N_191 as a GC handle. A target of the wrong type
					// leaves the field null.
					N_311 = JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(N_191) as N_149;
					break;
				case (UInt32)7:
					N_312 = JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(N_191) as N_151;
					break;
				case (UInt32)20:
                    // Option 20 reads an ANSI charset name, looks it up in Charsets, and stores
                    // the id kept as that entry's object. An unknown name throws "Unknown
                    // charset".
                    String l_CharsetName = SysUtils.Trim(Marshal.PtrToStringAnsi(N_191));
					if (!OraNet.Units.OraNet.Charsets.Find(l_CharsetName, ref l_Index))
					{
						throw new Exception("Unknown charset");
					}
					N_317 = (UInt16)(System.Convert.ToInt32(OraNet.Units.OraNet.Charsets.get_Objects(l_Index)));
					break;
				case (UInt32)10001:
					// Option 10001 reads a 32-bit timeout from the pointer, which Connect later
					// passes to N_242.Connect.
					FConnectionTimeout = Marshal.ReadInt32(N_191);
					break;
				default:
					trap_return = base.N_196(N_191, size, N_193, N_194);
					return trap_return;
			}
			return trap_return;
		}
		
		
		public override Int32 N_197(ref Int32 N_191, UInt32 size, UInt32 N_193, IntPtr N_194)
		{
			Int32 trap_return = 0;
			switch (N_193)
			{
				case (UInt32)31:
					// Option 31 takes the charset id directly and turns 1000 into 871.
					N_317 = (UInt16)N_191;
					if (N_317 == 1000)
					{
						N_317 = 871;
					}
					break;
				case (UInt32)10001:
					FConnectionTimeout = N_191;
					break;
				default:
					trap_return = base.N_197(ref N_191, size, N_193, N_194);
					return trap_return;
			}
			return trap_return;
		}
		
		
		public Int32 N_336(IntPtr N_194, IntPtr N_337, UInt32 N_338, Byte N_339)
		{
			Int32 l_Version, trap_return;
			Byte[] l_b;
			String l_S;
			// N_314 values 8030 and 8100 select the first literal, and 7230 selects the second.
			if (N_314 > 8000)
			{
				l_S = "Oracle8";
			}
			else
			{
				l_S = "Oracle7";
			}
			l_b = Encoding.Default.GetBytes(l_S);
			l_Version = (l_b==null?0:l_b.Length);
			// Copies at most N_338 - 1 bytes and then writes a zero after them. A 4-byte buffer
			// therefore receives 3 characters and a terminator.
			if (l_Version > (Int32)(N_338 - 1))
			{
				l_Version = (Int32)(N_338 - 1);
			}
			Marshal.Copy(l_b, 0, N_337, l_Version);
			Marshal.WriteByte(N_337, l_Version, 0);
			trap_return = 0;
			return trap_return;
		}
		
		
		/// <summary>
		/// Turns an exception into a result code: 100 when an EInternalError status carries retCode
		/// 1403, and -1 otherwise. Message text is written only when N_194 gives an N_148.
		/// </summary>
		public Int32 N_340(Exception E, IntPtr N_194, N_150 Stmt = null)
		{
			N_148 objERR;
			Int32 l_RetCode = default(Int32);
			Int32 trap_return;
			if (N_194 != IntPtr.Zero)
			{
				objERR = JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(N_194) as N_148;
				objERR.N_236 = -1;
				if (E is ESocketError)
				{
					// N_425 extracts a number from the socket message. Known numbers get fixed
					// texts, 10054 also sets code -3113, and any other number is shown minus
					// 10000.
					Int32 l_Code = OraNet.Units.OraNet.N_425(E.Message);
					switch (l_Code)
					{
						case 0:
							objERR.N_237 = "NET: Network error ("+ E.Message+ ")";
							break;
						case 10049:
							objERR.N_237 = "NET: Invalid host";
							break;
						case 10054:
							objERR.N_236 = -3113;
							objERR.N_237 = "ORA-03113";
							break;
						case 10060:
							objERR.N_237 = "NET: Connection timed out";
							break;
						case 111:
							objERR.N_237 = "NET: Service unavailable";
							break;
						default:
							objERR.N_237 = "NET: Network error ("+SysUtils.IntToStr(l_Code - 10000)+")";
							break;
					}
				}
				else if (E is N_23)
				{
					switch (((E as N_23)).Code)
					{
						case 0:
							objERR.N_236 = -12571;
							objERR.N_237 = "ORA-12571";
							break;
						case 206:
							objERR.N_237 = "NET: Invalid SID";
							break;
						default:
							objERR.N_237 = "NET: "+E.Message;
							break;
					}
				}
				else if (E is EInternalError)
				{
					// An EInternalError means a status block is waiting on the wire, so N_261
					// reads it and fills the error object from the server.
					trap_return = N_261(N_194, ref l_RetCode, Stmt);
					if (trap_return == -1)
					{
						if (l_RetCode == 1403)
						{
							trap_return = 100;
							return trap_return;
						}
					}
				}
				else
				{
					objERR.N_237 = "NET: "+E.Message;
				}
			}
			else if (E is EInternalError)
			{
				trap_return = N_261(N_194, ref l_RetCode, Stmt);
				if (trap_return == -1)
				{
					if (l_RetCode == 1403)
					{
						trap_return = 100;
						return trap_return;
					}
				}
			}
			trap_return = -1;
			return trap_return;
		}
		
		
		/// <summary>
		/// Swaps the two bytes, for example 0x1234 becomes 0x3412.
		/// </summary>
		private static UInt16 ReverseBytes16(UInt16 Value)
		{
			UInt16 l_Result = (UInt16)(Value & 255);
			Value >>= 8;
			l_Result = (UInt16)((l_Result << 8) | (Value & 255));
			return l_Result;
		}
		
		
		/// <summary>
		/// Three passes move the low byte up, and the fourth byte is added after the loop. For
		/// example, 0x11223344 becomes 0x44332211.
		/// </summary>
		private static UInt32 ReverseBytes32(UInt32 Value)
		{
			UInt32 l_Result = 0;
			Int32 I = 3;
			do
			{
				l_Result |= Value & 255;
				Value >>= 8;
				l_Result <<= 8;
				I--;
			}
			while (I != 0);
			l_Result |= Value & 255;
			return l_Result;
		}
		
		
	}
}
