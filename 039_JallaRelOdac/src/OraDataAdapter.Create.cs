using System.ComponentModel;

namespace JallaRel.Odac
{
    /// <summary>The two constructors that OraDataAdapter's class references call (neither copy declares them).</summary>
    public partial class OraDataAdapter
    {
        public OraDataAdapter(Component AOwner) : base(AOwner)
        {
        }

        public OraDataAdapter()
        {
        }
    }
}
