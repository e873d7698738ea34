// Stands in for the Borland Developer Studio IDE host of the Open Tools API: BorlandIDE, the entry point through
// which add-ins reach the IDE's services. Here the IDE is a plain service container that a host program or a
// test fills (BorlandIDE.Services.AddService); an unregistered service is null, as in an IDE without it.
using System;
using System.ComponentModel.Design;

namespace Borland.Studio.ToolsAPI
{
    public static class BorlandIDE
    {
        public static readonly ServiceContainer Services = new ServiceContainer();
        public static object GetService(Type ServiceType) => ServiceType == null ? null : Services.GetService(ServiceType);
        public static IOTAService OTAService => GetService(typeof(IOTAService)) as IOTAService;
        public static IOTAModuleServices ModuleServices => GetService(typeof(IOTAModuleServices)) as IOTAModuleServices;
        public static IOTAUIService UIService => GetService(typeof(IOTAUIService)) as IOTAUIService;
    }
}
