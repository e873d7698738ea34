/*
 * Provides a modal dialog base for editing a database object through a cloned working copy. The
 * static entry points build the form through the connection's editor factory, call AttachObject to
 * clone the object into m_WorkingCopy, and show it modally. On OK, ApplyChanges copies the working
 * copy back onto the edited object, and in edit-new mode DoAlterObject runs an alter script and
 * reloads the base object. An exception during OK restores the base object from a backup and keeps
 * the dialog open.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;

internal class DbObjectEditorForm : BaseForm, IDialogEditor
{
	// ========================================================================
	public static bool ShowObjectEditor(DbObject designObject, DbObject baseObject, ConstraintFolder ownerFolder)
	{
		bool result = false;

		try
		{
			designObject.AlterMode = true;
			baseObject.Refresh();
			ownerFolder.CreateChildren(null, null, false, designObject.GetRestriction(), null);

			EditorFactory factory = designObject.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory") as EditorFactory;
			DbObjectEditorForm editor = factory.CreateForm(designObject) as DbObjectEditorForm;
			// Only this overload sets m_IsNewObject, which makes DoAlterObject push the edited
			// object into the owner folder before generating the script.
			editor.m_IsNewObject = true;
			editor.m_IsEditNewMode = true;
			editor.m_BaseObject = baseObject;
			editor.m_OwnerFolder = ownerFolder;
			editor.AttachObject(designObject);

			result = editor.ShowDialog(MessageFormatter.GetOwnerWindow()) == DialogResult.OK;
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(null, ex);
			result = false;
		}

		return result;
	}

	/// <summary>
	/// Edits an existing object; its owner must be a ConstraintFolder, otherwise the cast throws
	/// and the catch shows the error and returns false.
	/// </summary>
	public static bool ShowObjectEditor(DbObject designObject, DbObject baseObject)
	{
		bool result = false;

		try
		{
			baseObject.Refresh();

			EditorFactory factory = designObject.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory") as EditorFactory;
			DbObjectEditorForm editor = factory.CreateForm(designObject) as DbObjectEditorForm;
			editor.m_IsEditNewMode = true;
			editor.m_BaseObject = baseObject;
			editor.m_OwnerFolder = (ConstraintFolder)designObject.Owner;
			editor.AttachObject(designObject);

			result = editor.ShowDialog(MessageFormatter.GetOwnerWindow()) == DialogResult.OK;
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(null, ex);
			result = false;
		}

		return result;
	}

	/// <summary>
	/// Opens the editor read-only with no base object or folder; the dialog result is ignored.
	/// </summary>
	public static void ViewObject(DbObject designObject)
	{
		try
		{
			EditorFactory factory = designObject.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory") as EditorFactory;
			DbObjectEditorForm editor = factory.CreateForm(designObject) as DbObjectEditorForm;
			editor.SetReadOnly(true);
			editor.AttachObject(designObject);
			editor.ShowDialog(MessageFormatter.GetOwnerWindow());
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(null, ex);
		}
	}

	// Constructors & Descructor
	// ========================================================================
	public DbObjectEditorForm()
	{
		this._HelpKeyword = String.Empty;
		this.InitializeComponents();
		this.LoadResources();
		// Cleared in FormLoad, so it is true from construction until the form's Load event has
		// run.
		this._IsInitializing = true;
	}

	protected override void OnLoad(EventArgs A_0)
	{
		this.SuspendLayout();
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.ResumeLayout(false);
		base.OnLoad(A_0);
	}

	protected override void Dispose(bool A_0)
	{
		if (A_0)
		{
			if (m_internalMenu != null)
			{
				m_internalMenu.Dispose();
			}
		}

		base.Dispose(A_0);
	}

	// IDialogEditor Support
	// ========================================================================
	public DbObject EditedObject
	{
		get
		{
			return m_EditedObject;
		}
	}

	public DbObject WorkingCopy
	{
		get
		{
			return m_WorkingCopy;
		}
	}

	public virtual bool IsReadOnly
	{
		get
		{
			return m_IsReadOnly;
		}
	}

	bool IDialogEditor.GetReadOnly()
	{
		return this.IsReadOnly;
	}

	public virtual void SetReadOnly(bool value)
	{
		m_IsReadOnly = value;
		_OKButton.Enabled = !value;
	}

	void IDialogEditor.SetReadOnly(bool value)
	{
		this.SetReadOnly(value);
	}

	/// <summary>
	/// Must run before the dialog is shown: it sets the edited object, creates the name converter
	/// used by ConvertName from the same connection factory, and builds the working copy that the
	/// controls and the OK handling read.
	/// </summary>
	public void AttachObject(IDbObject value)
	{
		m_EditedObject = value as DbObject;
		m_convName = (IdentifierQuoter)value.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
		CreateWorkingCopy();
	}

	protected virtual void ApplyChanges()
	{
		m_WorkingCopy.AssignTo(m_EditedObject);
	}

	protected virtual bool CanApply()
	{
		return true;
	}

	/// <summary>
	/// Runs inside AttachObject, so an override that fills its controls after calling the base sees
	/// the finished clone.
	/// </summary>
	protected virtual void CreateWorkingCopy()
	{
		m_WorkingCopy = m_EditedObject.CloneNew() as DbObject;
	}

	protected virtual void EndEditing()
	{
		m_EditedObject.AlterMode = false;
		m_WorkingCopy.AlterMode = false;
	}

	/// <summary>
	/// Receives the backup of the base object taken before ApplyChanges, so GenerateAlterScript
	/// describes the edit as the difference between that backup and the changed base object.
	/// Returns false without touching the database when the script is empty, true after a
	/// successful run; execution errors propagate to OKClick.
	/// </summary>
	private bool DoAlterObject(DbObject Object)
	{
		ServiceManager.Wait.Start();
		try
		{
			if (m_IsNewObject)
			{
				m_OwnerFolder.UpdateObject(m_EditedObject);
			}

			string AlterScript = m_BaseObject.GenerateAlterScript(Object);

			if (AlterScript == string.Empty)
			{
				return false;
			}

			DbObjectDocument.Resolve(m_WorkingCopy.ParentObject == null ? m_WorkingCopy : m_WorkingCopy.ParentObject, AlterScript, false);

			try
			{
				// EndEditing and the reload happen only after the script succeeds; on failure the
				// message goes to the SQL Log pane and the exception is rethrown.
				m_BaseObject.ConnectionSupport.ExecuteNonQuery(AlterScript);

				EndEditing();
				m_BaseObject.Reload(true, new string[] { "General" });
				return true;
			}
			catch (Exception ex)
			{
				ServiceManager.Output.OutputString("SQL Log", String.Format(ResourceStrings.TraceExecutedFailed, ex.Message));
				throw;
			}
			finally
			{
				// Runs on success and failure alike, so a failed run logs both the failure line
				// and this executed line.
				ServiceManager.Output.OutputString("SQL Log", String.Format(ResourceStrings.TraceExecuted, m_WorkingCopy.ParentObject == null ? m_WorkingCopy.FullName : m_WorkingCopy.ParentObject.FullName), false);
			}
		}
		finally
		{
			// Pairs with Wait.Start on every exit path, including the early false return and
			// rethrown errors.
			ServiceManager.Wait.Stop();
		}
	}

	protected virtual string HelpKeyword
	{
		get
		{
			return _HelpKeyword;
		}
	}

	protected override void OnHelpRequested(HelpEventArgs e)
	{ 
		// With a keyword the help is shown and the event marked handled; base handling still runs
		// either way.
		if (HelpKeyword != "")
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(HelpKeyword);
			e.Handled = true;
		}

		base.OnHelpRequested(e);
	}

	/// <summary>
	/// OK is enabled only while the working copy has a non-empty name; overrides can narrow this
	/// further after calling the base.
	/// </summary>
	protected virtual void UpdateOkState()
	{
		_OKButton.Enabled = WorkingCopy.Name != "";
	}

	protected override void OnHandleCreated(EventArgs A_0)
	{
		MessageFormatter.SetStyleForCtrl(this, ServiceManager.Windows.Style);
		base.OnHandleCreated(A_0);
	}

	/// <summary>
	/// An unquoted name goes through the converter's whole-name quoting and, if that quoted it,
	/// straight back out, leaving the converter's unquoted form; an already quoted name is simply
	/// unquoted.
	/// </summary>
	protected string ConvertName(string value)
	{

		string result = value;

		if (!(m_convName.IsQuoted(result)))
		{
			result = m_convName.GetQuoteNameFromName(result, IdentifierQuoteStyle.WholeName);
			if (m_convName.IsQuoted(result))
			{
				result = m_convName.GetNameFromQuotedName(result);
			}
		}
		else
		{
			result = m_convName.GetNameFromQuotedName(result);
		}


		return result;
	}

	// Private Member Variables
	// ========================================================================
	private System.ComponentModel.IContainer m_internalMenu = null;
	private DbObject m_EditedObject = null;
	private bool m_IsReadOnly;
	private string _HelpKeyword;
	private IdentifierQuoter m_convName = null;
	/// <summary>
	/// Created on the first OK in edit-new mode and reused on later attempts, so a retry after a
	/// failure still diffs against the state before the first attempt.
	/// </summary>
	private DbObject m_BaseBackup = null;
	private ConstraintFolder m_OwnerFolder = null;
	private bool m_IsNewObject;
	private bool m_IsEditNewMode;
	private DbObject m_BaseObject = null;

	// Protected Member Variables
	// ========================================================================
	protected System.Windows.Forms.Button _HelpButton;
	protected System.Windows.Forms.Button _OKButton;
	protected System.Windows.Forms.Button _CancelButton;
	protected bool _IsInitializing = false;
	protected DbObject m_WorkingCopy = null;

	private void InitializeComponents()
	{
		this._CancelButton = new System.Windows.Forms.Button();
		this._OKButton = new System.Windows.Forms.Button();
		this._HelpButton = new System.Windows.Forms.Button();
		//

		this.SuspendLayout();

		// btCancel
		this._CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((
			(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
		this._CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this._CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this._CancelButton.Location = new System.Drawing.Point(208, 241);
		this._CancelButton.Name = "btCancel";
		this._CancelButton.Size = new System.Drawing.Size(75, 25);
		this._CancelButton.TabIndex = 101;

		// btOK
		this._OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((
			(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
		// None keeps the OK click from closing the dialog by itself; OKClick sets DialogResult
		// only once the changes are applied.
		this._OKButton.DialogResult = System.Windows.Forms.DialogResult.None;
		this._OKButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this._OKButton.Location = new System.Drawing.Point(128, 241);
		this._OKButton.Name = "btOK";
		this._OKButton.Size = new System.Drawing.Size(75, 25);
		this._OKButton.TabIndex = 100;
		this._OKButton.Click += new System.EventHandler(this.OKClick);

		// btHelp
		this._HelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((
			(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
		this._HelpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
		this._HelpButton.Location = new System.Drawing.Point(288, 241);
		this._HelpButton.Name = "btHelp";
		this._HelpButton.Size = new System.Drawing.Size(75, 25);
		this._HelpButton.TabIndex = 102;
		this._HelpButton.Click += new System.EventHandler(this.HelpClick);

		// DbObjectEditorForm
		this.AcceptButton = this._OKButton;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.CancelButton = this._CancelButton;
		this.ClientSize = new System.Drawing.Size(370, 271);
		this.Controls.AddRange(
			new System.Windows.Forms.Control[]{ 
                                                this._HelpButton, 
                                                this._CancelButton, 
                                                this._OKButton
                                                }
			);
		this.Font = new System.Drawing.Font("Tahoma", 8.25F);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.MinimumSize = new System.Drawing.Size(320, 200);
		this.Name = "DbObjectEditorForm";
		this.ShowInTaskbar = false;
		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		//
		this.Load += new System.EventHandler(this.FormLoad);
		//
		this.ResumeLayout(false);
	}

	private void LoadResources()
	{
		this._CancelButton.Text = ButtonCaptions.btCancel;
		this._OKButton.Text = ButtonCaptions.btOK;
		this._HelpButton.Text = ButtonCaptions.btHelp;
		this.Text = ButtonCaptions.Title;
	}

	private void FormLoad(object A_0, System.EventArgs A_1)
	{
		_HelpButton.Enabled = this.HelpKeyword != "" && ServiceManager.Help != null && ServiceManager.Help.IsAvailable;

		_IsInitializing = false;
	}

	private void OKClick(object A_0, System.EventArgs A_1)
	{
		// Clearing the active control moves focus off it, so its Leave and validation events run
		// before CanApply and ApplyChanges read the working copy.
		this.ActiveControl = null;
		if (CanApply())
		{
			// Position of the edited object in the owner folder, kept so the rollback can fetch
			// the folder's object at the same index again.
			int editedObjectIndex = -1;
			try
			{
				if (m_IsEditNewMode)
				{
					editedObjectIndex = m_OwnerFolder.IndexOf(m_EditedObject);

					if (m_BaseBackup == null)
					{
						m_BaseBackup = m_BaseObject.CloneNew() as DbObject;
					}
				}

				ApplyChanges();

				DialogResult SaveResult = DialogResult.Cancel;
				// Outside edit-new mode applying is enough; in edit-new mode OK also needs
				// DoAlterObject to run a non-empty script, and an empty script gives Cancel.
				if (!m_IsEditNewMode || DoAlterObject(m_BaseBackup))
				{
					SaveResult = DialogResult.OK;
				}

				// Any value other than None closes the modal dialog, so an empty alter script also
				// closes it, with Cancel.
				DialogResult = SaveResult;
			}
			catch (Exception ex)
			{
				// roll back
				if (m_IsEditNewMode)
				{
					// Restores the base object from the pre-edit backup, then re-reads the edited
					// object at its old folder index and refreshes its display in the hierarchy.
					m_BaseBackup.AssignTo(m_BaseObject);
					if (editedObjectIndex > -1)
					{
						m_EditedObject = m_OwnerFolder.GetObject(editedObjectIndex);
						((ExplorerHierarchy)m_EditedObject.ConnectionSupport.Hierarchy).RefreshDisplay(m_EditedObject);
					}
				}

				// DialogResult is left unchanged here, so the dialog stays open for another
				// attempt.
				ServiceManager.Messages.ShowError(this, ex);
			}
		}
	}

	private void HelpClick(object A_0, System.EventArgs A_1)
	{
		if (this.HelpKeyword != "")
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(HelpKeyword);
		}
	}

	// IDialogEditor Members
	// ========================================================================
	DialogResult IDialogEditor.ShowDialog()
	{
		return this.ShowDialog();
	}
}
