/*
 * Holds the Oracle-specific options of a dataset and exposes each option as a get_/set_/stored_
 * method triple. Some options keep their value in the internal fields below, and their setters
 * also push the value to the owning TOraDataSet's command, record set or dataset service through
 * SetProp, but only when that object already exists. Other options have no field of their own and
 * read and write the inherited base properties directly. KeepPrepared is a second name for
 * AutoPrepare. AssignTo copies the options to another option set through that set's setters, and
 * the constructor turns CacheLobs on.
 */
using Borland.Delphi;
using System;
using Borland.Vcl;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JallaRel.Dac;
namespace JallaRel.Odac
{
    [TUnitName("JallaRel.Odac.Ora")]
    public partial class TOraDataSetOptionsDS : TDADataSetOptions
    {
        /// <summary>
        /// RunClassConstructor makes the static constructor of Units.Ora run before this type is
        /// first used, so any unit-level state it sets up is ready. The other three classes do the
        /// same.
        /// </summary>
        static TOraDataSetOptionsDS()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Units.Ora).TypeHandle);
        }



        /// <summary>
        /// Goes through GetKeepPrepared, which reads AutoPrepare, so KeepPrepared and AutoPrepare
        /// always report the same value.
        /// </summary>
        public bool get_KeepPrepared()
        {
            bool result = default;
            result = GetKeepPrepared();
            return result;
        }

        public void set_KeepPrepared(bool Value)
        {
            SetKeepPrepared(Value);
        }

        /// <summary>
        /// Every stored_ method in this class returns false unconditionally, whatever the current
        /// value of its option is.
        /// </summary>
        public bool stored_KeepPrepared()
        {
            bool result = default;
            result = false;
            return result;
        }

        /// <summary>
        /// Returns the cached field rather than asking the command, so it reflects the last value
        /// set even when no command existed to receive it.
        /// </summary>
        public bool get_AutoClose()
        {
            bool result = default;
            result = FAutoClose;
            return result;
        }

        public void set_AutoClose(bool Value)
        {
            SetAutoClose(Value);
        }

        public bool stored_AutoClose()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_FieldsAsString()
        {
            bool result = default;
            result = FFieldsAsString;
            return result;
        }

        public void set_FieldsAsString(bool Value)
        {
            SetFieldsAsString(Value);
        }

        public bool stored_FieldsAsString()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_DeferredLobRead()
        {
            bool result = default;
            result = FDeferredLobRead;
            return result;
        }

        public void set_DeferredLobRead(bool Value)
        {
            SetDeferredLobRead(Value);
        }

        public bool stored_DeferredLobRead()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_CacheLobs()
        {
            bool result = default;
            result = FCacheLobs;
            return result;
        }

        public void set_CacheLobs(bool Value)
        {
            SetCacheLobs(Value);
        }

        public bool stored_CacheLobs()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_ScrollableCursor()
        {
            bool result = default;
            result = FScrollableCursor;
            return result;
        }

        public void set_ScrollableCursor(bool Value)
        {
            SetScrollableCursor(Value);
        }

        public bool stored_ScrollableCursor()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_RawAsString()
        {
            bool result = default;
            result = FRawAsString;
            return result;
        }

        public void set_RawAsString(bool Value)
        {
            SetRawAsString(Value);
        }

        public bool stored_RawAsString()
        {
            bool result = default;
            result = false;
            return result;
        }

        /// <summary>
        /// From FieldsOrigin down to DetailDelay, the accessors only forward to base properties,
        /// and this class adds no state or side effects for them.
        /// </summary>
        public bool get_FieldsOrigin()
        {
            bool result = default;
            result = base.FieldsOrigin;
            return result;
        }

        public void set_FieldsOrigin(bool Value)
        {
            base.FieldsOrigin = Value;
        }

        public bool stored_FieldsOrigin()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_DefaultValues()
        {
            bool result = default;
            result = base.DefaultValues;
            return result;
        }

        public void set_DefaultValues(bool Value)
        {
            base.DefaultValues = Value;
        }

        public bool stored_DefaultValues()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_RequiredFields()
        {
            bool result = default;
            result = base.RequiredFields;
            return result;
        }

        public void set_RequiredFields(bool Value)
        {
            base.RequiredFields = Value;
        }

        public bool stored_RequiredFields()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_StrictUpdate()
        {
            bool result = default;
            result = base.StrictUpdate;
            return result;
        }

        public void set_StrictUpdate(bool Value)
        {
            base.StrictUpdate = Value;
        }

        public bool stored_StrictUpdate()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_NumberRange()
        {
            bool result = default;
            result = base.NumberRange;
            return result;
        }

        public void set_NumberRange(bool Value)
        {
            base.NumberRange = Value;
        }

        public bool stored_NumberRange()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_QueryRecCount()
        {
            bool result = default;
            result = base.QueryRecCount;
            return result;
        }

        public void set_QueryRecCount(bool Value)
        {
            base.QueryRecCount = Value;
        }

        public bool stored_QueryRecCount()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_AutoPrepare()
        {
            bool result = default;
            result = base.AutoPrepare;
            return result;
        }

        public void set_AutoPrepare(bool Value)
        {
            base.AutoPrepare = Value;
        }

        public bool stored_AutoPrepare()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_ReturnParams()
        {
            bool result = default;
            result = base.ReturnParams;
            return result;
        }

        public void set_ReturnParams(bool Value)
        {
            base.ReturnParams = Value;
        }

        public bool stored_ReturnParams()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_TrimFixedChar()
        {
            bool result = default;
            result = base.TrimFixedChar;
            return result;
        }

        public void set_TrimFixedChar(bool Value)
        {
            base.TrimFixedChar = Value;
        }

        public bool stored_TrimFixedChar()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_LongStrings()
        {
            bool result = default;
            result = base.LongStrings;
            return result;
        }

        public void set_LongStrings(bool Value)
        {
            base.LongStrings = Value;
        }

        public bool stored_LongStrings()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_RemoveOnRefresh()
        {
            bool result = default;
            result = base.RemoveOnRefresh;
            return result;
        }

        public void set_RemoveOnRefresh(bool Value)
        {
            base.RemoveOnRefresh = Value;
        }

        public bool stored_RemoveOnRefresh()
        {
            bool result = default;
            result = false;
            return result;
        }

        public bool get_FlatBuffers()
        {
            bool result = default;
            result = base.FlatBuffers;
            return result;
        }

        public void set_FlatBuffers([In] bool Value)
        {
            base.FlatBuffers = Value;
        }

        public bool stored_FlatBuffers()
        {
            bool result = default;
            result = false;
            return result;
        }

        /// <summary>
        /// This is the only non-boolean option here, and it is passed through to the base
        /// unchanged.
        /// </summary>
        public int get_DetailDelay()
        {
            int result = default;
            result = base.DetailDelay;
            return result;
        }

        public void set_DetailDelay(int Value)
        {
            base.DetailDelay = Value;
        }

        public bool stored_DetailDelay()
        {
            bool result = default;
            result = false;
            return result;
        }

        /// <summary>
        /// These backing fields are internal, so other code in the assembly can write them
        /// directly. Doing so skips the setters, and the new value is then not pushed to the
        /// dataset's command or record set.
        /// </summary>
        internal bool FAutoClose;
        internal bool FFieldsAsString;
        internal bool FDeferredLobRead;
        internal bool FCacheLobs;
        internal bool FScrollableCursor;
        internal bool FRawAsString;
        /// <summary>
        /// Reads the inherited AutoPrepare, which means that setting either option changes both.
        /// </summary>
        internal bool GetKeepPrepared()
        {
            bool result = default;
            result = this.AutoPrepare;
            return result;
        }

        internal void SetKeepPrepared(bool Value)
        {
            AutoPrepare = Value;
        }

        /// <summary>
        /// The field is written first, so the value is kept even while the owner has no record set.
        /// The null check skips the push in that case, and nothing here re-sends the cached value
        /// later.
        /// </summary>
        internal void SetAutoClose(bool Value)
        {
            FAutoClose = Value;
            if (((TOraDataSet)FOwner).FIRecordSet != null)
            {
                ((TOraDataSet)FOwner).FIRecordSet.SetProp(1003, (object)Value);
            }
        }

        /// <summary>
        /// The value goes to the command under property id 1005, while AutoClose and
        /// DeferredLobRead go to the record set instead.
        /// </summary>
        internal void SetFieldsAsString(bool Value)
        {
            FFieldsAsString = Value;
            if (((TOraDataSet)FOwner).FICommand != null)
            {
                ((TOraDataSet)FOwner).FICommand.SetProp(1005, (object)FFieldsAsString);
            }
        }

        internal void SetDeferredLobRead(bool Value)
        {
            FDeferredLobRead = Value;
            if (((TOraDataSet)FOwner).FIRecordSet != null)
            {
                ((TOraDataSet)FOwner).FIRecordSet.SetProp(1007, (object)FDeferredLobRead);
            }
        }

        /// <summary>
        /// CheckInactive runs before the field is written, so if it raises, FCacheLobs keeps its
        /// old value. This setter is meant to be used only while the owning dataset is inactive.
        /// </summary>
        internal void SetCacheLobs(bool Value)
        {
            ((TOraDataSet)FOwner).CheckInactive();
            FCacheLobs = Value;
            if (((TOraDataSet)FOwner).FICommand != null)
            {
                ((TOraDataSet)FOwner).FICommand.SetProp(1010, (object)FCacheLobs);
            }
        }

        /// <summary>
        /// As with CacheLobs, the owner must be inactive. The value is then sent under the same id
        /// 1013 to both the command and the dataset service, so the two stay consistent.
        /// </summary>
        internal void SetScrollableCursor(bool Value)
        {
            ((TOraDataSet)FOwner).CheckInactive();
            FScrollableCursor = Value;
            if (((TOraDataSet)FOwner).FICommand != null)
            {
                ((TOraDataSet)FOwner).FICommand.SetProp(1013, (object)Value);
            }
            // The service is reached through the owner's FDataSetService and cast to
            // TCustomOraDataSetService, and the cast is needed to call SetProp on it.
            if (((TOraDataSet)FOwner).FDataSetService != null)
            {
                ((TCustomOraDataSetService)((TOraDataSet)FOwner).FDataSetService).SetProp(1013, (object)Value);
            }
        }

        /// <summary>
        /// RawAsString follows the same pattern as FieldsAsString: the field is cached and then
        /// sent to the command if there is one.
        /// </summary>
        internal void SetRawAsString(bool Value)
        {
            FRawAsString = Value;
            if (((TOraDataSet)FOwner).FICommand != null)
            {
                ((TOraDataSet)FOwner).FICommand.SetProp(1019, (object)FRawAsString);
            }
        }

        /// <summary>
        /// Copies option values onto another option set. The destination's setters are used rather
        /// than its fields, so the destination's own command, record set and CheckInactive checks
        /// are applied to the copied values.
        /// </summary>
        protected override void AssignTo(MarshalByRefObject Dest)
        {
            // The inherited options are copied first, and the Oracle-specific values are written
            // over them afterwards.
            base.AssignTo(Dest);
            // Only an option set of this kind receives the Oracle-specific values; for any other
            // destination only the base copy takes place.
            if (Dest is TOraDataSetOptionsDS)
            {
                ((TOraDataSetOptions)Dest).set_AutoClose(get_AutoClose());
                ((TOraDataSetOptions)Dest).FieldsOrigin = FieldsOrigin;
                ((TOraDataSetOptions)Dest).DefaultValues = DefaultValues;
                ((TOraDataSetOptions)Dest).set_FieldsAsString(get_FieldsAsString());
                ((TOraDataSetOptions)Dest).set_CacheLobs(get_CacheLobs());
                ((TOraDataSetOptions)Dest).set_RawAsString(get_RawAsString());
                ((TOraDataSetOptions)Dest).set_DeferredLobRead(get_DeferredLobRead());
                ((TOraDataSetOptions)Dest).set_ScrollableCursor(get_ScrollableCursor());
            }
        }

        /// <summary>
        /// The setter in the body casts FOwner to TOraDataSet and calls CheckInactive on it. The
        /// owner passed in must therefore be a TOraDataSet that is not active.
        /// </summary>
        public TOraDataSetOptionsDS(TCustomDADataSet Owner) : base(Owner)
        {
            // Caching LOBs is on by default. It goes through the setter, so an existing command
            // also receives property 1010.
            set_CacheLobs(true);
        }
    }
}
