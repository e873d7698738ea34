using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Where a file filter of FilterSettings is offered: in the open dialog, the save dialog or both.
/// </summary>
[Flags]
internal enum FilterUsage
{
	None = 0,
	Open = 1,
	Save = 2
}

/// <summary>
/// An entry of the new-item catalog, read from the registry key named by its identifier.
/// </summary>
internal class ItemFactoryData
{
	public string Identifier;
	public string DisplayName;
	public string Description;
	public int DisplayOrder = int.MaxValue;
	public Guid FactoryId;
}

/// <summary>
/// A new-item entry that creates a file: from a template file (Identifier is its path), from a
/// snippet, or empty under FileName ("{0}" stands for the number of the new file).
/// </summary>
internal sealed class FileFactoryData : ItemFactoryData
{
	public string FileName;
	public bool IsTemplate;
	public bool IsSnippet;
}

/// <summary>
/// Orders catalog entries by DisplayOrder, then by DisplayName.
/// </summary>
internal sealed class FactorySortComparer : IComparer
{
	public int Compare(object x, object y)
	{
		ItemFactoryData a = (ItemFactoryData)x, b = (ItemFactoryData)y;
		int result = a.DisplayOrder.CompareTo(b.DisplayOrder);
		return result != 0 ? result : string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture);
	}
}

namespace Devart.SytaTor
{
	/// <summary>
	/// Names the text of an option property: a static string property of a resource class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class StringResourceAttribute : Attribute
	{
		private readonly Type resourceType;
		private readonly string name;

		public StringResourceAttribute(Type resourceType, string name)
		{
			this.resourceType = resourceType;
			this.name = name;
		}

		public string Text
		{
			get
			{
				PropertyInfo property = resourceType.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				return property == null ? name : (string)property.GetValue(null, null);
			}
		}
	}
}

namespace Devart.SytaTor.App.StartPage
{
	/// <summary>
	/// A label of the start page whose background its owner paints (PaintBackground).
	/// </summary>
	public class CustomLabel : Label
	{
		public event PaintEventHandler PaintBackground;

		public CustomLabel()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (PaintBackground != null)
				PaintBackground(this, e);
			else
				base.OnPaintBackground(e);
		}
	}
}

/// <summary>
/// A page of the options dialog: its tree node, its registration item and, once the page was
/// asked for, the page the module created (or the failure to create it).
/// </summary>
internal sealed class OptionPageNode
{
	public readonly PriorityNode item;
	public readonly TreeNode treeNode;
	public bool isEnable;
	public IOptionPage controlProvider;
	public Control pageControl;
	public bool hasPageControlFailure;

	public OptionPageNode(PriorityNode item, TreeNode treeNode)
	{
		this.item = item;
		this.treeNode = treeNode;
	}
}

/// <summary>
/// The drop-down list of the undo/redo buttons: moving over an item selects it with all items
/// above it, the line below tells how many actions that is, a click takes them (ItemClick).
/// </summary>
internal sealed class ListBoxInfoControl : UserControl
{
	private const int MaxVisibleItems = 12;
	private readonly ListBox list = new ListBox();
	private readonly Label info = new Label();

	public event EventHandler ItemClick;

	public ListBoxInfoControl()
	{
		list.Dock = DockStyle.Fill;
		list.SelectionMode = SelectionMode.MultiSimple;
		list.IntegralHeight = false;
		info.Dock = DockStyle.Bottom;
		info.Height = 18;
		list.MouseMove += delegate(object sender, MouseEventArgs e) { SelectedIndex = list.IndexFromPoint(e.Location); };
		list.Click += delegate(object sender, EventArgs e)
		{
			if (SelectedIndex >= 0 && ItemClick != null)
				ItemClick(this, e);
		};
		Controls.Add(list);
		Controls.Add(info);
	}

	/// <summary>True for the undo list, false for the redo list (only the info text differs).</summary>
	public bool Undo { get; set; }

	public ListBox.ObjectCollection Items
	{
		get { return list.Items; }
	}

	/// <summary>The last of the selected items: items 0..SelectedIndex are taken; -1 for none.</summary>
	public int SelectedIndex
	{
		get { return list.SelectedIndices.Count - 1; }
		set
		{
			list.BeginUpdate();
			list.ClearSelected();
			for (int i = 0; i <= value && i < list.Items.Count; i++)
				list.SetSelected(i, true);
			list.EndUpdate();
			int count = Math.Max(0, value + 1);
			info.Text = string.Format(Undo ? "Undo {0} action(s)" : "Redo {0} action(s)", count);
		}
	}

	/// <summary>The height that shows up to 12 items and the info line.</summary>
	public int VisibleHeight
	{
		get { return Math.Min(Math.Max(1, list.Items.Count), MaxVisibleItems) * list.ItemHeight + info.Height + 4; }
	}
}
