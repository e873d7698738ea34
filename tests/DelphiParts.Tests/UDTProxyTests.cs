using System;
using System.IO;
using JallaRel.Sdac;
using Microsoft.SqlServer.Server;
using Xunit;

namespace DelphiParts.Tests
{
    [SqlUserDefinedType(Format.Native)]
    public struct NativePoint { public int X; public short Y; }

    [SqlUserDefinedType(Format.UserDefined, MaxByteSize = 100)]
    public class Label : IBinarySerialize
    {
        public string Text = "";
        public void Read(BinaryReader r) { Text = r.ReadString(); }
        public void Write(BinaryWriter w) { w.Write(Text); }
    }

    public class UDTProxyTests
    {
        const ushort PropertyGet = 2, PropertyPut = 4;

        static UDTProxy Load(Type t, byte[] data)
        {
            var p = new UDTProxy();
            Assert.Equal(0u, p.LoadAssemblyTypeName(t.AssemblyQualifiedName, out _));
            Assert.Equal(0u, p.DeserializeInstance(data, out _));
            return p;
        }

        static object Get(UDTProxy p, string member)
        {
            p.PrepareMember(member, out bool prepared, out _);
            Assert.True(prepared);
            Assert.Equal(0u, p.InvokeMember(PropertyGet, null, out object[] result, out _));
            return result[0];
        }

        [Fact]
        public void Native_udt_is_stored_byte_ordered_and_read_back()
        {
            var p = Load(typeof(NativePoint), null);
            p.PrepareMember("X", out _, out _);
            Assert.Equal(0u, p.InvokeMember(PropertyPut, new object[] { -2 }, out _, out _));
            p.PrepareMember("Y", out _, out _);
            Assert.Equal(0u, p.InvokeMember(PropertyPut, new object[] { (short)1 }, out _, out _));
            Assert.Equal(0u, p.SerializeInstance(out byte[] data, out _));

            Assert.Equal(new byte[] { 0x7F, 0xFF, 0xFF, 0xFE, 0x80, 0x01 }, data);
            var q = Load(typeof(NativePoint), data);
            Assert.Equal(-2, Get(q, "X"));
            Assert.Equal((short)1, Get(q, "Y"));
        }

        [Fact]
        public void User_defined_udt_goes_through_its_own_IBinarySerialize()
        {
            var bytes = new MemoryStream();
            new BinaryWriter(bytes).Write("hello");

            var p = Load(typeof(Label), bytes.ToArray());
            Assert.Equal("hello", Get(p, "Text"));
            Assert.Equal(0u, p.SerializeInstance(out byte[] data, out _));
            Assert.Equal(bytes.ToArray(), data);
        }
    }
}
