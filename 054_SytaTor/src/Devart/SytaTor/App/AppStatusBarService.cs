/*
 * Drives the main window's status bar: the constructor adds a width-filling text item, a hidden
 * animation item and a 150-pixel caret position item to the bar manager's status bar, then shows
 * or hides the bar according to the "Shell" ShowStatusBar option. Each public update method packs
 * its arguments with an ActionKind. When called off the UI thread it posts them through the
 * marshaling control's BeginInvoke; otherwise it calls OnStatusUpdate directly, which changes the
 * bar items. Animated bitmaps are advanced by ImageAnimator, whose frame callbacks are marshaled
 * the same way.
 */
using System;
using System.Drawing;
using DevExpress.XtraBars;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor.App
{
    public class AppStatusBarService : IStatusBarService
    {
        private BarEditItem statusText = new BarEditItem();
        private RepositoryItemTextEdit statusEdit = new RepositoryItemTextEdit();
        private BarStaticItem animation = new BarStaticItem();
        private BarStaticItem lbCaretPosition = new BarStaticItem();
        private Bar statusBar;
        private BarItemLink animationLink;
        /// <summary>
        /// Kept in a field so StopAnimate receives the same delegate instance that Animate
        /// registered.
        /// </summary>
        private EventHandler timeHandler;
        /// <summary>
        /// Bitmap currently shown in the animation item, or null when there is none; OnFrameChanged
        /// advances its frames.
        /// </summary>
        private Bitmap animImage;
        private ISynchronizeInvoke invocation;
        private CommandActionHandler updater;

        public AppStatusBarService()
        {
            // If the main form has no bar manager, no items are created: statusBar and
            // animationLink stay null, Visible reads false and SetAnimation returns early.
            BarManager manager = (BarManager)((IMainForm)ServiceManager.GetService(typeof(IMainForm))).BarManager;

            if (manager != null)
            {
                statusBar = manager.StatusBar;

                manager.Items.Add(statusText);
                statusText.Border = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
                statusText.Edit = statusEdit;
                statusText.AutoFillWidth = true;
                statusText.Enabled = false;
                statusText.EditHeight = 19;
                
                statusEdit.Appearance.BackColor = Color.Transparent;
                statusEdit.Appearance.ForeColor = SystemColors.ControlText;
                statusEdit.Appearance.Options.UseBackColor = true;
                statusEdit.Appearance.Options.UseForeColor = true;
                statusEdit.AutoHeight = true;
                statusEdit.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

                statusBar.ItemLinks.Add(statusText);

                manager.Items.Add(animation);
                animation.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Content;
                animation.Border = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
                animation.LeftIndent = 2;
                animation.PaintStyle = BarItemPaintStyle.CaptionGlyph;
                animationLink = statusBar.ItemLinks.Add(animation);
                // Hidden until SetAnimation receives a bitmap.
                animationLink.Visible = false;
                timeHandler = new EventHandler(OnFrameChanged);

                manager.Items.Add(lbCaretPosition);
                lbCaretPosition.AutoSize = BarStaticItemSize.None;
                lbCaretPosition.Border = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
                lbCaretPosition.LeftIndent = 2;
                lbCaretPosition.TextAlignment = StringAlignment.Center;
                lbCaretPosition.Width = 150;
                statusBar.ItemLinks.Add(lbCaretPosition);

                // Reads the same option that AppShellOptionGroup.ShowStatusBar persists; the
                // options page later sets Visible directly.
                this.Visible = (bool)ServiceManager.Options.GetValue("Shell", "ShowStatusBar");
            }

            // Set outside the manager check, so the update methods can marshal calls even without
            // a status bar.
            invocation = ServiceManager.MarshalingControl;
            updater = new CommandActionHandler(OnStatusUpdate);
        }
        public Bitmap Animation
        {
            get { return animImage; }
            set
            {
                // Assigning the bitmap already shown does nothing; animImage itself changes only
                // in SetAnimation, on the UI thread.
                if (animImage != value)
                {
                    if (invocation.InvokeRequired)
                        invocation.BeginInvoke(updater, new object[] { ActionKind.Reset, new object[] { value } });
                    else
                        OnStatusUpdate(ActionKind.Reset, value);
                }
            }
        }

        public bool Visible
        {
            get { return statusBar != null && statusBar.Visible; }
            set
            {
                if (statusBar != null && value != statusBar.Visible)
                    statusBar.Visible = value;
            }
        }

        public void SetText(string text)
        {
            SetText(text, SystemColors.ControlText, SystemColors.Control);
        }

        public void SetText(string text, Color foreColor, Color backColor)
        {
            if (invocation.InvokeRequired)
                invocation.BeginInvoke(updater, new object[] { ActionKind.Hide, new object[] { text, foreColor, backColor } });
            else
                OnStatusUpdate(ActionKind.Hide, text, foreColor, backColor);
        }

        public void SetLineColumnChar(int line, int column, int character)
        {
            if (invocation.InvokeRequired)
                invocation.BeginInvoke(updater, new object[] { ActionKind.Refresh, new object[] { line, column, character } });
            else
                OnStatusUpdate(ActionKind.Refresh, line, column, character);
        }

        public void Progress(bool inProgress, string label, int complete, int total)
        {
            if (invocation.InvokeRequired)
                invocation.BeginInvoke(updater, new object[] { ActionKind.Update, new object[] { inProgress, label, complete, total } });
            else
                OnStatusUpdate(ActionKind.Update, inProgress, label, complete, total);
        }

        public void Clear()
        {
            if (invocation.InvokeRequired)
                invocation.BeginInvoke(updater, new object[] { ActionKind.Show, null });
            else
                OnStatusUpdate(ActionKind.Show);
        }

        /// <summary>
        /// Runs on the UI thread. Reset sets the animation, Refresh formats line, column and
        /// character into the caret item, Hide applies text and colors, and Show clears both the
        /// text and the caret position.
        /// </summary>
        private void OnStatusUpdate(ActionKind type, params object[] args)
        {
            switch (type)
            {
                case ActionKind.Update:
                    break;
                case ActionKind.Reset:
                    SetAnimation(args[0] as Bitmap);
                    break;
                case ActionKind.Refresh:
                    lbCaretPosition.Caption = string.Format(SR.CaretPosition, args[0], args[1], args[2]);
                    break;
                case ActionKind.Hide:
                    ApplyText(args[0] as string, (Color)args[1], (Color)args[2]);
                    break;
                case ActionKind.Show:
                    // Going through SetText also resets the colors to ControlText on Control.
                    SetText(string.Empty);
                    lbCaretPosition.Caption = "";
                    break;
            }
        }

        private void SetAnimation(Bitmap animation)
        {
            if (animationLink == null)
                return;

            if (animation != null)
            {
                this.animation.Glyph = animation;
                // A bitmap that cannot animate is shown as a still glyph with no frame callbacks.
                if (ImageAnimator.CanAnimate(animation))
                    ImageAnimator.Animate(animation, timeHandler);
                animationLink.Visible = true;
            }
            else
            {
                animationLink.Visible = false;
                this.animation.Glyph = null;
                // Stops the previously registered bitmap; CanAnimate returns false for null, so
                // nothing is stopped when no animation was set.
                if (ImageAnimator.CanAnimate(animImage))
                    ImageAnimator.StopAnimate(animImage, timeHandler);
            }

            animImage = animation;
        }

        private void ApplyText(string text, Color foreColor, Color backColor)
        {
            statusEdit.Appearance.ForeColor = foreColor;
            statusEdit.Appearance.BackColor = backColor;
            // Prefixes one space: SetText("Ready") shows " Ready", and an empty string shows a
            // single space.
            statusText.EditValue = " " + text;
        }

        /// <summary>
        /// ImageAnimator raises this from its own thread, so the call is reposted to the UI thread
        /// before the frame is advanced and the link repainted.
        /// </summary>
        private void OnFrameChanged(object sender, EventArgs e)
        {
            if (invocation.InvokeRequired)
                invocation.BeginInvoke(new EventHandler(OnFrameChanged), new object[] { sender, e });
            else
            {
                ImageAnimator.UpdateFrames(animImage);
                if (animationLink != null)
                    animationLink.Invalidate();
            }
        }
    }
}
