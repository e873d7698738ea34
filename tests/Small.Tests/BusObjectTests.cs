using System;
using BusObjectCS;
using Xunit;

namespace Small.Tests
{
    public class BusObjectTests
    {
        [Fact]
        public void GetProductsWithoutConnectionIsRefused()
        {
            var products = new QUALELIAProducts();
            Assert.Throws<ArgumentNullException>(() => products.GetProducts("x"));
        }
    }
}
