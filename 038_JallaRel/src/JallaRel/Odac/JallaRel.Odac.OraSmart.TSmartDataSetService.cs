/*
 * Service layer for a smart Oracle query. It installs smart SQL-generator and updater objects and
 * keeps typed references to them. It also limits when fields are marked read-only and appends
 * expanded fields to the data fields. PrepareExpandDataSet uses GetKeyWhere to build a refresh
 * condition for the current row, sets it on a separate record query and binds the active record's
 * values as parameters; the updater calls it before opening that query.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.Units;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Odac.Units;
using System.Text;
namespace JallaRel.Odac
{
	[TUnitName("JallaRel.Odac.OraSmart")]
	public partial class TSmartDataSetService : TOraDataSetService
	{
		/// <summary>
		/// Typed views of the generator and updater, reset by the setter overrides below; each is
		/// null if the value set is of another type.
		/// </summary>
		protected internal TSmartSQLGenerator FSQLGenerator;
		protected internal TSmartDataSetUpdater FUpdater;
		protected internal TCustomSmartQuery FDataSet;
		protected override void CreateSQLGenerator()
		{
			SetSQLGenerator(new TSmartSQLGenerator(this));
		}
		protected override void SetSQLGenerator(TDASQLGenerator Value)
		{
			base.SetSQLGenerator(Value);
			FSQLGenerator = Value as TSmartSQLGenerator;
		}
		protected override void CreateDataSetUpdater()
		{
			SetDataSetUpdater(new TSmartDataSetUpdater(this));
		}
		protected override void SetDataSetUpdater(TDataSetUpdater Value)
		{
			base.SetDataSetUpdater(Value);
			FUpdater = Value as TSmartDataSetUpdater;
		}
		protected override void SetFieldsReadOnly()
		{
			// Pos starts at 1 and is passed by ref, so ExtractFieldName reads the first name in
			// KeyFields. Base read-only marking runs only when that name passes the first test,
			// when an identity field exists, or when the query has no SQLUpdate and no SQLInsert
			// lines; otherwise fields are left as they are.
			int Pos = 1;
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Borland.Vcl.Units.Db.ExtractFieldName(FDataSet.KeyFields, ref Pos), "") != 0 || IdentityField != null || FDataSet.SQLUpdate.Count == 0 && FDataSet.SQLInsert.Count == 0)
			{
				base.SetFieldsReadOnly();
			}
		}
		protected override void FillDataFieldDescs(out TCRFieldDesc[] DataFieldDescs, bool ForceUseAllKeyFields)
		{
			base.FillDataFieldDescs(out DataFieldDescs, ForceUseAllKeyFields);
			// Extra entries are added only when the query has expanded fields. Each one is
			// appended by growing the array by one, with a null array counted as empty.
			if (FDataSet.FExpandedFields.Count > 0)
			{
				TCRFieldDesc FieldDesc;
				TField Field;
				for (int I = 0; I < FDataSet.FieldCount; I++)
				{
					Field = FDataSet.Fields.get_Fields(I);
					// Only internal-calc fields numbered above 10000 are candidates. With
					// ForceUseAllKeyFields every such field is taken; otherwise only top-level,
					// writable ones are.
					if (Field.FieldKind == TFieldKind.fkInternalCalc && Field.FieldNo > 10000)
					{
						FieldDesc = FDataSet.GetFieldDesc(Field) as TCRFieldDesc;
						if (ForceUseAllKeyFields || FieldDesc.ParentField == null && !Field.ReadOnly)
						{
							Array.Resize(ref DataFieldDescs, ((DataFieldDescs != null) ? DataFieldDescs.Length : 0) + 1);
							DataFieldDescs[DataFieldDescs.Length - 1] = FieldDesc;
						}
					}
				}
				// When ObjectView is set, expanded descriptors are not appended; otherwise those
				// of type 15 or 17 that have no parent and are not read-only are.
				if (!FDataSet.ObjectView)
				{
					for (int I = 0; I < FDataSet.FExpandedFields.Count; I++)
					{
						FieldDesc = FDataSet.FExpandedFields.get_Items(I) as TCRFieldDesc;
						if (FieldDesc != null)
						{
							if (FieldDesc.DataType == 15 || FieldDesc.DataType == 17)
							{
								if (FieldDesc.ParentField == null && !FieldDesc.ReadOnly)
								{
									Array.Resize(ref DataFieldDescs, ((DataFieldDescs != null) ? DataFieldDescs.Length : 0) + 1);
									DataFieldDescs[DataFieldDescs.Length - 1] = FieldDesc;
								}
							}
						}
					}
				}
			}
		}
		protected internal void PrepareExpandDataSet(bool Empty, ref string SQL)
		{
			ar Frame = default;
			int I;
			string KeyWhere;
			object Value = null;
			IntPtr RecBuf = IntPtr.Zero;
			if (FDataSet.Expand)
			{
				FDataSet.FRecordData.SetConnection(TDBAccessUtils.GetIConnection(JallaRel.Dac.TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, UsedConnection()));
				if (!Empty)
				{
					// GetKeyWhere also fills Frame.KeyAndDataFields, which the binding below
					// reads. For example, with table EMP and alias E the SQL becomes SELECT * FROM
					// EMP E, then a line WHERE, then the key condition.
					KeyWhere = GetKeyWhere(ref Frame, this);
					SQL = "SELECT * FROM " + UpdatingTableInfo.TableName + " " + UpdatingTableInfo.TableAlias + "\r\n" + "WHERE\r\n" + KeyWhere + "\r\n";
					FDataSet.FRecordData.SetSQL(SQL);
					// Parameters are bound only when there is an active record buffer. Key fields
					// are used first, then OLD_ROWID from the identity field, then every data
					// field.
					if (FDataSet.GetActiveRecBuf(ref RecBuf))
					{
						TCRFieldDesc[] KeyFieldDescs = Frame.KeyAndDataFields.KeyFieldDescs;
						int KeyCount = (KeyFieldDescs == null) ? 0 : KeyFieldDescs.Length;
						if (KeyCount > 0)
						{
							for (I = 0; I < KeyCount; I++)
							{
								GetIRecordSet().GetFieldAsVariant(Frame.KeyAndDataFields.KeyFieldDescs[I].FieldNo, RecBuf, ref Value);
								if (IdentityField != null && object.Equals(FDataSet.GetFieldDesc(IdentityField), Frame.KeyAndDataFields.KeyFieldDescs[I]))
								{
									FDataSet.FRecordData.GetCommand().Params.FindParam("OLD_" + Frame.KeyAndDataFields.KeyFieldDescs[I].Name).SetValue(Value);
								}
								else
								{
									FDataSet.FRecordData.GetCommand().Params.FindParam(Frame.KeyAndDataFields.KeyFieldDescs[I].Name).SetValue(Value);
								}
							}
						}
						else if (IdentityField != null)
						{
							FDataSet.FRecordData.GetCommand().Params.FindParam("OLD_ROWID").SetValue(IdentityField.AsString);
						}
						else
						{
							TCRFieldDesc[] DataFieldDescs = Frame.KeyAndDataFields.DataFieldDescs;
							int DataCount = (DataFieldDescs == null) ? 0 : DataFieldDescs.Length;
							for (I = 0; I < DataCount; I++)
							{
								GetIRecordSet().GetFieldAsVariant(Frame.KeyAndDataFields.DataFieldDescs[I].FieldNo, RecBuf, ref Value);
								FDataSet.FRecordData.GetCommand().Params.FindParam(Frame.KeyAndDataFields.DataFieldDescs[I].Name).SetValue(Value);
							}
						}
					}
				}
				else
				{
					// WHERE 0 = 1 matches no row, so opening the query yields the table's columns
					// with no data.
					SQL = "SELECT * FROM " + UpdatingTableInfo.TableName + " " + UpdatingTableInfo.TableAlias + "\r\n" + "WHERE 0 = 1";
					FDataSet.FRecordData.SetSQL(SQL);
				}
			}
		}
		protected internal bool IsAnyFieldCanBeModified
		{
			get
			{
				var __result = FIsAnyFieldCanBeModified;
				return __result;
			}
			set
			{
				FIsAnyFieldCanBeModified = value;
			}
		}
		public TSmartDataSetService(TMemDataSet AOwner) : base(AOwner)
		{
			FDataSet = AOwner as TCustomSmartQuery;
		}
		static TSmartDataSetService()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraSmart).TypeHandle);
		}
		private static string GetKeyWhere([In] ref ar Frame, [In] TSmartDataSetService Self)
		{
			var KeyWhere = new StringBuilder(100);
			try
			{
				// Frame is passed by ref, so the key and data fields filled here remain available
				// to the caller.
				Self.GetKeyAndDataFields(out Frame.KeyAndDataFields, false);
				Self.FSQLGenerator.GenerateConditions(KeyWhere, TStatementType.stRefresh, false, Frame.KeyAndDataFields, -1);
				return KeyWhere.ToString();
			}
			finally
			{
				TObjectHelper.Free(KeyWhere);
			}
		}
	}

	
}
