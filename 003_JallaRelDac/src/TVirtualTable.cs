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

		/// <summary>From a data set: its fields (the open data set's fields, else its field definitions) and, when it
		/// is open, its records; the table is left open.</summary>
		public override void Assign(System.MarshalByRefObject Source)
		{
			if (!(Source is TDataSet src)) { base.Assign(Source); return; }
			Close();
			FIRecordSet.ClearFields();
			FieldDefs.Clear();
			if (src.Active)
				for (int i = 0; i < src.Fields.Count; i++)
					FieldDefs.Add(src.Fields[i].FieldName, src.Fields[i].DataType, src.Fields[i].Size, src.Fields[i].Required);
			else
				for (int i = 0; i < src.FieldDefs.Count; i++)
					FieldDefs.Add(src.FieldDefs[i].Name, src.FieldDefs[i].DataType, src.FieldDefs[i].Size, src.FieldDefs[i].Required);
			Open();
			if (!src.Active) return;
			var keep = src.GetBookmark();
			src.DisableControls();
			DisableControls();
			try
			{
				for (src.First(); !src.Eof; src.Next())
				{
					Append();
					for (int i = 0; i < src.Fields.Count; i++)
						if (!src.Fields[i].IsNull) Fields[i].Value = src.Fields[i].Value;
					Post();
				}
				First();
			}
			finally { src.GotoBookmark(keep); src.EnableControls(); EnableControls(); }
		}

		/// <summary>Deletes all the records; the fields stay.</summary>
		public void Clear()
		{
			DisableControls();
			try { for (First(); !IsEmpty;) Delete(); }
			finally { EnableControls(); }
		}

		/// <summary>Writes the records to a file in the format SaveToXML writes (the one format LoadFromFile reads).</summary>
		public void SaveToFile(string FileName) => SaveToXML(FileName);

		/// <summary>Reads the records a file written by SaveToFile or SaveToXML holds in place of the table's own (a
		/// table without fields takes the file's columns as string fields); each value is set as text.</summary>
		public void LoadFromFile(string FileName)
		{
			var data = new System.Data.DataSet();
			data.ReadXml(FileName);
			var table = data.Tables[0];
			if (FieldDefs.Count == 0 && Fields.Count == 0)
			{
				Close();
				FIRecordSet.ClearFields();
				foreach (System.Data.DataColumn c in table.Columns)
				{
					int size = 1;
					foreach (System.Data.DataRow r in table.Rows) if (!r.IsNull(c)) size = System.Math.Max(size, ((string)r[c]).Length);
					FieldDefs.Add(c.ColumnName, TFieldType.ftString, size);
				}
			}
			Open();
			DisableControls();
			try
			{
				Clear();
				foreach (System.Data.DataRow r in table.Rows)
				{
					Append();
					foreach (System.Data.DataColumn c in table.Columns)
						if (!r.IsNull(c)) FieldByName(c.ColumnName).AsString = (string)r[c];
					Post();
				}
				First();
			}
			finally { EnableControls(); }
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
