/*
 * Keeps the shell's output panes and the text written to them. OutputService holds pane
 * definitions in a case-insensitive table and a display-ordered list. SaveToCache reads them from
 * the machine registry into a stream and LoadFromCache rebuilds them from it, while LoadPaneState
 * and SavePaneState keep each user's pane visibility and active pane. The base output methods do
 * nothing; AppOutputService overrides them to append to LogOutputPane buffers on the UI thread,
 * and OutputWindowControl shows the active pane's text with a list for switching.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32;
using Microsoft.CSharp;
using Devart.SytaTor;
using JallaRel.DbTools.Controls;
using Devart.SytaTor.Utils;
using JallaRel.Data;

internal class OutputPane : IDisposable
{
	protected OutputService Owner = null;
	protected string Name = string.Empty;
	protected string CaptionText = string.Empty;
	protected int IconIndex = -1;
	protected int Position = -1;
	protected bool ShowTime = false;
	protected bool IsFlagged = false;
	protected bool IsVisible = true;
	protected Image Icon = null;

	public OutputPane(OutputService output, string name, string caption, int iconIndex, int position, bool showTime)
	{
		Owner = output;
		Name = name;
		CaptionText = caption;
		IconIndex = iconIndex;
		Position = position;
		ShowTime = showTime;
	}

	public string GetName()
	{
		return Name;
	}

	public virtual string Caption
	{
		get { return CaptionText; }
	}

	public int GetIconIndex()
	{
		return IconIndex;
	}

	public bool GetShowTime()
	{
		return ShowTime;
	}

	public int GetPosition()
	{
		return Position;
	}

	public bool GetFlagged()
	{
		return IsFlagged;
	}

	public void SetFlagged(bool flagged)
	{
		IsFlagged = flagged;
	}

	public virtual bool Visible
	{
		get { return IsVisible; }
		set { IsVisible = value; }
	}

	public OutputService GetOwner()
	{
		return Owner;
	}

	public Image GetIcon()
	{
		// The icon is fetched by index on first use and kept; a negative index gives no icon.
		if (Icon == null && IconIndex >= 0)
			Icon = ServiceManager.Images.GetImage(IconIndex);

		return Icon; 
	}

	public void SetIcon(Image icon)
	{
		// The pane owns its image: a replaced icon is disposed here and the current one in
		// Dispose.
		if (Icon != null)
			Icon.Dispose();

		Icon = icon;
	}

	public virtual void Dispose()
	{
		if (Icon != null)
		{
			Icon.Dispose();
			Icon = null;
		}
	}
}

internal class OutputService : IOutputService, ICacheable
{
	internal const string OutputSubKey = "Output";

	// Keyed as the registry's names are, without regard to case (Mono hands subkey names back in lower case).
	protected Hashtable panes = new Hashtable(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// Display order, filled by SortPanes and AddPane and emptied by DiscardLoadedData.
	/// </summary>
	protected ArrayList OrderedPanes = new ArrayList();
	protected IToolWindow ToolWindow = null;
	/// <summary>
	/// Makes Initialize run only on the first LoadFromCache.
	/// </summary>
	private bool _loaded = false;

	public OutputService()
	{
	}

	protected virtual OutputPane CreateOutputPane(string name, string caption, int iconIndex, int position, bool showTime)
	{
		return new OutputPane(this, name, caption, iconIndex, position, showTime);
	}

	protected virtual void Initialize()
	{
	}

	/// <summary>
	/// Reads one pane per subkey of the machine key: a registry failure for a single pane skips
	/// just that pane, and a missing root key returns before sorting.
	/// </summary>
	private void LoadReg()
	{
		RegistryKey root = null;
		try { root = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + OutputSubKey, false); }
		catch (Exception e) { }

		if (root == null)
			return;

		string[] paneNames = null;
		try { paneNames = root.GetSubKeyNames(); }
		catch (Exception e) { }

		try
		{
			if (paneNames != null)
			{
				foreach (string paneName in paneNames)
				{
					RegistryKey paneRoot = null;
					try { paneRoot = root.OpenSubKey(paneName, false); }
					catch (Exception e) { }
					
					if (paneRoot == null)
						continue;
						
					try
					{
						// IconId is read as a string and ShowTime and Position as integers; a
						// value of another type makes the parse or cast throw, and the pane is
						// skipped.
						int iconId = int.Parse(paneRoot.GetValue("IconId", "-1") as string);
						int showTime = (int)paneRoot.GetValue("ShowTime", 0);
						int position = (int)paneRoot.GetValue("Position", -1);
						string caption = MiscUtils.GetStringResource(paneRoot, "Name", paneName);

						// The pane table ignores case, so subkeys that differ only in case map to
						// one entry and the later one is kept.
						panes[paneName] = CreateOutputPane(paneName, caption, iconId, position, showTime != 0);
					}
					catch (Exception e) { }
					finally { paneRoot.Close(); }
				}
			}
		}
		finally
		{
			root.Close();
		}

		SortPanes();
	}

	/// <summary>
	/// Inserts each pane from the table into OrderedPanes in table order: a negative position is
	/// appended, and any other goes after every listed pane whose position is not greater, negative
	/// ones included. With A(0) and B(-1) listed, C(2) goes after B.
	/// </summary>
	private void SortPanes()
	{
		ICollection panes = this.panes.Values;
		
		foreach (OutputPane pane in panes)
		{
			// Figure out position according to positioning constraints
			int i = 0;
			if (pane.GetPosition() < 0)
				i = OrderedPanes.Count;
			else
			{
				while (i < OrderedPanes.Count && pane.GetPosition() >= ((OutputPane)OrderedPanes[i]).GetPosition())
					i++;
			}
			OrderedPanes.Insert(i, pane);
		}
	}

	protected void LoadPaneState()
	{
		RegistryKey root = null;
		try { root = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + OutputSubKey, false); }
		catch (Exception e) { return; }

		string activePaneName = null;
		if (root != null)
		{
			try
			{
				// Load properties per each dockable pane
				foreach (OutputPane pane in panes.Values)
				{
					RegistryKey paneRoot = null;
					try { paneRoot = root.OpenSubKey(pane.GetName()); }
					catch (Exception e) { continue; }
					
					if (paneRoot == null)
						continue;
						
					try
					{
						try
						{
							// SavePaneState writes True or False; a missing value comes back as a
							// boxed bool, so the as-cast gives null, bool.Parse throws and the
							// pane keeps its current visibility.
							pane.Visible = bool.Parse(paneRoot.GetValue("Visible", true) as string);
						}
						catch (Exception e) { }
					}
					finally { paneRoot.Close(); }
				}

				try
				{
					// Read in active pane
					activePaneName = root.GetValue("ActivePane") as string;
				}
				catch (Exception e) {}
			}
			finally
			{
				root.Close();
			}
		}

		// Get active pane
		if (GetPane(activePaneName) == null && OrderedPanes.Count > 0)
			activePaneName = ((OutputPane)OrderedPanes[0]).GetName();

		// The base setter ignores this; AppOutputService stores the name and refreshes the window.
		ActivePane = activePaneName;
	}

	protected void SavePaneState()
	{
		RegistryKey root = null;
		try { root = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + OutputSubKey); }
		catch (Exception e) { }

		if (root != null)
		{
			try
			{
				// Save properties per each dockable pane
				foreach (OutputPane pane in panes.Values)
				{
					RegistryKey paneRoot = null;
					try { paneRoot = root.CreateSubKey(pane.GetName()); }
					catch (Exception e) { }

					if (paneRoot == null)
						continue;

					try
					{
						try
						{
							paneRoot.SetValue("Visible", pane.Visible.ToString());
						}
						catch (Exception e) { }
					}
					finally { paneRoot.Close(); }
				}

				// Save active pane
				try
				{
					// With no active pane nothing is written, so a previously saved name stays.
					if (ActivePane != null)
						root.SetValue("ActivePane", ActivePane);
				}
				catch (Exception e) {}
			}
			finally
			{
				root.Close();
			}
		}
	}

	/// <summary>
	/// LoadPane reads these fields back in this order, so the two must change together.
	/// </summary>
	protected virtual void SavePane(OutputPane pane, Stream stream)
	{
		StreamHelper.WriteString(stream, pane.GetName());
		StreamHelper.WriteString(stream, pane.Caption);
		StreamHelper.WriteInt(stream, pane.GetPosition());
		StreamHelper.WriteInt(stream, pane.GetIconIndex());
		StreamHelper.WriteBool(stream, pane.GetShowTime());
		StreamHelper.WriteImage(stream, pane.GetIcon());
	}

	protected virtual OutputPane LoadPane(Stream stream)
	{
		OutputPane pane = null;

		string paneName = StreamHelper.ReadString(stream);
		string caption = StreamHelper.ReadString(stream);
		int position = StreamHelper.ReadInt(stream);
		int iconIndex = StreamHelper.ReadInt(stream);
		bool showTime = StreamHelper.ReadBool(stream);

		pane = CreateOutputPane(paneName, caption, iconIndex, position, showTime);
		pane.SetIcon(StreamHelper.ReadImage(stream));

		return pane;
	}


	#region IOutputService Members

	public virtual string ActivePane
	{
		// The base service keeps no active pane: the getter returns null and the setter ignores
		// the value.
		get { return null;	}
		set {}
	}

	public virtual IWindow Window
	{
		get { return ToolWindow; }
	}

	public virtual object GetPane(string paneName)
	{
		// Checked first because a Hashtable throws on a null key; an unknown name gives null.
		if (paneName == null)
			return null;

		return panes[paneName];
	}

	public virtual void OutputString(string paneName, string text)
	{
		OutputString(paneName, text, false);
	}

	public virtual void OutputString(string paneName, string text, bool activatePane)
	{
	}

	public virtual void OutputErrorString(string paneName, string text, IError error)
	{
	}

	public virtual void Clear(string paneName)
	{
	}

	public virtual void SetScroll(string paneName, bool enabled)
	{
	}

	/// <summary>A pane the installer did not register is added after the others; a registered one keeps its entry.</summary>
	public virtual void AddPane(string paneName, string caption, int iconIndex, bool showTime)
	{
		// A position of -1, and appending to OrderedPanes without re-sorting, put the new pane
		// last.
		if (GetPane(paneName) == null)
			OrderedPanes.Add(panes[paneName] = CreateOutputPane(paneName, caption, iconIndex, -1, showTime));
	}

	public virtual void Unload()
	{
		ToolWindow = null;
		DiscardLoadedData();
	}

	#endregion

	#region ICacheable Members

	public virtual void DiscardLoadedData()
	{
		OrderedPanes.Clear();
		foreach (OutputPane pane in panes.Values)
		{
			pane.Dispose();
		}

		panes.Clear();
	}

	public virtual void LoadFromCache(Stream stream)
	{
		// Initialize runs before any pane is read; for AppOutputService it creates the tool
		// window.
		if (!_loaded)
		{
			_loaded = true;
			Initialize();
		}

		// The stream holds a count followed by that many panes in SavePane's layout; Hashtable.Add
		// throws on a name already present.
		int count = StreamHelper.ReadInt(stream);
		for (int i = 0; i < count; i++)
		{
			OutputPane pane = LoadPane(stream);
			panes.Add(pane.GetName(), pane);
		}

		SortPanes();
	}

	public virtual void SaveToCache(Stream stream)
	{
		// Pane definitions come fresh from the registry, are written as a count followed by each
		// pane, and are then discarded, so after this call the service holds no panes until
		// LoadFromCache runs.
		LoadReg();

		ICollection panes = this.panes.Values;
		StreamHelper.WriteInt(stream, panes.Count);
		foreach (OutputPane pane in panes)
			SavePane(pane, stream);

		DiscardLoadedData();
	}

	#endregion
}

/// <summary>
/// The shell's output service: each pane (LogOutputPane) keeps the text written to it, and the output tool window
/// shows the active pane's text, with the panes to choose from in its list.
/// </summary>
internal sealed class AppOutputService : OutputService
{
	private delegate void OutputStringHandler(string paneName, string text, bool activatePane);

	private string activePane = null;

	/// <summary>
	/// The panes are read from the machine registry (the installer's entries) through the service's cache, which
	/// also runs Initialize; then the user's active pane.
	/// </summary>
	public AppOutputService()
	{
		using (MemoryStream cache = new MemoryStream())
		{
			SaveToCache(cache);
			// Writing left the position at the end; rewinding lets LoadFromCache read from the
			// start.
			cache.Position = 0;
			LoadFromCache(cache);
		}
		// Runs after the panes are loaded so it can set their visibility and choose the active
		// pane from among them.
		LoadPaneState();
	}

	protected override OutputPane CreateOutputPane(string name, string caption, int iconIndex, int position, bool showTime)
	{
		return new LogOutputPane(this, name, caption, iconIndex, position, showTime);
	}

	/// <summary>
	/// Creates the output tool window; its control is made when the window is first shown.
	/// </summary>
	protected override void Initialize()
	{
		ToolWindow = ServiceManager.Windows.CreateToolWindow(delegate { return new OutputWindowControl(this); }, ConfigRes.Output, null, ConfigRes.OutputWindowId);
	}

	internal ArrayList Panes
	{
		get { return OrderedPanes; }
	}

	private OutputWindowControl WindowControl
	{
		// Null until the tool window has created its control, so earlier ActivePane changes only
		// store the name, and the control shows that pane when it is built.
		get { return ToolWindow != null && ToolWindow.IsControlCreated ? ToolWindow.HostedControl as OutputWindowControl : null; }
	}

	public override string ActivePane
	{
		get { return activePane; }
		set
		{
			activePane = value;
			if (WindowControl != null)
				WindowControl.ShowPane(GetPane(value) as LogOutputPane);
		}
	}

	/// <summary>
	/// Text for a pane the registry does not list is dropped. Calls from worker threads are passed to the UI thread.
	/// </summary>
	public override void OutputString(string paneName, string text, bool activatePane)
	{
		Control marshal = ServiceManager.MarshalingControl;
		if (marshal != null && marshal.InvokeRequired)
		{
			// BeginInvoke posts the same call to the UI thread and returns without waiting.
			marshal.BeginInvoke(new OutputStringHandler(OutputString), new object[] { paneName, text, activatePane });
			return;
		}

		LogOutputPane pane = GetPane(paneName) as LogOutputPane;
		if (pane == null)
			return;

		// The time prefix needs both the pane's ShowTime flag and the Common option ShowEventTime.
		if (pane.GetShowTime() && ((CommonOptionGroup)ServiceManager.Options.GetOptionGroup("Common")).ShowEventTime)
			pane.GetTextBuffer().Append(DateTime.Now.ToLongTimeString()).Append(' ');
		pane.GetTextBuffer().Append(text).Append(Environment.NewLine);

		// Re-assigning the already active pane refreshes the window's text with the new line;
		// other panes switch only when asked to.
		if (activatePane || string.Compare(paneName, activePane, true) == 0)
			ActivePane = paneName;
	}

	public override void OutputErrorString(string paneName, string text, IError error)
	{
		OutputString(paneName, text, false);
	}

	public override void Clear(string paneName)
	{
		LogOutputPane pane = GetPane(paneName) as LogOutputPane;
		if (pane == null)
			return;

		// Setting Length to zero empties the shared builder in place.
		pane.GetTextBuffer().Length = 0;
		if (string.Compare(paneName, activePane, true) == 0)
			ActivePane = paneName;
	}

	public override void Unload()
	{
		// State is saved first because the base Unload discards the panes that SavePaneState
		// walks.
		SavePaneState();
		base.Unload();
	}
}

/// <summary>
/// The output tool window: the list of panes and the read-only text of the chosen one.
/// </summary>
internal class OutputWindowControl : ToolWindowControl
{
	private readonly AppOutputService service;
	private readonly ComboBox paneList = new ComboBox();
	private readonly TextBox text = new TextBox();

	public OutputWindowControl(AppOutputService service)
	{
		this.service = service;

		text.Dock = DockStyle.Fill;
		text.Multiline = true;
		text.ReadOnly = true;
		text.ScrollBars = ScrollBars.Both;
		text.WordWrap = false;
		paneList.Dock = DockStyle.Top;
		paneList.DropDownStyle = ComboBoxStyle.DropDownList;
		paneList.DisplayMember = "Caption";
		// The list is filled once from the ordered panes when the control is built.
		foreach (OutputPane pane in service.Panes)
			paneList.Items.Add(pane);
		paneList.SelectedIndexChanged += delegate
		{
			OutputPane pane = paneList.SelectedItem as OutputPane;
			// The name check skips selections that ShowPane makes for the pane that is already
			// active, so the service is not set again.
			if (pane != null && string.Compare(pane.GetName(), service.ActivePane, true) != 0)
				service.ActivePane = pane.GetName();
		};
		// The filling text box is added before the list, so the top-docked list takes its strip
		// first and the text box gets the rest.
		Controls.Add(text);
		Controls.Add(paneList);

		ShowPane(service.GetPane(service.ActivePane) as LogOutputPane);
	}

	/// <summary>
	/// Shows the pane's text scrolled to its end.
	/// </summary>
	public void ShowPane(LogOutputPane pane)
	{
		paneList.SelectedItem = pane;
		// A null pane shows empty text; the caret then moves to the end, and ScrollToCaret brings
		// the last lines into view.
		text.Text = pane == null ? string.Empty : pane.GetTextBuffer().ToString();
		text.SelectionStart = text.TextLength;
		text.ScrollToCaret();
	}
}
