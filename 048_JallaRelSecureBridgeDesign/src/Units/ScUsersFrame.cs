namespace JallaRel.SecureBridge.Design.Units
{
  ///////////////////////////////////////////////////////////
  // ScUsersFrame: the unit class its classes' constructors run, declared nowhere in the part (as ScStorageEditor's)

  public sealed class ScUsersFrame
  {
    static ScUsersFrame()
    {
      Initialization();
    }

    public static void Initialization()
    {
    }
  }
}
