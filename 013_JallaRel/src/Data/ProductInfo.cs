/*
 * Holds the library's version string as a compile-time constant.
 */
namespace JallaRel.Data
{
    public class ProductInfo
    {
        public const string Version = "4.50.21.0";
    }
}
