/*
 * Converts a string to an integer with the Visual Basic runtime helper and returns it boxed as
 * object.
 */
using Microsoft.VisualBasic.CompilerServices;

namespace ClassLibrary1
{
    public class ValueConverter
    {
        public ValueConverter() {}

        public object getValue(string x)
        {
            return IntegerType.FromString(x);
        }
    }
}
