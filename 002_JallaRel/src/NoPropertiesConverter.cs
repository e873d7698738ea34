/*
 * Expandable converter that reports no properties, so nothing expands.
 */
using System.ComponentModel;

internal class NoPropertiesConverter : ExpandableObjectConverter
{
	public override bool GetPropertiesSupported(ITypeDescriptorContext context)
	{
		return false;
	}
}
