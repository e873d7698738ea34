/*
 * Hosts the modal dialog used to create, edit or view a database object, and the static helpers
 * that open it. Each helper asks the connection's factory for the form that matches the object's
 * type and its owner's type, sets the mode fields, then calls Initialize. Initialize keeps the
 * given object and puts an editable clone in localObject. On OK the clone is checked and copied
 * back into the object. In create and edit mode the owner's ALTER text is then built against a
 * snapshot of the owner and run, and if that fails the owner is restored from the snapshot and the
 * dialog stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	public class DbObjectEditorForm : SizeableDialog, IDbObjectEditorForm
	{
		#region Подкомпоненты
		private System.ComponentModel.Container components = null;

		protected Button btHelp;
		protected Button btCancel;
		protected Button btOK;
		#endregion

		/// <summary>
		/// The object passed to Initialize; it changes only when ApplyChanges copies the clone into
		/// it.
		/// </summary>
		private DbObject dbObject;
		/// <summary>
		/// Working clone made by LoadToControls, which subclass controls read and write.
		/// </summary>
		protected DbObject localObject;
		protected bool readOnly = false;
		protected SchemaObjectNameConverter nameConverter;
		protected bool supportEmptyName = false;
		/// <summary>
		/// True until the Load event handler has run.
		/// </summary>
		protected bool loading = true;
		private bool isCreate;
		/// <summary>
		/// Set by CreateObject and EditObject; when true, OK runs the owner's ALTER script and
		/// restores the owner if that fails. ViewObject leaves it false.
		/// </summary>
		private bool undoAfterPost;
		/// <summary>
		/// Clone of the owner taken on the first OK click and kept for later clicks, so a retry
		/// after a failed script compares against the same pre-edit owner.
		/// </summary>
		private DbObject dbObjectForPost;
		private DbObject ownerObject;
		private DbObjectCollection collection;

		#region static methods

		/// <summary>
		/// Create some dbObject.
		/// </summary>
		/// <param name="dbObject">Existing object (or clone of dbObject).</param>
		/// <param name="ownerObject">Owner schema object</param>
		public static bool CreateObject(DbObject dbObject, DbObject ownerObject, DbObjectCollection collection)
		{
			bool result = false;
			try
			{
				// Marks the object as new before the editor sees it; AfterPost clears the flag
				// once the script has run.
				dbObject.IsNotCreated = true;
				ownerObject.CheckObjectValid();
				// Asks the collection to create its children of the object's schema type before
				// the editor opens; Post later adds the new object to this collection.
				collection.CreateChildren(null, null, false, dbObject.SchemaType, null);
				IDbObjectEditorFactory factory = (IDbObjectEditorFactory)dbObject.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
				// The factory picks the form from the object's type and, when there is an owner,
				// the owner's type; the result must derive from this class or the cast throws into
				// the catch below.
				DbObjectEditorForm form = (DbObjectEditorForm) factory.CreateEditorForm(dbObject.ObjectType,dbObject.OwnerObject != null ? dbObject.OwnerObject.ObjectType : null);
				form.isCreate = true;
				form.undoAfterPost = true;
				form.ownerObject = ownerObject;
				form.collection = collection;
				form.Initialize(dbObject);
				// True only when OK closed the dialog; Cancel, closing the window, or an empty
				// ALTER script all give false.
				result = (form.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK);
			}
			catch(Exception e)
			{
				// Any failure, including one from CheckObjectValid, is shown to the user and
				// returned as false rather than rethrown.
				ServiceManager.Messages.ShowError(null,e);
				result = false;
			}
			return result;
		}
	
		/// <summary>
		/// Edit some dbObject.
		/// </summary>
		/// <param name="dbObject">Existing object (or clone of dbObject).</param>
		/// <param name="ownerObject">Owner schema object</param>
		public static bool EditObject(DbObject dbObject, DbObject ownerObject)
		{
			bool result = false;
			try
			{
				ownerObject.CheckObjectValid();
				IDbObjectEditorFactory factory = (IDbObjectEditorFactory)dbObject.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
				DbObjectEditorForm form = (DbObjectEditorForm) factory.CreateEditorForm(dbObject.ObjectType, dbObject.OwnerObject != null ? dbObject.OwnerObject.ObjectType : null);
				form.undoAfterPost = true;
				form.ownerObject = ownerObject;
				// Editing uses the object's own collection, in which OK looks up the object's
				// index for rollback.
				form.collection = dbObject.Collection;
				form.Initialize(dbObject);
				result = (form.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK);
			}
			catch(Exception e)
			{
				ServiceManager.Messages.ShowError(null,e);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// View dbObject.
		/// </summary>
		/// <param name="dbObject">Existing object (or clone of dbObject).</param>
		public static void ViewObject(DbObject dbObject)
		{
			try
			{
				// For a column of a view, the view's Columns part is described again before the
				// form opens.
				if (dbObject is DbColumn && dbObject.OwnerObject is DbView)
					dbObject.OwnerObject.PartialDescribe(false, "Columns");
				IDbObjectEditorFactory factory = (IDbObjectEditorFactory)dbObject.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
				DbObjectEditorForm form = (DbObjectEditorForm) factory.CreateEditorForm(dbObject.ObjectType,dbObject.OwnerObject != null ? dbObject.OwnerObject.ObjectType : null);
				// Set before Initialize, so OK is already disabled; undoAfterPost stays false, so
				// nothing is posted.
				form.ReadOnly = true;				
				form.Initialize(dbObject);
				form.ShowDialog(ServiceManager.MainWindow);
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(null,e);
			}
		}
		#endregion

		public DbObjectEditorForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			SetLabelsText();
		}

		#region Overriden methods

		protected override void OnLoad(EventArgs e)
		{
			this.SuspendLayout();
			// Switches the form to font-based scaling at a 6x13 base just before base processing
			// raises the Load event.
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ResumeLayout(false);
			base.OnLoad (e);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Properties
		public DbObject DbObject
		{ 
			get
			{
				return dbObject; 
			}
		}

		public DbObject LocalObject
		{
			get			
			{
				return localObject;
			}
		}

		public virtual bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				readOnly = value;
				// Keeps OK in step with the flag; UpdateControls checks it again later.
				btOK.Enabled = !value;
			}
		}

		#endregion

		public void Initialize(IDbObject dbObject)
		{			
			this.dbObject = dbObject as DbObject;
			// The converter comes from the same connection factory and is used by ValidateName.
			this.nameConverter = (SchemaObjectNameConverter)dbObject.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
			// Virtual call: subclass versions run here, after dbObject and nameConverter are set.
			LoadToControls();
		}

		protected virtual void ApplyChanges() 
		{			
			// Overwrites the original with the edited clone; subclasses adjust localObject first,
			// then call this.
			localObject.CopyTo(dbObject);
		}

		protected virtual bool ConfirmApplyChanges()
		{
			// Returning false makes the OK click do nothing further, so the dialog stays open with
			// the warning shown.
			if (!supportEmptyName && localObject.Name == string.Empty)
			{
				ServiceManager.Messages.ShowWarning(this, ErrorsRes.DbObjectEditor_EmptyName);
				return false;
			}
			return true;
		}

		protected virtual void LoadToControls()
		{
			// Edits go to this copy, so cancelling leaves dbObject untouched.
			localObject = (DbObject)dbObject.Clone();
		}
		
		protected virtual void AfterPost()
		{
			// Runs only after the script succeeded; both copies then stop being flagged as not yet
			// created.
			dbObject.IsNotCreated = false;
			localObject.IsNotCreated = false;
		}
		
		/// <summary>
		/// The parameter is the owner snapshot taken before ApplyChanges; the field this.dbObject
		/// is the edited object.
		/// </summary>
		private bool Post(DbObject dbObject)
		{
			ServiceManager.Wait.Start();
			try
			{
				if (isCreate)
					collection.AddNew(this.dbObject);
				// The owner builds the script by comparing itself with the snapshot; an empty
				// script returns false, which closes the dialog with Cancel.
				string alterScript = ownerObject.GetAlterText(dbObject);
				if (alterScript == string.Empty)
					return false;
				bool reset = true;
				// Output is reported under the owner when there is one, otherwise under the object
				// itself.
				IDbObject savedObject = localObject.OwnerObject == null ? (IDbObject)localObject : localObject.OwnerObject;
				try
				{
					MiscUtils.AddSqlToOutput(savedObject, String.Empty, false);
					QueryHelper.ExecuteScript(SqlType.Current, ownerObject.ConnectionSupport, alterScript);			
					QueryHelper.OutputTextToSqlLog(SqlType.Current, string.Format(StringsRes.DbObjectDocument_SavingObjectDone, localObject.OwnerObject == null ? localObject.FullName : localObject.OwnerObject.FullName));
					// Cleared once the script has run and the completion line is logged, so the
					// finally writes that line only when an earlier step threw.
					reset = false;
					AfterPost();
					// Re-reads the owner's General part after a successful change.
					ownerObject.PartialDescribe(true,"General");
					return true;
				}
				catch (Exception e)
				{
					QueryHelper.OutputTextToSqlLog(SqlType.Current, string.Format(ErrorsRes.ErrorGeneral,e.Message));
					// Rethrown so OnBtOkClick can restore the owner and show the error.
					throw;
				}						
				finally
				{
					if (reset)
						QueryHelper.OutputTextToSqlLog(SqlType.Current, string.Format(StringsRes.DbObjectDocument_SavingObjectDone, localObject.OwnerObject == null ? localObject.FullName : localObject.OwnerObject.FullName));
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void OnBtOkClick(object sender, EventArgs e)
		{
			// Clearing the active control ends editing in the focused control before the checks
			// run.
			ActiveControl = null;
			if (ConfirmApplyChanges())
			{
				int collectionIndex = -1;
				try
				{	
					if (undoAfterPost)
					{
						// The index is saved before ApplyChanges so that a failed post can fetch
						// the object back out of the collection.
						collectionIndex = collection.IndexOf(this.dbObject);
						if (dbObjectForPost == null)
							dbObjectForPost = (DbObject)ownerObject.Clone();
					}
					ApplyChanges();
					DialogResult result = DialogResult.Cancel;
					// Without undoAfterPost, copying back alone closes with OK. Assigning any
					// value other than None closes the modal dialog, and that includes Cancel.
					if (!undoAfterPost || Post(dbObjectForPost))
						result = DialogResult.OK;

					DialogResult = result;
				}
				catch(Exception ex)
				{
					if (undoAfterPost)
					{
						// On rollback the owner takes back its pre-edit state, this.dbObject is
						// re-fetched at the saved index and the hierarchy is told it changed.
						// DialogResult stays unset, so the dialog remains open.
						dbObjectForPost.CopyTo(ownerObject);
						if (collectionIndex > -1)
						{
							this.dbObject = collection[collectionIndex];
							((HierarchyBase)this.dbObject.ConnectionSupport.Hierarchy).ModifyObject(this.dbObject);
						}
					}
					ServiceManager.Messages.ShowError(this, ex);
				}
			}
		}

		protected virtual void UpdateControls()
		{
			// Read-only overrides every other rule; otherwise OK needs a name unless empty names
			// are allowed.
			if (readOnly)
			{
				btOK.Enabled = false;
				return;
			}
			btOK.Enabled = supportEmptyName || LocalObject.Name != "";
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			// The window style is applied once the handle exists, before base processing.
			WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
			base.OnHandleCreated (e);
		}

		protected string ValidateName(string userInput)
		{
			string result = userInput;
			//валідація повинна виконуватись лише якщо ім`я не заквотоване
			if (!nameConverter.IsQuoted(result))
			{	
				// The converter may return the name quoted; quotes are stripped in both branches,
				// so callers always get the bare name.
				result = nameConverter.Validate(result, ValidateOptions.CheckEmpty | ValidateOptions.CheckReserved | ValidateOptions.CheckSpaces);
				if (nameConverter.IsQuoted(result))
					result = nameConverter.ClearQuotes(result);
			}
			else
				result = nameConverter.ClearQuotes(result);
			return result;
		}


		#region Внутренние Методы

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btCancel = new System.Windows.Forms.Button();
			this.btOK = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(208, 241);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 101;
			// 
			// btOK
			// 
			this.btOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.None;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(128, 241);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 25);
			this.btOK.TabIndex = 100;
			this.btOK.Click += new EventHandler(OnBtOkClick);
			// 
			// btHelp
			// 
			this.btHelp.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btHelp.Location = new System.Drawing.Point(288, 241);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(75, 25);
			this.btHelp.TabIndex = 102;
			this.btHelp.Click += new EventHandler(btHelp_Click);
			// 
			// DbObjectEditorForm
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(370, 271);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btHelp,
																		  this.btCancel,
																		  this.btOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(320, 200);
			this.Name = "DbObjectEditorForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new EventHandler(this.OnFormLoad);
			this.ResumeLayout(false);

		}

		private void SetLabelsText()
		{
			btCancel.Text =		ResourceStrings.ObjectEditorFormCancelButtonText();
			btOK.Text =			ResourceStrings.ObjectEditorFormOkButtonText();
			btHelp.Text =		ResourceStrings.ObjectEditorFormHelpButtonText();
			// Runs after InitializeComponent because the buttons must exist first; subclasses may
			// overwrite Text later.
			this.Text = 		ResourceStrings.ObjectEditorFormTitle();
		}
		
		private void OnFormLoad(object sender, EventArgs e)
		{
			// Help stays disabled when no help keyword is set.
			btHelp.Enabled = HelpKeyword != "";
			loading = false;
		}

		private void btHelp_Click(object sender, EventArgs e)
		{
			base.ShowHelp();
		}
		#endregion
		
		#region IDbObjectEditorForm Members

		/// <summary>
		/// Explicit implementation so that callers holding the interface can show the dialog
		/// without an owner window.
		/// </summary>
		System.Windows.Forms.DialogResult JallaRel.DbTools.IDbObjectEditorForm.ShowDialog()
		{
			return base.ShowDialog ();
		}

		#endregion

	}
}
