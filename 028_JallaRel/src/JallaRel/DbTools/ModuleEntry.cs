/*
 * Pairs a ModuleInfo with its IModule; both are settable, and the constructor stores them without
 * checks, so either may be null.
 */
namespace JallaRel.DbTools
{
  internal class ModuleEntry
  {
    public ModuleEntry(ModuleInfo info, IModule module)
    {
      this.info = info; this.module = module;
    }

    public ModuleInfo Info
    {
      get { return info; }
      set { info = value; }
    }

    public IModule Module
    {
      get { return module; }
      set { module = value; }
    }

    private ModuleInfo info;
    private IModule module;
  }
}
