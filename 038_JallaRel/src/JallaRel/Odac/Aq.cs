/*
 * Maps numeric data-type codes to field types and back, and declares dataset, query, field, option
 * and update classes on the shared data-access base types. Only TOraDataTypesMap and TOraXMLField
 * add behaviour, and every other class just forwards its owner to the base constructor. The map
 * handles nine codes itself and passes any other code or field type to TCustomOraDataTypesMap.
 */
using System;
using JallaRel.Dac;
using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.Odac
{
	public class TOraDataTypesMap : TCustomOraDataTypesMap
	{
		/// <summary>
		/// Extra field types made by casting integers to TFieldType. They must stay distinct from
		/// each other and from ftTimeStamp, because GetDataType tells them apart only by equality.
		/// </summary>
		private const TFieldType ftRaw = (TFieldType)100;
		private const TFieldType ftLongRaw = (TFieldType)101;
		private const TFieldType ftClob = (TFieldType)103;
		private const TFieldType ftBFile = (TFieldType)104;
		private const TFieldType ftXML = (TFieldType)105;
		private const TFieldType ftLob = (TFieldType)106;
		private const TFieldType ftObject = (TFieldType)107;
		private const TFieldType ftRef = (TFieldType)108;

		public TOraDataTypesMap() :
		base()
		{
		}
		
		/// <summary>
		/// Example: 112 gives ftClob, and GetDataType turns ftClob back into 112. An unlisted code
		/// such as 1 goes unchanged to the base map.
		/// </summary>
		public override TFieldType GetFieldType(UInt16 DataType)
		{
			TFieldType result = TFieldType.ftUnknown;
			switch (DataType)
			{
				case 104:
					result = ftRaw;
					break;
				case 106:
					result = ftLongRaw;
					break;
				case 109:
					result = TFieldType.ftTimeStamp;
					break;
				case 110:
					result = ftXML;
					break;
				case 111:
					result = ftLob;
					break;
				case 112:
					result = ftClob;
					break;
				case 113:
					result = ftBFile;
					break;
				case 115:
					result = ftObject;
					break;
				case 116:
					result = ftRef;
					break;
				default:
					result = base.GetFieldType(DataType);
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Inverse of GetFieldType for the same nine types, tested one at a time. ftTimeStamp
		/// yields 109, so a timestamp field round-trips through 109, and unlisted types go to the
		/// base map.
		/// </summary>
		public override int GetDataType(TFieldType FieldType)
		{
			int result = 0;
			if (FieldType == ftRaw)
				result = 104;
			else if (FieldType == TFieldType.ftTimeStamp)
				result = 109;
			else if (FieldType == ftXML)
				result = 110;
			else if (FieldType == ftLob)
				result = 111;
			else if (FieldType == ftClob)
				result = 112;
			else if (FieldType == ftBFile)
				result = 113;
			else if (FieldType == ftObject)
				result = 115;
			else if (FieldType == ftRef)
				result = 116;
			else if (FieldType == ftLongRaw)
				result = 106;
			else
				result = base.GetDataType(FieldType);
			return result;
		}
	}

	
	
	public class TOraDataSet : TCustomDADataSet
	{
		public TOraDataSet(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	/// <summary>
	/// TOraDataSetOptions and TOraDataSetOptionsDS only forward the owning dataset, so all settings
	/// come from TDADataSetOptions.
	/// </summary>
	public class TOraDataSetOptions : TOraDataSetOptionsDS
	{
		public TOraDataSetOptions(TCustomDADataSet Owner) :
		base(Owner)
		{
		}
	}

	
	public class TOraDataSetOptionsDS : TDADataSetOptions
	{
		public TOraDataSetOptionsDS(TCustomDADataSet Owner) :
		base(Owner)
		{
		}
	}

	
	public class TOraDataSetUpdater : TCustomOraDataSetUpdater
	{
		public TOraDataSetUpdater(TDataSetService AOwner) :
		base(AOwner)
		{
		}
	}

	
	public class TOraDataSetService : TCustomOraDataSetService
	{
		public TOraDataSetService(TMemDataSet AOwner) :
		base(AOwner)
		{
		}
	}

	
	public class TOraSQLGenerator : TCustomOraSQLGenerator
	{
		public TOraSQLGenerator(TDADataSetService Owner) :
		base(Owner)
		{
		}
	}

	
	/// <summary>
	/// TOraQuery adds nothing over TCustomOraQuery, which adds nothing over TOraDataSet, so all
	/// query behaviour comes from TCustomDADataSet.
	/// </summary>
	public class TOraQuery : TCustomOraQuery
	{
		public TOraQuery(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	public class TCustomOraQuery : TOraDataSet
	{
		public TCustomOraQuery(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	public class TOraNestedTable : TMemDataSet
	{
		public TOraNestedTable(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	public class TBFileField : TBlobField
	{
		public TBFileField(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	
	public class TLabelField : TField
	{
		public TLabelField(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	
	public class TOraNumberField : TNumericField
	{
		public TOraNumberField(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}

	
	
	public class TOraXMLField : TField
	{
		public TOraXMLField(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
		
		/// <summary>
		/// Always true, so code that branches on IsBlob treats XML fields like blob fields,
		/// whatever their contents.
		/// </summary>
		public override bool IsBlob()
		{
			bool result = true;
			return result;
		}
	}

	
	public class TOraUpdateSQL : TCustomDAUpdateSQL
	{
		public TOraUpdateSQL(System.ComponentModel.Component Owner) :
		base(Owner)
		{
		}
	}
}
