/*
 * Modal dialog shown before an XML schema is dropped, offering four delete modes as radio buttons,
 * each with a label. Each radio button's Tag holds its XmlSchemaDeleteMode, and one shared
 * CheckedChanged handler copies the checked button's Tag into the mode field. The caller reads
 * Mode after ShowDialog returns OK. The designer code lays out the controls, and
 * SetLocalizableStrings then fills in all their captions from resources.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects.Oracle;

namespace JallaRel.DbTools.Oracle
{
	/// <summary>
	/// Asks how dependent objects are handled when an XML schema is dropped.
	/// </summary>
	internal class XmlSchemaConfirmDel : SizeableDialog
	{
		public XmlSchemaConfirmDel()
		{
			InitializeComponent();
			SetLocalizableStrings();
			// The caption is taken from Application.SafeTopLevelCaptionFormat rather than from
			// resources.
			Text = System.Windows.Forms.Application.SafeTopLevelCaptionFormat;
		}

		#region Form fields & methods
		
		#region Misc methods
		/// <summary>
		/// Must run after InitializeComponent, because it writes to controls that method creates.
		/// </summary>
		private void SetLocalizableStrings()
		{
			rbRestrict.Text = OracleRes.XmlSchemaConfirmDel_rbRestrictText;
			rbInvalidate.Text = OracleRes.XmlSchemaConfirmDel_rbInvalidateText;
			rbCascade.Text = OracleRes.XmlSchemaConfirmDel_rbCascadeText;
			rbCascadeForce.Text = OracleRes.XmlSchemaConfirmDel_rbCascadeForceText;
			btOk.Text = OracleRes.XmlSchemaConfirmDel_btOkText;
			btCancel.Text = OracleRes.XmlSchemaConfirmDel_btCancelText;
			lbRestrict.Text = OracleRes.XmlSchemaConfirmDel_lbRestrictText;
			lbInvalidate.Text = OracleRes.XmlSchemaConfirmDel_lbInvalidateText;
			lbCascade.Text = OracleRes.XmlSchemaConfirmDel_lbCascadeText;
			lbCascadeForce.Text = OracleRes.XmlSchemaConfirmDel_lbCascadeForceText;
			gbOptions.Text = OracleRes.XmlSchemaConfirmDel_gbOptionsText;
		}
		#endregion
		#region Event handling
		private void rbXmlSchemaDeleteMode_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton rb = sender as RadioButton;
			// Unchecking a button also raises CheckedChanged, so only the newly checked button
			// updates the mode. For example, choosing Cascade first fires for Restrict (unchecked,
			// ignored) and then for Cascade, which sets DELETE_CASCADE.
			if (rb != null && rb.Checked)
				mode = (XmlSchemaDeleteMode)rb.Tag;
		}
		#endregion
		#region Designer generated code
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.rbRestrict = new System.Windows.Forms.RadioButton();
			this.rbInvalidate = new System.Windows.Forms.RadioButton();
			this.rbCascade = new System.Windows.Forms.RadioButton();
			this.rbCascadeForce = new System.Windows.Forms.RadioButton();
			this.btOk = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.lbRestrict = new System.Windows.Forms.Label();
			this.lbInvalidate = new System.Windows.Forms.Label();
			this.lbCascade = new System.Windows.Forms.Label();
			this.lbCascadeForce = new System.Windows.Forms.Label();
			this.gbOptions = new System.Windows.Forms.GroupBox();
			this.gbOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// rbRestrict
			// 
			this.rbRestrict.Checked = true;
			this.rbRestrict.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbRestrict.Location = new System.Drawing.Point(8, 16);
			this.rbRestrict.Name = "rbRestrict";
			this.rbRestrict.Size = new System.Drawing.Size(296, 16);
			this.rbRestrict.TabIndex = 1;
			this.rbRestrict.TabStop = true;
			this.rbRestrict.Tag = DbObjects.Oracle.XmlSchemaDeleteMode.DELETE_RESTRICT;
			this.rbRestrict.CheckedChanged += new System.EventHandler(this.rbXmlSchemaDeleteMode_CheckedChanged);
			// 
			// rbInvalidate
			// 
			this.rbInvalidate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbInvalidate.Location = new System.Drawing.Point(8, 56);
			this.rbInvalidate.Name = "rbInvalidate";
			this.rbInvalidate.Size = new System.Drawing.Size(296, 16);
			this.rbInvalidate.TabIndex = 2;
			this.rbInvalidate.Tag = DbObjects.Oracle.XmlSchemaDeleteMode.DELETE_INVALIDATE;
			this.rbInvalidate.CheckedChanged += new System.EventHandler(this.rbXmlSchemaDeleteMode_CheckedChanged);
			// 
			// rbCascade
			// 
			this.rbCascade.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbCascade.Location = new System.Drawing.Point(8, 96);
			this.rbCascade.Name = "rbCascade";
			this.rbCascade.Size = new System.Drawing.Size(296, 16);
			this.rbCascade.TabIndex = 3;
			this.rbCascade.Tag = DbObjects.Oracle.XmlSchemaDeleteMode.DELETE_CASCADE;
			this.rbCascade.CheckedChanged += new System.EventHandler(this.rbXmlSchemaDeleteMode_CheckedChanged);
			// 
			// rbCascadeForce
			// 
			this.rbCascadeForce.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbCascadeForce.Location = new System.Drawing.Point(8, 152);
			this.rbCascadeForce.Name = "rbCascadeForce";
			this.rbCascadeForce.Size = new System.Drawing.Size(296, 16);
			this.rbCascadeForce.TabIndex = 4;
			this.rbCascadeForce.Tag = DbObjects.Oracle.XmlSchemaDeleteMode.DELETE_CASCADE_FORCE;
			this.rbCascadeForce.CheckedChanged += new System.EventHandler(this.rbXmlSchemaDeleteMode_CheckedChanged);
			// 
			// btOk
			// 
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(64, 200);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(80, 25);
			this.btOk.TabIndex = 5;
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(184, 200);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(80, 25);
			this.btCancel.TabIndex = 6;
			// 
			// lbRestrict
			// 
			this.lbRestrict.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbRestrict.Location = new System.Drawing.Point(26, 32);
			this.lbRestrict.Name = "lbRestrict";
			this.lbRestrict.Size = new System.Drawing.Size(280, 16);
			this.lbRestrict.TabIndex = 7;
			// 
			// lbInvalidate
			// 
			this.lbInvalidate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbInvalidate.Location = new System.Drawing.Point(26, 72);
			this.lbInvalidate.Name = "lbInvalidate";
			this.lbInvalidate.Size = new System.Drawing.Size(280, 16);
			this.lbInvalidate.TabIndex = 8;
			// 
			// lbCascade
			// 
			this.lbCascade.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCascade.Location = new System.Drawing.Point(26, 112);
			this.lbCascade.Name = "lbCascade";
			this.lbCascade.Size = new System.Drawing.Size(280, 32);
			this.lbCascade.TabIndex = 9;
			// 
			// lbCascadeForce
			// 
			this.lbCascadeForce.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCascadeForce.Location = new System.Drawing.Point(26, 168);
			this.lbCascadeForce.Name = "lbCascadeForce";
			this.lbCascadeForce.Size = new System.Drawing.Size(280, 16);
			this.lbCascadeForce.TabIndex = 10;
			// 
			// gbOptions
			// 
			this.gbOptions.Controls.Add(this.rbInvalidate);
			this.gbOptions.Controls.Add(this.rbCascade);
			this.gbOptions.Controls.Add(this.rbCascadeForce);
			this.gbOptions.Controls.Add(this.lbRestrict);
			this.gbOptions.Controls.Add(this.lbInvalidate);
			this.gbOptions.Controls.Add(this.lbCascade);
			this.gbOptions.Controls.Add(this.lbCascadeForce);
			this.gbOptions.Controls.Add(this.rbRestrict);
			this.gbOptions.Location = new System.Drawing.Point(8, 0);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = new System.Drawing.Size(312, 192);
			this.gbOptions.TabIndex = 11;
			this.gbOptions.TabStop = false;
			this.gbOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			// 
			// XmlSchemaConfirmDel
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(330, 231);
			this.Controls.Add(this.gbOptions);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "XmlSchemaConfirmDel";
			this.gbOptions.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		#region Controls
		private System.Windows.Forms.RadioButton rbRestrict;
		private System.Windows.Forms.RadioButton rbInvalidate;
		private System.Windows.Forms.RadioButton rbCascade;
		private System.Windows.Forms.RadioButton rbCascadeForce;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Label lbRestrict;
		private System.Windows.Forms.Label lbInvalidate;
		private System.Windows.Forms.Label lbCascade;
		private System.Windows.Forms.Label lbCascadeForce;
		private System.Windows.Forms.GroupBox gbOptions;
		#endregion
		#region Private properties
		/// <summary>
		/// Matches rbRestrict, which the designer checks before its handler is attached. That is
		/// why this default is needed when the user accepts without changing anything.
		/// </summary>
		private XmlSchemaDeleteMode mode = XmlSchemaDeleteMode.DELETE_RESTRICT;

		/// <summary>
		/// Read-only; it holds the last checked button's mode and is read by the XML schema node
		/// after OK.
		/// </summary>
		public XmlSchemaDeleteMode Mode
		{
			get {return mode;}
		}
		#endregion
		#endregion
	}
}
