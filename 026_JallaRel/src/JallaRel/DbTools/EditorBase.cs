using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using VelneNo.Editor;

namespace JallaRel.DbTools
{
	/// <summary>
	/// The syntax edit control of the tools' text editors: a VelneNo SyntaxEdit that knows the
	/// text editor control it belongs to, shows the editor's markers as line styles, offers the
	/// editor's popup menu and help keyword, and is where Find and Replace searches.
	/// </summary>
	internal class EditorBase : SyntaxEdit, ITextSearchProvider
	{
		/// <summary>The text editor control that owns this edit; null for a free-standing edit.</summary>
		protected TextEditorControl ownerControl;
		/// <summary>Whether the edit is an in-place one (a grid cell or property editor).</summary>
		protected bool isInplace;
		private ICommandBar popupMenu;
		private string helpKeyword;

		public EditorBase()
		{
			// The edit keeps a font of its own: its editor control reports the edit's font as its
			// own, so an inherited (ambient) font would ask the editor back.
			Font = new Font(FontFamily.GenericMonospace, 9f);
		}

		public EditorBase(TextEditorControl owner, bool inplace) : this()
		{
			ownerControl = owner;
			isInplace = inplace;
		}

		/// <summary>The owning editor, as the hints and help lookups reach it.</summary>
		public object VelneNoSynInterf
		{
			get { return ownerControl; }
		}

		public bool Readonly
		{
			get { return ReadOnly; }
			set { ReadOnly = value; }
		}

		public bool AcceptTabs { get; set; } = true;

		public void SetHelpKeyword(string keyword)
		{
			helpKeyword = keyword;
		}

		public ICommandBar GetPopupMenu()
		{
			return popupMenu;
		}

		public void SetPopupMenu(ICommandBar menu)
		{
			popupMenu = menu;
		}

		/// <summary>
		/// Shows a marker: a line-style marker gives its line the style named after the marker's
		/// type; wave lines are drawn by the edit's custom drawing from the marker list.
		/// </summary>
		public void InternalCreateMarker(TextMarker marker)
		{
			if (ownerControl != null)
				ownerControl.markers.Add(marker);
			if (marker.VelneNoMarkerType == VelneNoMarkerType.LineStyle)
			{
				marker.NativeObject = new LStyle(marker.TextSpan.Y, -1, LinesStyles.IndexOfName(marker.MarkerType.ToString()), marker.Priority, null);
				Source.LineStyles.Add(marker.NativeObject);
			}
			Invalidate();
		}

		public void InternalDeleteMarker(TextMarker marker)
		{
			if (ownerControl != null)
				ownerControl.markers.Remove(marker);
			if (marker.NativeObject != null)
				Source.LineStyles.Remove(marker.NativeObject);
			Invalidate();
		}

		/// <summary>The text position under the mouse; false when the mouse is outside the text area.</summary>
		protected bool TryGetMouseTextPosition(out Point position)
		{
			Point client = PointToClient(Control.MousePosition);
			position = ScreenToText(client);
			return ClientRectangle.Contains(client);
		}

		/// <summary>Whether a text position lies between start and end (inclusive, line by line).</summary>
		protected bool IsInRange(Point position, Point start, Point end)
		{
			if (position.Y < start.Y || position.Y > end.Y)
				return false;
			if (position.Y == start.Y && position.X < start.X)
				return false;
			return position.Y != end.Y || position.X <= end.X;
		}

		/// <summary>Moves a point into the rectangle, so a hint placed there stays visible.</summary>
		protected Point ClampToBounds(Point position, Rectangle bounds)
		{
			position.X = System.Math.Max(bounds.Left, System.Math.Min(position.X, bounds.Right - 1));
			position.Y = System.Math.Max(bounds.Top, System.Math.Min(position.Y, bounds.Bottom - 1));
			return position;
		}

		public ITextSearchProvider GetSearchTarget()
		{
			return this;
		}

		public ITextSearchProvider GetNextTarget()
		{
			return null;
		}
	}

	/// <summary>
	/// Completion arguments that also carry the code templates to offer.
	/// </summary>
	internal class CustomCompletionArgs : VelneNo.Syntax.CodeCompletionArgs
	{
		public IList Templates { get; set; }
	}
}
