// Stands in for DotNetNuke's provider configuration (DotNetNuke.Framework.Providers): the <dotnetnuke><data ...>
// section of the portal's web.config. Here the host sets it in code (SetProviderConfiguration).
using System.Collections;
using System.Collections.Specialized;

namespace DotNetNuke.Framework.Providers
{
    public class Provider
    {
        public Provider(string name)
        {
            Name = name;
            Attributes = new NameValueCollection();
        }

        public string Name { get; private set; }
        public NameValueCollection Attributes { get; private set; }
    }

    public class ProviderConfiguration
    {
        static readonly Hashtable configurations = new Hashtable();

        public ProviderConfiguration(string defaultProvider)
        {
            DefaultProvider = defaultProvider;
            Providers = new Hashtable();
        }

        public string DefaultProvider { get; private set; }

        /// <summary>Provider entries by name.</summary>
        public Hashtable Providers { get; private set; }

        public static ProviderConfiguration GetProviderConfiguration(string providerType)
        {
            return (ProviderConfiguration)configurations[providerType];
        }

        /// <summary>What the portal's web.config section gives, set by the host.</summary>
        public static void SetProviderConfiguration(string providerType, ProviderConfiguration configuration)
        {
            configurations[providerType] = configuration;
        }
    }
}
