/*
 * Base for option page controls. It sets Tahoma as the font and gives virtual load, apply, discard
 * and validate hooks with empty bodies for subclasses to override. Subclasses assign the id and
 * position that the read-only properties return.
 */
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools {
    public class BaseOptionsControl : UserControl, IOptionPage {
        protected bool loading;
        protected string id;
        protected int position = -1;

        public BaseOptionsControl() {
            Font = WinUtils.FontTahoma;
        }

        public string Id {
            get { return id; }
        }

        public int Position {
            get { return position; }
        }

        public virtual void LoadToControls() {
        }

        public virtual void ApplyChanges() {
        }

        public virtual void DiscardChanges() {
        }

        public virtual void ValidateControls() {
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // BaseOptionsControl
            // 
            this.Name = "BaseOptionsControl";
            this.Size = new System.Drawing.Size(400, 271);
            this.ResumeLayout(false);

        }
    }
}
