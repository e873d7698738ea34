/*
 * Keeps a named group of command bars and shows or hides them when the context is switched on or
 * off through ICommandBarContext.IsActive. Activation docks visible bars that no active context
 * holds at the bottom, and shows hidden bars whose Visibility is not Hidden. Deactivation marks
 * invisible bars Hidden and hides visible ones that are neither docked at the bottom nor held by
 * an active context. The bar list and the layout list are created on first access.
 */
using System;
using JallaRel.DbTools;

internal class DbCommandBarContext : ICommandBarContext {
	
	public DbCommandBarContext(string key, ContextHost host) {
		contextName = key;
		this.host = host;
		contextId = Guid.Empty.ToString("D");
	}

	public ContextHost Host {
		get {
			return host;
		}
	}

	/// <summary>
	/// Reads through the explicit interface property so the list is created when it is first
	/// needed.
	/// </summary>
	private ICommandBarCollection CommandBars {
		get {
			return ((ICommandBarContext)this).CommandBars;
		}
	}

	protected virtual void ActivateBars() {
		// Activating again does nothing until DeactivateBars clears the flag.
		if (isActive) {
			return;
		}
		for (int i = 0; i < CommandBars.Count; i++) {
			ICommandBar bar = CommandBars[i];
			if (bar.Visible) {
				if (!IsInActiveContext(bar)) {
					bar.Visibility = Visibility.DockedBottom;
				}
			} else {
				if (bar.Visibility != Visibility.Hidden) {
					CommandBars[i].Visible = true;
				}
			}
		}
		isActive = true;
	}

	protected virtual void DeactivateBars() {
		if (!isActive) {
			return;
		}
		isActive = false;
		foreach (ICommandBar bar in CommandBars) {
			if (!bar.Visible) {
				bar.Visibility = Visibility.Hidden;
			} else {
				if ((bar.Visibility != Visibility.DockedBottom) && !IsInActiveContext(bar)) {
					bar.Visible = false;
				}
			}
		}
	}

	#region ICommandBarContext Members

	ICommandBarCollection ICommandBarContext.CommandBars {
		get {
			if (commandBars == null) {
				commandBars = new CommandBarList();
			}
			return commandBars;
		}
	}

	string ICommandBarContext.Id {
		get {
			return contextId;
		}
		set {
			contextId = value;
		}
	}

	bool ICommandBarContext.IsActive {
		get {
			return isActive;
		}
		set {
			if (value) {
				ActivateBars();
			} else {
				DeactivateBars();
			}
		}
	}

	string ICommandBarContext.Name {
		get {
			return contextName;
		}
	}

	ICommandBarCollection ICommandBarContext.ToolsBarsLayout {
		get {
			if (toolsBarsLayout == null) {
				toolsBarsLayout = new CommandBarList();
			}
			return toolsBarsLayout;
		}
	}

	#endregion

	public virtual bool IsInActiveContext(ICommandBar bar) {
		bool flag = false;
		ICommandBarContextCollection activeContexts = ServiceManager.Commands.ActiveContexts;
		// The foreach casts each active context to DbCommandBarContext, so any other kind of
		// context in the collection throws InvalidCastException.
		foreach (DbCommandBarContext context2 in activeContexts) {
			foreach (ICommandBar bar2 in context2.CommandBars) {
				if (bar2 == bar) {
					flag = true;
					break;
				}
			}
			if (flag) {
				break;
			}
		}
		return flag;
	}

	private bool isActive;
	private string contextId;
	private string contextName;
	private ContextHost host;
	private CommandBarList commandBars;
	private CommandBarList toolsBarsLayout;
}
