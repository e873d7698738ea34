using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Data;
using JallaRel.XBars;
using JallaRel.XGrid;
using JallaRel.XUtils;
using JallaRel.XGrid.Configuration;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Security
{
    /// <summary>
    /// Base class for all database security editor pages.
    /// </summary>
    public abstract class SecurityEditorPage : EditorPage
    {
        /// <summary>
        /// Create new security editor page.
        /// </summary>
        /// <param name="editor">Parent editor.</param>
        public SecurityEditorPage(DbObjectEditor editor) : base(editor) { }

        /// <summary>
        /// Hierarchy utility.
        /// </summary>
        protected HierarchyBase Hierarchy { get { return ((DbSecurityEditor)editor).Hierarchy; } }

        /// <summary>
        /// Has page changed.
        /// </summary>
        protected bool wasChanged;

        /// <summary>
        /// Has page changed.
        /// </summary>
        protected virtual bool WasChanged
        {
            get
            {
                return wasChanged;
            }
            set
            {
				wasChanged = value;
				// Only a transition to true raises DbObjectChanged; clearing the flag after apply
				// stays silent so listeners are not told of a change.
				if (wasChanged) OnDbObjectChanged();
            }
        }

        public override void LoadToControls(DbObject localObject)
        {
            base.LoadToControls(localObject);
			// The controls now show the stored values, so the dirty flag is cleared on every load.
			wasChanged = false;
        }

        public virtual void Unload()
        {
        }

        /// <summary>
        /// Unlike the base page, security pages never move focus; the control is returned
        /// untouched.
        /// </summary>
        public override Control CheckStartFocus(Control startFocus)
        {
            return startFocus;
        }
    }
}
