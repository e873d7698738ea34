// The unit classes the algorithm-support and crypto-transform classes run from their class constructors; the
// part declares none of these units. They have no initialization of their own.
namespace JallaRel.SecureBridge.Units
{
    public sealed class ScAlgorithmSupport
    {
    }

    public sealed class ScCryptoTransform
    {
    }

    public sealed class ScHMAC
    {
    }

    public sealed class ScSHA1
    {
    }

    public sealed class ScMD5
    {
    }
}
