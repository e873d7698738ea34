/*
 * Holds one named command context with its id, its command and bar collections built on first
 * read, and an active flag that Activate and Deactivate switch. Both methods walk the context's
 * bars and change their visibility. Each asks IsBarInActiveContext whether any context in
 * ServiceManager.Commands.ActiveContexts holds a bar, so a bar that an active context shares is
 * neither hidden by Activate nor hidden by Deactivate. Both return at once when the flag already
 * matches, so a repeated call changes nothing.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell.Interop;

using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

internal partial class CommandContext
    : JallaRel.DbTools.IContext
{
    private string contextName;
    private string contextId;
    private JallaRel.DbTools.ICommandCollection commands;
    private JallaRel.DbTools.ICommandBarCollection commandBars;
    private JallaRel.DbTools.ICommandBarCollection toolsBarsLayout;
    private ContextHost contextHost;
    private bool isActive;

    public CommandContext(string name, ContextHost host)
    {
        contextName = name;
        contextHost = host;
        // Starts as Guid.Empty written in hyphenated "D" form, and IContext.Id can replace it with
        // any string without a check.
        contextId = System.Guid.Empty.ToString("D");
    }
    public ContextHost GetContextHost()
    {
        return contextHost;
    }
    bool JallaRel.DbTools.IContext.IsActive
    {
        get
        {
            return isActive;
        }
    }
    string JallaRel.DbTools.IContext.Name
    {
        get
        {
            return contextName;
        }
    }
    string JallaRel.DbTools.IContext.Id
    {
        get
        {
            return contextId;
        }
        set
        {
            contextId = value;
        }
    }
    JallaRel.DbTools.ICommandCollection JallaRel.DbTools.IContext.Commands
    {
        get
        {
            // Built on first read and cached, so every later read returns the same collection. The
            // cast through object moves the type check to run time, where a
            // ServiceManager.Commands that is not a CommandService throws InvalidCastException.
            if (commands == null)
            {
                commands = ((CommandService)(object)JallaRel.DbTools.ServiceManager.Commands).a(this);
            }
            return commands;
        }
    }
    JallaRel.DbTools.ICommandBarCollection JallaRel.DbTools.IContext.CommandBars
    {
        get
        {
            if (commandBars == null)
            {
                // CommandBars and ToolsBarsLayout each get their own separate CommandBarList, made
                // on first read.
                commandBars = new CommandBarList();
            }
            return commandBars;
        }
    }
    JallaRel.DbTools.ICommandBarCollection JallaRel.DbTools.IContext.ToolsBarsLayout
    {
        get
        {
            if (toolsBarsLayout == null)
            {
                toolsBarsLayout = new CommandBarList();
            }
            return toolsBarsLayout;
        }
    }
    public virtual bool IsBarInActiveContext(JallaRel.DbTools.ICommandBar commandBar)
    {
        JallaRel.DbTools.IActiveContextCollection ctxs = JallaRel.DbTools.ServiceManager.Commands.ActiveContexts;
        // The foreach casts each active context to CommandContext, so an entry of another IContext
        // type throws InvalidCastException. == between interface references compares identity, not
        // bar contents.
        foreach (CommandContext ctx in ctxs)
        {
            foreach (JallaRel.DbTools.ICommandBar bar in ctx.g())
            {
                if (bar == commandBar)
                {
                    return true;
                }
            }
        }
        return false;
    }
    public virtual void Activate()
    {
        if (isActive)
        {
            return;
        }
        // A visible bar that no active context holds is made Invisible. A hidden bar is shown
        // again unless its Visibility is Collapsed, so Collapsed bars stay hidden. Count is read
        // afresh on each pass, and the flag is set only after the loop.
        for (int i = 0; i < g().Count; i++)
        {
            JallaRel.DbTools.ICommandBar commandbar = g()[i];
            if (commandbar.Visible)
            {
                if (!IsBarInActiveContext(commandbar))
                {
                    commandbar.Visibility = JallaRel.DbTools.Visibility.Invisible;
                }
            }
            else if (commandbar.Visibility != JallaRel.DbTools.Visibility.Collapsed)
            {
                g()[i].Visible = true;
            }
        }
        isActive = true;
    }
    public virtual void Deactivate()
    {
        if (!isActive)
        {
            return;
        }
        // The flag drops before the loop. Hidden bars are marked Collapsed, and a visible bar is
        // hidden only when its Visibility is not Invisible and no active context holds it.
        isActive = false;
        for (int i = 0; i < g().Count; i++)
        {
            JallaRel.DbTools.ICommandBar commandbar = g()[i];
            if (!commandbar.Visible)
            {
                commandbar.Visibility = JallaRel.DbTools.Visibility.Collapsed;
            }
            else if (commandbar.Visibility != JallaRel.DbTools.Visibility.Invisible)
            {
                if (!IsBarInActiveContext(commandbar))
                {
                    commandbar.Visible = false;
                }
            }
        }
    }
}
