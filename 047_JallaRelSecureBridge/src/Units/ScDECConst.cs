/*
 * Declares the resource key strings for cipher, key, checksum, MAC and random-stream error
 * messages, and has an empty initializer that runs when the type is first used.
 */
using Borland.Delphi.Classes;
using Borland.Delphi;
namespace JallaRel.SecureBridge.Units { 
public sealed class ScDECConst
{
    /// <summary>
    /// Each constant is a key string, not the message text itself, in the form namespace plus class
    /// name, a colon and the constant's own name, and each carries the resource-key attribute.
    /// </summary>
    [TResourceKeyString]
    public const string SProtectionCircular = "JallaRel.SecureBridge.ScDECConst:SProtectionCircular";
    [TResourceKeyString]
    public const string SInvalidKey = "JallaRel.SecureBridge.ScDECConst:SInvalidKey";
    [TResourceKeyString]
    public const string SInvalidCRC = "JallaRel.SecureBridge.ScDECConst:SInvalidCRC";
    [TResourceKeyString]
    public const string SInvalidKeySize = "JallaRel.SecureBridge.ScDECConst:SInvalidKeySize";
    [TResourceKeyString]
    public const string SNotInitialized = "JallaRel.SecureBridge.ScDECConst:SNotInitialized";
    [TResourceKeyString]
    public const string SInvalidMACMode = "JallaRel.SecureBridge.ScDECConst:SInvalidMACMode";
    [TResourceKeyString]
    public const string SCantCalc = "JallaRel.SecureBridge.ScDECConst:SCantCalc";
    [TResourceKeyString]
    public const string SInvalidRandomStream = "JallaRel.SecureBridge.ScDECConst:SInvalidRandomStream";
    [TResourceKeyString]
    public const string SRandomDataProtected = "JallaRel.SecureBridge.ScDECConst:SRandomDataProtected";
    /// <summary>
    /// The static constructor only calls InitConsts, which is empty, so accessing the type has no
    /// side effects.
    /// </summary>
    static ScDECConst()
    {
    InitConsts();
}

    public static void InitConsts()
    {
    }
}
}
