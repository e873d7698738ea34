/*
 * Presents the elements of an OCI collection, held by a TOraNestTable, as in-memory records.
 * SetTable keeps a counted reference to the collection, and InternalInitFields builds the field
 * list from its item type: object items become one parent field whose attributes are child fields.
 * InternalAppend pushes a new element into the collection through OCI calls and writes the
 * element's zero-based index into the last four bytes of the record, at FIndexOfs. Object,
 * reference and XML fields sit in record buffers as GC handles; CreateComplexFields or
 * FetchComplexFields takes them and FreeComplexFields releases them.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Delphi.Windows;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Odac
{
    [TUnitName("JallaRel.Odac.OraObjects")]
    public partial class TTableData : TMemData
    {
        /// <summary>
        /// Reference-counted through SetTable and released in Destroy, so assign it only through
        /// SetTable or the Table property.
        /// </summary>
        internal TOraNestTable FTable;

        /// <summary>
        /// Byte offset of the element index inside a record buffer, set by InitFields to RecordSize
        /// - 4.
        /// </summary>
        internal ushort FIndexOfs;

        /// <summary>
        /// When false, the parent field made for object items is marked hidden.
        /// </summary>
        internal bool FIncludeObjectField;

        /// <summary>
        /// Zero-based index of the last collection element, or -1 when there is none.
        /// </summary>
        protected internal int LastIndex;

        /// <summary>
        /// Returns early when the value is unchanged, so the reference count is not released and
        /// then taken again on the same object.
        /// </summary>
        internal void SetTable(TOraNestTable Value)
        {
            if (object.Equals(Value, FTable))
            {
                return;
            }

            // The old table is released before the new one gets AddRef, so each table holds
            // exactly one reference from this instance.
            if (FTable != null)
            {
                ((TSharedObject)FTable).Release();
            }

            FTable = Value;
            if (FTable != null)
            {
                ((TSharedObject)FTable).AddRef();
            }
        }

        /// <summary>
        /// Does nothing, because there is no statement to prepare for collection data.
        /// </summary>
        protected override void InternalPrepare()
        {
        }

        protected override void InternalOpen()
        {
            base.InternalOpen();
            // Resetting LastIndex to -1 makes GetRecordCount report 0 until the next append.
            FEOF = false;
            LastIndex = -1;
            InitFields();
        }

        protected unsafe override void InternalInitFields()
        {
            if (FTable != null)
            {
                TFieldDesc fieldDesc;

                TObjectType objectType;

                // For any item type other than 15, the attributes of the table's own object type
                // become top-level fields with no parent.
                if (FTable.ItemType != 15)
                {
                    objectType = FTable.ObjectType;

                    fieldDesc = null;
                }
                else
                {
                    // For item type 15, one pointer-sized field numbered 1 holds the element's
                    // object, and InitObjectFields attaches the element type's attributes beneath
                    // it.
                    objectType = FTable.ObjectType[0].ObjectType;

                    fieldDesc = new TFieldDesc();

                    fieldDesc.Name = FTable.ObjectType[0].Name;

                    fieldDesc.DataType = objectType.DataType;

                    fieldDesc.Size = (ushort)sizeof(IntPtr);

                    fieldDesc.ObjectType = objectType;

                    fieldDesc.HiddenObject = !FIncludeObjectField;

                    fieldDesc.FieldNo = 1;

                    FFields.Add(fieldDesc);
                }

                InitObjectFields(objectType, fieldDesc);

                // Sizes the single scalar field by item type; item type 1 gets one byte more than
                // its length, so a Length of 10 gives a Size of 11.
                switch (FTable.ItemType)
                {
                    case 8:
                        base.Fields[0].Size = (ushort)sizeof(TDateTime);
                        break;
                    case 5:
                        base.Fields[0].Size = 8;
                        break;
                    case 4:
                        base.Fields[0].Size = 4;
                        break;
                    case 11:
                        base.Fields[0].Size = 8;
                        break;
                    case 1:
                        base.Fields[0].Size = (ushort)(base.Fields[0].Length + 1);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies each attribute of Obj into consecutive fields starting at the 1-based FieldNo.
        /// FieldNo is passed by reference and ends one past the last field written, so callers can
        /// continue from there.
        /// </summary>
        protected internal void GetObjectFields(IntPtr RecBuf, TDBObject Obj, ref ushort FieldNo)
        {
            TObjectType objectType = Obj.ObjectType;

            bool Nullind = default(bool);

            for (int i = 0; i < objectType.AttributeCount; i++)
            {
                switch (objectType[i].DataType)
                {
                    case 1:
                    case 4:
                    case 5:
                    case 8:
                    case 11:
                        (Obj as TOraObject).GetAttributeValue(objectType[i].Name, RecBuf + base.Fields[FieldNo - 1].Offset, ref Nullind);

                        // The null indicator returned by GetAttributeValue is recorded for the
                        // same field whose buffer was just filled.
                        SetNull(FieldNo, RecBuf, Nullind);

                        FieldNo = (ushort)(FieldNo + 1);
                        break;
                    default:
                        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SUnknownDataType"), "D:\\Projects\\Delphi\\Odac\\Source\\OraObjects.pas", 4424);
                        break;
                }
            }
        }

        /// <summary>
        /// Inverse of GetObjectFields: fields marked null pass IntPtr.Zero to SetAttributeValue,
        /// and the others pass the address of their field data.
        /// </summary>
        protected internal void PutObjectFields(IntPtr RecBuf, TDBObject Obj, ref ushort FieldNo)
        {
            TObjectType objectType = Obj.ObjectType;

            for (int i = 0; i < objectType.AttributeCount; i++)
            {
                switch (objectType[i].DataType)
                {
                    case 1:
                    case 4:
                    case 5:
                    case 8:
                    case 11:
                        if (GetNull(FieldNo, RecBuf))
                        {
                            (Obj as TOraObject).SetAttributeValue(objectType[i].Name, IntPtr.Zero);
                        }
                        else
                        {
                            (Obj as TOraObject).SetAttributeValue(objectType[i].Name, RecBuf + base.Fields[FieldNo - 1].Offset);
                        }

                        FieldNo = (ushort)(FieldNo + 1);
                        break;
                    default:
                        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SUnknownDataType"), "D:\\Projects\\Delphi\\Odac\\Source\\OraObjects.pas", 4445);
                        break;
                }
            }
        }

        /// <summary>
        /// Adds four bytes to the indicator size; these pair with FIndexOfs, the last four bytes of
        /// each record, where InternalAppend stores the element index.
        /// </summary>
        protected override ushort GetIndicatorSize()
        {
            return (ushort)(base.GetIndicatorSize() + 4);
        }

        protected override void InternalAppend(IntPtr RecBuf)
        {
            // Scalar items are appended with the shared null indicator structure; object items
            // replace it with the object's own indicator.
            IntPtr Value2 = JallaRel.Odac.Units.OraObjects.NullIndStruct;

            TOraObject oraObject = null;

            IntPtr Value;

            switch (FTable.ItemType)
            {
                case 8:
                    Value = JallaRel.Odac.Units.OraObjects.NullOCIDate;
                    break;
                case 4:
                case 5:
                case 11:
                    Value = JallaRel.Odac.Units.OraObjects.NullOCINumber;
                    break;
                case 1:
                    // The string is resized and assigned through its address, and the pointer read
                    // from that address is then passed to OCICollAppend as the element.
                    Value = JallaRel.Odac.Units.OraObjects.NullOCIString;

                    OraCall.Check(OraCall.OCIStringResize.Invoke(FTable.FOCIEnv, OraCall.hOCIError, 1u, Value), IntPtr.Zero);

                    OraCall.Check(OraCall.OCIStringAssignText.Invoke(FTable.FOCIEnv, OraCall.hOCIError, "\0", 1u, Value), IntPtr.Zero);

                    Value = Marshal.ReadIntPtr(Value);
                    break;
                case 15:
                    // For object items, the record already holds a GC handle to a TOraObject, and
                    // its instance and indicator are appended.
                    oraObject = (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(RecBuf)) as TOraObject);

                    Value = oraObject.Instance;

                    Value2 = oraObject.Indicator;
                    break;
                default:
                    Value = IntPtr.Zero;

                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SUnknownDataType"), "D:\\Projects\\Delphi\\Odac\\Source\\OraObjects.pas", 4768);
                    break;
            }

            OraCall.Check(OraCall.OCICollAppend.Invoke(FTable.FOCIEnv, OraCall.hOCIError, Value, Value2, FTable.Instance), IntPtr.Zero);

            // OCICollSize returns the new element count, and the decrement turns it into a
            // zero-based index: with 3 elements before the append, the size is 4 and LastIndex
            // becomes 3.
            OraCall.Check(OraCall.OCICollSize.Invoke(FTable.FOCIEnv, OraCall.hOCIError, FTable.Instance, ref LastIndex), IntPtr.Zero);

            LastIndex--;

            if (FTable.ItemType == 15)
            {
                int exists = 1;

                // The element stored in the collection is read back and the TOraObject is rebound
                // to it with ResetInstance, so later changes act on the stored element.
                OraCall.OCICollGetElem.Invoke(FTable.FOCIEnv, OraCall.hOCIError, FTable.Instance, LastIndex, ref exists, ref Value, ref Value2);

                oraObject.ResetInstance(Value, Value2);

                if (FTable.FObjects == null)
                {
                    FTable.FObjects = new TList();
                }

                // Grows FObjects to cover the new index before storing the object, then adds a
                // reference for that list entry.
                FTable.FObjects.Count = LastIndex + 1;

                FTable.FObjects.set_Items(LastIndex, oraObject);

                oraObject.AddRef();
            }

            Marshal.WriteInt32((IntPtr)RecBuf + (int)FIndexOfs, LastIndex);
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        protected override void InternalUpdate(IntPtr RecBuf)
        {
        }

        protected override int GetRecordCount()
        {
            // With LastIndex at -1 this returns 0.
            return LastIndex + 1;
        }

        public TTableData()
        {
        }

        public override void Destroy()
        {
            // Disposed_ keeps a second Destroy call from releasing the table twice.
            if (!Disposed_)
            {
                base.Destroy();

                if (FTable != null)
                {
                    ((TSharedObject)FTable).Release();
                }

                Disposed_ = true;
            }
        }

        public override void Reopen()
        {
            // Frees the existing data first, then rebuilds the storage, then reopens, which resets
            // LastIndex and the field list.
            FreeData();

            InitData();

            InternalOpen();
        }

        public override void InitFields()
        {
            base.InitFields();

            // Must follow base.InitFields, which fixes RecordSize.
            FIndexOfs = (ushort)(base.RecordSize - 4);
        }

        public override bool IsBlobFieldType(ushort DataType)
        {
            // Returns true for types 13, 14, 30 and 102 to 105. For DataType 12, 12 - 13 wraps to
            // a large unsigned value, and 12 - 102 wraps as well, so the result is false.
            if ((uint)(DataType - 13) > 1u)
            {
                if (DataType != 30)
                {
                    return (uint)(DataType - 102) <= 3u;
                }

                return true;
            }

            return true;
        }

        public override void GetNextRecord(IntPtr RecBuf)
        {
            if (Eof)
            {
                return;
            }

            // At the start, an empty item list triggers a fetch. If nothing is fetched, EOF is set
            // and the CurrentItem check below sees no item.
            if (Bof)
            {
                if (FirstItem == IntPtr.Zero)
                {
                    if (Fetch(false))
                    {
                        FBOF = false;
                    }
                    else
                    {
                        FEOF = true;
                    }
                }
                else
                {
                    FBOF = false;
                }

                CurrentItem = FirstItem;
                // Empty hook called after CurrentItem changes.
                ItemMoved();

                if (CurrentItem != IntPtr.Zero)
                {
                    GetRecord(RecBuf);
                }
                else
                {
                    FEOF = true;
                }

                return;
            }

            Item next = CurrentItem;

            CurrentItem = CurrentItem.Next;
            ItemMoved();

            if (CurrentItem != IntPtr.Zero)
            {
                GetRecord(RecBuf);
                return;
            }

            // After moving past the last cached item, more items are fetched and reading resumes
            // at the successor of the item that was current before the move.
            if (Fetch(false))
            {
                CurrentItem = next.Next;

                GetRecord(RecBuf);
            }
            else
            {
                FEOF = true;
            }
        }

        public override bool IsComplexFieldType(ushort DataType)
        {
            // Types 15 to 18 are complex here; other types are left to the base class.
            if ((uint)(DataType - 15) <= 3u)
            {
                return true;
            }

            return base.IsComplexFieldType(DataType);
        }

        /// <summary>
        /// Calls the base CreateComplexFields instead of this class's override, so no new objects
        /// are allocated. Top-level type 15 and 16 fields instead receive handles to the collection
        /// element at LastIndex.
        /// </summary>
        public void FetchComplexFields(IntPtr RecBuf, bool WithBlob)
        {
            base.CreateComplexFields(RecBuf, WithBlob);

            for (int i = 0; i < FieldCount; i++)
            {
                if (base.Fields[i].HasParent())
                {
                    continue;
                }

                TSharedObject item;

                switch (base.Fields[i].DataType)
                {
                    case 15:
                        item = FTable.get_ItemAsObject(LastIndex);
                        // AddRef gives the record buffer its own reference, which
                        // FreeComplexFields later releases.
                        item.AddRef();
                        Marshal.WriteIntPtr((IntPtr)RecBuf + base.Fields[i].Offset, item.GCHandle);
                        break;
                    case 16:
                        item = FTable.get_ItemAsRef(LastIndex);
                        item.AddRef();
                        Marshal.WriteIntPtr((IntPtr)RecBuf + base.Fields[i].Offset, item.GCHandle);
                        break;
                }
            }
        }

        public override void CreateComplexFields(IntPtr RecBuf, bool WithBlob)
        {
            base.CreateComplexFields(RecBuf, WithBlob);

            for (int i = 0; i < FieldCount; i++)
            {
                // Child fields are skipped because their values are stored through the parent
                // object; blob types are skipped unless WithBlob is set.
                if (base.Fields[i].HasParent() || (IsBlobFieldType(base.Fields[i].DataType) && !WithBlob))
                {
                    continue;
                }

                IntPtr Dest = (IntPtr)RecBuf + base.Fields[i].Offset;

                ushort dataType = base.Fields[i].DataType;

                switch (dataType)
                {
                    case 15:
                        {
                            TOraObject oraObject = new TOraObject(base.Fields[i].ObjectType as TOraType);

                            oraObject.OCIError = FTable.OCIError;

                            // Object and XML fields get storage allocated on the table's service
                            // context; reference fields below are created without it.
                            oraObject.AllocObject(FTable.OCISvcCtx);

                            Marshal.WriteIntPtr(Dest, ((TSharedObject)oraObject).GCHandle);
                            break;
                        }
                    case 16:
                        {
                            TOraRef oraRef = new TOraRef(base.Fields[i].ObjectType as TOraType);

                            oraRef.OCIError = FTable.OCIError;

                            Marshal.WriteIntPtr(Dest, ((TSharedObject)oraRef).GCHandle);
                            break;
                        }
                    case 116:
                        {
                            TOraObject xmlObject = new TOraXML(base.Fields[i].ObjectType as TOraType);

                            xmlObject.OCIError = FTable.OCIError;

                            xmlObject.AllocObject(FTable.OCISvcCtx);

                            Marshal.WriteIntPtr(Dest, ((TSharedObject)xmlObject).GCHandle);
                            break;
                        }
                }
            }
        }

        public override void FreeComplexFields(IntPtr RecBuf, bool WithBlob)
        {
            for (int i = 0; i < FieldCount; i++)
            {
                // Uses the same skip rule as CreateComplexFields, so only the handles created
                // there are released.
                if (base.Fields[i].HasParent() || (IsBlobFieldType(base.Fields[i].DataType) && !WithBlob))
                {
                    continue;
                }

                switch (base.Fields[i].DataType)
                {
                    case 15:
                    case 16:
                    case 116:
                        (MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr((IntPtr)RecBuf + base.Fields[i].Offset)) as TSharedObject).Release();
                        break;
                }
            }

            // Releases this class's handles before the base class frees its own complex fields,
            // the reverse of the order in CreateComplexFields.
            base.FreeComplexFields(RecBuf, WithBlob);
        }

        public override void CopyComplexFields(IntPtr Source, IntPtr Dest, bool WithBlob)
        {
            base.CopyComplexFields(Source, Dest, WithBlob);

            for (int i = 0; i < FieldCount; i++)
            {
                if (base.Fields[i].HasParent() || (IsBlobFieldType(base.Fields[i].DataType) && !WithBlob))
                {
                    continue;
                }

                // Both buffers must already hold handles from CreateComplexFields, because the
                // destination object is reused rather than replaced.
                IntPtr sourceHandle = Marshal.ReadIntPtr(Source + base.Fields[i].Offset);

                IntPtr destHandle = Marshal.ReadIntPtr(Dest + base.Fields[i].Offset);

                switch (base.Fields[i].DataType)
                {
                    case 15:
                    case 16:
                        TOraObject sourceObject = MemUtils.GetGCHandleTarget(sourceHandle) as TOraObject;
                        TOraObject destObject = MemUtils.GetGCHandleTarget(destHandle) as TOraObject;
                        // Calls Assign on the destination's existing object, so each buffer keeps
                        // its own object and handle.
                        destObject.Assign(sourceObject);
                        break;
                }
            }
        }

        [Browsable(false)]
        public TOraNestTable Table
        {
            get
            {
                return FTable;
            }
            set
            {
                // Goes through SetTable so reference counts stay balanced.
                SetTable(value);
            }
        }

        [Browsable(false)]
        public bool IncludeObjectField
        {
            get
            {
                return FIncludeObjectField;
            }
            set
            {
                FIncludeObjectField = value;
            }
        }

        private static void ItemMoved()
        {
        }
    }
}
