/*
 * Holds one persisted option, ShowEventTime, which defaults to false.
 */
using System.ComponentModel;

namespace Devart.SytaTor
{
    internal sealed class CommonOptionGroup : OptionGroup
    {
        [Persistent]
        [DefaultValue(false)]
        public bool ShowEventTime = false;
    }
}
