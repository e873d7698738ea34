/*
 * Reads and writes values of Oracle object columns (objects, arrays, tables, XML, AnyData and
 * refs) held in a row buffer. Each value's slot there is an instance pointer followed by an
 * indicator pointer. Every read except refs goes through CreateNativeObject, which wraps those
 * pointers in a native class chosen by the type's h. ReadObjectValue then turns that wrapper into
 * a UDT instance, while ReadValue and ReadFieldValue return it raw or only lightly unwrapped.
 * WriteValue does the reverse, storing handles back into the slot. The type and connection fixed
 * by the constructor serve every call, and reads with checkFlag true consume a flag byte placed
 * just before the slot.
 */
namespace JallaRel.Oracle
{
    using System;
    using System.Data;
    using System.Runtime.InteropServices;

    internal class OracleObjectAccessor : ReaderBase
    {
        /// <summary>
        /// Oracle type description used for every value read; ColumnType and DataTypeName expose
        /// it.
        /// </summary>
        private readonly OracleType objectType;
        /// <summary>
        /// Connection handed to each native wrapper and OracleRef that this accessor creates.
        /// </summary>
        private readonly OracleConnection connection;
        public OracleObjectAccessor(ConnectionContext context, OracleType type, OracleConnection ownerConnection, int position) : base(context, position)
        {
            objectType = type;
            // For every kind except Ref, a is called with the type's DbType; Ref accessors skip
            // this call.
            if (e() != OracleDbType.Ref)
            {
                a(type.DbType);
            }
            connection = ownerConnection;
        }

        public override NativeOracleObjectBase ReadNativeValue(byte[] buffer, int offset, bool checkFlag)
        {
            // Returns the native wrapper itself, without turning it into a UDT.
            return CreateNativeObject(buffer, offset, objectType, connection, checkFlag);
        }

        public override object ReadObjectValue(byte[] buffer, int offset, bool checkFlag)
        {
            return ConvertToUdt(buffer, offset, connection, objectType, checkFlag);
        }

        private static object ConvertToUdt(byte[] buffer, int offset, OracleConnection connection, OracleType type, bool checkFlag)
        {
            NativeOracleObjectBase nativeObject = CreateNativeObject(buffer, offset, type, connection, checkFlag);
            // Both this switch and CreateNativeObject's switch go by type.h, so the wrapper's
            // class follows the same kind as the case taken here.
            switch (type.h)
            {
                case OracleDbType.Array:
                case OracleDbType.Table:
                    {
                        object array;
                        // Built-in OracleArray and OracleTable take the type in their
                        // constructors. Any other UdtType goes through Activator.CreateInstance,
                        // which needs a public parameterless constructor, and it must implement
                        // ICustomOracleArray or the cast below throws InvalidCastException.
                        if (type.UdtType == typeof(OracleArray))
                        {
                            array = new OracleArray(type);
                        }
                        else if (type.UdtType == typeof(OracleTable))
                        {
                            array = new OracleTable(type);
                        }
                        else
                        {
                            array = Activator.CreateInstance(type.UdtType);
                        }
                        ((ICustomOracleArray)array).FromOracleArray((NativeOracleArray)nativeObject);
                        return array;
                    }
                case OracleDbType.Object:
                    {
                        object obj;
                        if (type.UdtType == typeof(OracleObject))
                        {
                            obj = new OracleObject(type);
                        }
                        else
                        {
                            // Custom object classes likewise need a parameterless constructor and
                            // must implement ICustomOracleObject.
                            obj = Activator.CreateInstance(type.UdtType);
                        }
                        ((ICustomOracleObject)obj).FromOracleObject((NativeOracleObject)nativeObject);
                        return obj;
                    }
                case OracleDbType.Xml:
                    return new OracleXml((an)nativeObject);

                case OracleDbType.AnyData:
                    return new OracleAnyData((ay)nativeObject);
            }
            // Reached for any other h, including kinds for which CreateNativeObject returned null.
            // The message names the kind and NativeOracleObjectBase.
            throw new InvalidOperationException(string.Format(JallaRel.Common.r.a("ConvertFailed"), type.h, typeof(NativeOracleObjectBase)));
        }

        public override OracleRef ReadRefValue(byte[] buffer, int offset, bool checkFlag)
        {
            // Reads a full pointer, as CreateNativeObject does.
            IntPtr handle = JallaRel.Common.a.d(buffer, offset);
            IntPtr indicator = (IntPtr)BitConverter.ToInt32(buffer, offset + IntPtr.Size);
            // An OracleRef is built only when e() is Ref; any other kind gives null, and checkFlag
            // has no effect here.
            switch (e())
            {
                case OracleDbType.Ref:
                    return new OracleRef(handle, objectType, connection);
            }
            return null;
        }

        public override object ReadFieldValue(byte[] buffer, int offset, int length)
        {
            // Code 110 is read as a ref, without the flag byte being checked or cleared.
            if (g() == 110)
            {
                return ReadRefValue(buffer, offset, false);
            }
            // For code 58 the result is the XML wrapper's i() value, an OracleAnyData for AnyData,
            // or null for any other wrapper kind.
            if (g() == 58)
            {
                NativeOracleObjectBase nativeObject = CreateNativeObject(buffer, offset, objectType, connection, false);
                an xml = nativeObject as an;
                if (xml != null)
                {
                    return xml.i();
                }
                ay anyData = nativeObject as ay;
                if (anyData != null)
                {
                    return new OracleAnyData(anyData);
                }
                return null;
            }
            // Otherwise the raw native wrapper is returned, again with checkFlag false.
            return CreateNativeObject(buffer, offset, objectType, connection, false);
        }

        public override object ReadValue(byte[] buffer, int offset, int length)
        {
            if (g() == 110)
            {
                return ReadRefValue(buffer, offset, true);
            }
            // Unlike ReadFieldValue, this path passes checkFlag true, so the flag byte before the
            // slot is read and then cleared.
            return CreateNativeObject(buffer, offset, objectType, connection, true);
        }

        private static NativeOracleObjectBase CreateNativeObject(byte[] buffer, int offset, OracleType type, OracleConnection connection, bool checkFlag)
        {
            // Each slot is two pointer-sized values: the instance handle at offset and the
            // indicator handle right after it. In a 64-bit process, offset 16 reads bytes 16 to 23
            // and then 24 to 31.
            IntPtr instance = JallaRel.Common.a.d(buffer, offset);
            IntPtr indicator = JallaRel.Common.a.d(buffer, offset + IntPtr.Size);
            NativeOracleObjectBase nativeObject = null;
            bool flag = false;
            // The flag comes from the byte just before the slot, which is byte 15 for offset 16.
            // At offset 0 there is no such byte, so flag stays false.
            if ((checkFlag && (offset > 0)) && (buffer[offset - 1] != 0))
            {
                flag = true;
            }
            // Kinds not listed here, such as Ref, leave nativeObject null.
            switch (type.h)
            {
                case OracleDbType.Array:
                    // HandleRef pairs the raw instance pointer with type so that type stays
                    // reachable during platform invoke calls.
                    nativeObject = new NativeOracleArray(new HandleRef(type, instance), indicator, type, connection, false, flag);
                    break;

                case OracleDbType.Object:
                    nativeObject = new NativeOracleObject(new HandleRef(type, instance), indicator, type, connection, false, flag);
                    break;

                case OracleDbType.Table:
                    nativeObject = new NativeOracleTable(new HandleRef(type, instance), indicator, type, connection, false, flag);
                    break;

                case OracleDbType.Xml:
                    nativeObject = new an(new HandleRef(type, instance), indicator, type, connection, false, flag);
                    break;

                case OracleDbType.AnyData:
                    nativeObject = new ay(new HandleRef(type, instance), indicator, type, connection, false, flag);
                    break;
            }
            // Clearing the byte after a wrapper is made means a second read of the same slot with
            // checkFlag true sees flag false. When no wrapper was made, the byte is left as it is.
            if ((checkFlag && (offset > 0)) && (nativeObject != null))
            {
                buffer[offset - 1] = 0;
            }
            return nativeObject;
        }

        public override void WriteValue(byte[] buffer, int offset, object value)
        {
            // e() picks the layout to write, mirroring the pointer pair that CreateNativeObject
            // reads.
            switch (e())
            {
                case OracleDbType.Array:
                case OracleDbType.Object:
                case OracleDbType.Table:
                case OracleDbType.Xml:
                    {
                        // With code 110 the column holds a ref, so only one pointer, the ref
                        // handle, is written and the indicator position is left untouched.
                        if (g() == 110)
                        {
                            if ((value == null) || (value == DBNull.Value))
                            {
                                JallaRel.Common.a.sd(buffer, offset, IntPtr.Zero);
                            }
                            else
                            {
                                JallaRel.Common.a.sd(buffer, offset, ((OracleRef)value).RefHandle.Handle);
                            }
                            break;
                        }
                        // Null or DBNull writes zero into both pointers. Otherwise value must be a
                        // NativeOracleObjectBase, such as ReadValue returns, because the cast
                        // fails for a UDT object from ReadObjectValue.
                        if ((value == null) || (value == DBNull.Value))
                        {
                            JallaRel.Common.a.sd(buffer, offset, IntPtr.Zero);
                            JallaRel.Common.a.sd(buffer, offset + IntPtr.Size, IntPtr.Zero);
                        }
                        else
                        {
                            JallaRel.Common.a.sd(buffer, offset, ((NativeOracleObjectBase)value).Instance.Handle);
                            JallaRel.Common.a.sd(buffer, offset + IntPtr.Size, ((NativeOracleObjectBase)value).Indicator.Handle);
                        }
                        break;
                    }
                case OracleDbType.Ref:
                    if ((value == null) || (value == DBNull.Value))
                    {
                        JallaRel.Common.a.sd(buffer, offset, IntPtr.Zero);
                    }
                    else
                    {
                        JallaRel.Common.a.sd(buffer, offset, ((OracleRef)value).RefHandle.Handle);
                    }
                    break;

                case OracleDbType.AnyData:
                    if ((value == null) || (value == DBNull.Value))
                    {
                        JallaRel.Common.a.sd(buffer, offset, IntPtr.Zero);
                        JallaRel.Common.a.sd(buffer, offset + IntPtr.Size, IntPtr.Zero);
                    }
                    else
                    {
                        // An OracleAnyData is first unwrapped to its AnyDataOci wrapper and then
                        // written like the object kinds.
                        value = ((OracleAnyData)value).AnyDataOci;
                        JallaRel.Common.a.sd(buffer, offset, ((NativeOracleObjectBase)value).Instance.Handle);
                        JallaRel.Common.a.sd(buffer, offset + IntPtr.Size, ((NativeOracleObjectBase)value).Indicator.Handle);
                    }
                    break;

                default:
                    // Every kind not handled above uses the base layout.
                    base.WriteValue(buffer, offset, value);
                    break;
            }
        }

        public OracleType ColumnType
        {
            get
            {
                return objectType;
            }
        }

        public override string DataTypeName
        {
            get
            {
                // For these codes the column's type name is the object type's own name; any other
                // code uses the base name.
                switch (g())
                {
                    case 108:
                    case 110:
                    case 122:
                    case 247:
                    case 248:
                        return objectType.Name;
                }
                return base.DataTypeName;
            }
        }
    }
}
