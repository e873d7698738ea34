/*
 * Groups one accessor handle with its block type, the numbers of the fields it covers and a
 * separate blob field number.
 */
using System.Data.OleDb;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Vcl.Design.DesignIntf;
using Borland.Vcl.Design.DesignEditors;
using Borland.Vcl.Design.VCLEditors;
using System.Windows.Forms;
using Borland.Delphi;
using Borland.Delphi.System;
using Microsoft.Win32;
using Borland.Vcl.Units;
using Borland.Vcl.Forms;
using Borland.Vcl.Controls;
using Borland.Vcl.Consts;
using Borland.Vcl.Graphics;
using Borland.Vcl.Types;
using Borland.Vcl.Buttons;
using Borland.Vcl.Messages;
using Borland.Vcl.Samples.Spin;
using Borland.Vcl.Classes;
using Borland.Vcl.Menus;
using Borland.Vcl.SysConst;
using Borland.Vcl.PlatformDefaultStyleActnCtrls;
namespace JallaRel.Sdac
{
	/// <summary>
	/// Auto layout lets the runtime reorder fields, so this struct cannot be marshaled to unmanaged
	/// code as a whole.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	[TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public struct TAccessorBlock
	{
		
		public TAccessorBlockType BlockType;
		
		public uint hAcc;
		
		public int BlobFieldNum;
		
		/// <summary>
		/// Copying the struct copies only this reference, so all copies share one array.
		/// </summary>
		public int[] FieldNums;
		
		static TAccessorBlock()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.OLEDBAccess).TypeHandle);
		}
	}
}
