using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using JallaRel.Sdac.UDTSerializationHelper;

namespace JallaRel.Sdac
{
    [ComVisible(true)]
    [Guid("EBCB57AF-15D4-4a0b-A52F-F07871422D5C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUDTProxy
    {
        /// <summary>
        /// Loads Assembly and type based on namestring.
        /// Namestring must be in format produced by typeof(...).AssemblyQualifiedName
        /// </summary>
        /// <param name="AssemblyTypeName">
        /// Must be in full format:
        /// "MyNamespace.MyClass, MyAssembly, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"
        /// </param>
        /// <param name="ped">Exception data</param>
        /// <returns>HRESULT value</returns>
        [PreserveSig]
        uint LoadAssemblyTypeName(
            [MarshalAs(UnmanagedType.LPWStr)] string AssemblyTypeName,
            out IntPtr ped);

        /// <summary>
        /// Deserializes CLR object instance from byte array
        /// </summary>
        /// <param name="Data">Byte array</param>
        /// <param name="ped">Exception data</param>
        /// <returns>HRESULT value</returns>
        [PreserveSig]
        uint DeserializeInstance(
            [MarshalAs(UnmanagedType.SafeArray)] byte[] Data,
            out IntPtr ped);
        
        /// <summary>
        /// Serializes CLR object instance into byte array
        /// </summary>
        /// <param name="Data">Byte array</param>
        /// <param name="ped">Exception data</param>
        /// <returns>HRESULT value</returns>
        [PreserveSig]
        uint SerializeInstance(
            [MarshalAs(UnmanagedType.SafeArray)] out byte[] Data,
            out IntPtr ped);

        /// <summary>
        /// Checks if we can call the member
        /// </summary>
        /// <param name="memberName">Name of member</param>
        /// <param name="Prepared">Member was found</param>
        /// <param name="ped">Exception data</param>
        /// <returns>HRESULT value</returns>
        [PreserveSig]
        uint PrepareMember(
            [MarshalAs(UnmanagedType.LPWStr)] string memberName,
            out bool Prepared,
            out IntPtr ped);
        
        /// <summary>
        /// Calls the member from previously prepared type
        /// </summary>
        /// <param name="Flags">Flags to identify invocation kind</param>
        /// <param name="Params">Paramters to use</param>
        /// <param name="Result">Returned result</param>
        /// <param name="ped">Exception data</param>
        /// <returns>HRESULT value</returns>
        [PreserveSig]
        uint InvokeMember(
            [MarshalAs(UnmanagedType.U2)] ushort Flags,
            [MarshalAs(UnmanagedType.SafeArray)] object[] Params,
            [MarshalAs(UnmanagedType.SafeArray)] out object[] Result,
            out IntPtr ped);
    }


    public class UDTProxy : IUDTProxy
    {
        /// <summary>
        /// The member is to be invoked as a method. Note that both System.Reflection.BindingFlags.
        /// InvokeMethod and System.Reflection.BindingFlags.GetProperty may be specified if
        /// late binding is used. In this case, the caller will not know whether a field or
        /// property was accessed.
        /// </summary>
        private const ushort DISPATCH_METHOD = 0x1;

        /// <summary>
        /// The member is to be invoked as a property getter. Note that both System.Reflection.
        /// BindingFlags.InvokeMethod and System.Reflection.BindingFlags.GetProperty may be
        /// specified if late binding is used. In this case, the caller will not know whether
        /// a field or property was accessed.
        /// </summary>
        private const ushort DISPATCH_PROPERTYGET = 0x2;

        /// <summary>
        /// The member is to be invoked as a property setter. Note that both System.Reflection.
        /// BindingFlags.SetField and System.Reflection.BindingFlags.SetProperty may be
        /// specified if late binding is used. In this case, the caller will not know whether
        /// a field or property was accessed.
        /// </summary>
        private const ushort DISPATCH_PROPERTYPUT = 0x4;

        /// <summary>
        /// The member is to be invoked as a property setter by reference.
        /// </summary>
        private const ushort DISPATCH_PROPERTYPUTREF = 0x8;

        // Specifies successful completion. 
        private const UInt32 S_OK = 0;

        // Unknown interface. 
        private const UInt32 DISP_E_UNKNOWNINTERFACE = 0x80020001;

        // Member not found. 
        private const UInt32 DISP_E_MEMBERNOTFOUND = 0x80020003;

        // Parameter not found. 
        private const UInt32 DISP_E_PARAMNOTFOUND = 0x80020004;

        // Type mismatch. 
        private const UInt32 DISP_E_TYPEMISMATCH = 0x80020005;

        // Unknown name. 
        private const UInt32 DISP_E_UNKNOWNNAME = 0x80020006;

        private const UInt32 DISP_E_NONAMEDARGS = 0x80020007;

        // Invalid variable type. 
        private const UInt32 DISP_E_BADVARTYPE = 0x80020008;

        // Error occurred while invoking; can retrieve 
        // with IErrorInfo. 
        private const UInt32 DISP_E_EXCEPTION = 0x80020009;

        // Integer overflow occurred. 
        private const UInt32 DISP_E_OVERFLOW = 0x8002000A;

        // Invalid index. 
        private const UInt32 DISP_E_BADINDEX = 0x8002000B;

        // Unknown locale ID. 
        private const UInt32 DISP_E_UNKNOWNLCID = 0x8002000C;

        // Array locked and cannot be changed. 
        private const UInt32 DISP_E_ARRAYISLOCKED = 0x8002000D;

        // Invalid number of parameters. 
        private const UInt32 DISP_E_BADPARAMCOUNT = 0x8002000E;

        // Parameter not optional. 
        private const UInt32 DISP_E_PARAMNOTOPTIONAL = 0x8002000F;

        // Invalid callee. 
        private const UInt32 DISP_E_BADCALLEE = 0x80020010;

        private const UInt32 DISP_E_NOTACOLLECTION = 0x80020011;

        private Type UDTType;
        private object UDTObject;

        /// <summary>
        /// Name of the type's memebr we are going to call upon
        /// </summary>
        private string UDTMemberToInvoke;

        /// <summary>
        /// Native code reads this block field by field, so the field order and Pack=1 must not
        /// change. With Pack=1 the pointer fields follow the 4-byte HResult without padding; on a
        /// 64-bit process the struct is 4 + 5*8 = 44 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack=1)]
        public struct ExceptionData
        {
            /// <summary>
            /// Exception HRESULT
            /// </summary>
            private int HResult;
            /// <summary>
            /// HELP link IntPtr
            /// </summary>
            private IntPtr HelpLink;

            /// <summary>
            /// Inner Exception IntPtr
            /// </summary>
            private IntPtr InnerException;

            /// <summary>
            /// Message pointer
            /// </summary>
            private IntPtr Message;

            /// <summary>
            /// Source pointer
            /// </summary>
            private IntPtr Source;

            /// <summary>
            /// Stack trace pointer
            /// </summary>
            private IntPtr StackTrace;

            public ExceptionData(Exception e)
            {
                HResult = Marshal.GetHRForException(e);
                // A null string becomes IntPtr.Zero, so HelpLink, Source and StackTrace may be
                // zero pointers when the exception leaves them unset.
                HelpLink = Marshal.StringToHGlobalUni(e.HelpLink);
                Message = Marshal.StringToHGlobalUni(e.Message);
                Source = Marshal.StringToHGlobalUni(e.Source);
                StackTrace = Marshal.StringToHGlobalUni(e.StackTrace);
                // Recurses through the whole InnerException chain. Each level is a separate
                // AllocHGlobal block, so the receiver must free nested blocks and every string
                // pointer as well as the top one.
                InnerException = AllocExceptionData(e.InnerException);
            }
        }

        /// <summary>
        /// Allocate global memory and copy exception data there
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static IntPtr AllocExceptionData(Exception e)
        {
            if (e == null)
                return IntPtr.Zero;
            ExceptionData data = new ExceptionData(e);
            // The block is never freed here; ownership passes to the caller through the ped out
            // parameter.
            IntPtr ped = Marshal.AllocHGlobal(Marshal.SizeOf(data));
            // fDeleteOld is false because the memory is fresh and holds no earlier structure to
            // release.
            Marshal.StructureToPtr(data, ped, false);
            return ped;
        }

        public uint LoadAssemblyTypeName(
            [MarshalAs(UnmanagedType.LPWStr)] string AssemblyTypeName, 
            out IntPtr ped)
        {
            ped = IntPtr.Zero;
            try
            {
                // throwOnError is true, so an unknown name surfaces as an exception in ped rather
                // than a null type. A partial name that cannot be resolved fails the same way.
                UDTType = Type.GetType(AssemblyTypeName, true);                
            }
            catch (Exception e)
            {
                ped = AllocExceptionData(e);
                return DISP_E_EXCEPTION;
            }
            return S_OK;
        }

        public uint DeserializeInstance(
            [MarshalAs(UnmanagedType.SafeArray)] byte[] Data,
            out IntPtr ped)
        {
            ped = IntPtr.Zero;
            try
            {
                // A null array asks for a default instance. This requires UDTType to have a public
                // parameterless constructor and LoadAssemblyTypeName to have succeeded first.
                if (Data != null)
                {
                    MemoryStream s = new MemoryStream(Data);
                    UDTObject = SerializationHelperSql9.Deserialize(s, UDTType);
                }
                else // must alloc new instance
                {
                    // Replaces any instance held from an earlier call.
                    UDTObject = Activator.CreateInstance(UDTType);
                }
            }
            catch (Exception e)
            {
                ped = AllocExceptionData(e);
                return DISP_E_EXCEPTION;
            }
            return S_OK;
 
        }
        
        public uint SerializeInstance(
            [MarshalAs(UnmanagedType.SafeArray)] out byte[] Data,
            out IntPtr ped)
        {
            ped = IntPtr.Zero;
            // The output is pre-set to an empty array so the marshaller always returns a valid
            // SafeArray, even when serialization throws.
            Data = new byte[0];
            try
            {
                MemoryStream ms = new MemoryStream();

                SerializationHelperSql9.Serialize(ms, UDTObject);
                // The buffer is sized from the stream length before the read, so Data holds
                // exactly the serialized bytes, for example 12 bytes for a 12-byte stream.
                Data = new byte[ms.Length];
                // The stream must be rewound after writing, or Read starts at the end and copies
                // nothing.
                ms.Position = 0;
                ms.Read(Data, 0, Data.Length);
            }
            catch (Exception e)
            {
                ped = AllocExceptionData(e);
                return DISP_E_EXCEPTION;
            }

            return S_OK;
        }

        public uint PrepareMember(
            [MarshalAs(UnmanagedType.LPWStr)] string memberName,
            out bool Prepared, 
            out IntPtr ped)
        {
            ped = IntPtr.Zero;
            Prepared = false;
            try
            {
                // The name is stored even when no member matches, so a later InvokeMember still
                // uses it and reports DISP_E_MEMBERNOTFOUND.
                UDTMemberToInvoke = memberName;
                // try to retrieve member info in this type
                Prepared = UDTType.GetMember(memberName).Length != 0;
            }
            catch (Exception e)
            {
                ped = AllocExceptionData(e);
                return DISP_E_EXCEPTION;
            }

            return S_OK;
        }

        public uint InvokeMember(
            [MarshalAs(UnmanagedType.U2)] ushort Flags,
            [MarshalAs(UnmanagedType.SafeArray)] object[] Params,
            [MarshalAs(UnmanagedType.SafeArray)] out object[] Result,
            out IntPtr ped)
        {
            ped = IntPtr.Zero;
            Result = null;
            try
            {
                // This default survives only when METHOD is set alone; every other path replaces
                // it or returns early.
                BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public;

                if ((Flags & DISPATCH_METHOD) != 0)
                {
                    // Both METHOD and PROPERTYGET set means the caller cannot tell a call from a
                    // read. A property is tried first, then a method, then a field, and the first
                    // match wins.
                    if ((Flags & DISPATCH_PROPERTYGET) != 0)
                    {
                        if (UDTType.GetProperty(UDTMemberToInvoke) != null)
                        {
                            flags = BindingFlags.GetProperty;
                        }
                        else if (UDTType.GetMethod(UDTMemberToInvoke) != null)
                        {
                            flags = BindingFlags.InvokeMethod;
                        }
                        else if (UDTType.GetField(UDTMemberToInvoke) != null)
                        {
                            flags = BindingFlags.GetField;
                        }
                        else return DISP_E_MEMBERNOTFOUND;
                    }
                    else
                    {
                        flags = BindingFlags.InvokeMethod;
                    }
                }
                else // ? one of _PROPERTYGET or _PROPERTYPUT or _PROPERTYPUTREF
                {
                    if ((Flags & DISPATCH_PROPERTYGET) != 0) 
                    {
                        if (UDTType.GetProperty(UDTMemberToInvoke) != null)
                        {
                            flags = BindingFlags.GetProperty;
                        }
                        else if (UDTType.GetField(UDTMemberToInvoke) != null)
                        {
                            flags = BindingFlags.GetField;
                        }
                        else return DISP_E_MEMBERNOTFOUND;
                    }
                    else if ((Flags & DISPATCH_PROPERTYPUT) != 0)
                    {
                        if (UDTType.GetProperty(UDTMemberToInvoke) != null)
                        {
                            flags = BindingFlags.SetProperty;
                        }
                        else if (UDTType.GetField(UDTMemberToInvoke) != null)
                        {
                            flags = BindingFlags.SetField;
                        }
                        else return DISP_E_MEMBERNOTFOUND;
                    }
                    else return DISP_E_MEMBERNOTFOUND;
                }

                // The flags chosen above replace the DeclaredOnly | Instance | Public default
                // instead of adding to it. The binder then falls back to its own defaults for
                // visibility and static or instance. Params may be null for a call with no
                // arguments.
                object result = UDTType.InvokeMember(UDTMemberToInvoke, flags, null, UDTObject, Params);

                // Wraps the single return value in a one-element array so it crosses COM as a
                // SafeArray. A void method or a setter still yields an array of length one holding
                // null.
                Result = new object[] { result };
            }
            catch (Exception e)
            {
                ped = AllocExceptionData(e);
                return DISP_E_EXCEPTION;
            }
            finally
            {
                // Runs on every exit, including the early DISP_E_MEMBERNOTFOUND returns and
                // exceptions, so each InvokeMember consumes the prepared name. A second call
                // without a new PrepareMember invokes a member named "" and fails.
                UDTMemberToInvoke = "";
            }
            return S_OK;
        }

    }
}
