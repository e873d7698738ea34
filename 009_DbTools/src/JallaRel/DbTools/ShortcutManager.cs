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

		/// <summary>
		/// Reads the user's schemes kept in the config folder (ShortcutSchemes\*.xml, as ShortcutScheme.Save writes
		/// them). Which scheme was active is kept nowhere in the tree: the first one read becomes active when none is.
		/// </summary>
		internal void LoadShortcuts()
		{
			string folder = System.IO.Path.Combine((string)ServiceManager.Globals[Utils.ConfigRes.ConfigFolder], "ShortcutSchemes");
			if (!System.IO.Directory.Exists(folder))
				return;
			foreach (string file in System.IO.Directory.GetFiles(folder, "*.xml"))
			{
				IShortcutScheme scheme = schemes.Add(System.IO.Path.GetFileNameWithoutExtension(file), string.Empty);
				scheme.Load(false);
				if (activeScheme == null)
					ActiveScheme = scheme;
			}
		}

		private ShortcutSchemeCollection schemes;
		private ShortcutContextCollection contexts;
		private IShortcutScheme activeScheme;
	}
}
