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

/// <summary>
/// Describes one output pane. Its name is the key in OutputService's pane table and also the
/// registry subkey name under which its per-user state is stored.
/// </summary>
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

	public bool IsFlagged2()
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
		// The icon is fetched lazily on first request. An IconIndex below zero means there is no
		// shared image, so the result stays null unless SetIcon supplied one.
		if (Icon == null && IconIndex >= 0)
			Icon = ServiceManager.Images.GetImage(IconIndex);

		return Icon; 
	}

	public void SetIcon(Image icon)
	{
		// The pane owns its icon, so replacing it disposes the previous image. Callers must not
		// keep using an image once it has been handed in here.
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

/// <summary>
/// Pane definitions come from the machine-wide registry and are cached in a stream. Per-user
/// visibility and the active pane are stored under the current user's registry key.
/// </summary>
internal class OutputService : IOutputService, ICacheable
{
	internal const string OutputSubKey = "Output";

	protected Hashtable panes = new Hashtable();
	protected ArrayList OrderedPanes = new ArrayList();
	protected IToolWindow ToolWindow = null;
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

	private void LoadReg()
	{
		RegistryKey root = null;
		// Read-only access to the machine hive. A missing key or one that cannot be read leaves
		// the pane table empty.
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
						string name = paneName;
						// IconId is read as a string and parsed. A non-numeric value throws, and
						// the catch below skips just that pane.
						int iconId = int.Parse(paneRoot.GetValue("IconId", "-1") as string);
						// ShowTime and Position must be DWORD values. If either is stored as
						// another type, the cast throws and the pane is skipped.
						int showTime = (int)paneRoot.GetValue("ShowTime", 0);
						int position = (int)paneRoot.GetValue("Position", -1);
						string caption = MiscUtils.GetStringResource(paneRoot, "Name", name);

						// Assigning through the indexer means a repeated name replaces the earlier
						// entry instead of throwing.
						panes[name] = CreateOutputPane(name, caption, iconId, position, showTime != 0);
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
	/// Insertion sort into OrderedPanes by Position. Negative positions go to the end. Equal
	/// positions keep arrival order, e.g. positions 2, 0, 2 give 0, 2, 2 with the first 2 still
	/// first. Nothing clears OrderedPanes here, so callers start from an empty list.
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
							// The value is saved as bool.ToString() ("True"/"False"). A missing
							// value yields a boxed bool whose "as string" is null, so Parse throws
							// and the pane keeps its current visibility.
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
	/// The field order here must match LoadPane exactly: name, caption, position, icon index,
	/// show-time, image.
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
		// Caption is read from the stream, so it is not looked up again through the registry
		// resource.
		pane.SetIcon(StreamHelper.ReadImage(stream));

		return pane;
	}


	#region IOutputService Members

	public virtual string ActivePane
	{
		get { return null;	}
		set {}
	}

	public virtual IWindow Window
	{
		get { return ToolWindow; }
	}

	public virtual object GetPane(string paneName)
	{
		// Checked because Hashtable's indexer throws on a null key.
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

	/// <summary>
	/// Initialize runs only once per instance, however many times the cache is reloaded.
	/// </summary>
	public virtual void LoadFromCache(Stream stream)
	{
		if (!_loaded)
		{
			_loaded = true;
			Initialize();
		}

		int count = StreamHelper.ReadInt(stream);
		for (int i = 0; i < count; i++)
		{
			OutputPane pane = LoadPane(stream);
			// Add throws on a duplicate name, unlike the indexer used in LoadReg, so the stream
			// must hold unique names.
			panes.Add(pane.GetName(), pane);
		}

		SortPanes();
	}

	public virtual void SaveToCache(Stream stream)
	{
		// The cache is built from a fresh registry read, and everything is released once written.
		// The service is therefore empty after saving until LoadFromCache runs.
		LoadReg();

		ICollection panes = this.panes.Values;
		StreamHelper.WriteInt(stream, panes.Count);
		foreach (OutputPane pane in panes)
			SavePane(pane, stream);

		DiscardLoadedData();
	}

	#endregion
}
