using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.Common.Design.WizardBase
{
  /// <summary>
  /// A wizard: a dialog showing one InteriorPage at a time, with Back and Next buttons. Leaving a
  /// page calls its OnDeactivate and showing one its OnActivate; a page that answers false stays.
  /// Next on the last page closes the dialog with OK.
  /// </summary>
  public class Wizard : Form
  {
    private readonly List<InteriorPage> pages = new List<InteriorPage>();
    private readonly Panel pnPages = new Panel();
    private readonly Button buttonBack = new Button();
    private readonly Button buttonNext = new Button();
    private int current = -1;

    public Wizard()
    {
      ClientSize = new Size(500, 360);
      pnPages.Dock = DockStyle.Fill;
      Panel pnButtons = new Panel();
      pnButtons.Dock = DockStyle.Bottom;
      pnButtons.Height = 40;
      buttonBack.Text = "< Back";
      buttonBack.Location = new Point(320, 8);
      buttonBack.Click += delegate { Move(-1); };
      buttonNext.Text = "Next >";
      buttonNext.Location = new Point(405, 8);
      buttonNext.Click += delegate { Move(1); };
      pnButtons.Controls.Add(buttonBack);
      pnButtons.Controls.Add(buttonNext);
      Controls.Add(pnPages);
      Controls.Add(pnButtons);
    }

    public Button ButtonNext
    {
      get { return buttonNext; }
    }

    public Button ButtonBack
    {
      get { return buttonBack; }
    }

    public IList<InteriorPage> Pages
    {
      get { return pages; }
    }

    public InteriorPage CurrentPage
    {
      get { return current < 0 ? null : pages[current]; }
    }

    public void ShowErrorMessage(string message)
    {
      MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    /// <summary>Shows the page at that index; false when the pages involved refuse.</summary>
    public bool ShowPage(int index)
    {
      bool forward = index > current;
      if (current >= 0 && !pages[current].Deactivate(forward))
        return false;
      if (!pages[index].Activate(forward))
        return false;
      pnPages.Controls.Clear();
      pages[index].Dock = DockStyle.Fill;
      pnPages.Controls.Add(pages[index]);
      current = index;
      buttonBack.Enabled = current > 0;
      return true;
    }

    private void Move(int step)
    {
      if (current + step >= pages.Count)
      {
        if (pages[current].Deactivate(true))
          DialogResult = DialogResult.OK;
      }
      else if (current + step >= 0)
        ShowPage(current + step);
    }
  }

  /// <summary>A page of a Wizard: a header panel over the page's own panel.</summary>
  public class InteriorPage : UserControl
  {
    protected Panel pnHeader = new Panel();
    protected Panel pnPage = new Panel();
    protected Label lbHeaderTitle = new Label();
    protected Label lbHeaderSubtitle = new Label();
    private readonly Wizard wizard;

    public InteriorPage(Wizard wizard)
    {
      this.wizard = wizard;
      pnHeader.Dock = DockStyle.Top;
      pnHeader.Height = 60;
      pnHeader.BackColor = SystemColors.Window;
      lbHeaderTitle.Location = new Point(12, 8);
      lbHeaderTitle.AutoSize = true;
      lbHeaderTitle.Font = new Font(Font, FontStyle.Bold);
      lbHeaderSubtitle.Location = new Point(24, 30);
      lbHeaderSubtitle.AutoSize = true;
      pnHeader.Controls.Add(lbHeaderTitle);
      pnHeader.Controls.Add(lbHeaderSubtitle);
      pnPage.Dock = DockStyle.Fill;
    }

    public Wizard Wizard
    {
      get { return wizard; }
    }

    internal bool Activate(bool forward)
    {
      return OnActivate(forward);
    }

    internal bool Deactivate(bool forward)
    {
      return OnDeactivate(forward);
    }

    /// <summary>The page is about to be shown; false keeps the wizard where it is.</summary>
    protected virtual bool OnActivate(bool forward)
    {
      return true;
    }

    /// <summary>The page is about to be left; false keeps it shown.</summary>
    protected virtual bool OnDeactivate(bool forward)
    {
      return true;
    }
  }
}
