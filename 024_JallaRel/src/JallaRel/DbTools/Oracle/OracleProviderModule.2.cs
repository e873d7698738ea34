/*
 * Marks an empty ProviderModule subclass with a fixed GUID, no generated class interface,
 * OracleProviderDescriptor as its configuration, and NativeResources resources.
 */
using System.Runtime.InteropServices;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Oracle
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("6F3A9B80-24F9-4fca-82FA-376F1334E227")]
    [ProviderModuleConfigurations(typeof(OracleProviderDescriptor))]
    [CommonRes(typeof(NativeResources), 1100)]
    public class OracleProviderModule : ProviderModule
    {
    }
}
