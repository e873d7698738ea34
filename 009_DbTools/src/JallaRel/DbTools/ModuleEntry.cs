/*
 * Pairs a module's ModuleInfo with its IModule instance. The constructor sets both, and either can
 * be replaced later through its property.
 */
namespace JallaRel.DbTools
{
  internal class ModuleEntry
  {
    private ModuleInfo m_info;
    private IModule m_module;

    public ModuleEntry(ModuleInfo info, IModule module)
    {
      m_info = info;
      m_module = module;
    }

    public ModuleInfo Info
    {
      get
      {
        return m_info;
      }
      set
      {
        m_info = value;
      }
    }

    public IModule Module
    {
      get
      {
        return m_module;
      }
      set
      {
        m_module = value;
      }
    }
  }
}
