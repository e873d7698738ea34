using System;
using System.ComponentModel;

// The property-grid description attribute the components are marked with, under the names
// OracleQueueAgent, the queue options, OracleTrace and OraclePackageBase spell it; it stands nowhere in the tree. The text given is
// a resource key; no resources for it are in the tree, so the key is the description shown.
namespace JallaRel.Common
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Property)]
	internal class MyitemAttribute : System.ComponentModel.DescriptionAttribute
	{
		public MyitemAttribute(string key) : base(key)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Property)]
	internal class ResDescriptionAttribute : MyitemAttribute
	{
		public ResDescriptionAttribute(string key) : base(key)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Property)]
	internal class LocalizedDescriptionAttribute : MyitemAttribute
	{
		public LocalizedDescriptionAttribute(string key) : base(key)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Property)]
	internal class DescriptionAttribute : MyitemAttribute
	{
		public DescriptionAttribute(string key) : base(key)
		{
		}
	}
}
