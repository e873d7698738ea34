using System;
using System.Collections;
using System.IO;
using System.Xml;

using Devart.SytaTor;

/// <summary>
/// The database providers of the program: the modules of Modules.xml that name the provider they
/// stand for (&lt;Module Id="..." Name="..." Assembly="..." Provider="provider guid" /&gt;). A
/// provider's object factory is its module, loaded when first needed.
/// </summary>
internal sealed class DatabaseProviderService : ReadOnlyCollectionBase, IDatabaseProviderService, IService
{
	public DatabaseProviderService(string registrationFile)
	{
		if (!File.Exists(registrationFile))
			return;
		XmlDocument document = new XmlDocument();
		document.Load(registrationFile);
		foreach (XmlElement element in document.SelectNodes("/Modules/Module[@Provider]"))
			InnerList.Add(new DatabaseProviderBase(new Guid(element.GetAttribute("Provider")), new Guid(element.GetAttribute("Id")), element.GetAttribute("Name")));
	}

	/// <summary>By position (int), provider id (Guid) or display name (string); null when none fits.</summary>
	public IDatabaseProvider this[object index]
	{
		get
		{
			if (index is int)
				return (IDatabaseProvider)InnerList[(int)index];
			foreach (IDatabaseProvider provider in InnerList)
				if ((index is Guid && provider.Guid == (Guid)index) || (index is string && provider.DisplayName == (string)index))
					return provider;
			return null;
		}
	}

	public void Unload()
	{
	}
}
