using System;
using System.ComponentModel;

// The property-grid description attribute the components are marked with, under the name
// OracleQueueAgent and the queue options spell it; it stands nowhere in the tree. The text given is
// a resource key; no resources for it are in the tree, so the key is the description shown.
namespace JallaRel.Common
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Property)]
	internal class MyitemAttribute : DescriptionAttribute
	{
		public MyitemAttribute(string key) : base(key)
		{
		}
	}
}
