using System.Runtime.InteropServices;

/// <summary>
/// Holds constants for native calls into the Windows crypt32 and advapi32 libraries: library names
/// for DllImport, provider types, flag bits, algorithm class, type and sub-id parts, key blob
/// settings and algorithm ids. The class, type and sub-id values occupy separate bit ranges, so
/// they combine with | into an algorithm id. For example, AlgClassDataEncrypt | AlgTypeBlock |
/// AlgSidAes128 = 24576 + 1536 + 14 = 26126, which is Aes128. Likewise, AlgClassKeyExchange |
/// AlgTypeRsa = 40960 + 1024 = 41984, which is RsaKeyExchange.
/// </summary>
internal sealed class NativeConstants
{
	public const CharSet CharSetUnicode = CharSet.Ansi;
	public const string Crypt32Library = "crypt32.dll";
	public const string AdvApi32Library = "advapi32.dll";
	public const int ProviderTypeOne = 1;
	public const int ProviderTypeDefault = 24;
	public const int HashSizeBytes = 8;
	public const int CryptErrorCode = -2146893802;
	public const int SilentFlag = 64;
	public const int MachineKeySetFlag = 32;
	public const int ProviderFlag = 4096;
	public const int ExportableFlag = 1;
	public const int NoFlags = 0;
	public const int AlgTypeDss = 512;
	public const int AlgTypeRsa = 1024;
	public const int AlgTypeBlock = 1536;
	public const int AlgTypeStream = 2048;
	public const int AlgTypeDh = 2560;
	public const int AlgTypeSecureChannel = 3072;
	public const int AlgClassAny = 0;
	public const int AlgClassSignature = 8192;
	public const int AlgClassMsgEncrypt = 16384;
	public const int AlgClassDataEncrypt = 24576;
	public const int AlgClassHash = 32768;
	public const int AlgClassKeyExchange = 40960;
	public const int AlgClassAll = 57344;
	public const int AlgSidAny = 0;
	public const int AlgSidOne = 1;
	public const int AlgSidTwo = 2;
	public const int AlgSidThree = 3;
	public const int AlgSidFour = 4;
	public const int AlgSidAes128 = 14;
	public const int AlgSidAes192 = 15;
	public const int AlgSidAes256 = 16;
	public const int CurrentBlobVersion = 2;
	public const int SimpleBlob = 1;
	public const int RsaKeyExchange = 41984;
	public const int Aes128 = 26126;
	public const int Aes192 = 26127;
	public const int Aes256 = 26128;
	public const int Rc2 = 26114;
	public const int Rc4 = 26625;
	public const int MoreDataError = 234;
}
