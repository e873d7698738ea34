/*
 * Holds only a static constructor that calls Initialization, whose body is empty.
 */
namespace JallaRel.SecureBridge.Design.Units
{
  ///////////////////////////////////////////////////////////
  // ScStorageEditor

  public sealed class ScStorageEditor
  {
    static ScStorageEditor()
    {
      Initialization();
    }

    public static void Initialization()
    {
    }
  }
}
