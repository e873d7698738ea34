/*
 * Loads a parameter collection's values from the binary "Data" property during component
 * streaming, and gives typed TOraParam access to the base collection. DefineProperties registers
 * ReadBinaryData as the reader only, so nothing is written back through this property. The stream
 * holds a version byte, a parameter count, then one record per parameter: name, type code,
 * optional size and value bytes, a null flag, a table flag, a length and, from version 2, a
 * parameter type. Each record is matched to an existing parameter by name, so the parameters must
 * exist before loading.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Odac
{
	public partial class TOraParams : TDAParams
	{
		internal unsafe void ReadBinaryData( TStream  Stream)
		{
            byte Ver = 0;
            ushort Count = 0;
            byte[] NameStr;
            byte[] DataType2;
            ushort L = 0;
            uint L4 = 0;
            TOraParam  Param;
            byte Ver_l;
            ushort Sv;
            IntPtr svm;
            string tm;

			// The value buffer starts at 2048 bytes, grows for longer values and is reused for every parameter.
			NameStr = new byte[2048];
			Stream.ReadBuffer(ref Ver, 1);
			// Ver is reused below for name lengths and flags, so the header version is kept here
			// for the version 2 check.
			Ver_l = Ver;
			Stream.ReadBuffer(ref Count, 2);
			for (Sv = 0; Sv < Count; Sv++)
				{
					Stream.ReadBuffer(ref Ver, 1);
					DataType2 = new byte[Ver];
					Stream.ReadBuffer(DataType2, Ver);
					tm = Encoding.Default.GetString(DataType2);
					Param = (TOraParam)ParamByName(tm);
					Stream.ReadBuffer(ref L, 2);
					// The stored type code is mapped to a field type through the Oracle types map;
					// the result decides which of the following fields are present.
					Param.DataType = TOraDataTypesMap.MetaClass.Instance.GetFieldType(L);
					switch (Param.DataType)
					{
						// Unknown, LOB, memo and cursor types carry no size or value bytes in the
						// stream.
						case TFieldType.ftUnknown:
							break;
						case TFieldType.ftBlob:
						case TFieldType.ftMemo:
						case TFieldType.ftCursor:
						case TFieldType.ftWideMemo:
							break;
						default:
							switch (Param.DataType)
							{
							    case TFieldType.ftString:
							    case TFieldType.ftFixedChar:
							    case TFieldType.ftWideString:
                                case TFieldType.ftFixedWideChar:
									// Only the character types store a 4-byte declared size ahead
									// of the value.
									Stream.ReadBuffer(ref L4, 4);
									Param.Size = (int)L4;
									break;
							}
							Stream.ReadBuffer(ref L, 2);
							// Two extra bytes leave room for a terminator; for example L = 3000
							// grows the buffer to 3002 bytes.
							if (L + 2 > NameStr.Length)
								NameStr = new byte[L + 2];
							Stream.ReadBuffer(NameStr, L);
							switch (Param.DataType)
							{
								case TFieldType.ftString:
								case TFieldType.ftMemo:
								case TFieldType.ftFixedChar:
									if (L < NameStr.Length - 1)
										NameStr[L] = 0;
									break;
							}
							switch (Param.DataType)
							{
								case TFieldType.ftWideString:
								case TFieldType.ftFixedWideChar:
									if (L < NameStr.Length - 2)
									{
										// Wide string values need two zero bytes to form a
										// terminator.
										NameStr[L] = 0;
										NameStr[L + 1] = 0;
									}
									break;
							}
							switch (Param.DataType)
							{
								default:
                                    // The entire value buffer is copied into unmanaged memory
                                    // for SetData and freed afterwards.
                                    svm = Marshal.AllocHGlobal(NameStr.Length);
									try
									{
										Marshal.Copy(NameStr, 0, svm, NameStr.Length);
										((TParam)Param).SetData(svm);
									}
									finally
									{
										Marshal.FreeHGlobal(svm);
									}
									break;
								// Object, array, reference and dataset types still consume their
								// value bytes but receive no value.
								case TFieldType.ftADT:
								case TFieldType.ftArray:
								case TFieldType.ftReference:
								case TFieldType.ftDataSet:
									break;
							}
							break;
					}
					Stream.ReadBuffer(ref Ver, 1);
					// A nonzero null flag clears the value that was just set.
					if (Ver != 0)
						Param.Clear();
					Stream.ReadBuffer(ref Ver, 1);
					Param.Table = Ver != 0;
					Stream.ReadBuffer(ref L4, 4);
					Param.Length = (int)L4;
					if (Ver_l >= 2)
					{
						Stream.ReadBuffer(ref Ver, 1);
						Param.ParamType = (TParamType)Ver;
					}
				}
		}
		
		internal TOraParam GetItem(int Index)
		{
			TOraParam  result;
			// The "as" cast yields null when the stored item is not a TOraParam.
			result = base.get_Items(Index) as TOraParam;
			return result;
		}

		internal void SetItem(int Index, TOraParam Value)
		{
			base.set_Items(Index, Value);
		}

		protected internal override void DefineProperties(TFiler Filer)
		{
			Filer.DefineBinaryProperty("Data", new TStreamProc(ReadBinaryData), null, false);
		}
		
		public TOraParams(MarshalByRefObject Owner) : base(TOraParam.MetaClass.Instance)
		{
			FNeedsUpdateItem = true;
			FOwner = Owner;
		}

		new public TOraParam ParamByName([In] System.String  Value)
		{
			TOraParam  result;
			result = base.ParamByName(Value) as TOraParam;
			return result;
		}
		
		new public TOraParam FindParam([In] System.String  Value)
		{
			TOraParam  result;
			result = base.FindParam(Value) as TOraParam;
			return result;
		}
		
		[Browsable(false), IndexerName("Items")]
		new public TOraParam this[int Index]
		{
			get
			{
				return GetItem(Index);
			}
			set
			{
				SetItem(Index, value);
			}
		}
    }
}
