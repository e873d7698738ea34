/*
 * A base dialog for editing a component: it supplies OK and Cancel buttons, asks before closing
 * with unsaved changes, and stores the window's position, size and state under a per-user registry
 * key. The constructor builds the controls and calls CreateFrames. When the handle is created
 * outside design mode, EmbedFrames runs and then LoadState. Load runs Init and clears the modified
 * flag. Closing prompts if Modified is set, and Closed calls SaveState. Subclasses override the
 * virtual hooks and set Modified when the user edits something.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Resources;
using Microsoft.Win32;

namespace JallaRel.Common.Design
{
public class ComponentEditorForm : System.Windows.Forms.Form
{
  protected System.Windows.Forms.Button btCancel;
  protected System.Windows.Forms.Button btOK;

  private static string CONFIRM = "Confirm";

  private static string APPLY_CHANGES_TO_COMPONENT = "Apply changes to component?";

  private static string LEFT = "Left";
  private static string TOP = "Top";
  private static string WIDTH = "Width";
  private static string HEIGHT = "Height";
  private static string STATE = "State";

  /// <summary>
  /// Cached value for RegKey, filled on first access.
  /// </summary>
  private string    regKey  ;
  private bool      modified;

  /// <summary>
  /// Opened in LoadState and closed in Dispose; SaveState writes to it, so it depends on LoadState
  /// having run first.
  /// </summary>
  protected RegistryKey registryKey;

  private System.ComponentModel.Container components = null;
  private System.ComponentModel.Component component;

  public ComponentEditorForm()
  {
    InitializeComponent();

    CreateFrames();

    HandleCreated += new System.EventHandler(BaseEditorForm_HandleCreated);
  }

  protected override void Dispose( bool disposing )
  {
    if( disposing )
    {
      if(components != null)
      {
        components.Dispose();
      }

      if (registryKey != null)
      {
        registryKey.Close();
      }
    }

    base.Dispose( disposing );
  }

  protected virtual void CreateFrames()
  {
  }

  protected virtual void EmbedFrames()
  {
  }

  public virtual System.ComponentModel.Component Component
  {
    get
    {
      return component;
    }

    set
    {
      component = value;
    }
  }

  public bool Modified
  {
    get
    {
      return modified;
    }

    set
    {
      modified = value;
    }
  }

  protected virtual void LoadState()
  {
    if (registryKey == null)
    {
      // The path is RegKey followed by the form's Name, so forms with different Names get separate
      // subkeys; CreateSubKey opens the key if it exists and creates it otherwise.
      registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegKey + Name);
    }

    // Position is restored only when both Left and Top are stored; otherwise the form opens
    // centred on its parent.
    if (registryKey.GetValue(LEFT) == null || registryKey.GetValue(TOP) == null)
    {
      StartPosition = FormStartPosition.CenterParent;
    }
    else
    {
      Left = (int) registryKey.GetValue(LEFT, Left);
      Top = (int) registryKey.GetValue(TOP, Top);
    }

    // Size and state are restored only for borderless or sizable styles, so a fixed-border dialog
    // keeps its designed size.
    if (FormBorderStyle == FormBorderStyle.None ||
      FormBorderStyle == FormBorderStyle.Sizable ||
      FormBorderStyle == FormBorderStyle.SizableToolWindow)
    {
      WindowState = (System.Windows.Forms.FormWindowState) registryKey.GetValue(STATE, WindowState);
      // Stored Width and Height apply only in the Normal state, so a maximized window keeps its
      // maximized bounds.
      if (WindowState == FormWindowState.Normal)
      {
        Width = (int) registryKey.GetValue(WIDTH, Width);
        Height = (int) registryKey.GetValue(HEIGHT, Height);
      }
    }
  }

  protected virtual void SaveState()
  {
    registryKey.SetValue(LEFT, Left);
    registryKey.SetValue(TOP, Top);
    registryKey.SetValue(WIDTH, Width);
    registryKey.SetValue(HEIGHT, Height);

    // Any state other than Maximized, including Minimized, is stored as Normal, so the form never
    // reopens minimized.
    if (WindowState == FormWindowState.Maximized)
    {
      registryKey.SetValue(STATE, (int) FormWindowState.Maximized);
    }
    else
    {
      registryKey.SetValue(STATE, (int) FormWindowState.Normal);
    }
  }

  protected virtual void Init()
  {
    if (component != null)
    {
      Text += ": " + TypeDescriptor.GetComponentName(component);
    }
  }

  protected virtual void AcceptChanges()
  {
    modified = false;
  }

  protected string RegKey
  {
    get
    {
      // On first access, scans the embedded Strings.resources for the REG_KEY entry. If that entry
      // is missing, regKey stays empty and the scan repeats on the next access.
      if (Utils.IsEmpty(regKey))
      {
        Stream stream = Utils.GetResourceStream(@"Strings.resources");
        ResourceReader rdr = new ResourceReader(stream);
        IDictionaryEnumerator en = rdr.GetEnumerator();

        while (en.MoveNext())
        {
          if ((string)en.Key == "REG_KEY")
          {
            regKey = (string)en.Value;
            break;
          }
        }
        rdr.Close();
      }
      return regKey;
    }
  }

  protected void ResetActiveControl()
  {
    Control c = ActiveControl;
    // Clearing and then restoring ActiveControl moves focus away and back onto the same control.
    ActiveControl = null;
    ActiveControl = c;
  }

  #region Windows Form Designer generated code
  /// <summary>
  ///	Required method for Designer support - do not modify
  ///	the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.btCancel = new System.Windows.Forms.Button();
    this.btOK = new System.Windows.Forms.Button();
    this.SuspendLayout();
    // 
    // btCancel
    // 
    this.btCancel.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
    this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this.btCancel.Location = new System.Drawing.Point(416, 273);
    this.btCancel.Name = "btCancel";
    this.btCancel.Size = new System.Drawing.Size(75, 25);
    this.btCancel.TabIndex = 101;
    this.btCancel.Text = "Cancel";

    //
    // btOK
    // 
    this.btOK.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
    this.btOK.Location = new System.Drawing.Point(336, 273);
    this.btOK.Name = "btOK";
    this.btOK.Size = new System.Drawing.Size(75, 25);
    this.btOK.TabIndex = 100;
    this.btOK.Text = "OK";
    this.btOK.Click += new EventHandler(this.btOK_Click);
    // 
    // ComponentEditorForm
    // 
    this.AcceptButton = this.btOK;
    this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
    this.CancelButton = this.btCancel;
    this.ClientSize = new System.Drawing.Size(504, 305);
    this.Controls.AddRange(new System.Windows.Forms.Control[] {
                              this.btCancel,
                              this.btOK});
    this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = "ComponentEditorForm";
    this.ShowInTaskbar = false;
    this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
    this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
    this.Text = "Component Editor";
    this.Closing += new CancelEventHandler(this.BaseEditorForm_Closing);
    this.Load += new System.EventHandler(this.BaseEditorForm_Load);
    this.Closed += new System.EventHandler(this.BaseEditorForm_Closed);
    this.ResumeLayout(false);
  }
  #endregion

  private void BaseEditorForm_HandleCreated(object sender, System.EventArgs e)
  {
    if (DesignMode)
    {
      return;
    }

    EmbedFrames();

    LoadState();
  }

  private void BaseEditorForm_Load(object sender, System.EventArgs e)
  {
    Init();
    // The flag is cleared after Init so that values Init fills in do not count as user edits.
    modified = false;
  }

  private void BaseEditorForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
  {
    if (modified)
    {
      // No is the default button. Yes applies the changes and closes with OK, No closes without
      // applying them, and Cancel keeps the form open.
      DialogResult result = MessageBox.Show(this, APPLY_CHANGES_TO_COMPONENT, CONFIRM, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
      if (result == DialogResult.Yes)
      {
        AcceptChanges();
        DialogResult = DialogResult.OK;
        e.Cancel = false;
      }
      else if (result == DialogResult.No)
      {
        e.Cancel = false;
      }
      else
      {
        e.Cancel = true;
      }
    }
  }

  private void BaseEditorForm_Closed(object sender, System.EventArgs e)
  {
    SaveState();
  }

  private void btOK_Click(object sender, System.EventArgs e)
  {
    try
    {
      // If AcceptChanges throws, DialogResult is never set, so the form stays open and the error
      // message is shown instead.
      AcceptChanges();
      DialogResult = DialogResult.OK;
    }
    catch (Exception ex)
    {
      System.Windows.Forms.MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
  }
}
}
