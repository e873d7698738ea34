/*
 * Implements ISimpleInterface by writing fixed greetings to the console, with the louder variant
 * adding exclamation marks.
 */
using System;

namespace PlayThing
{
    class MyCustomType : ISimpleInterface
    {
        public void PrintSomething()
        {
            Console.WriteLine("Hello");
        }

        public void PrintSomethingLouder()
        {
            Console.WriteLine("Hello!!!");
        }
    }
}
