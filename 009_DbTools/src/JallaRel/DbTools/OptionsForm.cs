using System;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	// Written from their callers (OptionService and the option pages of the Delphi-style unit Options.pas).

	/// <summary>A page registered with OptionService.RegisterOptionPage, created when the dialog first shows it.</summary>
	internal class OptionPageInfo
	{
		public readonly Guid ModuleId;
		public readonly string ParentId, Id, DisplayName, HelpKeyword;
		public readonly int Position;

		public OptionPageInfo(Guid moduleId, string parentId, string id, string displayName, string helpKeyword, int position)
		{
			ModuleId = moduleId; ParentId = parentId; Id = id; DisplayName = displayName; HelpKeyword = helpKeyword; Position = position;
		}
	}

	/// <summary>Stands for a registered option group until its module creates it.</summary>
	internal class OptionGroupInfo
	{
		public readonly Guid ModuleId;
		public readonly string Id;

		public OptionGroupInfo(Guid moduleId, string id)
		{
			ModuleId = moduleId; Id = id;
		}
	}

	/// <summary>The Delphi names of the indent styles.</summary>
	internal static class IndentMode
	{
		public const IndentStyle isNone = IndentStyle.None, isBlock = IndentStyle.Block, isSmart = IndentStyle.Smart;
	}

	/// <summary>The Delphi names of the parts of a text element the font page lets one change.</summary>
	internal static class TextEditorTextElementCtrl
	{
		public const TextElementControls tecForeColor = TextElementControls.ForeColor, tecBackColor = TextElementControls.BackColor,
			tecFontStyle = TextElementControls.Styles;
	}

	/// <summary>
	/// The options dialog: the registered pages in a tree under their parent folders (by position, then name);
	/// a page is created by its module (the option service for its own pages) when first selected. OK validates
	/// and applies every created page, Cancel discards their changes.
	/// </summary>
	internal class OptionsForm : Form
	{
		private readonly TreeView tree = new TreeView();
		private readonly Panel pageArea = new Panel();
		private readonly ArrayList pages = new ArrayList();

		public OptionsForm()
		{
			Text = "Options";
			Width = 640; Height = 440;
			StartPosition = FormStartPosition.CenterParent;
			Button ok = new Button(), cancel = new Button();
			ok.Text = "OK"; ok.DialogResult = DialogResult.OK;
			cancel.Text = "Cancel"; cancel.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom; buttons.Height = 34; buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Controls.Add(cancel); buttons.Controls.Add(ok);
			tree.Dock = DockStyle.Left; tree.Width = 180; tree.HideSelection = false;
			pageArea.Dock = DockStyle.Fill;
			Controls.Add(pageArea); Controls.Add(tree); Controls.Add(buttons);
			AcceptButton = ok; CancelButton = cancel;
			tree.AfterSelect += delegate(object sender, TreeViewEventArgs e) { ShowPage(e.Node); };

			OptionService service = ServiceManager.Options as OptionService;
			if (service != null && service.PagesInfo != null)
				FillTree(service.PagesInfo.Values);
		}

		internal TreeView Tree
		{
			get { return tree; }
		}

		private void FillTree(ICollection infos)
		{
			ArrayList sorted = new ArrayList(infos);
			sorted.Sort(new Comparer());
			foreach (OptionPageInfo info in sorted)
			{
				TreeNode[] found = tree.Nodes.Find(info.ParentId, false);
				TreeNode folder = found.Length > 0 ? found[0] : tree.Nodes.Add(info.ParentId, info.ParentId);
				folder.Nodes.Add(info.Id, info.DisplayName).Tag = info;
			}
			tree.ExpandAll();
		}

		private class Comparer : IComparer
		{
			public int Compare(object x, object y)
			{
				OptionPageInfo a = (OptionPageInfo)x, b = (OptionPageInfo)y;
				int result = string.Compare(a.ParentId, b.ParentId, StringComparison.Ordinal);
				if (result == 0)
					result = (a.Position < 0 ? int.MaxValue : a.Position).CompareTo(b.Position < 0 ? int.MaxValue : b.Position);
				return result != 0 ? result : string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCulture);
			}
		}

		private void ShowPage(TreeNode node)
		{
			OptionPageInfo info = node.Tag as OptionPageInfo;
			if (info == null)
				return;
			if (!pageArea.Controls.ContainsKey(info.Id))
			{
				IOptionProvider provider = (info.ModuleId == Guid.Empty || ServiceManager.Modules == null)
					? ServiceManager.Options as IOptionProvider : ServiceManager.Modules[info.ModuleId] as IOptionProvider;
				IOptionPage page = provider != null ? provider.CreateOptionPage(info.Id) : null;
				Control control = page as Control;
				if (control == null)
					return;
				control.Name = info.Id;
				control.Dock = DockStyle.Fill;
				page.LoadToControls();
				pages.Add(page);
				pageArea.Controls.Add(control);
			}
			foreach (Control control in pageArea.Controls)
				control.Visible = control.Name == info.Id;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (DialogResult == DialogResult.OK)
			{
				foreach (IOptionPage page in pages)
				{
					try
					{
						page.ValidateControls();
					}
					catch (Exception ex)
					{
						MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						e.Cancel = true;
						return;
					}
				}
				foreach (IOptionPage page in pages)
					page.ApplyChanges();
			}
			else
			{
				foreach (IOptionPage page in pages)
					page.DiscardChanges();
			}
		}
	}
}
