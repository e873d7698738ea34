// Stands in for the Delphi runtime's class reference of a plain object (NativeObject._Class), which the InterBase
// components' helper classes (transaction utilities, database info, event groups) derive their class references from.
namespace Borland.Delphi
{
    public class NativeObject
    {
        public class _Class : __na21253d601aa31a4612b438b
        {
            /// <summary>The class reference's single instance; each derived class reference sets its own.</summary>
            public static _Class fContainer;
        }
    }
}

namespace Borland.Delphi
{
    /// <summary>Stands in for the runtime's assertion block: raises the failed check's message.</summary>
    public static class RuntimeBlock
    {
        public static void RaiseException(string Message, string FileName, int LineNumber) =>
            throw new global::System.Exception(Message + " (" + FileName + ", line " + LineNumber + ")");
    }
}
