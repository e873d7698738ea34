/*
 * Provides an editor dialog for one table index, working on the working copy held in localObject.
 * The constructor builds the controls, localizes their text, applies the window style outside
 * design mode and loads the index icon. LoadToControls copies the name, unique flag and columns
 * into the controls and then calls UpdateControls. The event handlers write edits back to the copy
 * as they happen. ConfirmApplyChanges rejects a name used by another index of the owning table, or
 * an empty column list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// This class represents an editor form for the database index objects.
	/// </summary>
	public class DbIndexEditorForm : DbObjectEditorForm
	{
		private IContainer components;

		// controls
		protected Crownwood.DotNetMagic.Controls.TabControl tabControl;
		protected Crownwood.DotNetMagic.Controls.TabPage tpGeneral;
		protected ImageList imageList;
		protected CheckBox chkUnique;
		protected Label lbIndexName;
		protected TextBox edIndexName;
		protected IndexColumnsControl icColumns;
	
		public DbIndexEditorForm()
		{
			InitializeComponent();
			LocalizeStrings();
			if (!ServiceManager.DesignMode) 
				tabControl.Style = (Crownwood.DotNetMagic.Common.VisualStyle)WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);
			// The icon becomes image 0, which tpGeneral.ImageIndex refers to.
			imageList.Images.Add(ServiceManager.ImageRepository.GetImage(Utils.ImageConsts.Index));
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Inner Properties

		private DbIndex LocalIndex
		{
			get { return (DbIndex)localObject; }
		}

		#endregion

		#region Inner Methods
        
		protected override bool ConfirmApplyChanges()
		{
			// A match that is the edited object itself (DbObject) is allowed, so keeping the
			// current name passes.
			DbIndex index = ((DbTable)((DbObject)LocalIndex).OwnerObject).Indexes[edIndexName.Text];
			if (index != null && index != DbObject)
			{
				ServiceManager.Messages.ShowWarning(this, ErrorsRes.IndexAlreadyExists, edIndexName.Text);
				edIndexName.Focus();
				return false;
			}
			if (LocalIndex.Columns.Count == 0)
			{
				ServiceManager.Messages.ShowWarning(this, ErrorsRes.EmptyColumns);
				return false;
			}
			return true;
		}

		protected override void LoadToControls()
		{
			base.LoadToControls ();
			// An empty name is replaced before it reaches the name box.
			if (((DbObject)LocalIndex).Name == String.Empty)
				((DbObject)LocalIndex).Name = "DefaultName";
			// The name is shown with quotes turned off.
			this.edIndexName.Text = nameConverter.Validate(localObject.Name, ValidateOptions.QuotesOff | ValidateOptions.CheckBlanks);
			this.chkUnique.Checked = LocalIndex.Unique;
			icColumns.Index = LocalIndex;
			UpdateControls();
		}

		protected override void UpdateControls()
		{
			base.UpdateControls ();
			// The name stays editable while the index is not yet created or while OK is enabled.
			this.edIndexName.ReadOnly = !DbObject.IsNotCreated && !btOK.Enabled;
			// If both lists are empty, the second check runs last, so the available list gets
			// focus.
			if (icColumns.lbxAvailable.Items.Count == 0)
				icColumns.lbxSelection.Focus();
			if(icColumns.lbxSelection.Items.Count == 0)
				icColumns.lbxAvailable.Focus();
		}

		#endregion
        
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.tpGeneral = new Crownwood.DotNetMagic.Controls.TabPage();
			this.edIndexName = new System.Windows.Forms.TextBox();
			this.chkUnique = new System.Windows.Forms.CheckBox();
			this.lbIndexName = new System.Windows.Forms.Label();
			this.icColumns = new JallaRel.DbTools.DbObjects.IndexColumnsControl();
			this.tabControl.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.SuspendLayout();
			// 
			// btHelp
			// 
			this.btHelp.Location = new System.Drawing.Point(264, 263);
			this.btHelp.Visible = true;
			// 
			// btCancel
			// 
			this.btCancel.Location = new System.Drawing.Point(184, 263);
			this.btCancel.Visible = true;
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(104, 263);
			this.btOK.Visible = true;
			// 
			// tabControl
			// 
			this.tabControl.AllowDragReorder = false;
			this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiBox;
			this.tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.ShowAlways;
			this.tabControl.ImageList = this.imageList;
			this.tabControl.Name = "tabControl";
			this.tabControl.OfficeDockSides = false;
			this.tabControl.IDE2005PixelBorder = false;
			this.tabControl.IDEPixelBorder = false;
			this.tabControl.OfficePixelBorder = false;
			this.tabControl.PositionTop = true;
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(356, 257);
			this.tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
			this.tabControl.TabIndex = 0;
			this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
																							   this.tpGeneral});
			this.tabControl.TextTips = true;
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// tpGeneral
			// 
			this.tpGeneral.AutoScroll = true;
			this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.edIndexName,
																					this.chkUnique,
																					this.lbIndexName,
																					this.icColumns});
			this.tpGeneral.ImageIndex = 0;
			this.tpGeneral.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpGeneral.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpGeneral.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.SelectBackColor = System.Drawing.Color.Empty;
			this.tpGeneral.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpGeneral.SelectTextColor = System.Drawing.Color.Empty;
			this.tpGeneral.Size = new System.Drawing.Size(356, 257);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.Visible = false;
			// 
			// edIndexName
			// 
			this.edIndexName.Location = new System.Drawing.Point(96, 8);
			this.edIndexName.Name = "edIndexName";
			this.edIndexName.Size = new System.Drawing.Size(240, 21);
			this.edIndexName.TabIndex = 1;
			this.edIndexName.Text = "";
			this.edIndexName.Leave += new System.EventHandler(this.edIndexName_Leave);
			// 
			// chkUnique
			// 
			this.chkUnique.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUnique.Location = new System.Drawing.Point(8, 232);
			this.chkUnique.Name = "chkUnique";
			this.chkUnique.Size = new System.Drawing.Size(88, 16);
			this.chkUnique.TabIndex = 11;
			this.chkUnique.CheckedChanged += new System.EventHandler(this.chkUnique_CheckedChanged);
			// 
			// lbIndexName
			// 
			this.lbIndexName.AutoSize = true;
			this.lbIndexName.Location = new System.Drawing.Point(8, 12);
			this.lbIndexName.Name = "lbIndexName";
			this.lbIndexName.Size = new System.Drawing.Size(68, 14);
			this.lbIndexName.TabIndex = 0;
			// 
			// icColumns
			// 
			this.icColumns.Index = null;
			this.icColumns.Location = new System.Drawing.Point(8, 35);
			this.icColumns.Name = "icColumns";
			this.icColumns.ReadOnly = false;
			this.icColumns.Size = new System.Drawing.Size(328, 136);
			this.icColumns.TabIndex = 2;
			this.icColumns.ColumnsChanged += new System.EventHandler(this.icColumns_ColumnsChanged);
			// 
			// DbIndexEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(346, 295);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btHelp,
																		  this.btCancel,
																		  this.btOK,
																		  this.tabControl});
			this.Name = "DbIndexEditorForm";
			this.tabControl.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Localization

		private void LocalizeStrings()
		{
			icColumns.AvailableLabel = ResourceStrings.IndexColumnsAvailableLabelText();
			icColumns.SelectionLabel = ResourceStrings.IndexColumnsSelectionLabelText();
			tpGeneral.Title = ResourceStrings.IndexGeneralTabTitle();
			chkUnique.Text = ResourceStrings.IndexUniqueCheckBoxText();
			lbIndexName.Text = ResourceStrings.IndexNameLabelText();
			Text = ResourceStrings.IndexEditorTitle();
		}

		#endregion

		#region Event Handlers

		private void chkUnique_CheckedChanged(object sender, EventArgs e)
		{
			LocalIndex.Unique = chkUnique.Checked;
		}

		private void edIndexName_Leave(object sender, EventArgs e)
		{
			// The name is stored only when the box loses focus, after ValidateName.
			localObject.Name = ValidateName(edIndexName.Text);
		}

		private void icColumns_ColumnsChanged(object sender, EventArgs e)
		{
			// Column edits re-run the control state and focus logic.
			UpdateControls();	
		}

		#endregion
	}
}
