/*
 * Shows a progress page for an export or import run, with texts chosen by the constructor's export
 * flag and an animation when one can be created. The constructor creates an AnimationControl only
 * if a COM class key is registered, and sets anime when that succeeds. LoadState then loads the
 * animation library and starts playback through window messages, and SaveState stops it. Without
 * the animation, LoadState and SaveState do nothing and the page shows only the label.
 */
namespace JallaRel.DbTools.Wizards.Export
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml;
	using System.Resources;
	using JallaRel.Common;
	using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Utils;

	public class ProcessPage : ScalableControl, IWizardPage
	{
		#region Private Members
		
		private Container components = null;
		private AnimationControl axAnime;
		private Label lbProgress;
		/// <summary>
		/// True only after the animation control was created and added. It guards every message
		/// sent to axAnime.
		/// </summary>
		private bool anime;
		private ResourceManager resources;
        private bool export = true;
		#endregion
		#region Constructor

		public ProcessPage(bool export)
		{
            // This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Create anime control
			try
			{
				// The control is created only when this registry key exists. A missing key, or any
				// exception, leaves anime false; the exception is only traced, so the page still
				// works with just the label.
				Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Classes\CLSID\{B09DE715-87C1-11D1-8BE3-0000F8754DA1}");
				if( key != null ){
					key.Close();
					axAnime = new AnimationControl();

					((System.ComponentModel.ISupportInitialize)axAnime).BeginInit();
					SuspendLayout();

					axAnime.Dock = DockStyle.Fill;
					axAnime.Enabled = true;
					axAnime.Name = "axAnime";
					// resources is created in InitializeComponent, so this block must run after
					// it.
					axAnime.OcxState = ((AxHost.State)(resources.GetObject("axAnime.OcxState")));
					axAnime.Size = new Size(500, 270);
					axAnime.TabIndex = 2;
					Controls.AddRange(new Control[] { axAnime });
					ResumeLayout();
					((ISupportInitialize)axAnime).EndInit();  

					anime = true;
				}
			}
			catch( Exception exc )
			{
				Tracer.WriteException( exc );
			}
            this.export = export;
            // The same flag selects Caption, Description and HelpKeyword between the import and
            // export variants.
            if (export)
                lbProgress.Text = ResourceStrings2.ExportProcessTitle();
            else
                lbProgress.Text = WizardText.ImportProcessTitle();
		}

		#endregion
		#region Implementation

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( axAnime != null ){
					axAnime.Visible = false;
				}
				if (components != null){
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
		#region Windows.Form generated code

		private void InitializeComponent()
		{
			resources = new System.Resources.ResourceManager(typeof(ProcessPage));
			lbProgress = new System.Windows.Forms.Label();

            SuspendLayout();
			
			lbProgress.Size = new System.Drawing.Size(468, 48);
			lbProgress.Location = new System.Drawing.Point(32, 32);
			lbProgress.Name = "lbProgress";
			lbProgress.TabIndex = 0;
			lbProgress.AutoSize = false;

            Location = new System.Drawing.Point(0, 72);
			Name = "ProcessPage";
			Size = new System.Drawing.Size(500, 270);

			Controls.AddRange(new Control[] { lbProgress });

            ResumeLayout(false);
		}

		#endregion

		#region IWizardPage Members

		/// <summary>
		/// Заголовок страницы
		/// </summary>
		/// <value>Заголовок страницу</value>
		public string Caption
		{
            get { if (!this.export) return WizardText.ImportProcessCaption(); else return WizardText.ExportProcessCaption(); }
		}

		/// <summary>
		/// Описание страницы
		/// </summary>
		/// <value>Описание страницы</value>
		public string Description
		{
            get { if (!this.export) return WizardText.ImportProcessDescription(); else return WizardText.ExportProcessDescription(); }
		}

		/// <summary>
		/// Можно ли перейти к локдующей странице ?
		/// </summary>
		/// <value>
		/// <b>true</b>, если можно перейти к следующей странице,
		/// иначе <b>false</b>
		/// </value>
		public bool CanContinue
		{
			get{ return true; }
		}

		/// <summary>
		/// Индентификатор темы со справкой об странице
		/// </summary>
		/// <value>Индентификатор темы со страницей</value>
		public String HelpKeyword
		{
            get { if (!this.export) return OracleKeywords.ImportProcess; else return OracleKeywords.ExportProcess; }
		}

		/// <summary>
		/// Восстанавливает состояние страницы из мастера
		/// </summary>
		/// <param name="wizard">мастер</param>
		public void LoadState( IWizard wizard )
		{
			// Nothing is loaded when no animation control exists.
			if( !anime ) return;

			IntPtr hinst = IntPtr.Zero;

			try{
				// Each failing step throws, and the catch below only traces the error. A missing
				// library or a refused message therefore leaves the page without animation instead
				// of failing the wizard.
				hinst = UnsafeNativeMethods.LoadLibraryExA( CommandIds.AnimeDLLPath, IntPtr.Zero, 0 );
				if( hinst == IntPtr.Zero ){
					throw new Exception( String.Format( WizardText.FileOpenFailedMessage(), CommandIds.AnimeDLLPath ) );
				}

				// ACM_OPEN receives the loaded module handle. SendMessage returning zero is
				// treated as failure here and for ACM_PLAY below.
				if( UnsafeNativeMethods.SendMessage( (IntPtr)axAnime.hWnd, ACM.ACM_OPEN, (uint)(int)hinst, 161) == 0){
					throw new Exception( WizardText.LoadFailedMessage() );
				}; 

				if( UnsafeNativeMethods.SendMessage(	(IntPtr)axAnime.hWnd, 
														ACM.ACM_PLAY, 
														0xFFFFFFFF, 
														0xFFFF0000) == 0){
					throw new Exception( WizardText.LoadFailedMessage() );
				}
			}catch( Exception exc ){
				Tracer.WriteException( exc );
			}
		}

		/// <summary>
		/// Сохраняет состояние страницы в мастере
		/// </summary>
		/// <param name="wizard">мастер</param>
		public void SaveState( IWizard wizard )
		{
			// Stops playback when the wizard leaves the page; without the control nothing is sent.
			if( anime ){
				UnsafeNativeMethods.SendMessage(	(IntPtr)axAnime.hWnd, ACM.ACM_STOP, 0, 0);
			}
		}

		public void LoadFromXml(XmlTextReader reader)
		{}

		public void SaveToXml(XmlTextWriter writer)
		{}

			#region Events

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		protected virtual void OnCanContinueChanged(EventArgs e) 
		{if(CanContinueChanged!=null)CanContinueChanged(this, e);}

		protected virtual void OnImmediateChanges(EventArgs e) 
		{if(ImmediateChanges!=null)ImmediateChanges(this, e);}

	    #endregion

		#endregion
	}
}
