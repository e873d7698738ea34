/*
 * Entry point creates a MyCustomType, held through its ISimpleInterface contract.
 */
namespace PlayThing
{
    internal class MyApp
    {
        private static void Main()
        {
            ISimpleInterface printer = new MyCustomType();
        }
    }
}
