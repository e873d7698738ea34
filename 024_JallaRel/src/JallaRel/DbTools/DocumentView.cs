/*
 * Holds the descriptive data for one document view: name, caption, command bar and shortcut
 * contexts, image and small icon ids, the hosted control and a visibility flag. The caption, image
 * ids and constructor shortcut context are fixed at construction, while name, command bar context,
 * control and visibility have setters. Only the shortcut context is worked out on read, from the
 * hosted control when it implements IToolWindowControl.
 */
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	class DocumentView : IDocumentView
	{
		public DocumentView(string name, string caption, 
			ICommandBarContext commandBarContext, string shortcutContext, int imageId, int smallIconId)
		{
			m_Name = name;
			m_Caption = caption;

			m_CommandBarContext = commandBarContext;
			m_ShortcutContext = shortcutContext;

			m_ImageId = imageId;
			m_SmallIconId = smallIconId;
		}

		private string m_Name;
		private string m_Caption;

		public string Caption 
		{
			get
			{
				return m_Caption;
			}
		}

		private ICommandBarContext m_CommandBarContext;

		public ICommandBarContext CommandBarContext 
		{
			get
			{
				return m_CommandBarContext;
			}
			set 
			{
				m_CommandBarContext = value;
			}
		}

		private string m_ShortcutContext;

		public string ShortcutContext
		{
			get
			{
				// The hosted control's own shortcut context wins over the one passed to the
				// constructor, so assigning Control can change what this property returns.
				if (m_Control is IToolWindowControl) 
				{
					return ((IToolWindowControl)m_Control).ShortcutContext;
				}
				else
				{
					return m_ShortcutContext;
				}
			}
		}

		public string Name 
		{
			get
			{
				return m_Name;
			}
			set 
			{
				m_Name = value;
			}
		}

		private int m_ImageId = -1;

		public int ImageId 
		{
			get
			{
				return m_ImageId;
			}
		}

		private int m_SmallIconId = -1;

		public int SmallIconId
		{
			get
			{
				return m_SmallIconId;
			}
		}

		private Control m_Control;

		public virtual Control Control 
		{
			get 
			{
				return m_Control;
			}
			set 
			{
				m_Control = value;
			}
		}

		private bool m_Visible = false;

		public bool Visible 
		{
			get
			{
				return m_Visible;
			}
			set 
			{
				m_Visible = value;
			}
		}
	}
}
