/*
 * Wraps a database command parameter so that large values (blob, memo and cursor types) live in a
 * separate reference-counted shared object, while every other value stays in the inherited
 * parameter. Each typed getter and setter first asks whether the current type is a blob type; if
 * it is, the read or write goes to that object, and if not, it falls through to the base class.
 * Changing the type frees the old object before the type changes and creates a new one afterwards,
 * so the object always matches the type. Copying from other parameters, fields, string lists,
 * streams and files all ends in these same setters. Types beyond the range the base class can save
 * are written as an extra integer property.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.Dac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
	public partial class TDAParam: Borland.Vcl.TParam
	{
		
		/// <summary>
		/// Size as this class reports it, kept apart from the inherited Size; Assign copies both.
		/// </summary>
		internal int FSize;
		
		/// <summary>
		/// Reset to 0 by SetDataType whenever the type really changes.
		/// </summary>
		internal ushort FSubDataType;
		
		/// <summary>
		/// Holds the blob or cursor behind the value. It is released through Free in FreeObject and
		/// AddRef'd when SetParamObject adopts one, so a shared object is kept alive for each
		/// holder.
		/// </summary>
		protected internal TSharedObject FParamObject;
		
		protected internal bool FNational;
		
		/// <summary>
		/// True for types up to and including ftOraInterval. IsExtDataTypeStored is its opposite,
		/// so each type is saved under exactly one of the two properties.
		/// </summary>
		internal bool IsDataTypeStored()
		{
			bool Result = false;
			
			Result = DataType <= Borland.Vcl.TFieldType.ftOraInterval;
			
			return Result;
		}
		
		/// <summary>
		/// The value is saved only when the parameter is bound and the value is not a variant
		/// array.
		/// </summary>
		internal bool IsValueStored()
		{
			bool Result = false;
			
			int _temp1 = 0;
			if (!(Bound) || (Borland.Vcl.Units.Variants.VarIsArray(Value)))
				_temp1 = 0;
			else
				_temp1 = 1;
			Result = _temp1 != 0;
			
			return Result;
		}
		
		protected internal virtual TSharedObject GetNativeParamObject()
		{
			TSharedObject Result = null;
			
			Result = FParamObject;
			
			return Result;
		}
		
		/// <summary>
		/// Releases any current object before adopting the new one. A non-null object gets a
		/// reference added and the text "Object" in the base Value; null just leaves the parameter
		/// without an object.
		/// </summary>
		protected internal virtual void SetParamObject(TSharedObject Value)
		{
			FreeObject();
			FParamObject = Value;
			if (FParamObject != null)
			{
				FParamObject.AddRef();
				base.Value = Borland.Vcl.VariantHelper.op_Implicit("Object");
			}
		}
		
		/// <summary>
		/// True when ftBlob &lt;= type &lt; ftGraphic, or when the type is ftWideMemo, which lies
		/// outside that range and is let in by the explicit exception.
		/// </summary>
		protected internal virtual bool IsObjectDataType(Borland.Vcl.TFieldType DataType)
		{
			bool Result = false;
			
			int _temp1 = 0;
			if ((uint)DataType < (uint)Borland.Vcl.TFieldType.ftBlob || (uint)DataType >= (uint)Borland.Vcl.TFieldType.ftGraphic && DataType != Borland.Vcl.TFieldType.ftWideMemo)
				_temp1 = 0;
			else
				_temp1 = 1;
			Result = _temp1 != 0;
			
			return Result;
		}
		
		protected internal bool IsObjectDataType()
		{
			bool Result = false;
			
			Result = IsObjectDataType(DataType);
			
			return Result;
		}
		
		/// <summary>
		/// Uses the same range test as IsObjectDataType; every "is it a blob" branch in this class
		/// goes through this method.
		/// </summary>
		protected internal virtual bool IsBlobDataType(Borland.Vcl.TFieldType DataType)
		{
			bool Result = false;
			
			int _temp1 = 0;
			if ((uint)DataType < (uint)Borland.Vcl.TFieldType.ftBlob || (uint)DataType >= (uint)Borland.Vcl.TFieldType.ftGraphic && DataType != Borland.Vcl.TFieldType.ftWideMemo)
				_temp1 = 0;
			else
				_temp1 = 1;
			Result = _temp1 != 0;
			
			return Result;
		}
		
		protected internal virtual bool IsBlobDataType()
		{
			bool Result = false;
			
			Result = IsBlobDataType(DataType);
			
			return Result;
		}
		
		protected internal virtual Borland.Vcl.TFieldType GetDataType()
		{
			Borland.Vcl.TFieldType Result = (Borland.Vcl.TFieldType)(0);
			
			Result = base.DataType;
			
			return Result;
		}
		
		/// <summary>
		/// Order matters: IsObjectDataType reads the current type, so the old object must be freed
		/// before the type changes and the new one created after. Setting the same type does
		/// nothing, which keeps an existing blob and its contents.
		/// </summary>
		protected internal virtual void SetDataType(Borland.Vcl.TFieldType Value)
		{
			if (Value != DataType)
			{
				if (IsObjectDataType())
					FreeObject();
				base.DataType = Value;
				SubDataType = 0;
				if (IsObjectDataType())
					CreateObject();
			}
		}
		
		protected internal virtual int GetSize()
		{
			int Result = 0;
			
			Result = FSize;
			
			return Result;
		}
		
		protected internal virtual void SetSize(int Value)
		{
			FSize = Value;
		}
		
		protected internal virtual string GetAsString()
		{
			string Result = "";
			
			if (IsNull)
				Result = "";
			else if (IsBlobDataType())
			{
				// For a blob type the text comes from the shared object, which is expected to be a
				// TBlob here; the type check before the cast is passed the text "Assertion
				// failure".
				if (!(FParamObject is TBlob))
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 4421);
				Result = ((TBlob)FParamObject).AsString;
			}
			else
				Result = base.AsString;
			
			return Result;
		}
		
		/// <summary>
		/// Wide string and fixed wide char types go through AsWideString, which puts the string
		/// straight into the base Value.
		/// </summary>
		protected internal virtual void SetAsString(string Value)
		{
			if (IsBlobDataType())
				((TBlob)FParamObject).AsString = Value;
			else if (DataType == Borland.Vcl.TFieldType.ftWideString)
				AsWideString = Value;
			
			else if (DataType == Borland.Vcl.TFieldType.ftFixedWideChar)
				AsWideString = Value;
			
			else
				base.AsString = Value;
		}
		
		protected internal virtual string GetAsWideString()
		{
			string Result = "";
			
			if (IsNull)
				Result = "";
			else if (IsBlobDataType())
			{
				if (!(FParamObject is TBlob))
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 4453);
				Result = ((TBlob)FParamObject).AsWideString;
			}
			else
				Result = (string)Borland.Vcl.VariantHelper.op_Implicit(base.Value);
			
			return Result;
		}
		
		protected internal virtual void SetAsWideString(string Value)
		{
			if (IsBlobDataType())
				((TBlob)FParamObject).AsWideString = Value;
			else
				base.Value = Borland.Vcl.VariantHelper.op_Implicit(Value);
		}
		
		protected internal virtual int GetAsInteger()
		{
			int Result = 0;
			
			Result = base.AsInteger;
			
			return Result;
		}
		
		protected internal virtual void SetAsInteger(int Value)
		{
			base.AsInteger = Value;
		}
		
		protected internal virtual double GetAsFloat()
		{
			double Result = 0;
			
			Result = base.AsFloat;
			
			return Result;
		}
		
		protected internal virtual void SetAsFloat(double Value)
		{
			base.AsFloat = Value;
		}
		
		/// <summary>
		/// Switches the type to ftBlob first, then writes the text into the blob object.
		/// </summary>
		protected internal virtual void SetAsBlob(string Value)
		{
			DataType = Borland.Vcl.TFieldType.ftBlob;
			((TBlob)FParamObject).AsString = Value;
		}
		
		protected internal virtual void SetAsMemo(string Value)
		{
			DataType = Borland.Vcl.TFieldType.ftMemo;
			if (FParamObject == null)
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 4497);
			((TBlob)FParamObject).AsString = Value;
		}
		
		/// <summary>
		/// With the type still ftUnknown, reading the reference turns the parameter into ftBlob
		/// first. A non-blob type gives null rather than an error.
		/// </summary>
		protected internal virtual TBlob GetAsBlobRef()
		{
			TBlob Result = null;
			
			if (DataType == Borland.Vcl.TFieldType.ftUnknown)
				DataType = Borland.Vcl.TFieldType.ftBlob;
			if (IsBlobDataType())
				Result = (TBlob)FParamObject;
			else
				Result = null;
			
			return Result;
		}
		
		/// <summary>
		/// Sets the type on the base class directly and then adopts the caller's blob through
		/// ParamObject, which adds a reference instead of copying the data.
		/// </summary>
		protected internal virtual void SetAsBlobRef([In]TBlob Value)
		{
			FreeObject();
			base.DataType = Borland.Vcl.TFieldType.ftBlob;
			ParamObject = Value;
		}
		
		/// <summary>
		/// With the type ftUnknown, the blob test runs on ftUnknown, which is below ftBlob, so it
		/// fails and ftMemo is chosen.
		/// </summary>
		protected internal virtual TBlob GetAsMemoRef()
		{
			TBlob Result = null;
			
			if (DataType == Borland.Vcl.TFieldType.ftUnknown)
			{
				if (IsBlobDataType() && FParamObject is TBlob && ((TBlob)FParamObject).IsUnicode)
					DataType = Borland.Vcl.TFieldType.ftWideMemo;
				else
					DataType = Borland.Vcl.TFieldType.ftMemo;
			}
			if (IsBlobDataType())
				Result = (TBlob)FParamObject;
			else
				Result = null;
			
			return Result;
		}
		
		/// <summary>
		/// The caller's blob must not be null, because IsUnicode is read from it: a Unicode blob
		/// makes the parameter ftWideMemo, otherwise ftMemo.
		/// </summary>
		protected internal virtual void SetAsMemoRef([In]TBlob Value)
		{
			FreeObject();
			if (Value.IsUnicode)
				base.DataType = Borland.Vcl.TFieldType.ftWideMemo;
			else
				base.DataType = Borland.Vcl.TFieldType.ftMemo;
			ParamObject = Value;
		}
		
		[return: Borland.Vcl.Variant()]
		protected internal virtual object GetAsVariant()
		{
			object Result = null;
			
			// A blob is returned as its text in a variant, not as the blob object.
			if (IsBlobDataType())
				Result = Borland.Vcl.VariantHelper.op_Implicit(((TBlob)FParamObject).AsString);
			else
				Result = base.Value;
			
			return Result;
		}
		
		protected internal virtual void SetAsVariant([In] [Borland.Vcl.Variant()] object Value)
		{
			if (IsBlobDataType())
				((TBlob)FParamObject).AsString = (string)Borland.Vcl.VariantHelper.op_Implicit(Value);
			else
				base.Value = Value;
			// Any value set this way marks the parameter bound, which is one of the conditions
			// IsValueStored checks.
			Bound = true;
		}
		
		protected internal virtual long GetAsLargeInt()
		{
			long Result = (long)0;
			
			// A null value reads as 0. Otherwise the variant goes through Convert.ToInt64, so an
			// integer value 7 gives 7 and the string "42" gives 42.
			if (IsNull)
				Result = 0;
			else
				Result = Convert.ToInt64(Borland.Vcl.VariantHelper.op_Implicit(Value));
			
			return Result;
		}
		
		protected internal virtual void SetAsLargeInt([In]long Value)
		{
			// Sets the type to ftLargeint before the value, so the stored variant goes with a
			// large-integer type.
			DataType = Borland.Vcl.TFieldType.ftLargeint;
			this.Value = Borland.Vcl.VariantHelper.op_Implicit(Value);
		}
		
		protected internal virtual Borland.Vcl.TSQLTimeStamp GetAsSQLTimeStamp()
		{
			Borland.Vcl.TSQLTimeStamp Result = default(Borland.Vcl.TSQLTimeStamp);
			
			Result = base.AsSQLTimeStamp;
			
			return Result;
		}
		
		protected internal virtual void SetAsSQLTimeStamp([In]Borland.Vcl.TSQLTimeStamp Value)
		{
			base.AsSQLTimeStamp = Value;
		}
		
		/// <summary>
		/// Like GetAsBlobRef, an ftUnknown parameter becomes ftCursor on read. Any other type
		/// returns null.
		/// </summary>
		protected internal TCRCursor GetAsCursor()
		{
			TCRCursor Result = null;
			
			if (DataType == Borland.Vcl.TFieldType.ftUnknown)
				DataType = Borland.Vcl.TFieldType.ftCursor;
			if (DataType == Borland.Vcl.TFieldType.ftCursor)
				Result = (TCRCursor)FParamObject;
			else
				Result = null;
			
			return Result;
		}
		
		protected internal void SetAsCursor(TCRCursor Value)
		{
			FreeObject();
			base.DataType = Borland.Vcl.TFieldType.ftCursor;
			ParamObject = Value;
		}
		
		protected internal virtual void SetText([In]string Value)
		{
			if (IsBlobDataType())
				((TBlob)FParamObject).AsString = Value;
			else
				base.SetText(Value);
		}
		
		protected internal virtual bool GetIsNull()
		{
			bool Result = false;
			
			// A blob counts as null when it is empty: writing "" into a memo leaves Size 0, so
			// IsNull reports true.
			if (IsBlobDataType())
				Result = ((TBlob)FParamObject).Size == 0;
			else
				Result = base.IsNull;
			
			return Result;
		}
		
		protected internal bool GetNational()
		{
			bool Result = false;
			
			Result = FNational;
			
			return Result;
		}
		
		protected internal virtual void SetNational(bool Value)
		{
			FNational = Value;
		}
		
		/// <summary>
		/// Adds an "ExtDataType" property next to the base ones. It is written only when
		/// IsExtDataTypeStored is true, that is for types above ftOraInterval.
		/// </summary>
		protected internal override void DefineProperties(Borland.Vcl.TFiler Filer)
		{
			base.DefineProperties(Filer);
			Filer.DefineProperty("ExtDataType", new Borland.Vcl.TReaderProc(ReadExtDataType), new Borland.Vcl.TWriterProc(WriteExtDataType), IsExtDataTypeStored(this));
		}
		
		protected internal void ReadExtDataType(Borland.Vcl.TReader Reader)
		{
			// Reads the type back as the integer WriteExtDataType saved and casts it to
			// TFieldType.
			DataType = (Borland.Vcl.TFieldType)Reader.ReadInteger();
		}
		
		protected internal void WriteExtDataType(Borland.Vcl.TWriter Writer)
		{
			Writer.WriteInteger((int)DataType);
		}
		
		/// <summary>
		/// Expects no object to exist yet. Only ftBlob, ftMemo and ftWideMemo get a new TBlob, and
		/// the wide memo one is marked Unicode; other types leave the object null.
		/// </summary>
		protected internal virtual void CreateObject()
		{
			if (FParamObject != null)
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 4297);
			Borland.Vcl.TFieldType FieldType = DataType;
			if (FieldType == Borland.Vcl.TFieldType.ftBlob
			    || FieldType == Borland.Vcl.TFieldType.ftMemo
			    || FieldType == Borland.Vcl.TFieldType.ftWideMemo)
			{
				FParamObject = new TBlob(false);
				if (DataType == Borland.Vcl.TFieldType.ftWideMemo)
					((TBlob)FParamObject).IsUnicode = true;
			}
		}
		
		protected internal virtual void FreeObject()
		{
			if (FParamObject != null)
			{
				FParamObject.Free();
				FParamObject = null;
			}
		}
		
		/// <summary>
		/// A null source does nothing. A null source value clears this one. A non-TDAParam source
		/// with a blob type goes through this class's Value so the data reaches the blob; otherwise
		/// the value goes to the base. ParamType is taken from the source only while this one is
		/// still ptUnknown.
		/// </summary>
		protected internal void AssignParam(Borland.Vcl.TParam Param)
		{
			if (Param != null)
			{
				DataType = Param.DataType;
				if (Param.IsNull)
					Clear();
				else if (IsBlobDataType() && !(Param is TDAParam))
					Value = Param.Value;
				else
					base.Value = Param.Value;
				base.Name = Param.Name;
				if (ParamType == Borland.Vcl.TParamType.ptUnknown)
					ParamType = Param.ParamType;
			}
		}
		
		/// <summary>
		/// A field receives this parameter's Value (so a blob arrives as its text); any other
		/// destination goes to the base class.
		/// </summary>
		protected internal override void AssignTo(System.MarshalByRefObject Dest)
		{
			if (Dest is Borland.Vcl.TField)
				((Borland.Vcl.TField)Dest).Value = Value;
			else
				base.AssignTo(Dest);
		}
		
		/// <summary>
		/// Setting goes through SetParamObject, so the previous object is freed and the new one
		/// gets a reference.
		/// </summary>
		protected internal TSharedObject ParamObject
		{
			get
			{
				return FParamObject;
			}
			
			set
			{
				SetParamObject(value);
			}
		}
		
		protected internal ushort SubDataType
		{
			get
			{
				return FSubDataType;
			}
			
			set
			{
				FSubDataType = value;
			}
		}
		
		protected internal bool National
		{
			get
			{
				return GetNational();
			}
			
			set
			{
				SetNational(value);
			}
		}
		
		protected internal TCRCursor AsCursor
		{
			get
			{
				return GetAsCursor();
			}
			
			set
			{
				SetAsCursor(value);
			}
		}
		
		/// <summary>
		/// Parameters created in a collection start out bound.
		/// </summary>
		public TDAParam(Borland.Vcl.TCollection Collection):base(Collection)
		{
			Bound = true;
		}
		
		/// <summary>
		/// Disposed_ makes a second Destroy a no-op. The object is freed before base teardown.
		/// </summary>
		public override void Destroy()
		{
			if (!Disposed_)
			{
				FreeObject();
				base.Destroy();
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// For blob types only the blob's contents are emptied; the type and the object stay.
		/// </summary>
		public virtual void Clear()
		{
			if (IsBlobDataType())
				((TBlob)FParamObject).Clear();
			else
				base.Clear();
		}
		
		/// <summary>
		/// For a TDAParam source, value, sizes and flag are copied, and then the parameter shares
		/// the source's object: SetParamObject frees this one's own object and adds a reference to
		/// the source's. String lists go in as memo text, and objects that can save themselves to a
		/// stream are copied through a stream.
		/// </summary>
		public override void Assign(System.MarshalByRefObject Source)
		{
			if (Source is TDAParam)
			{
				AssignParam(Source as Borland.Vcl.TParam);
				base.Size = (Source as Borland.Vcl.TParam).Size;
				FSize = (Source as TDAParam).FSize;
				ParamObject = (Source as TDAParam).ParamObject;
				National = (Source as TDAParam).National;
			}
			else if (Source is Borland.Vcl.TParam)
				AssignParam(Source as Borland.Vcl.TParam);
			else if (Source is Borland.Vcl.TField)
				AssignField(Source as Borland.Vcl.TField);
			
			else if (Source is Borland.Vcl.TStrings)
				AsMemo = (Source as Borland.Vcl.TStrings).Text;
			else
			{
				// When Supports fails the source goes to the base Assign, which decides what
				// happens to the types not handled here.
				System.MarshalByRefObject Instance = Source;
				object Intf = null;
				bool Supported = Borland.Vcl.Units.SysUtils.Supports(Instance, typeof(Borland.Vcl.IStreamPersist), out Intf);
				Borland.Vcl.IStreamPersist StreamPersist = Intf as Borland.Vcl.IStreamPersist;
				if (Supported)
					AssignStreamPersist(this, StreamPersist);
				else
					base.Assign(Source);
			}
		}
		
		public void AssignField(Borland.Vcl.TField Field)
		{
			if (Field != null)
			{
				AssignFieldValue(Field, Field.Value);
				Name = Field.FieldName;
			}
		}
		
		/// <summary>
		/// Fixed-length string fields map to the fixed char types. A memo larger than 255 becomes a
		/// plain string type, so a memo field of Size 300 gives ftString, while one of Size 100
		/// stays ftMemo. A null value, or a bytes field that is null, clears the parameter instead.
		/// </summary>
		public virtual void AssignFieldValue(Borland.Vcl.TField Field, [In] [Borland.Vcl.Variant()] object Value)
		{
			if (Field != null)
			{
				if (Field.DataType == Borland.Vcl.TFieldType.ftString && (Field as Borland.Vcl.TStringField).FixedChar)
					DataType = Borland.Vcl.TFieldType.ftFixedChar;
				else if (Field.DataType == Borland.Vcl.TFieldType.ftWideString && (Field as Borland.Vcl.TStringField).FixedChar)
					DataType = Borland.Vcl.TFieldType.ftFixedWideChar;
				
				else if (Field.DataType == Borland.Vcl.TFieldType.ftMemo && Field.Size > 255)
					DataType = Borland.Vcl.TFieldType.ftString;
				else if (Field.DataType == Borland.Vcl.TFieldType.ftWideMemo && Field.Size > 255)
					DataType = Borland.Vcl.TFieldType.ftWideString;
				else
					DataType = Field.DataType;
				if (Borland.Vcl.Units.Variants.VarIsNull(Value) || (Field is Borland.Vcl.TBytesField && Field.IsNull))
					Clear();
				else
					this.Value = Value;
			}
		}
		
		/// <summary>
		/// The stream is freed in the finally block even if loading fails.
		/// </summary>
		public void LoadFromFile([In]string FileName, Borland.Vcl.TBlobType BlobType)
		{
			Borland.Vcl.TStream Stream = new Borland.Vcl.TFileStream(FileName, 0);
			try
			{
				LoadFromStream(Stream, BlobType);
			}
			finally
			{
				Stream.Free();
			}
		}
		
		/// <summary>
		/// Accepts only ftBlob &lt;= type &lt; ftGraphic, ftOraBlob &lt;= type &lt; ftVariant, or
		/// ftWideMemo; any other type throws before anything changes. The stream is read from
		/// position 0 whatever its current position.
		/// </summary>
		public virtual void LoadFromStream(Borland.Vcl.TStream Stream, Borland.Vcl.TBlobType BlobType)
		{
			if ((uint)BlobType < (uint)Borland.Vcl.TBlobType.ftBlob || (uint)BlobType >= (uint)Borland.Vcl.TBlobType.ftGraphic && ((uint)BlobType < (uint)Borland.Vcl.TBlobType.ftOraBlob || (uint)BlobType >= (uint)Borland.Vcl.TBlobType.ftVariant && BlobType != Borland.Vcl.TBlobType.ftWideMemo))
				throw new System.Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SDataTypeNotSupported"));
			DataType = BlobType;
			Stream.Position = 0;
			if (FParamObject == null)
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SDataTypeNotSupported"), "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 4280);
			((TBlob)FParamObject).LoadFromStream(Stream);
		}
		
		public void SetBlobData(byte[] Buffer, int Size)
		{
			// Only the first Size bytes are written to the blob, as they are, so binary data is
			// not changed. For example, Size 3 writes bytes 0 to 2.
			SetDataType(Borland.Vcl.TFieldType.ftBlob);
			AsBlobRef.Clear();
			// The buffer is pinned so the collector cannot move it while the blob writes from its
			// raw address; the handle is released in finally.
			GCHandle Handle = GCHandle.Alloc(Buffer, GCHandleType.Pinned);
			try
			{
				AsBlobRef.Write(0, (uint)Size, Handle.AddrOfPinnedObject());
			}
			finally
			{
				Handle.Free();
			}
		}
		
		/// <summary>
		/// Reads a zero-terminated ANSI string from the pointer and stores it through AsBlob, which
		/// makes the parameter ftBlob.
		/// </summary>
		public void SetBlobData(IntPtr Buffer)
		{
			AsBlob = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(Buffer);
		}
		
		/// <summary>
		/// Browsable(false) keeps these typed accessors out of the designer's property list; each
		/// one routes to its virtual Get/Set method.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string AsString
		{
			get
			{
				return GetAsString();
			}
			
			set
			{
				SetAsString(value);
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public string AsWideString
		{
			get
			{
				return GetAsWideString();
			}
			
			set
			{
				SetAsWideString(value);
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public int AsInteger
		{
			get
			{
				return GetAsInteger();
			}
			
			set
			{
				SetAsInteger(value);
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public double AsFloat
		{
			get
			{
				return GetAsFloat();
			}
			
			set
			{
				SetAsFloat(value);
			}
		}
		
		/// <summary>
		/// Reading AsBlob, AsMemo or Text gives the same result as AsString, since all of them call
		/// GetAsString.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string AsBlob
		{
			get
			{
				return GetAsString();
			}
			
			set
			{
				SetAsBlob(value);
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public string AsMemo
		{
			get
			{
				return GetAsString();
			}
			
			set
			{
				SetAsMemo(value);
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public TBlob AsBlobRef
		{
			get
			{
				return GetAsBlobRef();
			}
			
			[param: In]
			set
			{
				SetAsBlobRef(value);
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public TBlob AsMemoRef
		{
			get
			{
				return GetAsMemoRef();
			}
			
			[param: In]
			set
			{
				SetAsMemoRef(value);
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public long AsLargeInt
		{
			get
			{
				return GetAsLargeInt();
			}
			
			[param: In]
			set
			{
				SetAsLargeInt(value);
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public Borland.Vcl.TSQLTimeStamp AsSQLTimeStamp
		{
			get
			{
				return GetAsSQLTimeStamp();
			}
			
			[param: In]
			set
			{
				SetAsSQLTimeStamp(value);
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public bool IsNull
		{
			get
			{
				return GetIsNull();
			}
		}
		
		[System.ComponentModel.Browsable(false)]
		public string Text
		{
			get
			{
				return GetAsString();
			}
			
			[param: In]
			set
			{
				SetText(value);
			}
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public Borland.Vcl.TFieldType get_DataType()
		{
			return GetDataType();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public void set_DataType(Borland.Vcl.TFieldType Value)
		{
			SetDataType(Value);
		}
		
		/// <summary>
		/// Returns the result of IsDataTypeStored, so types above ftOraInterval are not saved under
		/// this name and ExtDataType covers them instead.
		/// </summary>
		public bool stored_DataType()
		{
			bool Result = false;
			
			Result = IsDataTypeStored();
			
			return Result;
		}
		
		[System.ComponentModel.DefaultValue((short)0)]
		[System.ComponentModel.Browsable(true)]
		public Borland.Vcl.TParamType ParamType
		{
			get
			{
				return base.ParamType;
			}
			
			set
			{
				base.ParamType = value;
			}
		}
		
		/// <summary>
		/// Reads and writes FSize, not the inherited Size.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(0)]
		public int Size
		{
			get
			{
				return GetSize();
			}
			
			set
			{
				SetSize(value);
			}
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		[return: Borland.Vcl.Variant()]
		public object get_Value()
		{
			return GetAsVariant();
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public void set_Value([In] [Borland.Vcl.Variant()] object Value)
		{
			SetAsVariant(Value);
		}
		public bool stored_Value()
		{
			bool Result = false;
			
			Result = IsValueStored();
			
			return Result;
		}

		/// <summary>
		/// Runs the DBAccess unit's class constructor before this type is first used, so that
		/// unit's static setup is already done.
		/// </summary>
		static TDAParam()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
		}

		public TDAParam(Borland.Vcl.TParams AParams, Borland.Vcl.TParamType AParamType):base(AParams, AParamType)
		{
		}

		/// <summary>
		/// Requires the same blob-type range as LoadFromStream and throws otherwise. SaveToStream
		/// leaves the memory stream at its end, and it still loads whole because LoadFromStream
		/// rewinds to position 0.
		/// </summary>
		private static void AssignStreamPersist([In] TDAParam Self, [In] Borland.Vcl.IStreamPersist StreamPersist)
		{
			Borland.Vcl.TMemoryStream Stream = null;
			Borland.Vcl.TFieldType FieldType = Self.DataType;
			if ((uint)FieldType < (uint)Borland.Vcl.TFieldType.ftBlob || (uint)FieldType >= (uint)Borland.Vcl.TFieldType.ftGraphic && ((uint)FieldType < (uint)Borland.Vcl.TFieldType.ftOraBlob || (uint)FieldType >= (uint)Borland.Vcl.TFieldType.ftVariant && FieldType != Borland.Vcl.TFieldType.ftWideMemo))
				throw new System.Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SDataTypeNotSupported"));
			Stream = new Borland.Vcl.TMemoryStream();
			try
			{
				StreamPersist.SaveToStream((Borland.Vcl.TStream)Stream);
				Self.LoadFromStream((Borland.Vcl.TStream)Stream, Self.DataType);
			}
			finally
			{
				((Borland.Vcl.TStream)Stream).Free();
			}
		}

		private static bool IsExtDataTypeStored([In] TDAParam Self)
		{
			bool Result = false;
			
			Result = !(Self.IsDataTypeStored());
			
			return Result;
		}
	}
}
