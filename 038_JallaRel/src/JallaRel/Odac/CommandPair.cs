/*
 * A value type that pairs a source TCRCommand and a destination TCRCommand.
 */
namespace JallaRel.Odac
{
    using JallaRel.Dac;

    internal struct CommandPair
    {
        public TCRCommand SourceCommand;
        public TCRCommand DestCommand;
    }
}
