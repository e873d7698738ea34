/*
 * Base for option pages. It holds the page id and position and offers empty virtual hooks for
 * loading, applying, discarding and validating settings. It reloads the controls each time the
 * control's parent changes.
 */
namespace JallaRel.DbTools
{
  using JallaRel.DbTools.Utils;
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  public class BaseOptionsControl : UserControl, IOptionPage
  {
    protected bool loading;
    protected string id;
    protected int position = -1;

    public BaseOptionsControl()
    {
      this.Font = WinUtils.FontTahoma;
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();

      this.Name = "BaseOptionsControl";
      this.Size = new Size(400, 271);

      this.ResumeLayout(false);
    }

    public string Id
    {
      get { return this.id; }
    }

    public int Position
    {
      get { return this.position; }
    }

    /// <summary>The help topic of the page; pages that have one override this.</summary>
    public virtual string HelpKeyword
    {
      get { return null; }
    }

    public virtual void LoadToControls()
    {
    }

    public virtual void ApplyChanges()
    {
    }

    public virtual void DiscardChanges()
    {
    }

    public virtual void ValidateControls()
    {
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);
      // loading is true only while LoadToControls runs, so derived pages can tell loaded values
      // from user edits; this reload also runs on removal from the parent.
      this.loading = true;
      this.LoadToControls();
      this.loading = false;
    }
  }
}
