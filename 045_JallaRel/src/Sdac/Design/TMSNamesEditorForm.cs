/*
 * Lets the user choose tables of a TMSConnection in a two-list editor and keeps the choice as the
 * single string Names. DoInit stops when no connection is set. Otherwise the source list comes
 * from the connection's table names and the destination list comes from parsing Names. DoSave
 * turns the destination list back into Names. The connection lives in FConnection, reached through
 * Connection and through GetComponent/SetComponent, and the nested ClassInfo builds forms through
 * either constructor.
 */
namespace JallaRel.SDac.Design
{
	using System;
	using System.ComponentModel;
	using Borland.Vcl;
	using Borland.Delphi;
	using Borland.Vcl.Units;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using JallaRel.SDac.Design.Units;

	public partial class TMSNamesEditorForm : JallaRel.Dac.Design.TDADualListEditorForm
	{
		/// <summary>
		/// SysUtils.Abort raises a silent EAbort, so a null connection ends initialisation here
		/// before base.DoInit runs; GetSrcListItems calls into Connection without its own null
		/// check.
		/// </summary>
		protected internal override void  DoInit()
		{
			if (Connection == null)
				Borland.Vcl.Units.SysUtils.Abort();
			
			base.DoInit();
		}
		
		/// <summary>
		/// Only the destination list is read: whatever it holds replaces Names, and the source list
		/// plays no part in saving.
		/// </summary>
		protected internal override void  DoSave()
		{
			Names = JallaRel.Sdac.Units.MSAccess.TableNamesFromList(DstList.Items);
		}
		
		protected internal override System.ComponentModel.Component GetComponent()
		{
			object result = FConnection;
			return ((System.ComponentModel.Component) result);
		}
		
		/// <summary>
		/// A component that is not a TMSConnection throws InvalidCastException here; null is stored
		/// as is.
		/// </summary>
		protected internal override void  SetComponent(System.ComponentModel.Component Value)
		{
			FConnection = (JallaRel.Sdac.TMSConnection) Value;
		}
		
		protected internal override string GetSrcLabelCaption()
		{
			return "Available tables";
		}
		
		/// <summary>
		/// Cast to TCustomMSConnection to reach GetTableNames, so the choices are the tables this
		/// connection reports.
		/// </summary>
		protected internal override void  GetSrcListItems(Borland.Vcl.TStrings Items)
		{
			((JallaRel.Sdac.TCustomMSConnection) Connection).GetTableNames(Items);
		}
		
		protected internal override string GetDestLabelCaption()
		{
			return "Selected tables";
		}

		protected internal override void GetDstListItems(Borland.Vcl.TStrings Items)
		{
			// TableNamesToList is the counterpart of the TableNamesFromList call in DoSave, so the
			// list shown here is what DoSave later turns back into Names.
			JallaRel.Sdac.Units.MSAccess.TableNamesToList(Names, DstList.Items);
		}
		
		/// <summary>
		/// Shares FConnection with GetComponent and SetComponent, so a value set through either
		/// path is seen by the other.
		/// </summary>
		[Browsable(false)]
		public JallaRel.Sdac.TMSConnection Connection
		{
			get
			{
				return FConnection;
			}
			
			set
			{
				FConnection = value;
			}
		}
		
		[Browsable(false)]
		public new string Names
		{
			get
			{
				return FNames;
			}
			
			set
			{
				FNames = value;
			}
		}
		
		public TMSNamesEditorForm(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass):base(Owner, DADesignUtilsClass)
		{
		}
		
		[TIdentifier("CreateNew")]
		public TMSNamesEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode):base(AOwner, Dummy, CreateMode)
		{
		}
		
		/// <summary>
		/// Forces the class constructor of MSNamesEditor to run before this form type is used.
		/// </summary>
		static TMSNamesEditorForm()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SDac.Design.Units.MSNamesEditor).TypeHandle);
		}
		
		[ComVisible(false)]
		[CLSCompliant(false)]
		public new partial class ClassInfo: JallaRel.Dac.Design.TDADualListEditorForm.__n61a794e766261683d9e68577
		{
			public ClassInfo()
			{
				FInstanceTypeHandle = typeof(JallaRel.SDac.Design.TMSNamesEditorForm).TypeHandle;
				FClassParent = JallaRel.Dac.Design.TDADualListEditorForm.__n61a794e766261683d9e68577.__nb235c1e93c71e7796b98d39c;
			}
			
			
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
			{
				return new TMSNamesEditorForm(Owner, DADesignUtilsClass);
			}

			public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
			{
				return new TMSNamesEditorForm(AOwner, Dummy, CreateMode);
			}

			static ClassInfo()
			{
				// Publishes the shared Instance first, then forces the form's own class
				// constructor, so that the form's static setup has also run.
				JallaRel.SDac.Design.TMSNamesEditorForm.ClassInfo.Instance = new JallaRel.SDac.Design.TMSNamesEditorForm.ClassInfo();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SDac.Design.TMSNamesEditorForm).TypeHandle);
			}
		}
	}
}
