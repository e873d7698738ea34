/*
 * A named context owns a set of command bars that are shown or hidden when IsActive changes. Each
 * bar's Visibility records choices across switches: Always pins a bar that was already shown
 * before activation, and Never keeps a bar hidden that the user hid while the context was active.
 * When deactivating, ExistsInActive checks every context in
 * ServiceManager.Commands.ActiveContexts, so a bar shared with another active context stays
 * visible. Both bar collections are created on first access.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Summary description for CommandBarContext.
  /// </summary>
  internal class CommandBarContext : ICommandBarContext
  {
    string m_name;
    string m_id;
    CommandBarCollection m_commandBars;
    CommandBarCollection m_toolsBarsLayout;
    CommandBarContextCollection m_collection;
    /// <summary>
    /// Guards Activate and Deactivate, so setting IsActive to its current value does nothing.
    /// </summary>
    bool m_isActive = false;

    public CommandBarContext(string name, CommandBarContextCollection collection)
    {
      m_name = name;
      m_collection = collection;
      m_id = Guid.Empty.ToString("D");
    }

    public CommandBarContextCollection Collection
    {
      get { return m_collection; }
    }

    protected virtual void Activate()
    {
      if (m_isActive)
        return;
      
      for (int i = 0; i < CommandBars.Count; i++)
      {
        ICommandBar cmdBar = CommandBars[i];
        if (cmdBar.Visible)
        {
          // A bar already visible and not in any active context is marked Always so
          // Deactivate leaves it alone.
          if (!ExistsInActive(cmdBar))
            cmdBar.Visibility = Visibility.Always;
        }
        else
        {
          // Hidden bars are shown unless the user hid them while this context was inactive,
          // recorded as Never.
          if (cmdBar.Visibility != Visibility.Never)
            CommandBars[i].Visible = true;
        }
      }

      m_isActive = true;
    }

    protected virtual void Deactivate()
    {
      if (!m_isActive)
        return;
    
      m_isActive = false;
      foreach (ICommandBar cmdBar in CommandBars)
      {
        // A bar hidden while the context was active is recorded as Never, so the next Activate
        // leaves it hidden.
        if (!cmdBar.Visible)
        {
          cmdBar.Visibility = Visibility.Never;
        }
        else
        {
          // A visible bar stays shown if it is marked Always or if some context in ActiveContexts
          // lists it.
          if (cmdBar.Visibility != Visibility.Always)
            if (!ExistsInActive(cmdBar))
              cmdBar.Visible = false;
        }
      }
    }


    public ICommandBarCollection CommandBars
    {
      get
      {
        if (m_commandBars == null)
          m_commandBars = new CommandBarCollection();

        return m_commandBars;
      }
    }

    public virtual string Id
    {
      get
      {
        return m_id;
      }
      set
      {
        m_id = value;
      }
    }

    public virtual bool IsActive
    {
      get
      {
        return m_isActive;
      }
      set
      {
        // The setter only dispatches. IsActive reads back m_isActive, which changes only inside
        // Activate and Deactivate.
        if (value)
          Activate();
        else
          Deactivate();
      }
    }

    public string Name
    {
      get { return m_name; }
    }

    public ICommandBarCollection ToolsBarsLayout
    {
      get
      {
        if (m_toolsBarsLayout == null)
          m_toolsBarsLayout = new CommandBarCollection();

        return m_toolsBarsLayout;
      }
    }

    /// <summary>
    /// Bars are compared by reference. Each active context is cast to CommandBarContext by the
    /// foreach, so any other ICommandBarContext type would throw InvalidCastException.
    /// </summary>
    public virtual bool ExistsInActive(ICommandBar cmdBar)
    {
      bool exists = false;
      ICommandBarContextCollection ctxCol = ServiceManager.Commands.ActiveContexts;
      foreach (CommandBarContext ctx in ctxCol)
      {
        foreach (ICommandBar cmdBarC in ctx.CommandBars)
        {
          if (cmdBarC == cmdBar)
          {
            exists = true;
            break;
          }
        }
        if (exists)
          break;
      }
      return exists;
    }
  }
}
