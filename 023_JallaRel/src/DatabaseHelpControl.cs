using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Displays database help text in a read-only rich text box.
/// </summary>
internal class DatabaseHelpControl : HelpBaseControl
{
  private IContainer components;
  private HelpRichTextBox _helpTextBox;

  /// <summary>
  /// Initializes a new instance of the <see cref="DatabaseHelpControl"/> class.
  /// </summary>
  public DatabaseHelpControl()
  {
    components = null;
    // Begin and end trace bracket the constructor; an exception between them leaves the trace
    // open.
    int traceId = ErrorLogger.BeginTrace("DatabaseHelpControl");
    SetHelpTopic(HelpTopics.Database);
    // InitializeComponent replaces components with a new container, so the null assignment above
    // only matters if it throws.
    InitializeComponent();

    // The text box is created after InitializeComponent so it docks over the final layout and
    // size.
    _helpTextBox = new HelpRichTextBox();
    _helpTextBox.Parent = this;
    _helpTextBox.Dock = DockStyle.Fill;
    _helpTextBox.Visible = true;
    _helpTextBox.ReadOnly = true;
    _helpTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
    ErrorLogger.EndTrace(traceId);
  }

  /// <summary>
  /// Returns the text box that shows the help text.
  /// </summary>
  public HelpRichTextBox GetHelpTextBox()
  {
    return _helpTextBox;
  }

  /// <summary>
  /// Releases the resources used by the <see cref="DatabaseHelpControl"/>.
  /// </summary>
  /// <param name="disposing">
  ///   <b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.
  /// </param>
  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
      components.Dispose();

    base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    this.SuspendLayout();
    // 
    // DatabaseHelpControl
    // 
    this.BackColor = System.Drawing.SystemColors.ControlDark;
    this.Name = "DatabaseHelpControl";
    this.Size = new System.Drawing.Size(573, 425);
    this.ResumeLayout(false);
  }

  /// <summary>
  /// A rich text box that does not pre-process the Enter key.
  /// </summary>
  public sealed class HelpRichTextBox : RichTextBox
  {
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_KEYUP = 0x0101;
    private const int VK_RETURN = 0x0D;

    /// <summary>
    /// Initializes a new instance of the <see cref="HelpRichTextBox"/> class.
    /// </summary>
    public HelpRichTextBox()
    {
    }

    /// <summary>
    /// Lets the Enter key pass without pre-processing.
    /// </summary>
    public override bool PreProcessMessage(ref Message msg)
    {
      if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_KEYUP)
      {
        // Returning false for Enter skips form-level handling such as an accept button, so the key
        // reaches the text box itself.
        if (msg.WParam.ToInt32() == VK_RETURN)
          return false;
      }

      return base.PreProcessMessage(ref msg);
    }
  }
}
