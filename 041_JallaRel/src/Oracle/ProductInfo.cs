/*
 * Exposes the product version as a compile-time constant string.
 */
namespace JallaRel.Oracle
{
    public class ProductInfo
    {
        public const string Version = "4.75.43.0";
    }
}
