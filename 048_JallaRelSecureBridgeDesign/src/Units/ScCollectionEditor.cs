namespace JallaRel.SecureBridge.Design.Units
{
  ///////////////////////////////////////////////////////////
  // ScCollectionEditor: the unit class its classes' constructors run, declared nowhere in the part (as ScStorageEditor's)

  public sealed class ScCollectionEditor
  {
    static ScCollectionEditor()
    {
      Initialization();
    }

    public static void Initialization()
    {
    }
  }
}
