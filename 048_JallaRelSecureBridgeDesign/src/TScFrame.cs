/*
 * Base page for a tab editor: each frame sits on a TTabSheet, links back to its editor and keeps
 * its own Modified flag. Activate and Finish use FActivated to pair DoActivate with DoFinish. Save
 * forwards to DoSave, which by default reports success.
 */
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
			// A direct cast: a parent that is not a TTabSheet throws InvalidCastException, and a
			// null parent gives null.
			return (TTabSheet) Parent;
		}
		
		protected internal virtual void DoActivate()
		{
		}
		
		protected internal virtual void DoFinish()
		{
		}
		
		protected internal virtual bool DoSave()
		{
			return true;
		}

		public virtual TWinControl ActiveControl()
		{
			return null;
		}
		
		/// <summary>
		/// For example, Activate, Activate, Finish runs DoActivate once and DoFinish once, and a
		/// second Finish runs nothing.
		/// </summary>
		public void Activate()
		{
			if (! FActivated)
			{
				DoActivate();
			}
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
			return DoSave();
		}
		
		[Browsable(false)]
		public TTabSheet Page
		{
			get
			{
				return GetPage();
			}
		}
		
		[Browsable(false)]
		public TScEditorForm Editor
		{
			get
			{
				return FEditor;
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
				return FModified;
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
