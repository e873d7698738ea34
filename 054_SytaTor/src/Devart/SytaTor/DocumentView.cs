/*
 * Describes one named view of a document: its caption, image ids, command-bar and shortcut
 * contexts, the hosted control and a visibility flag. The control is attached after construction,
 * and while it implements IToolWindowControl its own shortcut context replaces the one given to
 * the constructor.
 */
using System.Windows.Forms;

using Devart.SytaTor;

namespace Devart.SytaTor
{
	public class DocumentView : IDocumentView 
	{
		#region Fields

		private string commandBarContext;
		private string caption;
		private string name;
		private string shortcutContext;
		/// <summary>
		/// The -1 defaults never survive construction, because the only constructor overwrites both
		/// image fields.
		/// </summary>
		private int imageId = -1;
		private int smallIconId = -1;

		private Control control;

		private bool visible;

		#endregion Fields

		#region Constructors

		public DocumentView(string name, string caption, string commandBarContext, string shortcutContext, int imageId, int smallIconId)
		{
			this.name = name;
			this.caption = caption;
			this.commandBarContext = commandBarContext;
			this.shortcutContext = shortcutContext;
			this.imageId = imageId;
			this.smallIconId = smallIconId;
		}

		#endregion Constructors

		#region Properties

		public string Caption
		{
			get 
			{ 
				return caption; 
			}
		}

		public string CommandBarContext
		{
			get 
			{ 
				return commandBarContext; 
			}
			set 
			{ 
				commandBarContext = value; 
			}
		}

		/// <summary>
		/// Control's context wins whenever the attached control is an IToolWindowControl; with no
		/// control or another kind, the constructor's value is returned.
		/// </summary>
		public string ShortcutContext
		{
			get 
			{ 
				if(control is IToolWindowControl)
				{
					return ((IToolWindowControl)control).ShortcutContext;
				}
				return this.shortcutContext; 
			}
		}

		public string Name
		{
			get 
			{ 
				return name; 
			}
			set 
			{ 
				name = value; 
			}
		}

		public int ImageId
		{
			get 
			{ 
				return this.imageId; 
			}
		}

		public int SmallIconId
		{
			get 
			{ 
				return this.smallIconId; 
			}
		}


		public virtual Control Control
		{
			get 
			{ 
				return control; 
			}

			set
			{
				control = value;
			}
		}

		/// <summary>
		/// Plain flag: setting it neither shows nor hides the control.
		/// </summary>
		public bool Visible
		{
			get 
			{ 
				return visible; 
			}
			set 
			{ 
				visible = value; 
			}
		}

		#endregion Properties
	}
}
