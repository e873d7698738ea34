/*
 * Describes one view of a document: its name, caption, icons, command-bar context, shortcut
 * context and the hosted control, plus a visibility flag. Values are fixed in the constructor
 * except name, control, command-bar context and visibility, which callers may change later.
 */
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	internal class DocumentView : IDocumentView
	{
		#region Constructors
		public DocumentView(string name, string caption, ICommandBarContext commandBarContext, string shortcutContext, int imageId, int smallIconId)
		{
			this.name = name;
			this.caption = caption;
			this.commandBarContext = commandBarContext;
			this.shortcutContext = shortcutContext;
			this.imageId = imageId;
			this.smallIconId = smallIconId;
		}
		#endregion

		#region Private fields
		/// <summary>
		/// These -1 defaults are overwritten by the only constructor.
		/// </summary>
		int imageId = -1;
		int smallIconId = -1;
		ICommandBarContext commandBarContext;
		string shortcutContext;
		string name;
		string caption;
		Control control;
		bool visible;
		#endregion

		#region ID
		public string Caption
		{
			get
			{
				return caption;
			}
		}

		public ICommandBarContext CommandBarContext
		{
			set {commandBarContext = value;}
			get {return commandBarContext;}
		}

		/// <summary>
		/// Exposes only the context's name to IDocumentView consumers, and null when no context is
		/// set.
		/// </summary>
		string IDocumentView.CommandBarContext
		{
			get { return commandBarContext == null ? null : commandBarContext.Name; }
		}

		/// <summary>
		/// A control that is an IToolWindowControl supplies its own shortcut context, overriding
		/// the one given at construction.
		/// </summary>
		public string ShortcutContext
		{
			get
			{
				if (control is IToolWindowControl)
					return ((IToolWindowControl) control).ShortcutContext;
				else
					return shortcutContext;
			}
		}

		public string Name
		{
			get {return name;}
			set {name = value;}
		}

		public int ImageId
		{
			get {return imageId;}
		}

		public int SmallIconId
		{
			get {return smallIconId;}
		}

		public virtual Control Control
		{
			get {return control;}
			set {control = value;}
		}

		public bool Visible
		{
			get {return visible;}
			set {visible = value;}
		}

		#endregion ID
	}
}
