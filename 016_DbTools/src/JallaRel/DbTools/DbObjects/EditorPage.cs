using System;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Base class for all database object editor pages.
	/// </summary>
	public class EditorPage : UserControl
	{
		/// <summary>
		/// Create new editor page.
		/// </summary>
		/// <param name="editor">Parent editor.</param>
		public EditorPage(DbObjectEditor editor)
			: base()
		{
            Font = WinUtils.FontTahoma;
			this.editor = editor;
			loading = true;
		}

		/// <summary>
		/// Is page valid for apply changes.
		/// </summary>
		public bool Valid
		{
			get
			{
				return valid;
			}
			set
			{
				valid = value;
			}
		}

		/// <summary>
		/// Page ID.
		/// </summary>
		public virtual string Id
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Editor is loading.
		/// </summary>
		public bool Loading
		{
			get { return loading; }
			set { loading = value; }
		}

		/// <summary>
		/// Page has selected object.
		/// </summary>
		public virtual bool HasSelectedObject
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Page selected object.
		/// </summary>
		public virtual object SelectedObject
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Database changed handler.
		/// </summary>
		public event EventHandler DbObjectChanged;

		/// <summary>
		/// Prepare page before apply changes.
		/// </summary>
		public virtual void BeforeApplyChanges()
		{
		}

		/// <summary>
		/// Prepare page after apply changes.
		/// </summary>
		public virtual void AfterApplyChanges()
		{
		}

		/// <summary>
		/// Load database object to page controls.
		/// </summary>
		public virtual void LoadToControls(DbObject localObject)
		{
            // Initialized is computed from the previous LocalObject before it is replaced, so it
            // is true only when a page reloads an object over a login equivalent to the one it
            // already showed. The first load always leaves it false.
            initialized = LocalObject != null && LocalObject.ConnectionSupport.LoginEquivalentTo(localObject.ConnectionSupport.ConnectionString);
            localObject2 = localObject;
        }

		/// <summary>
		/// Initializes controls with database object values.
		/// </summary>
		public virtual void UpdateControls()
		{
		}

		public virtual Control CheckStartFocus(Control startFocus)
		{
			// Focus is attempted only when the control can take it, so a hidden or disabled start
			// control is passed back without error.
			if (startFocus != null && startFocus.CanFocus) startFocus.Focus();
			return startFocus;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Loading stays true from construction until the control's Load event, so handlers can
			// ignore control events fired while the page is first built.
			loading = false;
		}

		protected DbObject GetDbObject()
		{
			return editor.GetDbObject();
		}

		protected virtual void OnDbObjectChanged()
		{
			// The event is raised with this page as sender and no extra data.
			if (DbObjectChanged != null) DbObjectChanged(this, EventArgs.Empty);
		}

		protected DbObjectEditor editor;

		protected bool loading;

        protected bool Initialized { get { return initialized; } }

        protected DbObject LocalObject { get { return localObject2; } }

        private DbObject localObject2;

        private bool valid;
        private bool initialized;
    }
}
