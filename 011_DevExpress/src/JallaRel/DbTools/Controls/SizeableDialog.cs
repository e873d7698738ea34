namespace JallaRel.DbTools.Controls
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using JallaRel.Common;
	using JallaRel.DbTools;
	using JallaRel.DbTools.Utils;  

	/// <summary>
	/// Base for resizable dialogs: restores and saves size/layout under the product key's Dialogs
	/// subkey named by Name, borrows the shared bar manager while open, and routes help to
	/// HelpKeyword.
	/// </summary>
	public class SizeableDialog : System.Windows.Forms.Form
	{		
		#region Fields
		private const int WS_EX_DLGMODALFRAME = 0x0001;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Setting LayoutInfo to anything but None turns on registry saving; setting it back to
		/// None does not turn it off.
		/// </summary>
		private LayoutInfo layoutInfo;
		protected bool useRegistrySaving = false;
		protected bool useBarManager = false;
		private Control insertControl;
      /// <summary>
      /// Last non-identity scale factors seen in GetScaledBounds; passed along when the window info
      /// is saved.
      /// </summary>
      protected float scaleX = 1.0F;
      protected float scaleY = 1.0F;
      private string helpKeyword = String.Empty;
      #endregion
      #region Constructors
      public SizeableDialog()
		{
         InitializeComponent();
         this.Font = WinUtils.FontTahoma;
         InitScaleMode();
      }
      #endregion
      #region Properties
      protected LayoutInfo LayoutInfo
		{
			get
			{
				return layoutInfo;
			}
			set
			{
				if (layoutInfo != value)
				{
					layoutInfo = value;
					if (layoutInfo != LayoutInfo.None)
						useRegistrySaving = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets a Value indicating the resource that will be loaded for the help on the topic.
		/// </summary>
		protected virtual string HelpKeyword
		{
			get
			{
				return helpKeyword;
			}
			set
			{
				helpKeyword = value;
			}
		}
      #endregion
      #region Functions
      /// <summary>
      /// Inits the scale mode, the default is font.
      /// </summary>
      protected virtual void InitScaleMode()
      {
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);			
      }
      protected virtual void LoadRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
		{
		}

		protected virtual void SaveRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cpParams = base.CreateParams;
				// Adds the modal-dialog frame extended style to the window.
				cpParams.ExStyle |= WS_EX_DLGMODALFRAME;
				return cpParams;
			}
		}

		protected override void CreateHandle()
		{
			// Hidden while the handle is created so the restored size and layout are applied
			// before the dialog is shown.
			bool visible = Visible;
			if (visible)
				Visible = false;

			base.CreateHandle ();
         
         if (useBarManager)
			{
				// Remembers the bar manager's current form so OnClosed can hand it back after this
				// dialog closes.
				insertControl = ((DevExpress.XtraBars.BarManager)ServiceManager.Globals[ConfigRes.BarManager]).Form;

				((DevExpress.XtraBars.BarManager)ServiceManager.Globals[ConfigRes.BarManager]).Form = this;
			}

			// Sends SETICON with both 0 and 1 as wParam and 0 as the icon.
			UnsafeNativeMethods.SendMessage(Handle, JallaRel.Common.WM.SETICON, 0, 0);
			UnsafeNativeMethods.SendMessage(Handle, JallaRel.Common.WM.SETICON, 1, 0);

			if (useRegistrySaving)
			{
				// Name is part of the key, so renaming a dialog loses its saved layout.
				RegUtils.LoadRegistryWindowInfo(ServiceManager.Globals[ConfigRes.ProductKey] + @"Dialogs\" + Name, this, 
					layoutInfo, scaleX, scaleY, new RegUtils.RegistryInfoHandler(LoadRegistryAdditionalInfo));
			}
			if (visible)
				Visible = true;

			// Paired with LeaveModalMode in OnClosed; modal mode is entered on every handle
			// creation.
			ServiceManager.Windows.EnterModalMode(this.Handle);
		}

		protected override void OnClosed(EventArgs e)
		{
			if (useRegistrySaving)
			{
				// Saved before modal mode is left and before the bar manager's form is restored.
				RegUtils.SaveRegistryWindowInfo(ServiceManager.Globals[ConfigRes.ProductKey] + @"Dialogs\" + Name, this, 
                   layoutInfo, scaleX, scaleY, new RegUtils.RegistryInfoHandler(SaveRegistryAdditionalInfo));
			}

			ServiceManager.Windows.LeaveModalMode();

			if (useBarManager)
			{
				((DevExpress.XtraBars.BarManager)ServiceManager.Globals[ConfigRes.BarManager]).Form = (System.Windows.Forms.Control)insertControl;
			}
			
		   base.OnClosed (e);
		}

		/// <summary>
		/// Retrieve the bounds within which the control is scaled.
		/// </summary>
		protected override Rectangle GetScaledBounds(Rectangle bounds,
			SizeF factor, BoundsSpecified specified)
		{
			float width = factor.Width;
			float height = factor.Height;

			// don't adjust factor, if control was sized-no scaling occurred
			if (width != 1.0F || height != 1.0F)
			{
				scaleX = width;
				scaleY = height;      
			}

         // Call base implementation to actually do the scaling
         return base.GetScaledBounds(bounds, factor, specified);
		}

		/// <summary>
		/// Enables the help system to call OnHelpRequested in the case in which the the Help
		/// key is pressed on a modal form.
		/// </summary>
		/// <param name="m">A Windows message.</param>
      protected override void WndProc(ref Message m)
      {
         // Turns the title-bar help command into OnHelpRequested at the cursor point packed in
         // LParam; if handled, base processing is skipped.
         if (this.HelpButton && m.Msg == UnsafeNativeMethods.WM_SYSCOMMAND &&
               (int)m.WParam == UnsafeNativeMethods.SC_CONTEXTHELP)
         {
            HelpEventArgs e = new HelpEventArgs(new Point((int)m.LParam));
            this.OnHelpRequested(e);
            if (e.Handled)
               return;
         }
         base.WndProc (ref m);
      }
      
		/// <summary>
		/// Called when the help button is clicked on the form. To get this
		/// event, the form must have help button set to true.
		/// </summary>
		/// <param name="e">An <see cref="HelpEventArgs"/>.</param>
		protected override void OnHelpRequested(HelpEventArgs e)
		{
			// Null or empty keyword leaves the event unhandled for base handling; otherwise a
			// warning replaces help when none is available.
			if (HelpKeyword != null && HelpKeyword != String.Empty)
			{
				if (ServiceManager.Help != null && ServiceManager.Help.IsAvailable)
				{
					ServiceManager.Help.ShowHelpFromF1Keyword(HelpKeyword);
				}
				else
				{
					ServiceManager.Messages.ShowWarning(this, ErrorsRes.DocumentationNotAvailable);
				}
				e.Handled = true;
			}
			base.OnHelpRequested (e);
		}

		protected void ShowHelp()  
		{
			// Help requested from code uses the current cursor position as the help point.
			HelpEventArgs e = new HelpEventArgs(Cursor.Position);
			OnHelpRequested(e);
		}

      #endregion
      #region InitializeComponent
      /// <summary>
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "SizeableDialog";
         this.ShowInTaskbar = false;
         this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      }
      #endregion
   }
}
