/*
 * Supplies the design-time hooks for the IBC components. A notification remembers the last
 * inserted IBC component so the shared designer can ask which property holds its connection. A
 * connection list is bound to the IBC connection class, and property editors handle database file,
 * client library and charset values. The designer calls CreateConnectionList, which yields a
 * TIBCConnectionList whose GetConnectionType answers with the TIBCConnection metaclass. The two
 * file editors share one pattern: GetDialogOptions configures an open dialog, and Edit runs it and
 * writes the chosen path back.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using JallaRel.Dac;
using JallaRel.Dac.Design;

namespace JallaRel.IbDac.Design
{
	[TUnitName("JallaRel.IbDac.Design.IBCDesign")]
	public class TIBCDesignNotification : TDADesignNotification
	{
		public override void ItemInserted([In] Borland.Vcl.Design.IDesigner ADesigner, MarshalByRefObject AItem)
		{
			if (AItem != null)
			{
				// Only these IBC component kinds are recorded; any other item, or null, leaves
				// FItem holding whatever was recorded before.
				if ((AItem is TCustomIBCDataSet) || (AItem is TIBCSQL)
					 || (AItem is TIBCTransaction)
					 || (AItem is TIBCScript)
					 || (AItem is TIBCAlerter)
					 || (AItem is TIBCDataSource))
				{
					this.FItem = AItem;
				}
			}
		}
		public override JallaRel.Dac.Design.TDAConnectionList CreateConnectionList()
		{
			TDAConnectionList result = null;
			result = new TIBCConnectionList();
			return result;
		}
		public override string GetConnectionPropertyName()
		{
			string result = null;
			// Transactions expose their connection as DefaultConnection; every other item, and the
			// case where nothing has been recorded yet, falls back to Connection.
			if (this.FItem != null && (this.FItem is TIBCTransaction))
			{
				result = "DefaultConnection";
			}
			else
			{
				result = "Connection";
			}
			return result;
		}
			static TIBCDesignNotification()
		{
			// Forces the unit class's static initializer to run before this type is first used;
			// every class in this file repeats this for the same unit.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCDesign).TypeHandle);
		}
	} 
	[TUnitName("JallaRel.IbDac.Design.IBCDesign")]
	public class TIBCConnectionList : TDAConnectionList
	{
		[return: TAliasType(typeof(JallaRel.Dac.TCustomDAConnection.TCustomDAConnectionClass))]
		protected internal override JallaRel.Dac.TCustomDAConnection.TCustomDAConnectionClass GetConnectionType()
		{
			JallaRel.Dac.TCustomDAConnection.TCustomDAConnectionClass result = null;
			result = TIBCConnection.MetaTIBCConnection.Instance;
			return result;
		}
			static TIBCConnectionList()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCDesign).TypeHandle);
		}
	} 
	[TUnitName("JallaRel.IbDac.Design.IBCDesign")]
	public partial class TIBFileNameProperty : TStringProperty
	{
		protected internal virtual void GetDialogOptions(TOpenDialog Dialog)
		{
			// The filter alternates caption and mask separated by |, giving four entries: three
			// database file extensions and an all-files fallback.
			Dialog.Filter = "InterBase Database Files (*.gdb)|*.gdb" + 
				"|Firebird Database Files (*.fdb)" + 
				"|*.fdb" + 
				"|InterBase 7 Database Files (*.ib)" + 
				"|*.ib" + 
				"|All Files (*.*)" + 
				"|*.*";
			// Adds file-must-exist to whatever options the dialog already has rather than
			// replacing them.
			Dialog.Options = Dialog.Options | TOpenOptions.ofFileMustExist;
		}
		public override void Edit()
		{
			TOpenDialog dialog = null;
			dialog = new TOpenDialog(null);
			GetDialogOptions(dialog);
			// The property value changes only when the dialog is confirmed; cancelling leaves it
			// as it was.
			if (dialog.Execute())
			{
				this.SetValue(dialog.FileName);
			}
			dialog.Free();
		}
		public override TPropertyAttributes GetAttributes()
		{
			// paDialog makes the designer call Edit for this property, paMultiSelect lets it apply
			// when several components are selected, and paRevertable allows the value to be
			// reverted.
			return TPropertyAttributes.paDialog | TPropertyAttributes.paMultiSelect | TPropertyAttributes.paRevertable;
		}
			static TIBFileNameProperty()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCDesign).TypeHandle);
		}
		public TIBFileNameProperty([In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
		{
		}
	} 
	[TUnitName("JallaRel.IbDac.Design.IBCDesign")]
	public class TIBCClientLibraryProperty : TStringProperty
	{
		protected internal virtual void GetDialogOptions(TOpenDialog Dialog)
		{
			// Same pattern as the database file editor, but only library files and all files are
			// offered.
			Dialog.Filter = "Dynamic link library (*.dll)|*.dll" + 
				"|All Files (*.*)" + 
				"|*.*";
			Dialog.Options = Dialog.Options | TOpenOptions.ofFileMustExist;
		}
		public override void Edit()
		{
			TOpenDialog dialog = null;
			dialog = new TOpenDialog(null);
			GetDialogOptions(dialog);
			if (dialog.Execute())
			{
				this.SetValue(dialog.FileName);
			}
			dialog.Free();
		}
		public override TPropertyAttributes GetAttributes()
		{
			return TPropertyAttributes.paDialog | TPropertyAttributes.paMultiSelect | TPropertyAttributes.paRevertable;
		}
			static TIBCClientLibraryProperty()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCDesign).TypeHandle);
		}
		public TIBCClientLibraryProperty([In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
		{
		}
	} 
	[TUnitName("JallaRel.IbDac.Design.IBCDesign")]
	public partial class TIBCConnectionOptionsCharsetProperty : TStringProperty
	{
		public override void GetValues(TGetStrProc Proc)
		{
			int i = 0;
			TStringList vCharsetList = null;
			MarshalByRefObject vObject = null;
			// GetValues reads only the first selected component, so it needs at least one
			// selection and that selection must be a connection options object; Assert is called
			// when either check fails, ahead of the cast below.
			if (this.PropCount <= 0)
			{
				Borland.Delphi.Units.System.Assert("PropCount = 0", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesign.pas", 162);
			}
			vObject = this.GetComponent(0);
			if (!(vObject is TIBCConnectionOptions))
			{
				Borland.Delphi.Units.System.Assert(vObject.GetType().Name, "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesign.pas", 164);
			}
			vCharsetList = new TStringList();
			try
			{
				// The owner of the options object, found through FOwner, is passed on as a
				// TIBCConnection; an owner of any other type turns into null through the as-cast.
				JallaRel.IbDac.Design.Units.IBCConnectionEditor.GetCharsetList(TDBAccessUtils.FOwner(TDBAccessUtils.MetaTDBAccessUtils.Instance, (TIBCConnectionOptions)vObject) as TIBCConnection, vCharsetList);
				{
					int stop__ = vCharsetList.Count - 1;
					// Each charset name is handed to Proc in list order; the try/finally frees the
					// list even if GetCharsetList or Proc throws.
					for (i = 0; i <= stop__; i++)
					{
						Proc(vCharsetList.get_Strings(i));
					}
				}
			}
			finally
			{
				{
					vCharsetList.Free();
				}
			}
		}
		public override TPropertyAttributes GetAttributes()
		{
			TPropertyAttributes result = 0;
			// Only paValueList is set, so the designer offers the names produced by GetValues as a
			// list.
			result = TPropertyAttributes.paValueList;
			return result;
		}
		public override System.Boolean AutoFill()
		{
			// Returning false stops the editor from completing typed text to a list entry.
			System.Boolean result = false;
			result = false;
			return result;
		}
			static TIBCConnectionOptionsCharsetProperty()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCDesign).TypeHandle);
		}
		public TIBCConnectionOptionsCharsetProperty([In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount)
		{
		}
	} 
} 
