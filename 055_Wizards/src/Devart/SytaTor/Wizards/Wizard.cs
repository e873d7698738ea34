using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor.Wizards
{
    /// <summary>
    /// Named values that the pages read from and write to their wizard ("WizardProperty...").
    /// </summary>
    public interface IPropertyProvider
    {
        bool IsPropertySupported(string propertyName);
        object GetProperty(string propertyName);
        void SetProperty(string propertyName, object value);
    }

    [Flags]
    public enum WizardButtons
    {
        Back = 1,
        Next = 2,
        Cancel = 4,
        S_All = Back | Next | Cancel
    }

    /// <summary>
    /// What the current page stands for; the host runs the wizard's action on entering
    /// ProcessingProgressPage.
    /// </summary>
    public enum UISequenceStep
    {
        First,
        Interior,
        ChooseFilesPage,
        ProcessingProgressPage,
        Finish
    }

    /// <summary>
    /// The wizard as its pages see it.
    /// </summary>
    public interface IWizard : IPropertyProvider
    {
        string Name { get; }
        string Caption { get; }
        string CurrentPageId { get; }
        void SetButtonsState(WizardButtons buttons, bool enabled);
        void UpdateButtons();
        event WizardProgressEventHandler Progress;
    }

    public delegate void WizardProgressEventHandler(object sender, WizardProgressEventArgs e);

    public class WizardProgressEventArgs : EventArgs
    {
        public readonly int MainPosition;
        public readonly string MainMessage;
        public readonly int SubPosition;
        public readonly string SubMessage;

        public WizardProgressEventArgs(int position, string message)
            : this(position, message, 0, null)
        {
        }

        public WizardProgressEventArgs(int mainPosition, string mainMessage, int subPosition, string subMessage)
        {
            MainPosition = Math.Max(0, Math.Min(100, mainPosition));
            MainMessage = mainMessage;
            SubPosition = Math.Max(0, Math.Min(100, subPosition));
            SubMessage = subMessage;
        }
    }

    /// <summary>
    /// A sequence of registered pages shown one at a time in a dialog. Pages are created from
    /// their type (a constructor taking IWizard) when first shown; a subclass registers them in
    /// RegisterPages, skips them through CanShowPage and does its work in DoExecuteInternal.
    /// </summary>
    public abstract class Wizard : IWizard, IDisposable
    {
        private class PageEntry
        {
            public Type Type;
            public string Id, Caption, Description, HelpKeyword;
            public WizardPage Page;
        }

        private readonly IWin32Window owner;
        private readonly ArrayList pages = new ArrayList();
        private int current = -1;
        private WizardButtons disabledButtons;
        private WizardForm form;
        private bool executed;
        protected string actionText;

        public event WizardProgressEventHandler Progress;

        protected Wizard(IWin32Window owner)
        {
            this.owner = owner;
        }

        public string Name { get; protected set; }

        public string Caption { get; protected set; }

        public string CurrentPageId
        {
            get { return current >= 0 ? ((PageEntry)pages[current]).Id : null; }
        }

        public WizardPage CurrentPage
        {
            get { return current >= 0 ? GetPage(current) : null; }
        }

        public bool Aborted { get; private set; }

        /// <summary>The error that ended the action, or null.</summary>
        public Exception Error { get; private set; }

        protected virtual void RegisterPages()
        {
        }

        protected void RegisterPage(Type pageType, string id, string caption, string description, string helpKeyword)
        {
            PageEntry entry = new PageEntry();
            entry.Type = pageType;
            entry.Id = id;
            entry.Caption = caption;
            entry.Description = description;
            entry.HelpKeyword = helpKeyword;
            pages.Add(entry);
        }

        protected virtual bool CanShowPage(bool forward, string currentPageId, string candidateId)
        {
            return true;
        }

        public virtual UISequenceStep GetUISequenceStep()
        {
            if (current <= 0)
                return UISequenceStep.First;
            return current == pages.Count - 1 ? UISequenceStep.Finish : UISequenceStep.Interior;
        }

        protected virtual void DoExecuteInternal()
        {
        }

        public virtual void Abort()
        {
            Aborted = true;
        }

        public virtual bool IsPropertySupported(string propertyName)
        {
            return false;
        }

        public virtual object GetProperty(string propertyName)
        {
            throw new ArgumentException(propertyName, "propertyName");
        }

        public virtual void SetProperty(string propertyName, object value)
        {
            throw new ArgumentException(propertyName, "propertyName");
        }

        protected virtual void OnProgress(WizardProgressEventArgs e)
        {
            if (Progress != null)
                Progress(this, e);
            Application.DoEvents();
        }

        public void SetButtonsState(WizardButtons buttons, bool enabled)
        {
            if (enabled)
                disabledButtons &= ~buttons;
            else
                disabledButtons |= buttons;
            UpdateButtons();
        }

        public bool IsButtonEnabled(WizardButtons button)
        {
            if ((disabledButtons & button) != 0)
                return false;
            if (button == WizardButtons.Next)
                return CurrentPage == null || CurrentPage.CanGoNext;
            return button != WizardButtons.Back || FindPage(false) >= 0;
        }

        public void UpdateButtons()
        {
            if (form != null)
                form.UpdateState();
        }

        /// <summary>Shows the first page; false when the wizard has no page to show.</summary>
        public bool Start()
        {
            if (pages.Count == 0)
                RegisterPages();
            current = -1;
            return MoveNext();
        }

        /// <summary>
        /// Saves the current page and shows the next page that CanShowPage allows; entering a
        /// ProcessingProgressPage runs the action. False when there is no next page.
        /// </summary>
        public bool MoveNext()
        {
            if (CurrentPage != null)
                CurrentPage.SaveState();
            int next = FindPage(true);
            if (next < 0)
                return false;
            ShowPage(next);
            if (GetUISequenceStep() == UISequenceStep.ProcessingProgressPage && !executed)
                Execute();
            return true;
        }

        public bool MoveBack()
        {
            int prev = FindPage(false);
            if (prev < 0)
                return false;
            if (CurrentPage != null)
                CurrentPage.SaveState();
            ShowPage(prev);
            return true;
        }

        /// <summary>
        /// Runs the action once; an abort or an error is kept in Aborted / Error, not thrown.
        /// </summary>
        public void Execute()
        {
            executed = true;
            try
            {
                DoExecuteInternal();
            }
            catch (JallaRel.DbTools.OperationAbortedException)
            {
                Aborted = true;
            }
            catch (Exception ex)
            {
                Error = ex;
            }
            disabledButtons |= WizardButtons.Back;
            UpdateButtons();
        }

        public DialogResult ShowDialog()
        {
            using (form = new WizardForm(this))
            {
                if (!Start())
                    return DialogResult.Cancel;
                return form.ShowDialog(owner);
            }
        }

        internal string GetCaption(bool description)
        {
            if (current < 0)
                return Caption;
            PageEntry entry = (PageEntry)pages[current];
            return description ? entry.Description : entry.Caption;
        }

        /// <summary>
        /// The Next button's text: the action's own text on the page that starts it.
        /// </summary>
        internal string NextButtonText
        {
            get
            {
                int next = FindPage(true);
                if (next < 0)
                    return "&Finish";
                int saved = current;
                current = next;
                bool action = GetUISequenceStep() == UISequenceStep.ProcessingProgressPage;
                current = saved;
                return action && actionText != null ? actionText : "&Next >";
            }
        }

        private int FindPage(bool forward)
        {
            for (int i = forward ? current + 1 : current - 1; i >= 0 && i < pages.Count; i += forward ? 1 : -1)
                if (CanShowPage(forward, CurrentPageId, ((PageEntry)pages[i]).Id))
                    return i;
            return -1;
        }

        private WizardPage GetPage(int index)
        {
            PageEntry entry = (PageEntry)pages[index];
            if (entry.Page == null)
            {
                entry.Page = (WizardPage)Activator.CreateInstance(entry.Type, new object[] { this });
                entry.Page.Caption = entry.Caption;
                entry.Page.Description = entry.Description;
                entry.Page.HelpKeyword = entry.HelpKeyword;
            }
            return entry.Page;
        }

        private void ShowPage(int index)
        {
            bool firstTime = ((PageEntry)pages[index]).Page == null;
            current = index;
            WizardPage page = GetPage(index);
            page.LoadState(firstTime);
            if (form != null)
                form.ShowPage(page);
        }

        public void Dispose()
        {
            foreach (PageEntry entry in pages)
                if (entry.Page != null)
                    entry.Page.Dispose();
            pages.Clear();
        }
    }

    /// <summary>
    /// The dialog that hosts a wizard: a caption band, the current page and the buttons.
    /// </summary>
    internal class WizardForm : Form
    {
        private readonly Wizard wizard;
        private readonly Label lbCaption = new Label();
        private readonly Label lbDescription = new Label();
        private readonly Panel pnPage = new Panel();
        private readonly Button btBack = new Button();
        private readonly Button btNext = new Button();
        private readonly Button btCancel = new Button();

        public WizardForm(Wizard wizard)
        {
            this.wizard = wizard;
            Text = wizard.Caption;
            ClientSize = new Size(500, 400);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            lbCaption.SetBounds(8, 6, 484, 20);
            lbCaption.Font = new Font(Font, FontStyle.Bold);
            lbDescription.SetBounds(16, 28, 476, 36);
            pnPage.SetBounds(0, 68, 500, 290);
            btBack.SetBounds(236, 366, 80, 24);
            btBack.Text = "< &Back";
            btNext.SetBounds(320, 366, 80, 24);
            btCancel.SetBounds(412, 366, 80, 24);
            btCancel.Text = "Cancel";
            btBack.Click += delegate { wizard.MoveBack(); };
            btNext.Click += delegate
            {
                if (!wizard.MoveNext())
                    DialogResult = DialogResult.OK;
            };
            btCancel.Click += delegate
            {
                wizard.Abort();
                DialogResult = DialogResult.Cancel;
            };
            Controls.AddRange(new Control[] { lbCaption, lbDescription, pnPage, btBack, btNext, btCancel });
        }

        public void ShowPage(WizardPage page)
        {
            pnPage.Controls.Clear();
            page.Dock = DockStyle.Fill;
            pnPage.Controls.Add(page);
            UpdateState();
        }

        public void UpdateState()
        {
            lbCaption.Text = wizard.GetCaption(false);
            lbDescription.Text = wizard.GetCaption(true);
            btBack.Enabled = wizard.IsButtonEnabled(WizardButtons.Back);
            btNext.Enabled = wizard.IsButtonEnabled(WizardButtons.Next);
            btCancel.Enabled = wizard.IsButtonEnabled(WizardButtons.Cancel);
            btNext.Text = wizard.NextButtonText;
        }
    }
}
