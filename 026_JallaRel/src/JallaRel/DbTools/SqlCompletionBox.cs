/*
 * Provides the SQL code completion list box for the editor, adding key handling, commit options
 * and placement around a parameter-info hint. Key previews flag an unmodified Space, which Close
 * uses to decide acceptance from the CommittedBySpace option. Enter goes through ProcessEnterKey,
 * which may forward it to the editor after the box closes. DoShow registers the box with
 * CompletionWindowManager and Close unregisters it, while DoHide sets a flag that makes FindMember
 * do nothing until the next show. As an IBarObject it never asks to be closed by focus loss, outer
 * clicks or menu clicks.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Controls;
using JallaRel.DbTools.Controls;
using JallaRel.Common;
using VelneNo.Editor;
using VelneNo.Syntax;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools {
    internal class SqlCompletionBox : CodeCompletionBox, IBarObject {
        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;
        /// <summary>
        /// Set by an unmodified Space keydown, cleared by any other keydown and consumed by Close.
        /// </summary>
        private bool spacePressed = false;
        /// <summary>
        /// Index accepted by the last Close, or -1 when nothing was accepted; ProcessEnterKey reads
        /// it after the base key handling.
        /// </summary>
        private int lastSelectedIndex = -1;
        /// <summary>
        /// Whether the last FindMember matched the typed text fully; CompleteWord accepts only
        /// then.
        /// </summary>
        private bool fullMatch = false;
        /// <summary>
        /// True between DoHide and the next DoShow.
        /// </summary>
        private bool hidden = false;
        /// <summary>
        /// Guards Close against being entered again while it is already running.
        /// </summary>
        private bool closing = false;
        public SqlCompletionBox(SyntaxEdit owner) : base(owner) {
            Sorted = false;
            // Tab commits the selection in addition to the base flags.
            CompletionFlags |= CodeCompletionFlags.AcceptOnTab;
        }
        public override Control PrevFocused {
            get {
                return base.PrevFocused;
            }
            set {
                base.PrevFocused = value;
                // When focus came from a completion hint, the box is repositioned so it stays
                // clear of that hint.
                if(value is ICodeCompletionHint) {
                    Point pos = Location;
                    EnsureVisible(ref pos);
                    this.Location = pos;
                }
            }
        }
        protected override CreateParams CreateParams {
            get {
                CreateParams p = base.CreateParams;
                p.Style |= 0x40000;
                return p;
            }
        }
        private bool ProcessEnterKey(ref Message msg) {
            // Reset first so an index left over from an earlier Close cannot be mistaken for an
            // acceptance made by this Enter.
            lastSelectedIndex = -1;
            bool b = base.ProcessKeyPreview(ref msg);
            if(Provider is ICodeCompletionList) {
                // Enter is passed on to the editor when nothing was accepted, or when the accepted
                // item was a full match and BreakAfterCommit is on, so the key also acts in the
                // text.
                if(lastSelectedIndex < 0 || ((Provider as ICodeCompletionList).GetFullMatch(lastSelectedIndex) && (bool)ServiceManager.Options.GetValue("BreakAfterCommit"))) {
                    UnsafeNativeMethods.SendMessage(this.OwnerControl.Handle, msg.Msg
                        , (uint)msg.WParam.ToInt32(), (uint)msg.LParam.ToInt32());
                }
            }
            return b;
        }
        public override void Close(bool accept, bool setFocus) {
            if(!Visible || closing) return;
            closing = true;
            CompletionWindowManager.UnregisterWindow(this);
            if(this.spacePressed) {
                // A Space-triggered close replaces the caller's accept flag with the
                // CommittedBySpace option.
                accept = (bool)ServiceManager.Options.GetValue("CommittedBySpace");
                this.spacePressed = false;
            }
            if(accept) {
                // Captured before base.Close so the index reflects the selection being committed.
                lastSelectedIndex = Visible && Provider is ICodeCompletionList ? this.GetSelectedIndex() : -1;
            }
            // The base always receives true for setFocus, whatever the caller passed.
            base.Close(accept, true);
            // Selection is reset to the first item for the next time the box opens.
            ListBox.SelectedIndex = 0;
            closing = false;
        }
        public void CompleteWord() {
            if(this.FindMember() && fullMatch) this.Close(true, true);
        }
        protected override void DoHide() {
            base.DoHide();
            hidden = true;
        }
        protected override bool ProcessKeyPreview(ref Message m) {
            if(m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) {
                spacePressed = false;
                // The virtual key code is in the low 16 bits of WParam.
                Keys key = (Keys)(m.WParam.ToInt32() & 0xFFFF);
                if(key == Keys.Enter) return this.ProcessEnterKey(ref m);
                if(Control.ModifierKeys == 0 && key == Keys.Space) spacePressed = true;
            }
            bool result = base.ProcessKeyPreview(ref m);
            return result;
        }
        protected override void DoShow(Point position) {
            CompletionWindowManager.RegisterWindow(this);
            hidden = false;
            base.DoShow(position);
            if(Provider is ICodeCompletionList) {
                // Without MaxMatch the box opens with no selection.
                ListBox.SelectedIndex = (Provider as ICodeCompletionList).MaxMatch ? ListBox.SelectedIndex : -1;
            }
        }
        protected override bool FindMember() {
            if(hidden) return false;
            fullMatch = false;
            if(!(Provider is ICodeCompletionList)) {
                return base.FindMember();
            }
            ICodeCompletionList icc = (Provider as ICodeCompletionList);
            string prefix = GetEditText();
            int index = icc.FindMember(prefix, out fullMatch);
            // A negative index clears the selection; without MaxMatch the selection is cleared
            // even on a match, and true is returned either way.
            ListBox.SelectedIndex = index < 0 ? -1 : index;
            if(!icc.MaxMatch) ListBox.SelectedIndex = -1;
            return true;
        }
        protected internal override CodeCompletionEdit CreateCompletionEdit() {
            return new SqlCompletionEdit(this.GetSyntaxEdit(), this);
        }
        protected internal override void EnsureVisible(ref Point position) {
            SyntaxEdit synEdit = OwnerControl as SyntaxEdit;
            Rectangle bounds = new Rectangle(position, Bounds.Size);
            Rectangle screenBounds = Screen.GetBounds(position);
            // Only a visible parameter-info hint that intersects the box triggers repositioning.
            bool enlarge = synEdit.CodeCompletionHint.Visible &&
                synEdit.CodeCompletionHint.Provider is IParameterInfo && bounds.IntersectsWith(synEdit.CodeCompletionHint.Bounds);
            if(enlarge) {
                // First tries the box directly above the completion start; for example, a start at
                // screen y 100 with height 150 gives y -50, above a screen top of 0, so the box
                // goes just below the hint instead.
                position = synEdit.PointToScreen(synEdit.TextToScreen(StartPos));
                position.Y -= bounds.Height;
                enlarge = screenBounds.Top > position.Y;
            }
            if(enlarge) {
                position.Y = synEdit.CodeCompletionHint.Bounds.Bottom + 1;
            }
            // The base then applies its own visibility adjustment to the result.
            base.EnsureVisible(ref position);
        }
        protected override void SetProvider(ICodeCompletionProvider provider) {
            base.SetProvider(provider);
            if(provider != null) {
                // Shows at most 10 rows: 4 items give 4 rows, 25 give 10; the provider must also
                // be an ICollection.
                this.DropDownCount = Math.Min(10, ((ICollection)provider).Count);
            }
        }
        public bool IsBarObject {
            get {
                return true;
            }
        }
        /// <summary>
        /// Returning false here and None below keeps bar menus from closing the box on focus loss
        /// or clicks, leaving closing to the completion logic.
        /// </summary>
        public bool ShouldCloseOnLostFocus(Control newFocus) {
            return false;
        }
        public bool ShouldCloseOnOuterClick(MouseInfoArgs e) {
            return false;
        }
        public BarManager Manager {
            get {
                // The bar manager is looked up in the global service registry on each read.
                return ServiceManager.Globals[ConfigRes.BarManager] as BarManager;
            }
        }
        public BarMenuCloseType ShouldCloseMenuOnClick(MouseInfoArgs e) {
            return BarMenuCloseType.None;
        }
    }
}
