/*
 * Wraps Oracle-specific column values (BFILE locators, labels, Oracle NUMBER and XML) as dataset
 * fields whose record buffers hold a GC handle to a managed object, not the value itself. Each
 * reader allocates one pointer-sized unmanaged slot, lets GetData write the handle into it, and
 * resolves the handle with MemUtils.GetGCHandleTarget. Writers fetch the handle, change the
 * resolved object through AsFile, AsNumber or AsXML, then pass the same slot back to SetData so
 * the record registers the change. Null tests, text and variant conversions all route through that
 * resolved object, so a missing object counts as null, empty or zero.
 */
using System;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;
using Borland.Delphi.Units;
using System.Runtime.InteropServices;
using System.ComponentModel;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac;
using JallaRel.Odac.Units;

namespace JallaRel.Odac
{
	/// <summary>
	/// Field type codes placed above the stock TFieldType range, so the base field classes can tell
	/// these Oracle fields apart.
	/// </summary>
	internal static class OraFieldTypes
	{
		internal const Borland.Vcl.TFieldType ftBFile = (Borland.Vcl.TFieldType)100;
		internal const Borland.Vcl.TFieldType ftLabel = (Borland.Vcl.TFieldType)101;
		internal const Borland.Vcl.TFieldType ftOraNumber = (Borland.Vcl.TFieldType)107;
		internal const Borland.Vcl.TFieldType ftOraXML = (Borland.Vcl.TFieldType)108;
	}

	/// <summary>
	/// Type codes compared against Variants.VarType in TOraNumberField.SetVarValue; any other code
	/// ends in a conversion error.
	/// </summary>
	internal static class OraVarTypes
	{
		internal const int varSmallint = 2;
		internal const int varInteger = 3;
		internal const int varSingle = 4;
		internal const int varDouble = 5;
		internal const int varOleStr = 8;
		internal const int varByte = 17;
		internal const int varWord = 18;
		internal const int varChar = 22;
	}

	[Borland.Delphi.TUnitName("JallaRel.Odac.Ora")]
    public partial class TBFileField : Borland.Vcl.TBlobField
	{
		/// <summary>
		/// When true, changing FileDir or FileName also calls Refresh on the file object; the
		/// constructor sets it to true, matching the DefaultValue on AutoRefresh.
		/// </summary>
		internal bool FAutoRefresh;

		/// <summary>
		/// Goes through GetValue, so each read of AsFile allocates and frees its own unmanaged
		/// slot; callers that use the result several times should keep it in a local.
		/// </summary>
		internal TOraFile GetAsFile()
		{
			TOraFile result = default;
			this.GetValue(ref result);
			return result;
		}
		/// <summary>
		/// Always reports ftBlob whatever was stored, and SetBlobType ignores its argument, so
		/// BlobType cannot move the field away from the BFile data type.
		/// </summary>
		internal Borland.Vcl.TBlobType GetBlobType()
		{
			Borland.Vcl.TBlobType result = Borland.Vcl.TBlobType.ftBlob;
			return result;
		}
		internal void SetBlobType(Borland.Vcl.TBlobType Value)
		{
			base.BlobType = TBlobType.ftBlob;
			this.SetDataType(OraFieldTypes.ftBFile);
		}
		internal string GetFileDir()
		{
			string result;
			// No file object means no locator, so an empty string is returned rather than an
			// error.
			if (AsFile != null)
				result = AsFile.FileDir;
			else
				result = "";
			return result;
		}
		internal unsafe void SetFileDir(string Value)
		{
			TOraFile LirFile;
			IntPtr Bm;
			// Allows the write only if the base class permits changes and the dataset is in an
			// editing state from dsEdit to dsNewValue, or in dsInternalCalc; otherwise
			// DatabaseError raises the "not editing" message.
			if (!base.GetCanModify() || !(DataSet.State >= TDataSetState.dsEdit && DataSet.State <= TDataSetState.dsNewValue || DataSet.State == TDataSetState.dsInternalCalc))
				Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Borland.Vcl.Units.DBConsts), "Borland.Vcl.DBConsts:SNotEditing"), null);
			Bm = Marshal.AllocHGlobal(sizeof(IntPtr));
			try
			{
				// Fetches the record's handle into Bm before the object is changed, so the same
				// handle can be written back by SetData afterwards.
				this.GetData(Bm, true);
				LirFile = AsFile;
				// Rollback is enabled before the directory changes, so the file object can return
				// to its earlier state if the edit is cancelled.
				LirFile.EnableRollback();
				LirFile.FileDir = Value;
				if (FAutoRefresh)
					LirFile.Refresh();
				// Marked modified before SetData, so the record sees a changed field even though
				// the handle bytes written back are the same.
				base.Modified = true;
				this.SetData(Bm, true);
			}
			finally
			{
				Marshal.FreeHGlobal(Bm);
			}
		}
		internal string GetFileName()
		{
			string result;
			if (AsFile != null)
				result = AsFile.FileName;
			else
				result = "";
			return result;
		}
		/// <summary>
		/// Same steps as SetFileDir, but the file name is changed instead of the directory.
		/// </summary>
		internal unsafe void SetFileName(string Value)
		{
			TOraFile LirFile;
			IntPtr Bm;
			if (!base.GetCanModify() || !(DataSet.State >= TDataSetState.dsEdit && DataSet.State <= TDataSetState.dsNewValue || DataSet.State == TDataSetState.dsInternalCalc))
				Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(Borland.Vcl.Units.DBConsts), "Borland.Vcl.DBConsts:SNotEditing"), null);
			Bm = Marshal.AllocHGlobal(sizeof(IntPtr));
			try
			{
				this.GetData(Bm, true);
				LirFile = AsFile;
				LirFile.EnableRollback();
				LirFile.FileName = Value;
				if (FAutoRefresh)
					LirFile.Refresh();
				base.Modified = true;
				this.SetData(Bm, true);
			}
			finally
			{
				Marshal.FreeHGlobal(Bm);
			}
		}
		internal bool GetExists()
		{
			TOraFile afile = AsFile;
			bool result;
			// AsFile is read twice, so the call below runs GetValue a second time; a missing file
			// object gives false rather than an exception.
			if (afile != null)
				result = AsFile.Exists();
			else
				result = false;
			return result;
		}
		/// <summary>
		/// Always false, so generic field editing is refused; SetFileDir and SetFileName call
		/// base.GetCanModify and bypass this override.
		/// </summary>
		protected internal override bool GetCanModify()
		{
			bool result = false;
			return result;
		}
		protected internal override string GetClassDesc()
		{
			string result = "(BFile)";
			// Uppercase marks a field that holds a value, for example "(BFILE)", while a null
			// field shows "(BFile)".
			if (!IsNull)
				result = MemUtils.AnsiUpperCase(result);
			return result;
		}

		protected internal unsafe bool GetValue(ref TOraFile Value)
		{
			bool result;
			IntPtr PLocator = Marshal.AllocHGlobal(sizeof(IntPtr));
			// The slot starts zeroed, so whatever GetData leaves in it is read back as a handle
			// value rather than leftover unmanaged memory.
			Marshal.WriteIntPtr(PLocator, IntPtr.Zero);
			try
			{
				result = this.GetData(PLocator, true);
				// The 'as' cast gives null when the handle's target is not a TOraFile.
				Value = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(PLocator)) as TOraFile;
			}
			finally
			{
				Marshal.FreeHGlobal(PLocator);
			}
			return result;
		}
		protected internal override bool GetIsNull()
		{
			int result;
			// The field counts as null only when both directory and name are empty; either one
			// being set gives result 0, which is returned as false.
			if (!string.IsNullOrEmpty(FileDir) || !string.IsNullOrEmpty(FileName))
				result = 0;
			else
				result = 1;
			return result != 0;
		}
		public TBFileField(System.ComponentModel.Component Owner)
			: base(Owner)
		{
			FAutoRefresh = true;
			this.SetDataType(OraFieldTypes.ftBFile);
		}
		/// <summary>
		/// Reloads the file object, then moves focus to the control bound to this field.
		/// </summary>
		public void Refresh()
		{
			AsFile.Refresh();
			FocusControl();
		}
        [Browsable(false)]
        public string FileDir
        {
            get
            {
                string result = GetFileDir();
                return result;
            }
            set
            {
                SetFileDir(value);
            }
        }
        [Browsable(false)]
        public string FileName
        {
            get
            {
                string result = GetFileName();
                return result;
            }
            set
            {
                SetFileName(value);
            }
        }
        [Browsable(false)]
        public bool Exists
        {
            get
            {
                bool result = GetExists();
                return result;
            }
        }
        [Browsable(false)]
        public TOraFile AsFile
        {
            get
            {
                TOraFile result = GetAsFile();
                return result;
            }
        }
        [Browsable(true)]
        public Borland.Vcl.TBlobType BlobType
        {
            get
            {
                Borland.Vcl.TBlobType result = GetBlobType();
                return result;
            }
            set
            {
                SetBlobType(value);
            }
        }
        [Browsable(true)]
        [DefaultValue(true)]
        public bool AutoRefresh
        {
            get
            {
                bool result = FAutoRefresh;
                return result;
            }
            set
            {
                FAutoRefresh = value;
            }
        }
	}

	[Borland.Delphi.TUnitName("JallaRel.Odac.Ora")]
	public partial class TLabelField : Borland.Vcl.TField
	{

		/// <summary>
		/// Label fields never supply a value; any variant read gives Null.
		/// </summary>
		[return: Borland.Vcl.Variant]
		protected internal override object GetAsVariant()
		{
			object result = Variants.Null();
			return result;
		}
		public TLabelField(System.ComponentModel.Component Owner)
			: base(Owner)
		{
			this.SetDataType(OraFieldTypes.ftLabel);
		}
	}

	[Borland.Delphi.TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraNumberField : Borland.Vcl.TNumericField
	{


		/// <summary>
		/// Same handle-reading pattern as TBFileField.GetValue; every getter and setter below
		/// reaches the number through this method.
		/// </summary>
		internal unsafe TOraNumber GetAsNumber()
		{
			TOraNumber result;
			IntPtr PLocator = Marshal.AllocHGlobal(sizeof(IntPtr));
			Marshal.WriteIntPtr(PLocator, IntPtr.Zero);
			try
			{
				this.GetData(PLocator, true);
				result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(PLocator)) as TOraNumber;
			}
			finally
			{
				Marshal.FreeHGlobal(PLocator);
			}
			return result;
		}
		[return: Borland.Vcl.Variant]
		protected internal override object GetAsVariant()
		{
			object result;
			if (this.IsNull)
				result = Variants.Null();
			else
				result = AsNumber.AsString;
			return result;
		}
		protected internal override void SetVarValue([In, Borland.Vcl.Variant] object Value)
		{
			// Example: a Double variant (code 5) goes to AsFloat, a Word (18) to AsInteger and an
			// OleStr (8) to AsString; any other code falls through to EConvertError.
			switch (Variants.VarType(Value))
			{
				case OraVarTypes.varSmallint:
				case OraVarTypes.varInteger:
				case OraVarTypes.varByte:
				case OraVarTypes.varWord:
					{
						AsInteger = Convert.ToInt32(Value);
						return;
					}
				case OraVarTypes.varSingle:
				case OraVarTypes.varDouble:
					{
						AsFloat = Convert.ToDouble(Value);
						return;
					}
				case OraVarTypes.varOleStr:
				case OraVarTypes.varChar:
					{
						AsString = Convert.ToString(Value);
						return;
					}
			}
			throw new Borland.Delphi.EConvertError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SCannotConvertType"));
		}
		protected internal override string GetAsString()
		{
			string result;
			if (AsNumber != null)
				result = AsNumber.AsString;
			else
				result = "";
			return result;
		}
		protected internal override unsafe void SetAsString([In] string Value)
		{
			TOraNumber LNumber;
			IntPtr PLocator;
			PLocator = Marshal.AllocHGlobal(sizeof(IntPtr));
			try
			{
				// An empty or null string clears the field instead of being parsed as a number.
				if (string.IsNullOrEmpty(Value))
					this.Clear();
				else
				{
					// The handle fetched into PLocator is written back unchanged after the number
					// object is changed, so the record registers the edit.
					this.GetData(PLocator, true);
					LNumber = AsNumber;
					if (LNumber != null)
					{
						LNumber.AsString = Value;
						this.SetData(PLocator, true);
					}
				}
			}
			finally
			{
				Marshal.FreeHGlobal(PLocator);
			}
		}
		protected internal override int GetAsInteger()
		{
			int result;
			if (AsNumber != null)
				result = AsNumber.AsInteger;
			else
				result = 0;
			return result;
		}
		protected internal override unsafe void SetAsInteger(int Value)
		{
			TOraNumber LNumber;
			IntPtr PLocator = Marshal.AllocHGlobal(sizeof(IntPtr));
			try
			{
				this.GetData(PLocator, true);
				LNumber = AsNumber;
				// With no number object, nothing is written and the value is silently dropped;
				// SetAsLargeInt and SetAsFloat behave the same way.
				if (LNumber != null)
				{
					LNumber.AsInteger = Value;
					this.SetData(PLocator, true);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(PLocator);
			}
		}

		protected internal long GetAsLargeInt()
		{
			long result;
			if (AsNumber != null)
				result = AsNumber.AsLargeInt;
			else
				result = 0L;
			return result;
		}
		protected internal unsafe void SetAsLargeInt(long Value)
		{
			TOraNumber LNumber;
			IntPtr PLocator = Marshal.AllocHGlobal(sizeof(IntPtr));
			try
			{
				this.GetData(PLocator, true);
				LNumber = AsNumber;
				if (LNumber != null)
				{
					LNumber.AsLargeInt = Value;
					this.SetData(PLocator, true);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(PLocator);
			}
		}
		protected internal override double GetAsFloat()
		{
			double result;
			if (AsNumber != null)
				result = AsNumber.AsFloat;
			else
				result = 0d;
			return result;
		}
		protected internal override unsafe void SetAsFloat(double Value)
		{
			TOraNumber LNumber;
			IntPtr PLocator = Marshal.AllocHGlobal(sizeof(IntPtr));
			try
			{
				this.GetData(PLocator, true);
				LNumber = AsNumber;
				if (LNumber != null)
				{
					LNumber.AsFloat = Value;
					this.SetData(PLocator, true);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(PLocator);
			}
		}

		protected internal override void DefineProperties(Borland.Vcl.TFiler Filer)
		{
			base.DefineProperties(Filer);
			// Streams DataType as an explicit integer property, so a field loaded from a form
			// keeps its Oracle type code instead of the constructor default.
			Filer.DefineProperty("DataType", new TReaderProc(ReadDataType), new TWriterProc(WriteDataType), true);
		}
		protected internal void ReadDataType(Borland.Vcl.TReader Reader)
		{
			// The read integer is cast through byte, so only its low 8 bits survive; codes such as
			// 107 fit unchanged.
			this.SetDataType((TFieldType)(byte)Reader.ReadInteger());
		}
		protected internal void WriteDataType(Borland.Vcl.TWriter Writer)
		{
			Writer.WriteInteger((int)DataType);
		}
		protected internal override bool GetIsNull()
		{
			bool result;
			if (AsNumber != null)
				result = AsNumber.IsNull;
			else
				result = true;
			return result;
		}
		public TOraNumberField(System.ComponentModel.Component Owner)
			: base(Owner)
		{
			this.SetDataType(OraFieldTypes.ftOraNumber);
			// Wide enough for the 38 significant digits of an Oracle NUMBER.
			DisplayWidth = 38;
		}
		public override bool IsValidChar(char InputChar)
		{
			bool result = false;
			switch (InputChar)
			{
				case '+':
				case '-':
				case '0':
				case '1':
				case '2':
				case '3':
				case '4':
				case '5':
				case '6':
				case '7':
				case '8':
				case '9':
				case 'E':
				case 'e':
					{
						result = true;
						break;
					}
			}
			// Digits, signs and exponent letters pass via the switch; the current decimal and
			// thousands separators from SysUtils are also accepted, and every other character is
			// rejected.
			if (!result && InputChar.ToString() != SysUtils.DecimalSeparator && InputChar.ToString() != SysUtils.ThousandSeparator)
				result = false;
			else
				result = true;
			return result;
		}
        [Browsable(false)]
        public TOraNumber AsNumber
        {
            get
            {
                TOraNumber result = GetAsNumber();
                return result;
            }
        }
        [Browsable(false)]
        public long AsLargeInt
        {
            get
            {
                long result = GetAsLargeInt();
                return result;
            }
            set
            {
                SetAsLargeInt(value);
            }
        }
	}

	[Borland.Delphi.TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraXMLField : Borland.Vcl.TField
	{
		protected internal override string GetAsString()
		{
			// Returns null, not an empty string, when there is no XML object.
			string result = default;
			if (AsXML != null)
				result = AsXML.AsString;
			return result;
		}
		protected internal override unsafe void SetAsString([In] string Value)
		{
			TOraXML LXML;
			IntPtr PLocator;
			PLocator = Marshal.AllocHGlobal(sizeof(IntPtr));
			try
			{
				this.GetData(PLocator, true);
				LXML = AsXML;
				if (LXML != null)
				{
					LXML.AsString = Value;
					this.SetData(PLocator, true);
				}
			}
			finally
			{
				Marshal.FreeHGlobal(PLocator);
			}
		}

		[return: Borland.Vcl.Variant]
		protected internal override object GetAsVariant()
		{
			object result;
			if (IsNull)
				result = Variants.Null();
			else
				result = AsXML.AsString;
			return result;
		}
		/// <summary>
		/// Same handle-reading pattern as the BFile and number fields, resolving to a TOraXML.
		/// </summary>
		protected internal unsafe TOraXML GetAsXML()
		{
			TOraXML result;
			IntPtr PLocator;
			PLocator = Marshal.AllocHGlobal(sizeof(IntPtr));
			Marshal.WriteIntPtr(PLocator, IntPtr.Zero);
			try
			{
				this.GetData(PLocator, true);
				result = MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(PLocator)) as TOraXML;
			}
			finally
			{
				Marshal.FreeHGlobal(PLocator);
			}
			return result;
		}
		protected internal override void GetText(ref string Text, bool DisplayText)
		{
			// Calls the base TField implementation, not this class's GetAsString override, so
			// displayed text does not come from AsXML.
			Text = base.GetAsString();
		}
		protected internal override void SetText([In] string Value)
		{
			// Editing through Text is refused; XML content changes only through AsString or AsXML.
			throw AccessError("Text");
		}
		protected internal override void DefineProperties(Borland.Vcl.TFiler Filer)
		{
			base.DefineProperties(Filer);
			Filer.DefineProperty("DataType", new TReaderProc(ReadDataType), new TWriterProc(WriteDataType), true);
		}
		protected internal void ReadDataType(Borland.Vcl.TReader Reader)
		{
			this.SetDataType((TFieldType)(byte)Reader.ReadInteger());
		}
		protected internal void WriteDataType(Borland.Vcl.TWriter Writer)
		{
			Writer.WriteInteger((int)DataType);
		}
		protected internal override bool GetIsNull()
		{
			bool result;
			if (AsXML != null)
				result = AsXML.IsNull;
			else
				result = true;
			return result;
		}
		protected internal override string GetClassDesc()
		{
			string result = "(OraXML)";
			if (!IsNull)
				result = SysUtils.UpperCase(result);
			return result;
		}
		public TOraXMLField(System.ComponentModel.Component Owner)
			: base(Owner)
		{
			this.SetDataType(OraFieldTypes.ftOraXML);
		}
		public override void Clear()
		{
			// Marks the XML object null instead of clearing the record buffer, so the handle stays
			// in place.
			AsXML.IsNull = true;
		}
		/// <summary>
		/// Lets the type be reassigned directly, for example when ReadDataType applies a streamed
		/// type code.
		/// </summary>
		public override void SetFieldType(TFieldType Value)
		{
			this.SetDataType(Value);
		}
        [Browsable(false)]
        public TOraXML AsXML
        {
            get
            {
                TOraXML result = GetAsXML();
                return result;
            }
        }
    }
}
