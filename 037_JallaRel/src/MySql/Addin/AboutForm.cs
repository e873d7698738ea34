/*
 * Shows an About dialog with the product version and edition, the version of the DBMonitor COM
 * component if it is registered and answers a version query, and the version of the loaded MySQL
 * DbTools assembly. The constructor fills the fixed texts and probes the COM registration. SetIde
 * has to be called afterwards to fill the tools version, because that lookup needs the IDE. The
 * two link labels open their stored targets when clicked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using JallaRel.Data;
using JallaRel.Common.Addin;
using JallaRel.Common.Design;
using JallaRel.DbMonitor;
using JallaRel.MySql;
using JallaRel.MySql.Design;

namespace JallaRel.MySql.Addin
{
	class AboutForm : Form
	{
    IIde m_Ide;
    const string s_NotAvailable = "not available";
    const string s_NotSupported = "not supported";

    private Button btClose;
    private Label lbVersion;
    private Label label2;
    private Label label3;
    private Label label4;
    private Label label5;
    private LinkLabel lbWeb;
    private LinkLabel lbMail;
    private Label label6;
    private Label lbEspressoVer;
    private System.ComponentModel.Container components = null;
    private Panel panel1;
    private Label lbTitle;
    private PictureBox pctBevel;
    private PictureBox pictureBox1;
    private Label lbEdition;
    private Label lblBeta;
    private Label lbDbTools;
    private Label lbDbToolsVer;

    public AboutForm()
		{
			InitializeComponent();
      // Stays as the shown text whenever any check below fails or the version query throws.
      lbEspressoVer.Text = s_NotAvailable;

      if (DbMonitorDesigner.IsDbMonitorInstalled())
      {
        GuidAttribute guidAttr = (GuidAttribute)Attribute.GetCustomAttribute(typeof(DbMonitorComObject), typeof(GuidAttribute));
        // Looks up the COM class registration under a CLSID key built from the GUID attribute on
        // DbMonitorComObject, so the object is only created when the class is registered.
        RegistryKey k = Registry.ClassesRoot.OpenSubKey("CLSID\\{" + guidAttr.Value + "}");
        if (k != null)
        {
          RegistryKey s = k.OpenSubKey("InprocServer32");
          // The default value of InprocServer32 holds the server DLL path, and the file must exist
          // before the COM object is created.
          if (s != null && File.Exists((string)s.GetValue("")))
          {
            DbMonitorComObject dbMonitor = new DbMonitorComObject();
            object obj = null;
            try
            {
              obj = dbMonitor;
              string version;
              ((JallaRel.Dac.IDBMonitor)obj).GetVersion(out version);
              lbEspressoVer.Text = version;
            }
            catch
            {
            }
            finally
            {
              dbMonitor = null;
              obj = null;
              // Drops both references and forces a collection so the runtime wrapper around the
              // COM object can be released before the dialog is shown.
              GC.Collect();
            }
          }
        }        
      }

      lbEdition.Text = "Trial Edition";

      lbVersion.Text = "4.70.28.0";

      // Each link covers the whole label text and stores its target as LinkData, which the click
      // handlers pass to Process.Start.
      lbWeb.Links.Add(0, lbWeb.Text.Length, "http://www.vendor.example/mysqlnet");
      lbMail.Links.Add(0, lbMail.Text.Length, "mailto:mysqlnet@vendor.example");
    }

    internal IIde GetIde()
    {
      return m_Ide;
    }

    internal void SetIde(IIde value)
    {
      m_Ide = value;
      // The loaded assemblies are scanned only when the IDE has a database model for the MySQL
      // provider GUID; otherwise the label keeps its designer text.
      if (m_Ide != null && DatabaseTools.HasEspressoModel(m_Ide, MySqlDbToolsProviderHelper.Instance.DatabaseModelGuid))
      {
        foreach (System.Reflection.Assembly a in System.AppDomain.CurrentDomain.GetAssemblies())
        {           
          System.Reflection.AssemblyName an = a.GetName();
          // If several loaded assemblies share this name, the last one enumerated sets the label.
          if (an.Name == "JallaRel.DbTools.MySql")
            lbDbToolsVer.Text = an.Version.ToString();
        }
      }
    }

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AboutForm));
      this.btClose = new System.Windows.Forms.Button();
      this.lbWeb = new System.Windows.Forms.LinkLabel();
      this.label2 = new System.Windows.Forms.Label();
      this.label3 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.lbMail = new System.Windows.Forms.LinkLabel();
      this.label5 = new System.Windows.Forms.Label();
      this.lbVersion = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.lbEspressoVer = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      this.lbEdition = new System.Windows.Forms.Label();
      this.lbTitle = new System.Windows.Forms.Label();
      this.pctBevel = new System.Windows.Forms.PictureBox();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.lblBeta = new System.Windows.Forms.Label();
      this.lbDbTools = new System.Windows.Forms.Label();
      this.lbDbToolsVer = new System.Windows.Forms.Label();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // btClose
      // 
      this.btClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btClose.Location = new System.Drawing.Point(272, 232);
      this.btClose.Name = "btClose";
      this.btClose.Size = new System.Drawing.Size(75, 25);
      this.btClose.TabIndex = 0;
      this.btClose.Text = "Close";
      // 
      // lbWeb
      // 
      this.lbWeb.AutoSize = true;
      this.lbWeb.Location = new System.Drawing.Point(152, 123);
      this.lbWeb.Name = "lbWeb";
      this.lbWeb.Size = new System.Drawing.Size(131, 14);
      this.lbWeb.TabIndex = 1;
      this.lbWeb.TabStop = true;
      this.lbWeb.Text = "www.vendor.example/mysqlnet";
      this.lbWeb.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbWeb_LinkClicked);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(24, 99);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(272, 14);
      this.label2.TabIndex = 3;
      this.label2.Text = "Copyright © 2002-2008 Example Vendor. All rights reserved.";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(24, 123);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(31, 14);
      this.label3.TabIndex = 4;
      this.label3.Text = "Web:";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(24, 147);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(39, 14);
      this.label4.TabIndex = 5;
      this.label4.Text = "E-mail:";
      // 
      // lbMail
      // 
      this.lbMail.AutoSize = true;
      this.lbMail.Location = new System.Drawing.Point(152, 147);
      this.lbMail.Name = "lbMail";
      this.lbMail.Size = new System.Drawing.Size(108, 14);
      this.lbMail.TabIndex = 6;
      this.lbMail.TabStop = true;
      this.lbMail.Text = "mysqlnet@vendor.example";
      this.lbMail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbMail_LinkClicked);
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(24, 75);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(41, 14);
      this.label5.TabIndex = 7;
      this.label5.Text = "Version";
      // 
      // lbVersion
      // 
      this.lbVersion.AutoSize = true;
      this.lbVersion.ForeColor = System.Drawing.Color.Navy;
      this.lbVersion.Location = new System.Drawing.Point(152, 75);
      this.lbVersion.Name = "lbVersion";
      this.lbVersion.Size = new System.Drawing.Size(20, 14);
      this.lbVersion.TabIndex = 8;
      this.lbVersion.Text = "4.0";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(24, 171);
      this.label6.Name = "lbDbMonitor";
      this.label6.Size = new System.Drawing.Size(60, 14);
      this.label6.TabIndex = 9;
      this.label6.Text = "DBMonitor:";
      // 
      // lbEspressoVer
      // 
      this.lbEspressoVer.AutoSize = true;
      this.lbEspressoVer.ForeColor = System.Drawing.Color.Navy;
      this.lbEspressoVer.Location = new System.Drawing.Point(152, 171);
      this.lbEspressoVer.Name = "lbDbMonitorVer";
      this.lbEspressoVer.Size = new System.Drawing.Size(67, 14);
      this.lbEspressoVer.TabIndex = 10;
      this.lbEspressoVer.Text = "not available";
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.Color.White;
      this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.lbEdition,
            this.lbTitle});
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(354, 63);
      this.panel1.TabIndex = 11;
      // 
      // lbEdition
      // 
      this.lbEdition.AutoSize = true;
      this.lbEdition.Font = new System.Drawing.Font("Tahoma", 10.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.lbEdition.ForeColor = System.Drawing.Color.Navy;
      this.lbEdition.Location = new System.Drawing.Point(37, 38);
      this.lbEdition.Name = "lbEdition";
      this.lbEdition.Size = new System.Drawing.Size(126, 17);
      this.lbEdition.TabIndex = 4;
      this.lbEdition.Text = "Professional Edition";
      // 
      // lbTitle
      // 
      this.lbTitle.AutoSize = true;
      this.lbTitle.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.lbTitle.ForeColor = System.Drawing.Color.Navy;
      this.lbTitle.Location = new System.Drawing.Point(19, 12);
      this.lbTitle.Name = "label1";
      this.lbTitle.Size = new System.Drawing.Size(325, 23);
      this.lbTitle.TabIndex = 3;
      this.lbTitle.Text = "MyDirect .NET";
      // 
      // pctBevel
      // 
      this.pctBevel.Image = ((System.Drawing.Image)(resources.GetObject("pbBevel.Image")));
      this.pctBevel.Location = new System.Drawing.Point(0, 220);
      this.pctBevel.Name = "pbBevel";
      this.pctBevel.Size = new System.Drawing.Size(360, 8);
      this.pctBevel.TabIndex = 12;
      this.pctBevel.TabStop = false;
      // 
      // pictureBox1
      // 
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(0, 63);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(360, 8);
      this.pictureBox1.TabIndex = 13;
      this.pictureBox1.TabStop = false;
      // 
      // lblBeta
      // 
      this.lblBeta.AutoSize = true;
      this.lblBeta.Location = new System.Drawing.Point(208, 75);
      this.lblBeta.Name = "lblBeta";
      this.lblBeta.Size = new System.Drawing.Size(27, 14);
      this.lblBeta.TabIndex = 17;
      this.lblBeta.Text = "Beta";
      this.lblBeta.Visible = false;
      // 
      // lbDbTools
      // 
      this.lbDbTools.AutoSize = true;
      this.lbDbTools.Location = new System.Drawing.Point(24, 195);
      this.lbDbTools.Name = "lbDbTools";
      this.lbDbTools.Size = new System.Drawing.Size(126, 14);
      this.lbDbTools.TabIndex = 18;
      this.lbDbTools.Text = "MyDeveloper Tools:";
      // 
      // lbDbToolsVer
      // 
      this.lbDbToolsVer.AutoSize = true;
      this.lbDbToolsVer.ForeColor = System.Drawing.Color.Navy;
      this.lbDbToolsVer.Location = new System.Drawing.Point(152, 195);
      this.lbDbToolsVer.Name = "lbDbToolsVer";
      this.lbDbToolsVer.Size = new System.Drawing.Size(67, 14);
      this.lbDbToolsVer.TabIndex = 19;
      this.lbDbToolsVer.Text = "not available";
      // 
      // AboutForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(354, 263);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.lbDbTools,
            this.lbDbToolsVer,
            this.lblBeta,
            this.label6,
            this.label5,
            this.label4,
            this.label3,
            this.label2,
            this.lbEspressoVer,
            this.lbVersion,
            this.lbMail,
            this.lbWeb,
            this.btClose,
            this.panel1,
            this.pictureBox1,
            this.pctBevel});
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "AboutForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "About MyDirect .NET";
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
		#endregion

    private void lbWeb_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
    }


    private void lbMail_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      System.Diagnostics.Process.Start(e.Link.LinkData.ToString());
    }
  }
}
