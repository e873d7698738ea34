using Borland.Delphi;
using Borland.Vcl;
using System.Reflection.Emit;
using JallaRel.Dac;
namespace JallaRel.Odac
{
  /// <summary>
  /// A TUniqueTypeModifier subclass with an empty constructor that adds no members.
  /// </summary>
  public class OraTypeModifier : TUniqueTypeModifier
  {
    #region Constructors
    public OraTypeModifier()
    {
    }
    #endregion
  }
}
