// Stands in for DotNetNuke's provider loader (DotNetNuke.Framework.Reflection): it creates the configured provider by name.
using System;
using DotNetNuke.Framework.Providers;

namespace DotNetNuke.Framework
{
    public class Reflection
    {
        /// <summary>
        /// Creates objectNamespace.ProviderName from assemblyName, ProviderName being the default provider
        /// of the providerType configuration (e.g. "data").
        /// </summary>
        public static object CreateObject(string providerType, string objectNamespace, string assemblyName)
        {
            ProviderConfiguration configuration = ProviderConfiguration.GetProviderConfiguration(providerType);
            if (configuration == null)
                throw new InvalidOperationException("No \"" + providerType + "\" provider configuration.");
            return Activator.CreateInstance(Type.GetType(objectNamespace + "." + configuration.DefaultProvider + ", " + assemblyName, true));
        }
    }
}
