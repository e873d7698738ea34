// The shared class reference of TMyParser, which its metaclass sets in its static constructor but no file declares.
namespace JallaRel.MyDac
{
  public partial class TMyParser
  {
    public new partial class bq { public static bq kw; }
  }
}
