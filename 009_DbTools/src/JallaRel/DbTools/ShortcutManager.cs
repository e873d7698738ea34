using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Keeps the shortcut schemes and the contexts they apply in; the command bar service
	/// creates one. The "Global" context always stands first.
	/// </summary>
	internal class ShortcutManager : IShortcutManager
	{
		/// <summary>The Version attribute a scheme file must carry.</summary>
		internal const string Version = "1.0";

		/// <summary>The built-in schemes (name to display name); their files are never kept.</summary>
		internal static readonly Hashtable defaultSchemeNames = new Hashtable();

		public ShortcutManager()
		{
			schemes = new ShortcutSchemeCollection(this);
			contexts = new ShortcutContextCollection(this);
			contexts.Add("Global", "Global");
		}

		public IShortcutScheme ActiveScheme
		{
			get { return activeScheme; }
			set
			{
				activeScheme = value;
				foreach (ShortcutContext context in contexts)
					context.RebuildShortcutIndexes();
			}
		}

		public IShortcutSchemeCollection Schemes
		{
			get { return schemes; }
		}

		public IShortcutContextCollection Contexts
		{
			get { return contexts; }
		}

		public IShortcutContext GetActiveContext()
		{
			IWindow window = ServiceManager.IsServiceLoaded(typeof(IWindowService)) ? ServiceManager.Windows.ActiveWindow : null;
			string name = null;
			if (window is IDocumentWindow && ((IDocumentWindow)window).ActiveView != null)
				name = ((IDocumentWindow)window).ActiveView.ShortcutContext;
			else if (window != null && window.HostedControl is IToolWindowControl)
				name = ((IToolWindowControl)window.HostedControl).ShortcutContext;
			IShortcutContext context = name != null ? contexts[name] : null;
			return context != null ? context : contexts["Global"];
		}

		private ShortcutSchemeCollection schemes;
		private ShortcutContextCollection contexts;
		private IShortcutScheme activeScheme;
	}
}
