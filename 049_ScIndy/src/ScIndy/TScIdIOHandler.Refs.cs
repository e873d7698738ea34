// The shared class reference of TScIdIOHandler, which its metaclass sets in its static constructor and the palette
// registration reads, declared nowhere in the part.
namespace ScIndy
{
    public partial class TScIdIOHandler
    {
        public partial class MetaTScIdIOHandler { public static MetaTScIdIOHandler Instance; }
    }
}
