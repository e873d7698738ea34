using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{
	/// <summary>
	/// The dataset of the VirtualTable unit: an in-memory table whose columns are its FieldDefs (no server). On
	/// open it lays the field definitions out as the record store's field descriptors; records are then added,
	/// edited, deleted, filtered, sorted and located as in any TMemDataSet.
	/// </summary>
	[TUnitName("JallaRel.Dac.VirtualTable")]
	public partial class TVirtualTable : TMemDataSet
	{
		public TVirtualTable() : this(null) { }
		public TVirtualTable(System.ComponentModel.Component AOwner) : base(AOwner) { FIRecordSet.AutoInitFields = false; }

		protected internal override void InternalOpen()
		{
			if (FIRecordSet.Fields.Count == 0)
				CreateFieldDescs();
			base.InternalOpen();
		}

		/// <summary>One field descriptor for each field definition, in the record layout TData expects.</summary>
		protected internal virtual void CreateFieldDescs()
		{
			for (int i = 0; i < FieldDefs.Count; i++)
			{
				TFieldDef def = FieldDefs.get_Items(i);
				var desc = new TFieldDesc { Name = def.Name, FieldNo = (ushort)(i + 1) };
				switch (def.DataType)
				{
					case TFieldType.ftString: case TFieldType.ftFixedChar:
						desc.DataType = MemData.dtString; desc.Length = (ushort)def.Size; desc.Size = (ushort)(def.Size + 1); break;
					case TFieldType.ftWideString:
						desc.DataType = MemData.dtWideString; desc.Length = (ushort)def.Size; desc.Size = (ushort)((def.Size + 1) * 2); break;
					case TFieldType.ftSmallint: desc.DataType = MemData.dtInt16; desc.Size = 2; break;
					case TFieldType.ftWord: desc.DataType = MemData.dtUInt16; desc.Size = 2; break;
					case TFieldType.ftAutoInc: case TFieldType.ftInteger: desc.DataType = MemData.dtInt32; desc.Size = 4; break;
					case TFieldType.ftLargeint: desc.DataType = MemData.dtInt64; desc.Size = 8; break;
					case TFieldType.ftBoolean: desc.DataType = MemData.dtBoolean; desc.Size = 2; break;
					case TFieldType.ftFloat: desc.DataType = MemData.dtFloat; desc.Size = 8; break;
					case TFieldType.ftCurrency: desc.DataType = MemData.dtCurrency; desc.Size = 8; break;
					case TFieldType.ftDate: desc.DataType = MemData.dtDate; desc.Size = 8; break;
					case TFieldType.ftTime: desc.DataType = MemData.dtTime; desc.Size = 8; break;
					case TFieldType.ftDateTime: desc.DataType = MemData.dtDateTime; desc.Size = 8; break;
					default: throw new EDatabaseError(Name + ": field type of '" + def.Name + "' is not supported by the virtual table");
				}
				FIRecordSet.Fields.Add(desc);
			}
			FIRecordSet.InitFields();
		}
	}
}
