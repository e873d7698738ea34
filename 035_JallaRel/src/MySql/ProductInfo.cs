/*
 * Exposes the library's version string as a compile-time constant.
 */
using System;

namespace JallaRel.MySql
{
    public class ProductInfo
    {
        public const string Version = "4.85.36.0";
    }
}
