/*
 * Holds the Oracle-specific options of a TOraDataSet and passes several of them straight on to the
 * owner's live command and dataset service objects. A setter first stores the value in its field,
 * then calls SetProp with a numeric property code on FICommand and/or FDataSetService when they
 * exist, so a value set earlier stays only in the field here. Each option is reached by casting
 * FOwner to TOraDataSet, so an owner of any other type raises InvalidCastException on the first
 * setter call, including the PrefetchRows assignment in the constructor. The get_/set_/stored_
 * method groups pass inherited options through, and each stored_ method returns true.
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
	/// Numeric property codes given to SetProp; the receiving command or service maps each code to
	/// its setting.
	/// </summary>
	internal static class OraDataSetProps
	{
		internal const int prExtendedFieldsInfo = 103;
		internal const int prTemporaryLobUpdate = 1026;
		internal const int prStatementCache = 1033;
		internal const int prPrefetchRows = 1039;
	}

	[Borland.Delphi.TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraDataSetOptions : TOraDataSetOptionsDS
	{
		/// <summary>
		/// Only the setters below send these values to the owner's objects; assigning the fields
		/// directly changes nothing there.
		/// </summary>
		internal bool FTemporaryLobUpdate;
		internal bool FExtenededFieldsInfo;
		internal bool FReflectChangeNotify;
		internal bool FStatementCache;
		internal int FPrefetchRows;

		/// <summary>
		/// Sent to both the command and the dataset service, because both receive the LOB update
		/// setting; either step is skipped when its target is null.
		/// </summary>
		internal void SetTemporaryLobUpdate(bool Value)
		{
			FTemporaryLobUpdate = Value;
			if (((TOraDataSet)FOwner).FICommand != null)
				((TOraDataSet)FOwner).FICommand.SetProp(OraDataSetProps.prTemporaryLobUpdate, FTemporaryLobUpdate);
			if (((TOraDataSet)FOwner).FDataSetService != null)
				((TCustomOraDataSetService)((TOraDataSet)FOwner).FDataSetService).SetProp(OraDataSetProps.prTemporaryLobUpdate, FTemporaryLobUpdate);
		}
		/// <summary>
		/// Only the dataset service receives this option, not the command.
		/// </summary>
		internal void SetExtendedFieldsInfo(bool Value)
		{
			FExtenededFieldsInfo = Value;
			if (((TOraDataSet)FOwner).FDataSetService != null)
				((TCustomOraDataSetService)((TOraDataSet)FOwner).FDataSetService).SetProp(OraDataSetProps.prExtendedFieldsInfo, FExtenededFieldsInfo);
		}
		/// <summary>
		/// Only the command receives this option.
		/// </summary>
		internal void SetStatementCache(bool Value)
		{
			FStatementCache = Value;
			if (((TOraDataSet)FOwner).FICommand != null)
				((TOraDataSet)FOwner).FICommand.SetProp(OraDataSetProps.prStatementCache, FStatementCache);
		}
		/// <summary>
		/// Sent as an int, unlike the boolean options above; no range check is made here, so any
		/// value reaches the command.
		/// </summary>
		internal void SetPrefetchRows(int Value)
		{
			FPrefetchRows = Value;
			if (((TOraDataSet)FOwner).FICommand != null)
				((TOraDataSet)FOwner).FICommand.SetProp(OraDataSetProps.prPrefetchRows, FPrefetchRows);
		}
		/// <summary>
		/// The base options are copied first, then the five Oracle options through their
		/// properties, so the destination's setters push them to its own command and service.
		/// Destinations that are not TOraDataSetOptions get only the base part.
		/// </summary>
		protected override void AssignTo(System.MarshalByRefObject Dest)
		{
			base.AssignTo(Dest);
			if (Dest is TOraDataSetOptions)
			{
				((TOraDataSetOptions)Dest).TemporaryLobUpdate = TemporaryLobUpdate;
				((TOraDataSetOptions)Dest).StatementCache = StatementCache;
				((TOraDataSetOptions)Dest).ExtendedFieldsInfo = ExtendedFieldsInfo;
				((TOraDataSetOptions)Dest).ReflectChangeNotify = ReflectChangeNotify;
				((TOraDataSetOptions)Dest).PrefetchRows = PrefetchRows;
			}
		}
		public TOraDataSetOptions(JallaRel.Dac.TCustomDADataSet Owner)
			: base(Owner)
		{
			// Assigned through the property so the same SetProp call applies, and so the starting
			// value matches the DefaultValue(1) attribute on PrefetchRows.
			this.PrefetchRows = 1;
		}
		/// <summary>
		/// Each get_/set_ pair below forwards to the inherited option of the same name; the stored_
		/// method returns true unconditionally.
		/// </summary>
		public bool get_AutoClose()
		{
			bool result = base.get_AutoClose();
			return result;
		}
		public void set_AutoClose(bool Value)
		{
			base.set_AutoClose(Value);
		}
		public bool stored_AutoClose()
		{
			bool result = true;
			return result;
		}
		public bool get_FieldsOrigin()
		{
			bool result = FieldsOrigin;
			return result;
		}
		public void set_FieldsOrigin(bool Value)
		{
			FieldsOrigin = Value;
		}
		public bool stored_FieldsOrigin()
		{
			bool result = true;
			return result;
		}
		public bool get_DefaultValues()
		{
			bool result = DefaultValues;
			return result;
		}
		public void set_DefaultValues(bool Value)
		{
			DefaultValues = Value;
		}
		public bool stored_DefaultValues()
		{
			bool result = true;
			return result;
		}
		public bool get_FieldsAsString()
		{
			bool result = base.get_FieldsAsString();
			return result;
		}
		public void set_FieldsAsString(bool Value)
		{
			base.set_FieldsAsString(Value);
		}
		public bool stored_FieldsAsString()
		{
			bool result = true;
			return result;
		}
		public bool get_DeferredLobRead()
		{
			bool result = base.get_DeferredLobRead();
			return result;
		}
		public void set_DeferredLobRead(bool Value)
		{
			base.set_DeferredLobRead(Value);
		}
		public bool stored_DeferredLobRead()
		{
			bool result = true;
			return result;
		}
		public bool get_CacheLobs()
		{
			bool result = base.get_CacheLobs();
			return result;
		}
		public void set_CacheLobs(bool Value)
		{
			base.set_CacheLobs(Value);
		}
		public bool stored_CacheLobs()
		{
			bool result = true;
			return result;
		}
		public bool get_ScrollableCursor()
		{
			bool result = base.get_ScrollableCursor();
			return result;
		}
		public void set_ScrollableCursor(bool Value)
		{
			base.set_ScrollableCursor(Value);
		}
		public bool stored_ScrollableCursor()
		{
			bool result = true;
			return result;
		}
		public bool get_RawAsString()
		{
			bool result = base.get_RawAsString();
			return result;
		}
		public void set_RawAsString(bool Value)
		{
			base.set_RawAsString(Value);
		}
		public bool stored_RawAsString()
		{
			bool result = true;
			return result;
		}
		public bool get_RequiredFields()
		{
			bool result = RequiredFields;
			return result;
		}
		public void set_RequiredFields(bool Value)
		{
			RequiredFields = Value;
		}
		public bool stored_RequiredFields()
		{
			bool result = true;
			return result;
		}
		public bool get_StrictUpdate()
		{
			bool result = StrictUpdate;
			return result;
		}
		public void set_StrictUpdate(bool Value)
		{
			StrictUpdate = Value;
		}
		public bool stored_StrictUpdate()
		{
			bool result = true;
			return result;
		}
		public bool get_NumberRange()
		{
			bool result = NumberRange;
			return result;
		}
		public void set_NumberRange(bool Value)
		{
			NumberRange = Value;
		}
		public bool stored_NumberRange()
		{
			bool result = true;
			return result;
		}
		public bool get_QueryRecCount()
		{
			bool result = QueryRecCount;
			return result;
		}
		public void set_QueryRecCount(bool Value)
		{
			QueryRecCount = Value;
		}
		public bool stored_QueryRecCount()
		{
			bool result = true;
			return result;
		}
		public bool get_AutoPrepare()
		{
			bool result = AutoPrepare;
			return result;
		}
		public void set_AutoPrepare(bool Value)
		{
			AutoPrepare = Value;
		}
		public bool stored_AutoPrepare()
		{
			bool result = true;
			return result;
		}
		public bool get_ReturnParams()
		{
			bool result = ReturnParams;
			return result;
		}
		public void set_ReturnParams(bool Value)
		{
			ReturnParams = Value;
		}
		public bool stored_ReturnParams()
		{
			bool result = true;
			return result;
		}
		public bool get_TrimFixedChar()
		{
			bool result = TrimFixedChar;
			return result;
		}
		public void set_TrimFixedChar(bool Value)
		{
			TrimFixedChar = Value;
		}
		public bool stored_TrimFixedChar()
		{
			bool result = true;
			return result;
		}
		public bool get_LongStrings()
		{
			bool result = LongStrings;
			return result;
		}
		public void set_LongStrings(bool Value)
		{
			LongStrings = Value;
		}
		public bool stored_LongStrings()
		{
			bool result = true;
			return result;
		}
		public bool get_RemoveOnRefresh()
		{
			bool result = RemoveOnRefresh;
			return result;
		}
		public void set_RemoveOnRefresh(bool Value)
		{
			RemoveOnRefresh = Value;
		}
		public bool stored_RemoveOnRefresh()
		{
			bool result = true;
			return result;
		}
		public bool get_FlatBuffers()
		{
			bool result = FlatBuffers;
			return result;
		}
		public void set_FlatBuffers([In] bool Value)
		{
			FlatBuffers = Value;
		}
		public bool stored_FlatBuffers()
		{
			bool result = true;
			return result;
		}
		public int get_DetailDelay()
		{
			int result = DetailDelay;
			return result;
		}
		public void set_DetailDelay(int Value)
		{
			DetailDelay = Value;
		}
		public bool stored_DetailDelay()
		{
			bool result = true;
			return result;
		}
        [Browsable(true)]
        [DefaultValue(false)]
        public bool TemporaryLobUpdate
        {
            get
            {
                bool result = FTemporaryLobUpdate;
                return result;
            }
            set
            {
                SetTemporaryLobUpdate(value);
            }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        public bool ExtendedFieldsInfo
        {
            get
            {
                bool result = FExtenededFieldsInfo;
                return result;
            }
            set
            {
                SetExtendedFieldsInfo(value);
            }
        }
        /// <summary>
        /// Stored only; no SetProp call is made, so changing it has no immediate effect on the
        /// command or service.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        public bool ReflectChangeNotify
        {
            get
            {
                bool result = FReflectChangeNotify;
                return result;
            }
            set
            {
                FReflectChangeNotify = value;
            }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        public bool StatementCache
        {
            get
            {
                bool result = FStatementCache;
                return result;
            }
            set
            {
                SetStatementCache(value);
            }
        }
        /// <summary>
        /// DefaultValue(1) must match the constructor's assignment, or form streaming would skip a
        /// value that differs from the real starting value.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(1)]
        public int PrefetchRows
        {
            get
            {
                int result = FPrefetchRows;
                return result;
            }
            set
            {
                SetPrefetchRows(value);
            }
        }
        /// <summary>
        /// The remaining properties only republish inherited options with browsable and
        /// default-value attributes; they store nothing here.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        public bool SetFieldsReadOnly
        {
            get
            {
                bool result = base.SetFieldsReadOnly;
                return result;
            }
            set
            {
                base.SetFieldsReadOnly = value;
            }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        public bool LocalMasterDetail
        {
            get
            {
                bool result = base.LocalMasterDetail;
                return result;
            }
            set
            {
                base.LocalMasterDetail = value;
            }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        public bool CacheCalcFields
        {
            get
            {
                bool result = base.CacheCalcFields;
                return result;
            }
            set
            {
                base.CacheCalcFields = value;
            }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        public bool FullRefresh
        {
            get
            {
                bool result = base.FullRefresh;
                return result;
            }
            set
            {
                base.FullRefresh = value;
            }
        }
        /// <summary>
        /// The only inherited integer option republished here; the others are boolean.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(1)]
        public int UpdateBatchSize
        {
            get
            {
                int result = base.UpdateBatchSize;
                return result;
            }
            set
            {
                base.UpdateBatchSize = value;
            }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        public bool UpdateAllFields
        {
            get
            {
                bool result = base.UpdateAllFields;
                return result;
            }
            set
            {
                base.UpdateAllFields = value;
            }
        }
        [Browsable(true)]
        [DefaultValue(false)]
        public bool PrepareUpdateSQL
        {
            get
            {
                bool result = base.PrepareUpdateSQL;
                return result;
            }
            set
            {
                base.PrepareUpdateSQL = value;
            }
        }
    }
}
