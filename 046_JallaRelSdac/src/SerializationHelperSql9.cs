using System;
using System.IO;
using System.Reflection;
using Microsoft.SqlServer.Server;

namespace JallaRel.Sdac.UDTSerializationHelper
{
    /// <summary>
    /// Reads and writes the bytes of a SQL Server CLR user-defined type in the form the server keeps them:
    /// Format.UserDefined through the type's own IBinarySerialize, Format.Native field by field in the
    /// byte-ordered form (big-endian, the sign bit of signed numbers flipped so the bytes sort like the values).
    /// </summary>
    public static class SerializationHelperSql9
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Serialize(Stream s, object instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");
            if (GetFormat(instance.GetType()) == Format.UserDefined)
            {
                BinaryWriter w = new BinaryWriter(s);
                ((IBinarySerialize)instance).Write(w);
                w.Flush();
            }
            else
                WriteFields(s, instance);
        }

        public static object Deserialize(Stream s, Type resultType)
        {
            object instance = Activator.CreateInstance(resultType, true);
            if (GetFormat(resultType) == Format.UserDefined)
                ((IBinarySerialize)instance).Read(new BinaryReader(s));
            else
                instance = ReadFields(s, instance);
            return instance;
        }

        static Format GetFormat(Type t)
        {
            object[] attrs = t.GetCustomAttributes(typeof(SqlUserDefinedTypeAttribute), true);
            if (attrs.Length == 0)
                throw new InvalidOperationException("Type " + t.FullName + " is not a SQL Server user-defined type.");
            return ((SqlUserDefinedTypeAttribute)attrs[0]).Format;
        }

        static void WriteFields(Stream s, object instance)
        {
            foreach (FieldInfo f in instance.GetType().GetFields(FieldFlags))
            {
                object v = f.GetValue(instance);
                Type t = f.FieldType;
                if (t.IsPrimitive)
                {
                    byte[] b = Normalize(v, t);
                    s.Write(b, 0, b.Length);
                }
                else if (t.IsValueType)
                    WriteFields(s, v);
                else
                    throw new NotSupportedException("Field " + f.Name + " of type " + t.FullName + " can't be stored in Format.Native.");
            }
        }

        static object ReadFields(Stream s, object instance)
        {
            foreach (FieldInfo f in instance.GetType().GetFields(FieldFlags))
            {
                Type t = f.FieldType;
                if (t.IsPrimitive)
                {
                    byte[] b = new byte[SizeOf(t)];
                    if (s.Read(b, 0, b.Length) != b.Length)
                        throw new EndOfStreamException();
                    f.SetValue(instance, Denormalize(b, t));
                }
                else if (t.IsValueType)
                    f.SetValue(instance, ReadFields(s, Activator.CreateInstance(t)));
                else
                    throw new NotSupportedException("Field " + f.Name + " of type " + t.FullName + " can't be read in Format.Native.");
            }
            return instance;
        }

        static int SizeOf(Type t)
        {
            return t == typeof(bool) ? 1 : t == typeof(char) ? 2 : System.Runtime.InteropServices.Marshal.SizeOf(t);
        }

        static bool IsSigned(Type t)
        {
            return t == typeof(sbyte) || t == typeof(short) || t == typeof(int) || t == typeof(long);
        }

        // The value's bytes, big-endian, with the sign bit flipped (signed) or, for floating point, the sign bit
        // flipped for positives and all bits inverted for negatives.
        static byte[] Normalize(object v, Type t)
        {
            byte[] b;
            if (t == typeof(bool)) return new byte[] { (byte)((bool)v ? 1 : 0) };
            if (t == typeof(byte)) return new byte[] { (byte)v };
            if (t == typeof(sbyte)) return new byte[] { (byte)((sbyte)v ^ unchecked((sbyte)0x80)) };
            if (t == typeof(float)) b = BitConverter.GetBytes((float)v);
            else if (t == typeof(double)) b = BitConverter.GetBytes((double)v);
            else if (t == typeof(short)) b = BitConverter.GetBytes((short)v);
            else if (t == typeof(ushort)) b = BitConverter.GetBytes((ushort)v);
            else if (t == typeof(char)) b = BitConverter.GetBytes((char)v);
            else if (t == typeof(int)) b = BitConverter.GetBytes((int)v);
            else if (t == typeof(uint)) b = BitConverter.GetBytes((uint)v);
            else if (t == typeof(long)) b = BitConverter.GetBytes((long)v);
            else if (t == typeof(ulong)) b = BitConverter.GetBytes((ulong)v);
            else throw new NotSupportedException("Type " + t.FullName + " can't be stored in Format.Native.");
            if (BitConverter.IsLittleEndian) Array.Reverse(b);
            if (t == typeof(float) || t == typeof(double))
            {
                if ((b[0] & 0x80) == 0) b[0] ^= 0x80;
                else for (int i = 0; i < b.Length; i++) b[i] = (byte)~b[i];
            }
            else if (IsSigned(t)) b[0] ^= 0x80;
            return b;
        }

        static object Denormalize(byte[] b, Type t)
        {
            if (t == typeof(bool)) return b[0] != 0;
            if (t == typeof(byte)) return b[0];
            if (t == typeof(sbyte)) return (sbyte)(b[0] ^ 0x80);
            if (t == typeof(float) || t == typeof(double))
            {
                if ((b[0] & 0x80) != 0) b[0] ^= 0x80;
                else for (int i = 0; i < b.Length; i++) b[i] = (byte)~b[i];
            }
            else if (IsSigned(t)) b[0] ^= 0x80;
            if (BitConverter.IsLittleEndian) Array.Reverse(b);
            if (t == typeof(float)) return BitConverter.ToSingle(b, 0);
            if (t == typeof(double)) return BitConverter.ToDouble(b, 0);
            if (t == typeof(short)) return BitConverter.ToInt16(b, 0);
            if (t == typeof(ushort)) return BitConverter.ToUInt16(b, 0);
            if (t == typeof(char)) return (char)BitConverter.ToUInt16(b, 0);
            if (t == typeof(int)) return BitConverter.ToInt32(b, 0);
            if (t == typeof(uint)) return BitConverter.ToUInt32(b, 0);
            if (t == typeof(long)) return BitConverter.ToInt64(b, 0);
            if (t == typeof(ulong)) return BitConverter.ToUInt64(b, 0);
            throw new NotSupportedException("Type " + t.FullName + " can't be read in Format.Native.");
        }
    }
}
