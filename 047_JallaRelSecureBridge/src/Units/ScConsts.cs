/*
 * Provides 250 attribute-tagged string constants, each built as the same prefix, a colon and the
 * constant's own identifier, plus a type initializer. A caller's compiled code copies each
 * constant as a literal, so no key is ever read through this type at run time. The only executable
 * path is the static constructor. It forces the type initializer of Borland.Delphi.Units.System to
 * run and then calls Initialize, whose body is empty. Reading a constant never starts that path;
 * only a call to Initialize, creating an instance or another trigger of this type's initializer
 * does.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ArrayEx = Borland.Delphi.ArrayEx;
using Console = System.Console;
using Convert = System.Convert;
using Exception = System.Exception;
using Math = System.Math;
using StrUtils = Borland.Delphi.StrUtils;
using SysType = Borland.Delphi.SysType;
using SysUtils = Borland.Delphi.SysUtils;
using Type = System.Type;
using TypeInfo = Borland.Delphi.TypeInfo;

namespace JallaRel.SecureBridge.Units
{
	/// <summary>
	/// This class holds only compile-time string constants and a type initializer. Each constant is
	/// a resource lookup key, not the message or protocol text itself, so a caller must resolve the
	/// key before showing or using the text. Every key is the fixed prefix
	/// "JallaRel.SecureBridge.ScConsts", a colon, then the constant's own identifier. For example,
	/// SDuplicateItem holds "JallaRel.SecureBridge.ScConsts:SDuplicateItem". The prefix is not this
	/// class's C# namespace, which adds ".Units", so moving or renaming the class must leave the
	/// key text as it is.
	/// </summary>
	public sealed class ScConsts
	{
	/// <summary>
	/// Every constant below is preceded by this same attribute, one attribute line for each const
	/// line. A new key should repeat both lines. The C# compiler treats the value as a plain
	/// literal either way, and within this type the attribute is the only thing that marks these
	/// strings as resource keys rather than ordinary text.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SDuplicateItem = "JallaRel.SecureBridge.ScConsts:SDuplicateItem";
	/// <summary>
	/// Key lengths follow directly from the pattern. The prefix is 30 characters and the colon
	/// makes 31, so this key, with its 18-character identifier, is 49 characters long.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SBitsCountMultiple = "JallaRel.SecureBridge.ScConsts:SBitsCountMultiple";
	/// <summary>
	/// A const is compiled into each caller as a literal. Code in another assembly therefore keeps
	/// the old text after this value is edited, until that assembly is rebuilt. Changing a key
	/// means rebuilding every consumer as well as changing whatever entry the key names.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SConnNotDefined = "JallaRel.SecureBridge.ScConsts:SConnNotDefined";
	/// <summary>
	/// Splitting any key here at its first colon always gives the same left part and the identifier
	/// on the right. For this one the halves are "JallaRel.SecureBridge.ScConsts" and
	/// "SChannelNotDefined". The prefix has dots but no colon, and no identifier contains one, so
	/// that colon is the only one in every key.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SChannelNotDefined = "JallaRel.SecureBridge.ScConsts:SChannelNotDefined";
	/// <summary>
	/// C# requires distinct member names within a class, and each value is the prefix plus its own
	/// identifier, so no two keys in this table share the same text. Two entries can collide only
	/// if a value is edited so it no longer matches its identifier.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SConnectTimeout = "JallaRel.SecureBridge.ScConsts:SConnectTimeout";
	[Borland.Delphi.TResourceKeyString]
	public const string SCannotSendData = "JallaRel.SecureBridge.ScConsts:SCannotSendData";
	[Borland.Delphi.TResourceKeyString]
	public const string SCannotListenPF = "JallaRel.SecureBridge.ScConsts:SCannotListenPF";
	[Borland.Delphi.TResourceKeyString]
	public const string SDisconnected = "JallaRel.SecureBridge.ScConsts:SDisconnected";
	[Borland.Delphi.TResourceKeyString]
	public const string SKeyNotReady = "JallaRel.SecureBridge.ScConsts:SKeyNotReady";
	/// <summary>
	/// Nothing in the compiler ties the string's suffix to the identifier; they are kept equal by
	/// hand. Renaming the constant with a refactoring tool changes only the identifier and leaves
	/// the old key text in place. Lookup still works, but the name no longer matches the key's
	/// suffix.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SNotKeys = "JallaRel.SecureBridge.ScConsts:SNotKeys";
	[Borland.Delphi.TResourceKeyString]
	public const string SFileNotExists = "JallaRel.SecureBridge.ScConsts:SFileNotExists";
	[Borland.Delphi.TResourceKeyString]
	public const string SWrongKeyFormat = "JallaRel.SecureBridge.ScConsts:SWrongKeyFormat";
	[Borland.Delphi.TResourceKeyString]
	public const string SKeyBroken = "JallaRel.SecureBridge.ScConsts:SKeyBroken";
	[Borland.Delphi.TResourceKeyString]
	public const string SNotStorage = "JallaRel.SecureBridge.ScConsts:SNotStorage";
	/// <summary>
	/// Because these are const rather than static readonly, callers can use them in switch case
	/// labels and attribute arguments, which require compile-time constants. Turning them into
	/// readonly fields would stop any such use from compiling.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SInvalidOutput = "JallaRel.SecureBridge.ScConsts:SInvalidOutput";
	[Borland.Delphi.TResourceKeyString]
	public const string SNegativeOffset = "JallaRel.SecureBridge.ScConsts:SNegativeOffset";
	[Borland.Delphi.TResourceKeyString]
	public const string SInvInputArgs = "JallaRel.SecureBridge.ScConsts:SInvInputArgs";
	/// <summary>
	/// Every value is a non-empty literal, so no key in this table is null or empty. A null or
	/// empty string where a key is expected did not come from these constants.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SBufferEnoughData = "JallaRel.SecureBridge.ScConsts:SBufferEnoughData";
	[Borland.Delphi.TResourceKeyString]
	public const string SFailedVerify = "JallaRel.SecureBridge.ScConsts:SFailedVerify";
	[Borland.Delphi.TResourceKeyString]
	public const string SHostKeyNotVerifed = "JallaRel.SecureBridge.ScConsts:SHostKeyNotVerifed";
	[Borland.Delphi.TResourceKeyString]
	public const string SArgumentNull = "JallaRel.SecureBridge.ScConsts:SArgumentNull";
	[Borland.Delphi.TResourceKeyString]
	public const string SHChAfterWrite = "JallaRel.SecureBridge.ScConsts:SHChAfterWrite";
	[Borland.Delphi.TResourceKeyString]
	public const string SUnexpectedEOF = "JallaRel.SecureBridge.ScConsts:SUnexpectedEOF";
	[Borland.Delphi.TResourceKeyString]
	public const string SInvalidPadd = "JallaRel.SecureBridge.ScConsts:SInvalidPadd";
	[Borland.Delphi.TResourceKeyString]
	public const string SIPCooruptData = "JallaRel.SecureBridge.ScConsts:SIPCooruptData";
	/// <summary>
	/// The key is the same in every culture and every build. Only the text it resolves to can vary
	/// with language settings; the key itself never does.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SKeepaliveCom = "JallaRel.SecureBridge.ScConsts:SKeepaliveCom";
	[Borland.Delphi.TResourceKeyString]
	public const string SChannelFailed = "JallaRel.SecureBridge.ScConsts:SChannelFailed";
	[Borland.Delphi.TResourceKeyString]
	public const string SHKSAlgUnsupported = "JallaRel.SecureBridge.ScConsts:SHKSAlgUnsupported";
	[Borland.Delphi.TResourceKeyString]
	public const string SSEstablishmentFailed = "JallaRel.SecureBridge.ScConsts:SSEstablishmentFailed";
	/// <summary>
	/// This key is a leading substring of SProtocolErrPT's and SProtocolError's keys. All three
	/// share the prefix, and their identifiers begin with the same twelve characters. A starts-with
	/// test on this key would also accept the other two, so keys must be compared as whole strings.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SProtocolErr = "JallaRel.SecureBridge.ScConsts:SProtocolErr";
	[Borland.Delphi.TResourceKeyString]
	public const string SProtocolErrPT = "JallaRel.SecureBridge.ScConsts:SProtocolErrPT";
	[Borland.Delphi.TResourceKeyString]
	public const string SAuthFailed = "JallaRel.SecureBridge.ScConsts:SAuthFailed";
	[Borland.Delphi.TResourceKeyString]
	public const string SDoKeyboardInteractiveAuth = "JallaRel.SecureBridge.ScConsts:SDoKeyboardInteractiveAuth";
	[Borland.Delphi.TResourceKeyString]
	public const string SSocketClosed = "JallaRel.SecureBridge.ScConsts:SSocketClosed";
	[Borland.Delphi.TResourceKeyString]
	public const string SNoPacket = "JallaRel.SecureBridge.ScConsts:SNoPacket";
	[Borland.Delphi.TResourceKeyString]
	public const string STimeoutSession = "JallaRel.SecureBridge.ScConsts:STimeoutSession";
	[Borland.Delphi.TResourceKeyString]
	public const string SServerNotInit = "JallaRel.SecureBridge.ScConsts:SServerNotInit";
	[Borland.Delphi.TResourceKeyString]
	public const string SAlgorithmNegFailed = "JallaRel.SecureBridge.ScConsts:SAlgorithmNegFailed";
	[Borland.Delphi.TResourceKeyString]
	public const string SKeyExchangeNotReply = "JallaRel.SecureBridge.ScConsts:SKeyExchangeNotReply";
	[Borland.Delphi.TResourceKeyString]
	public const string SKeyExchangeNotInit = "JallaRel.SecureBridge.ScConsts:SKeyExchangeNotInit";
	[Borland.Delphi.TResourceKeyString]
	public const string SNeyKeyFailed = "JallaRel.SecureBridge.ScConsts:SNeyKeyFailed";
	[Borland.Delphi.TResourceKeyString]
	public const string SProtocolError = "JallaRel.SecureBridge.ScConsts:SProtocolError";
	[Borland.Delphi.TResourceKeyString]
	public const string SBadHostKeyAlg = "JallaRel.SecureBridge.ScConsts:SBadHostKeyAlg";
	[Borland.Delphi.TResourceKeyString]
	public const string SBigKeyLength = "JallaRel.SecureBridge.ScConsts:SBigKeyLength";
	[Borland.Delphi.TResourceKeyString]
	public const string SServerNotSupport = "JallaRel.SecureBridge.ScConsts:SServerNotSupport";
	[Borland.Delphi.TResourceKeyString]
	public const string SVerifyHostKeyFailed = "JallaRel.SecureBridge.ScConsts:SVerifyHostKeyFailed";
	[Borland.Delphi.TResourceKeyString]
	public const string SVerifyEncAlgFailed = "JallaRel.SecureBridge.ScConsts:SVerifyEncAlgFailed";
	[Borland.Delphi.TResourceKeyString]
	public const string SVerifyMacAlgFailed = "JallaRel.SecureBridge.ScConsts:SVerifyMacAlgFailed";
	/// <summary>
	/// The runtime interns string literals, so every use of this key in loaded code refers to one
	/// string instance. A key rebuilt at run time from its parts is a different instance, so
	/// callers comparing keys should use string equality, not reference equality.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SWaitTimedOut = "JallaRel.SecureBridge.ScConsts:SWaitTimedOut";
	[Borland.Delphi.TResourceKeyString]
	public const string SNotSSHServer = "JallaRel.SecureBridge.ScConsts:SNotSSHServer";
	[Borland.Delphi.TResourceKeyString]
	public const string SSSHServerNotResponding = "JallaRel.SecureBridge.ScConsts:SSSHServerNotResponding";
	[Borland.Delphi.TResourceKeyString]
	public const string SSSHClientNotResponding = "JallaRel.SecureBridge.ScConsts:SSSHClientNotResponding";
	[Borland.Delphi.TResourceKeyString]
	public const string SSVInvalid = "JallaRel.SecureBridge.ScConsts:SSVInvalid";
	[Borland.Delphi.TResourceKeyString]
	public const string SSVNotCompatible = "JallaRel.SecureBridge.ScConsts:SSVNotCompatible";
	[Borland.Delphi.TResourceKeyString]
	public const string SInvalidPacketSize = "JallaRel.SecureBridge.ScConsts:SInvalidPacketSize";
	[Borland.Delphi.TResourceKeyString]
	public const string SIinvalidPaddLength = "JallaRel.SecureBridge.ScConsts:SIinvalidPaddLength";
	[Borland.Delphi.TResourceKeyString]
	public const string SMACError = "JallaRel.SecureBridge.ScConsts:SMACError";
	[Borland.Delphi.TResourceKeyString]
	public const string SServiceReqFailed = "JallaRel.SecureBridge.ScConsts:SServiceReqFailed";
	[Borland.Delphi.TResourceKeyString]
	public const string SNotUser = "JallaRel.SecureBridge.ScConsts:SNotUser";
	[Borland.Delphi.TResourceKeyString]
	public const string SNotPassword = "JallaRel.SecureBridge.ScConsts:SNotPassword";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrHostname = "JallaRel.SecureBridge.ScConsts:SErrHostname";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrConnection = "JallaRel.SecureBridge.ScConsts:SErrConnection";
	[Borland.Delphi.TResourceKeyString]
	public const string SInvalidKeySize = "JallaRel.SecureBridge.ScConsts:SInvalidKeySize";
	[Borland.Delphi.TResourceKeyString]
	public const string SCipherModeInvalid = "JallaRel.SecureBridge.ScConsts:SCipherModeInvalid";
	[Borland.Delphi.TResourceKeyString]
	public const string SPaddingModeInvalid = "JallaRel.SecureBridge.ScConsts:SPaddingModeInvalid";
	[Borland.Delphi.TResourceKeyString]
	public const string SFeedbackSizeInvalid = "JallaRel.SecureBridge.ScConsts:SFeedbackSizeInvalid";
	[Borland.Delphi.TResourceKeyString]
	public const string SBlockSizeInvalid = "JallaRel.SecureBridge.ScConsts:SBlockSizeInvalid";
	/// <summary>
	/// This key and SInvalidIV, declared further down, are different keys even though their
	/// identifiers use the same words. Each resolves separately, so a caller must choose one by the
	/// text it names.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SIVInvalid = "JallaRel.SecureBridge.ScConsts:SIVInvalid";
	/// <summary>
	/// This identifier and the next one differ only in their final character, so their keys do too.
	/// A one-letter slip at a call site selects the other entry instead of failing to compile,
	/// because both names are valid.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SUnknownAlgorithmI = "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI";
	[Borland.Delphi.TResourceKeyString]
	public const string SUnknownAlgorithmS = "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmS";
	[Borland.Delphi.TResourceKeyString]
	public const string SPositiveOverflow = "JallaRel.SecureBridge.ScConsts:SPositiveOverflow";
	[Borland.Delphi.TResourceKeyString]
	public const string SNegativeUnderflow = "JallaRel.SecureBridge.ScConsts:SNegativeUnderflow";
	[Borland.Delphi.TResourceKeyString]
	public const string SByteOverflow = "JallaRel.SecureBridge.ScConsts:SByteOverflow";
	[Borland.Delphi.TResourceKeyString]
	public const string SInvalidString = "JallaRel.SecureBridge.ScConsts:SInvalidString";
	[Borland.Delphi.TResourceKeyString]
	public const string SOverflow = "JallaRel.SecureBridge.ScConsts:SOverflow";
	[Borland.Delphi.TResourceKeyString]
	public const string SNoInverse = "JallaRel.SecureBridge.ScConsts:SNoInverse";
	[Borland.Delphi.TResourceKeyString]
	public const string SRadixProp = "JallaRel.SecureBridge.ScConsts:SRadixProp";
	[Borland.Delphi.TResourceKeyString]
	public const string SPositiveExponents = "JallaRel.SecureBridge.ScConsts:SPositiveExponents";
	[Borland.Delphi.TResourceKeyString]
	public const string SNumberBMaxLength = "JallaRel.SecureBridge.ScConsts:SNumberBMaxLength";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrEventCreate = "JallaRel.SecureBridge.ScConsts:SErrEventCreate";
	[Borland.Delphi.TResourceKeyString]
	public const string SWaitError = "JallaRel.SecureBridge.ScConsts:SWaitError";
	[Borland.Delphi.TResourceKeyString]
	public const string SSocketErr = "JallaRel.SecureBridge.ScConsts:SSocketErr";
	[Borland.Delphi.TResourceKeyString]
	public const string SSocketAcceptErr = "JallaRel.SecureBridge.ScConsts:SSocketAcceptErr";
	[Borland.Delphi.TResourceKeyString]
	public const string SSocketSelectErr = "JallaRel.SecureBridge.ScConsts:SSocketSelectErr";
	[Borland.Delphi.TResourceKeyString]
	public const string SSocketBindErr = "JallaRel.SecureBridge.ScConsts:SSocketBindErr";
	[Borland.Delphi.TResourceKeyString]
	public const string SSocketConnectErr = "JallaRel.SecureBridge.ScConsts:SSocketConnectErr";
	[Borland.Delphi.TResourceKeyString]
	public const string SSocketListenErr = "JallaRel.SecureBridge.ScConsts:SSocketListenErr";
	[Borland.Delphi.TResourceKeyString]
	public const string SSocketReadErr = "JallaRel.SecureBridge.ScConsts:SSocketReadErr";
	[Borland.Delphi.TResourceKeyString]
	public const string SSocketWriteErr = "JallaRel.SecureBridge.ScConsts:SSocketWriteErr";
	[Borland.Delphi.TResourceKeyString]
	public const string SCannotWriteData = "JallaRel.SecureBridge.ScConsts:SCannotWriteData";
	/// <summary>
	/// Key text contains only letters, digits, dots, underscores and the one colon. It has no
	/// placeholders of its own, so any format arguments a caller supplies belong to the resolved
	/// text, not to the key.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SKeyExchange = "JallaRel.SecureBridge.ScConsts:SKeyExchange";
	/// <summary>
	/// Identifiers with underscores and lower-case letters follow the same rule as the rest. The
	/// suffix after the colon copies the identifier exactly, underscore and case included, so this
	/// key ends in "Stcpip_forward". No constant in this type has a changed or normalised suffix.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string Stcpip_forward = "JallaRel.SecureBridge.ScConsts:Stcpip_forward";
	[Borland.Delphi.TResourceKeyString]
	public const string Sdirect_tcpip = "JallaRel.SecureBridge.ScConsts:Sdirect_tcpip";
	[Borland.Delphi.TResourceKeyString]
	public const string Sforwarded_tcpip = "JallaRel.SecureBridge.ScConsts:Sforwarded_tcpip";
	[Borland.Delphi.TResourceKeyString]
	public const string Scancel_tcpip_forward = "JallaRel.SecureBridge.ScConsts:Scancel_tcpip_forward";
	[Borland.Delphi.TResourceKeyString]
	public const string Ssession = "JallaRel.SecureBridge.ScConsts:Ssession";
	[Borland.Delphi.TResourceKeyString]
	public const string Sdiffie_hellman = "JallaRel.SecureBridge.ScConsts:Sdiffie_hellman";
	[Borland.Delphi.TResourceKeyString]
	public const string Shmac_sha1 = "JallaRel.SecureBridge.ScConsts:Shmac_sha1";
	[Borland.Delphi.TResourceKeyString]
	public const string SNone = "JallaRel.SecureBridge.ScConsts:SNone";
	[Borland.Delphi.TResourceKeyString]
	public const string Smac = "JallaRel.SecureBridge.ScConsts:Smac";
	[Borland.Delphi.TResourceKeyString]
	public const string Scompression = "JallaRel.SecureBridge.ScConsts:Scompression";
	[Borland.Delphi.TResourceKeyString]
	public const string Spublickey = "JallaRel.SecureBridge.ScConsts:Spublickey";
	[Borland.Delphi.TResourceKeyString]
	public const string Spassword = "JallaRel.SecureBridge.ScConsts:Spassword";
	[Borland.Delphi.TResourceKeyString]
	public const string Sssh_connection = "JallaRel.SecureBridge.ScConsts:Sssh_connection";
	[Borland.Delphi.TResourceKeyString]
	public const string Sssh_userauth = "JallaRel.SecureBridge.ScConsts:Sssh_userauth";
	[Borland.Delphi.TResourceKeyString]
	public const string Skeyboard_interactive = "JallaRel.SecureBridge.ScConsts:Skeyboard_interactive";
	/// <summary>
	/// Not every identifier starts with S. This one and the lower-case names that follow still
	/// carry the attribute and the same prefix. The pattern is defined by the prefix and the colon,
	/// not by the first letter of the name.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string KEY_CIPHER_NAME = "JallaRel.SecureBridge.ScConsts:KEY_CIPHER_NAME";
	[Borland.Delphi.TResourceKeyString]
	public const string SSH_LOCAL_HOST = "JallaRel.SecureBridge.ScConsts:SSH_LOCAL_HOST";
	/// <summary>
	/// Several keys from here on come in pairs whose identifiers differ only in a header or footer
	/// ending. Each half of a pair is a separate key and the table does not link them, so code that
	/// needs both must name both constants.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string pem_rsa_privheader = "JallaRel.SecureBridge.ScConsts:pem_rsa_privheader";
	[Borland.Delphi.TResourceKeyString]
	public const string pem_rsa_privfooter = "JallaRel.SecureBridge.ScConsts:pem_rsa_privfooter";
	[Borland.Delphi.TResourceKeyString]
	public const string pem_dsa_privheader = "JallaRel.SecureBridge.ScConsts:pem_dsa_privheader";
	[Borland.Delphi.TResourceKeyString]
	public const string pem_dsa_privfooter = "JallaRel.SecureBridge.ScConsts:pem_dsa_privfooter";
	[Borland.Delphi.TResourceKeyString]
	public const string pempubheader = "JallaRel.SecureBridge.ScConsts:pempubheader";
	[Borland.Delphi.TResourceKeyString]
	public const string pempubfooter = "JallaRel.SecureBridge.ScConsts:pempubfooter";
	[Borland.Delphi.TResourceKeyString]
	public const string pemp8header = "JallaRel.SecureBridge.ScConsts:pemp8header";
	[Borland.Delphi.TResourceKeyString]
	public const string pemp8footer = "JallaRel.SecureBridge.ScConsts:pemp8footer";
	[Borland.Delphi.TResourceKeyString]
	public const string pemp8encheader = "JallaRel.SecureBridge.ScConsts:pemp8encheader";
	[Borland.Delphi.TResourceKeyString]
	public const string pemp8encfooter = "JallaRel.SecureBridge.ScConsts:pemp8encfooter";
	[Borland.Delphi.TResourceKeyString]
	public const string secshheader = "JallaRel.SecureBridge.ScConsts:secshheader";
	[Borland.Delphi.TResourceKeyString]
	public const string secshfooter = "JallaRel.SecureBridge.ScConsts:secshfooter";
	[Borland.Delphi.TResourceKeyString]
	public const string secshpubheader = "JallaRel.SecureBridge.ScConsts:secshpubheader";
	[Borland.Delphi.TResourceKeyString]
	public const string secshpubfooter = "JallaRel.SecureBridge.ScConsts:secshpubfooter";
	[Borland.Delphi.TResourceKeyString]
	public const string RSA_TYPE_HEADER = "JallaRel.SecureBridge.ScConsts:RSA_TYPE_HEADER";
	[Borland.Delphi.TResourceKeyString]
	public const string DSA_TYPE_HEADER = "JallaRel.SecureBridge.ScConsts:DSA_TYPE_HEADER";
	[Borland.Delphi.TResourceKeyString]
	public const string PROC_TYPE = "JallaRel.SecureBridge.ScConsts:PROC_TYPE";
	[Borland.Delphi.TResourceKeyString]
	public const string SALT_LINE = "JallaRel.SecureBridge.ScConsts:SALT_LINE";
	[Borland.Delphi.TResourceKeyString]
	public const string COMMENT_LINE = "JallaRel.SecureBridge.ScConsts:COMMENT_LINE";
	[Borland.Delphi.TResourceKeyString]
	public const string STripleDES = "JallaRel.SecureBridge.ScConsts:STripleDES";
	[Borland.Delphi.TResourceKeyString]
	public const string SBlowfish = "JallaRel.SecureBridge.ScConsts:SBlowfish";
	[Borland.Delphi.TResourceKeyString]
	public const string SAES128 = "JallaRel.SecureBridge.ScConsts:SAES128";
	[Borland.Delphi.TResourceKeyString]
	public const string SCast128 = "JallaRel.SecureBridge.ScConsts:SCast128";
	[Borland.Delphi.TResourceKeyString]
	public const string certheader = "JallaRel.SecureBridge.ScConsts:certheader";
	[Borland.Delphi.TResourceKeyString]
	public const string certfooter = "JallaRel.SecureBridge.ScConsts:certfooter";
	/// <summary>
	/// Digits in an identifier go into the key unchanged. This key and the next differ only in
	/// their last two characters: "15" here and "20" there.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string S_JallaRel15 = "JallaRel.SecureBridge.ScConsts:S_JallaRel15";
	[Borland.Delphi.TResourceKeyString]
	public const string S_JallaRel20 = "JallaRel.SecureBridge.ScConsts:S_JallaRel20";
	[Borland.Delphi.TResourceKeyString]
	public const string SClientNotDefined = "JallaRel.SecureBridge.ScConsts:SClientNotDefined";
	/// <summary>
	/// Declaration order has no effect on any value, since each constant stands alone. A new key
	/// can be added anywhere in the class without changing the text of the existing ones.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SNotCompatibleParams = "JallaRel.SecureBridge.ScConsts:SNotCompatibleParams";
	[Borland.Delphi.TResourceKeyString]
	public const string SNullName = "JallaRel.SecureBridge.ScConsts:SNullName";
	[Borland.Delphi.TResourceKeyString]
	public const string SBadKeyAlgorithm = "JallaRel.SecureBridge.ScConsts:SBadKeyAlgorithm";
	[Borland.Delphi.TResourceKeyString]
	public const string SDirNotExists = "JallaRel.SecureBridge.ScConsts:SDirNotExists";
	[Borland.Delphi.TResourceKeyString]
	public const string SCannotSignData = "JallaRel.SecureBridge.ScConsts:SCannotSignData";
	[Borland.Delphi.TResourceKeyString]
	public const string SCannotDecryptData = "JallaRel.SecureBridge.ScConsts:SCannotDecryptData";
	[Borland.Delphi.TResourceKeyString]
	public const string SCipherNotSupported = "JallaRel.SecureBridge.ScConsts:SCipherNotSupported";
	[Borland.Delphi.TResourceKeyString]
	public const string SKeyAuthNotSupported = "JallaRel.SecureBridge.ScConsts:SKeyAuthNotSupported";
	[Borland.Delphi.TResourceKeyString]
	public const string SWrongDataFormat = "JallaRel.SecureBridge.ScConsts:SWrongDataFormat";
	[Borland.Delphi.TResourceKeyString]
	public const string SObjectNotUsers = "JallaRel.SecureBridge.ScConsts:SObjectNotUsers";
	[Borland.Delphi.TResourceKeyString]
	public const string SObjNotFound = "JallaRel.SecureBridge.ScConsts:SObjNotFound";
	[Borland.Delphi.TResourceKeyString]
	public const string SKeyPathNotFound = "JallaRel.SecureBridge.ScConsts:SKeyPathNotFound";
	[Borland.Delphi.TResourceKeyString]
	public const string SObjExists = "JallaRel.SecureBridge.ScConsts:SObjExists";
	[Borland.Delphi.TResourceKeyString]
	public const string SKeyNotPrivate = "JallaRel.SecureBridge.ScConsts:SKeyNotPrivate";
	[Borland.Delphi.TResourceKeyString]
	public const string SNotDirectChannel = "JallaRel.SecureBridge.ScConsts:SNotDirectChannel";
	[Borland.Delphi.TResourceKeyString]
	public const string SKeyNameMissing = "JallaRel.SecureBridge.ScConsts:SKeyNameMissing";
	[Borland.Delphi.TResourceKeyString]
	public const string SDuplicateKeyName = "JallaRel.SecureBridge.ScConsts:SDuplicateKeyName";
	[Borland.Delphi.TResourceKeyString]
	public const string SKeyNotFound = "JallaRel.SecureBridge.ScConsts:SKeyNotFound";
	[Borland.Delphi.TResourceKeyString]
	public const string SUserNameMissing = "JallaRel.SecureBridge.ScConsts:SUserNameMissing";
	[Borland.Delphi.TResourceKeyString]
	public const string SDuplicateUserName = "JallaRel.SecureBridge.ScConsts:SDuplicateUserName";
	[Borland.Delphi.TResourceKeyString]
	public const string SUserNotFound = "JallaRel.SecureBridge.ScConsts:SUserNotFound";
	/// <summary>
	/// Every constant is public, so any assembly that references this one can embed it. Removing a
	/// constant breaks those callers at their next build, not at run time, because callers already
	/// built carry the literal with them.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SMsgAcceptServerKey = "JallaRel.SecureBridge.ScConsts:SMsgAcceptServerKey";
	[Borland.Delphi.TResourceKeyString]
	public const string SNotValidIPAddress = "JallaRel.SecureBridge.ScConsts:SNotValidIPAddress";
	[Borland.Delphi.TResourceKeyString]
	public const string SSocketNotConnected = "JallaRel.SecureBridge.ScConsts:SSocketNotConnected";
	[Borland.Delphi.TResourceKeyString]
	public const string SDictionaryEnumNotInit = "JallaRel.SecureBridge.ScConsts:SDictionaryEnumNotInit";
	[Borland.Delphi.TResourceKeyString]
	public const string SNilOwner = "JallaRel.SecureBridge.ScConsts:SNilOwner";
	[Borland.Delphi.TResourceKeyString]
	public const string SInvalidPointer = "JallaRel.SecureBridge.ScConsts:SInvalidPointer";
	[Borland.Delphi.TResourceKeyString]
	public const string SPortOutOfRange = "JallaRel.SecureBridge.ScConsts:SPortOutOfRange";
	[Borland.Delphi.TResourceKeyString]
	public const string SCertNameMissing = "JallaRel.SecureBridge.ScConsts:SCertNameMissing";
	[Borland.Delphi.TResourceKeyString]
	public const string SDuplicateCertName = "JallaRel.SecureBridge.ScConsts:SDuplicateCertName";
	[Borland.Delphi.TResourceKeyString]
	public const string SCertNotFound = "JallaRel.SecureBridge.ScConsts:SCertNotFound";
	[Borland.Delphi.TResourceKeyString]
	public const string SCertNotReady = "JallaRel.SecureBridge.ScConsts:SCertNotReady";
	[Borland.Delphi.TResourceKeyString]
	public const string SRC4ErrorBlockSize = "JallaRel.SecureBridge.ScConsts:SRC4ErrorBlockSize";
	[Borland.Delphi.TResourceKeyString]
	public const string SInvalidIV = "JallaRel.SecureBridge.ScConsts:SInvalidIV";
	[Borland.Delphi.TResourceKeyString]
	public const string SLargeExpLength = "JallaRel.SecureBridge.ScConsts:SLargeExpLength";
	[Borland.Delphi.TResourceKeyString]
	public const string SUnsupportedBlob = "JallaRel.SecureBridge.ScConsts:SUnsupportedBlob";
	[Borland.Delphi.TResourceKeyString]
	public const string SNotOverriddenMethod = "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod";
	[Borland.Delphi.TResourceKeyString]
	public const string SNoDistinguishedName = "JallaRel.SecureBridge.ScConsts:SNoDistinguishedName";
	[Borland.Delphi.TResourceKeyString]
	public const string SNonCertificate = "JallaRel.SecureBridge.ScConsts:SNonCertificate";
	[Borland.Delphi.TResourceKeyString]
	public const string SCouldNotAcquireCSP = "JallaRel.SecureBridge.ScConsts:SCouldNotAcquireCSP";
	[Borland.Delphi.TResourceKeyString]
	public const string SNullFilename = "JallaRel.SecureBridge.ScConsts:SNullFilename";
	[Borland.Delphi.TResourceKeyString]
	public const string SStorageOpenError = "JallaRel.SecureBridge.ScConsts:SStorageOpenError";
	[Borland.Delphi.TResourceKeyString]
	public const string SEmptyStorageName = "JallaRel.SecureBridge.ScConsts:SEmptyStorageName";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorRetrievingHash = "JallaRel.SecureBridge.ScConsts:SErrorRetrievingHash";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorRequestingIssuer = "JallaRel.SecureBridge.ScConsts:SErrorRequestingIssuer";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorRequestingSubject = "JallaRel.SecureBridge.ScConsts:SErrorRequestingSubject";
	[Borland.Delphi.TResourceKeyString]
	public const string SCanNotFindCert = "JallaRel.SecureBridge.ScConsts:SCanNotFindCert";
	[Borland.Delphi.TResourceKeyString]
	public const string SIncorrectHashLen = "JallaRel.SecureBridge.ScConsts:SIncorrectHashLen";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorCertName = "JallaRel.SecureBridge.ScConsts:SErrorCertName";
	[Borland.Delphi.TResourceKeyString]
	public const string SBadPVKData = "JallaRel.SecureBridge.ScConsts:SBadPVKData";
	[Borland.Delphi.TResourceKeyString]
	public const string SCanNotAssociatePrivateKey = "JallaRel.SecureBridge.ScConsts:SCanNotAssociatePrivateKey";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorSigningData = "JallaRel.SecureBridge.ScConsts:SErrorSigningData";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorVerifyingData = "JallaRel.SecureBridge.ScConsts:SErrorVerifyingData";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorEncryptingData = "JallaRel.SecureBridge.ScConsts:SErrorEncryptingData";
	[Borland.Delphi.TResourceKeyString]
	public const string SUnableFindCertChain = "JallaRel.SecureBridge.ScConsts:SUnableFindCertChain";
	[Borland.Delphi.TResourceKeyString]
	public const string SUnableVerifyCert = "JallaRel.SecureBridge.ScConsts:SUnableVerifyCert";
	[Borland.Delphi.TResourceKeyString]
	public const string SBufferOverflow = "JallaRel.SecureBridge.ScConsts:SBufferOverflow";
	[Borland.Delphi.TResourceKeyString]
	public const string SNoEncryptionScheme = "JallaRel.SecureBridge.ScConsts:SNoEncryptionScheme";
	[Borland.Delphi.TResourceKeyString]
	public const string SCipherSuiteUnknown = "JallaRel.SecureBridge.ScConsts:SCipherSuiteUnknown";
	[Borland.Delphi.TResourceKeyString]
	public const string SReceivedMessageNotExpected = "JallaRel.SecureBridge.ScConsts:SReceivedMessageNotExpected";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorClientHelloMessage = "JallaRel.SecureBridge.ScConsts:SErrorClientHelloMessage";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorServerHelloMessage = "JallaRel.SecureBridge.ScConsts:SErrorServerHelloMessage";
	[Borland.Delphi.TResourceKeyString]
	public const string SUnknownProtocolVersion = "JallaRel.SecureBridge.ScConsts:SUnknownProtocolVersion";
	[Borland.Delphi.TResourceKeyString]
	public const string SBigSessionIDLength = "JallaRel.SecureBridge.ScConsts:SBigSessionIDLength";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorServerKeyExchangeMessage = "JallaRel.SecureBridge.ScConsts:SErrorServerKeyExchangeMessage";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorServerKeyExchangeNonExportable = "JallaRel.SecureBridge.ScConsts:SErrorServerKeyExchangeNonExportable";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorServerKeyExchangePublicKey = "JallaRel.SecureBridge.ScConsts:SErrorServerKeyExchangePublicKey";
	[Borland.Delphi.TResourceKeyString]
	public const string SDataNotSigned = "JallaRel.SecureBridge.ScConsts:SDataNotSigned";
	[Borland.Delphi.TResourceKeyString]
	public const string SInvalidMessage = "JallaRel.SecureBridge.ScConsts:SInvalidMessage";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorCertificateRequestMessage = "JallaRel.SecureBridge.ScConsts:SErrorCertificateRequestMessage";
	[Borland.Delphi.TResourceKeyString]
	public const string SServerHelloDoneInvalid = "JallaRel.SecureBridge.ScConsts:SServerHelloDoneInvalid";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorFinishedMessage = "JallaRel.SecureBridge.ScConsts:SErrorFinishedMessage";
	[Borland.Delphi.TResourceKeyString]
	public const string SChangeCipherSpecMessageInvalid = "JallaRel.SecureBridge.ScConsts:SChangeCipherSpecMessageInvalid";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorChangeCipherSpecMessage = "JallaRel.SecureBridge.ScConsts:SErrorChangeCipherSpecMessage";
	[Borland.Delphi.TResourceKeyString]
	public const string SCannotAcceptClientHelloMessages = "JallaRel.SecureBridge.ScConsts:SCannotAcceptClientHelloMessages";
	[Borland.Delphi.TResourceKeyString]
	public const string SNoCompressionMethod = "JallaRel.SecureBridge.ScConsts:SNoCompressionMethod";
	/// <summary>
	/// This key and SBufferEnoughData near the top share the ending "EnoughData" but are separate
	/// entries with separate keys. Which one a caller uses decides which resolved text it gets.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SNotEnoughData = "JallaRel.SecureBridge.ScConsts:SNotEnoughData";
	[Borland.Delphi.TResourceKeyString]
	public const string SMessageLengthInvalid = "JallaRel.SecureBridge.ScConsts:SMessageLengthInvalid";
	[Borland.Delphi.TResourceKeyString]
	public const string SOnlySsl3Tls1 = "JallaRel.SecureBridge.ScConsts:SOnlySsl3Tls1";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorDecryptionProcess = "JallaRel.SecureBridge.ScConsts:SErrorDecryptionProcess";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorHandshakeProcedure = "JallaRel.SecureBridge.ScConsts:SErrorHandshakeProcedure";
	[Borland.Delphi.TResourceKeyString]
	public const string SCertificateMessagePrecededServerHello = "JallaRel.SecureBridge.ScConsts:SCertificateMessagePrecededServerHello";
	[Borland.Delphi.TResourceKeyString]
	public const string SCertificateMessagePrecededClientHello = "JallaRel.SecureBridge.ScConsts:SCertificateMessagePrecededClientHello";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorPublicKeyLength = "JallaRel.SecureBridge.ScConsts:SErrorPublicKeyLength";
	[Borland.Delphi.TResourceKeyString]
	public const string SCertificateNotVerified = "JallaRel.SecureBridge.ScConsts:SCertificateNotVerified";
	[Borland.Delphi.TResourceKeyString]
	public const string SAlertMessageInvalid = "JallaRel.SecureBridge.ScConsts:SAlertMessageInvalid";
	[Borland.Delphi.TResourceKeyString]
	public const string SFailureAlert = "JallaRel.SecureBridge.ScConsts:SFailureAlert";
	[Borland.Delphi.TResourceKeyString]
	public const string SControlTypeNotSupported = "JallaRel.SecureBridge.ScConsts:SControlTypeNotSupported";
	[Borland.Delphi.TResourceKeyString]
	public const string SServerHelloMessageNotRecognized = "JallaRel.SecureBridge.ScConsts:SServerHelloMessageNotRecognized";
	[Borland.Delphi.TResourceKeyString]
	public const string SNotAgreeOnProtocol = "JallaRel.SecureBridge.ScConsts:SNotAgreeOnProtocol";
	[Borland.Delphi.TResourceKeyString]
	public const string SInvalidSocket = "JallaRel.SecureBridge.ScConsts:SInvalidSocket";
	[Borland.Delphi.TResourceKeyString]
	public const string SSecureConnNotNormal = "JallaRel.SecureBridge.ScConsts:SSecureConnNotNormal";
	[Borland.Delphi.TResourceKeyString]
	public const string SSecureConnNotTCP = "JallaRel.SecureBridge.ScConsts:SSecureConnNotTCP";
	[Borland.Delphi.TResourceKeyString]
	public const string SServerCertificateEmpty = "JallaRel.SecureBridge.ScConsts:SServerCertificateEmpty";
	[Borland.Delphi.TResourceKeyString]
	public const string SCertificateMustBePrivate = "JallaRel.SecureBridge.ScConsts:SCertificateMustBePrivate";
	[Borland.Delphi.TResourceKeyString]
	public const string SHaveNoCompression = "JallaRel.SecureBridge.ScConsts:SHaveNoCompression";
	[Borland.Delphi.TResourceKeyString]
	public const string SHaveNoCipher = "JallaRel.SecureBridge.ScConsts:SHaveNoCipher";
	[Borland.Delphi.TResourceKeyString]
	public const string SCertVerifyEventHandlerManual = "JallaRel.SecureBridge.ScConsts:SCertVerifyEventHandlerManual";
	[Borland.Delphi.TResourceKeyString]
	public const string SPollForSSL = "JallaRel.SecureBridge.ScConsts:SPollForSSL";
	[Borland.Delphi.TResourceKeyString]
	public const string SNonBlockingForSSL = "JallaRel.SecureBridge.ScConsts:SNonBlockingForSSL";
	[Borland.Delphi.TResourceKeyString]
	public const string SInvalidOperation = "JallaRel.SecureBridge.ScConsts:SInvalidOperation";
	[Borland.Delphi.TResourceKeyString]
	public const string SSentOnCloseConnection = "JallaRel.SecureBridge.ScConsts:SSentOnCloseConnection";
	[Borland.Delphi.TResourceKeyString]
	public const string SServerHelloDoneMessageInvalid = "JallaRel.SecureBridge.ScConsts:SServerHelloDoneMessageInvalid";
	[Borland.Delphi.TResourceKeyString]
	public const string SHashVerificationNotCorrespond = "JallaRel.SecureBridge.ScConsts:SHashVerificationNotCorrespond";
	[Borland.Delphi.TResourceKeyString]
	public const string SSsl3PsepdoRandomError = "JallaRel.SecureBridge.ScConsts:SSsl3PsepdoRandomError";
	[Borland.Delphi.TResourceKeyString]
	public const string SDistinguishedNameNotFound = "JallaRel.SecureBridge.ScConsts:SDistinguishedNameNotFound";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrPort = "JallaRel.SecureBridge.ScConsts:SErrPort";
	[Borland.Delphi.TResourceKeyString]
	public const string SErrorWritingShell = "JallaRel.SecureBridge.ScConsts:SErrorWritingShell";
	[Borland.Delphi.TResourceKeyString]
	public const string SCertKeyStorageCannotBeChanged = "JallaRel.SecureBridge.ScConsts:SCertKeyStorageCannotBeChanged";
	[Borland.Delphi.TResourceKeyString]
	public const string SWrongCertContext = "JallaRel.SecureBridge.ScConsts:SWrongCertContext";
	[Borland.Delphi.TResourceKeyString]
	public const string SCertKeyCannotBeChanged = "JallaRel.SecureBridge.ScConsts:SCertKeyCannotBeChanged";
	[Borland.Delphi.TResourceKeyString]
	public const string SCannotOpenRegistry = "JallaRel.SecureBridge.ScConsts:SCannotOpenRegistry";
	[Borland.Delphi.TResourceKeyString]
	public const string SCannotFindProviderName = "JallaRel.SecureBridge.ScConsts:SCannotFindProviderName";
	/// <summary>
	/// This is the last key. A new key added after it should keep the same two-line form and the
	/// same prefix. Its identifier must differ from all existing ones, or the compiler rejects it.
	/// </summary>
	[Borland.Delphi.TResourceKeyString]
	public const string SChangingReadOnlyStorage = "JallaRel.SecureBridge.ScConsts:SChangingReadOnlyStorage";
		/// <summary>
		/// An explicit static constructor makes the runtime run this code exactly once, just before
		/// the first instance is created or the first static method is called, rather than at a
		/// time the runtime chooses. Constant reads are replaced by literals at compile time and
		/// never reach it, so code that only reads keys never runs this constructor.
		/// </summary>
		static ScConsts()
		{
			// RunClassConstructor runs the System unit's type initializer if it has not run yet
			// and does nothing otherwise, so repeated calls have no further effect. Because it
			// comes first, that unit is initialized before Initialize executes. Swapping the two
			// lines would let anything placed in Initialize see that unit before its initializer
			// has run.
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			// Consider outside code that calls ScConsts.Initialize for the first time. The runtime
			// runs this constructor first, which calls Initialize once, and then the caller's own
			// call runs it a second time. Any code placed in Initialize must therefore cope with
			// running twice in that sequence, and once more for each later call.
			Initialize();
		}
		
		/// <summary>
		/// Initialize is public and static, so a call to it from any other code forces this type's
		/// initializer and, through it, the System unit's. With an empty body, every call after
		/// that first one does nothing observable.
		/// </summary>
		public static void Initialize()
		{
		}
	}
}
