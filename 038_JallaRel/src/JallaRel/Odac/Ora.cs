/*
 * Field classes that expose Oracle cursor, object-reference and nested-dataset columns to the
 * dataset layer. The cursor field narrows the inherited cursor to TOraCursor. The reference and
 * dataset fields each keep a Modified flag that FreeBuffers clears, and each renders its value as
 * display text in GetAsString.
 */
namespace JallaRel.Odac
{

	using System;
	using System.Runtime.InteropServices;
	using Borland.Vcl;
	using JallaRel.Dac;

	#pragma warning disable 168, 169, 219, 628
	public class TCursorField : TDACursorField
	{
		/// <summary>
		/// The `as` cast gives null when the inherited cursor is absent or is not a TOraCursor, so
		/// no cast exception is raised.
		/// </summary>
		internal TOraCursor GetAsCursor()
		{
			TOraCursor Result;
			{
				var TempVariant = base.AsCursor as JallaRel.Odac.TOraCursor;
				Result = TempVariant != null ? TempVariant : (JallaRel.Odac.TOraCursor)null;
			}
			return Result;
		}
		/// <summary>
		/// Hidden from the designer, and hides the base AsCursor member with the narrower
		/// TOraCursor type.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public TOraCursor AsCursor
		{
			get
			{
				TOraCursor Result = this.GetAsCursor();
				return Result;
			}
		}
		public TCursorField(System.ComponentModel.Component Owner) : base(Owner)
		{
		}
	}

	public class TOraReferenceField : Borland.Vcl.TReferenceField
	{
		/// <summary>
		/// Set through Modified and reset to false by FreeBuffers, so the flag never outlives the
		/// buffers it describes.
		/// </summary>
		internal bool FModified;
		protected internal override void FreeBuffers()
		{
			base.FreeBuffers();
			this.FModified = false;
		}
		protected internal override string GetAsString()
		{
			TOraRef ORA;
			IntPtr RefData;
			IntPtr Temp;
			// A zeroed, pointer-sized unmanaged slot receives the handle that GetData writes; the
			// finally block frees it on every path, including the assertion.
			Temp = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)(IntPtr.Size));
			System.Runtime.InteropServices.Marshal.WriteIntPtr(Temp, IntPtr.Zero);
			string Result;
			try
			{
				// With ShowRefId on, a null reference shows as an empty string and a present one
				// as the hex of its TOraRef. With it off, the text is a fixed placeholder,
				// upper-cased to "(REFERENCE)" when a value is present.
				if (JallaRel.Odac.Units.Ora.ShowRefId)
					if (this.IsNull)
						Result = "";
					else
					{
						this.GetData(Temp, true);
						RefData = System.Runtime.InteropServices.Marshal.ReadIntPtr(Temp);
						if (RefData == IntPtr.Zero)
							Borland.Delphi.Units.System._Assert("Ref data must not be nil.", "D:\\Projects\\Delphi\\Odac\\Source\\Ora.pas", 5146);
						// The stored pointer is a GC handle, and its target is resolved back to
						// the TOraRef object.
						ORA = JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(RefData) as TOraRef;
						Result = ORA.AsHex;
					}
				else
					if (this.IsNull)
					Result = "(Reference)";
				else
					Result = Borland.Vcl.Units.SysUtils.UpperCase("(Reference)");
			}
			finally
			{
				System.Runtime.InteropServices.Marshal.FreeHGlobal(Temp);
			}
			return Result;
		}
		[System.ComponentModel.Browsable(false)]
		public bool Modified
		{
			get
			{
				bool Result = this.FModified;
				return Result;
			}
			set
			{
				this.FModified = value;
			}
		}
		public TOraReferenceField(System.ComponentModel.Component AOwner) : base(AOwner)
		{
		}
	}

	public class TOraDataSetField : Borland.Vcl.TDataSetField
	{
		internal bool FModified;
		protected internal override void FreeBuffers()
		{
			base.FreeBuffers();
			this.FModified = false;
		}
		/// <summary>
		/// Null shows as "(DataSet)" and a present value as its upper-cased form, "(DATASET)".
		/// </summary>
		protected internal override string GetAsString()
		{
			string Result;
			if (this.IsNull)
				Result = "(DataSet)";
			else
				Result = JallaRel.Dac.Units.MemUtils.AnsiUpperCase("(DataSet)");
			return Result;
		}
		[System.ComponentModel.Browsable(false)]
		public bool Modified
		{
			get
			{
				bool Result = this.FModified;
				return Result;
			}
			set
			{
				this.FModified = value;
			}
		}
		public TOraDataSetField(System.ComponentModel.Component AOwner) : base(AOwner)
		{
		}
	}
}
