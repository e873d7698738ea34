/*
 * Treats the description text as a resource key: on first read it looks the key up in _rm, then in
 * __rm, and keeps the found string in place of the key, or the key itself if neither has it.
 */
using System;
using System.ComponentModel;
using System.Resources;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Property)]
internal class LocalizedDescriptionAttribute : DescriptionAttribute
{
	private static ResourceManager __rm;

	private static ResourceManager _rm;

	private bool _replaced;

	/// <summary>
	/// Cuts at the last '.' at or before index Length-9, e.g. "Foo.Bar.Resources" becomes
	/// "Foo.Bar".
	/// </summary>
	internal String TrimKeySuffix(String qualifiedAssemblyName)
	{
		return qualifiedAssemblyName.Substring(0, qualifiedAssemblyName.LastIndexOf('.', qualifiedAssemblyName.Length - 9));
	}

	public override String Description
	{
		get
		{
			if (!_replaced)
			{
				// Set first, so later reads skip the lookup even when it found nothing.
				_replaced = true;

				String replacedDescriptionValue = null;

				if (_rm != null)
					replacedDescriptionValue = _rm.GetString(base.Description);

				if (replacedDescriptionValue == null)
				{
					if (__rm != null)
						replacedDescriptionValue = __rm.GetString(base.Description);
				}

				if (replacedDescriptionValue != null)
					base.DescriptionValue = replacedDescriptionValue;
			}

			return base.Description;
		}
	}
}
