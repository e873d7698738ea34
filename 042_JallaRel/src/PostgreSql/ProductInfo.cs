/*
 * Exposes the library's version string as a compile-time constant.
 */
namespace JallaRel.PostgreSql
{
    public class ProductInfo
    {
        public const string Version = "3.75.33.0";
    }
}
