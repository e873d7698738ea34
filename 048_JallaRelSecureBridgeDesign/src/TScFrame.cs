using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Vcl.Units;
using Borland.Delphi.Units;

namespace JallaRel.SecureBridge.Design
{
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScFrame")]
	public partial class TScFrame : TFrame
	{
		protected internal bool FModified;
		protected internal TScEditorForm FEditor;
		protected internal bool FActivated;
		public void FrameEnter(System.Object Sender)
		{
		}

		protected internal TTabSheet GetPage()
		{
			// The frame must be parented by a TTabSheet; any other parent makes this cast throw.
			TTabSheet Result = (TTabSheet) Parent;
			
			return Result;
		}
		
		protected internal virtual void DoActivate()
		{
		}
		
		protected internal virtual void DoFinish()
		{
		}
		
		protected internal virtual bool DoSave()
		{
			bool Result = true;
			
			return Result;
		}

		public virtual TWinControl ActiveControl()
		{
			TWinControl Result = null;
			
			return Result;
		}
		
		public void Activate()
		{
			if (! FActivated)
			{
				DoActivate();
			}
			// Activate and Finish are paired through FActivated, so DoActivate and DoFinish each
			// run once per activation even when called repeatedly.
			FActivated = true;
		}
		
		public void Finish()
		{
			if (FActivated)
			{
				DoFinish();
			}
			FActivated = false;
		}
		
		public bool Save()
		{
			bool Result = DoSave();
			
			return Result;
		}
		
		[Browsable(false)]
		public TTabSheet Page
		{
			get
			{
				TTabSheet Result = GetPage();
				
				return Result;
			}
		}
		
		[Browsable(false)]
		public TScEditorForm Editor
		{
			get
			{
				TScEditorForm Result = FEditor;
				
				return Result;
			}
			set
			{
				FEditor = value;
			}
		}
		
		[Browsable(false)]
		public bool Modified
		{
			get
			{
				bool Result = FModified;
				
				return Result;
			}
			set
			{
				FModified = value;
			}
		}

		static TScFrame()
		{
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Design.Units.ScFrame).TypeHandle);
		}

		public TScFrame(System.ComponentModel.Component AOwner) :
			base(AOwner)
		{
			CreateFormControls();
		}
	}
}
