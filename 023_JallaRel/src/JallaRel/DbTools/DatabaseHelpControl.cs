/*
 * Shows help text in a read-only, borderless rich-text editor that fills the control and turns
 * detected URLs into clickable links. Clicking a link passes its text to the web-browser service
 * from the service manager. The nested editor class lets the Return key bypass message
 * preprocessing.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
	internal class DatabaseHelpControl : ToolWindowControl
	{
		private System.ComponentModel.IContainer components = null;

		public sealed class RichEdit : RichTextBox
		{
			private const int WM_KEYDOWN = 0x0100;
			private const int WM_KEYUP = 0x0101;

			/// <summary>
			/// Returning false for Return key-down and key-up skips the base preprocessing, so
			/// Return is not handled as a dialog or accelerator key and goes to the control as an
			/// ordinary key message. All other messages keep the base behaviour.
			/// </summary>
			public override bool PreProcessMessage(ref Message msg)
			{
				if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_KEYUP)
				{
					if (msg.WParam.ToInt32() == (int)Keys.Return)
					{
						return false;
					}
				}
				return base.PreProcessMessage (ref msg);
			}
		}
		private DatabaseHelpControl.RichEdit _editor;

		/// <summary>
		/// Initializes new instance of DatabaseHelpControl class.
		/// </summary>

		public DatabaseHelpControl()
		{
			int traceID = Tracer.Enter("DatabaseHelpControl");

			this.HelpKeyword = HelpKeywords.DynamicHelp;

			// This call is necessary for the Windows.Forms Designer.
			InitializeComponent();

			// The editor is created and parented in code after InitializeComponent, not by the
			// designer. Dock Fill makes it cover the whole control, and the link handler is
			// attached before any text arrives.
			_editor = new DatabaseHelpControl.RichEdit();
			_editor.Parent = this;
			_editor.Dock = DockStyle.Fill;
			_editor.Visible = true;
			_editor.ReadOnly = true;
			_editor.BorderStyle = BorderStyle.None;
			_editor.DetectUrls = true;
			_editor.LinkClicked += new LinkClickedEventHandler(LinkClicked);

			Tracer.Leave(traceID);
		}

		public DatabaseHelpControl.RichEdit Editor
		{
			get { return _editor; }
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

		/// <summary>
		/// Required method for Designer support - do not modify the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();
			this.Name = "DatabaseHelpControl";
			this.Size = new System.Drawing.Size(573, 425);
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Looks up the browser service on each click, then navigates to the clicked link text
		/// exactly as the editor detected it.
		/// </summary>
		private void LinkClicked(object sender, LinkClickedEventArgs e)
		{
			IWebBrowserService service = 
				(IWebBrowserService)ServiceManager.GetService( typeof(IWebBrowserService) );
			service.Navigate(e.LinkText);
		}
	}
}
