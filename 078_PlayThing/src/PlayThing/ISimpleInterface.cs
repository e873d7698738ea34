/*
 * Declares the two-method printing contract that MyCustomType fulfills.
 */
namespace PlayThing
{
    public interface ISimpleInterface
    {
        void PrintSomething();
        void PrintSomethingLouder();
    }
}
