/*
 * Supplies a metaclass object for TOraPackageEditor: it records the editor's type handle and
 * parent class, and its factory method builds a new TOraPackageEditor for a given component and
 * designer.
 */
namespace JallaRel.Odac.Design
{
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Vcl.Design;
	using JallaRel.Dac.Design;
	using JallaRel.Odac;
	using System;

	[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Design.OraDesign")]
	public partial class TOraPackageEditor : TDAComponentEditor
	{
		[System.CLSCompliantAttribute(false)]
		[System.Runtime.InteropServices.ComVisibleAttribute(false)]
		public class PackageEditorMeta : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
		{
			public PackageEditorMeta()
			{
				FInstanceTypeHandle = typeof(TOraPackageEditor).TypeHandle;
				FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
			}
			/// <summary>
			/// Runs once for the type: stores an instance in eb, then forces TOraPackageEditor's
			/// static constructor so its class setup is done before use.
			/// </summary>
			static PackageEditorMeta()
			{
				eb = new TOraPackageEditor.PackageEditorMeta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TOraPackageEditor).TypeHandle);
			}
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
			{
				object editor = new TOraPackageEditor(AComponent, ADesigner);
				return editor;
			}
		}
	}
}
