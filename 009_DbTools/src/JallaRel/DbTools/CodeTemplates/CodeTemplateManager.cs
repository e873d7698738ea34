using System;
using System.Collections;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.CodeTemplates
{
	/// <summary>
	/// The code template service: one template hierarchy per provider, made on first use from the folder the
	/// provider names under its registry key ("Folders\CodeTemplates"), as AddNewFileForm reads "NewItemTemplates").
	/// </summary>
	internal class CodeTemplateManager : ICodeTemplateManager
	{
		private Hashtable hierarchies = new Hashtable();

		public IHierarchy this[Guid provider]
		{
			get
			{
				if (!hierarchies.ContainsKey(provider))
					hierarchies[provider] = CreateHierarchy(provider);
				return (IHierarchy)hierarchies[provider];
			}
		}

		private static CodeTemplateHierarchy CreateHierarchy(Guid provider)
		{
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
				(string)ServiceManager.Globals[ConfigRes.ProvidersKey] + "\\" + provider.ToString("B") + "\\Folders\\");
			if (key == null)
				return null;
			try
			{
				return new CodeTemplateHierarchy(ServiceManager.Providers[provider],
					Convert.ToString(key.GetValue("CodeTemplates", "")), ServiceManager.ImageRepository.Images);
			}
			finally
			{
				key.Close();
			}
		}

		public ICodeTemplate CreateTemplate(string filePath)
		{
			return new CodeTemplate(filePath);
		}

		public object FindTemplateByShortcut(Guid provider, IList keywords, out int matchCount)
		{
			matchCount = 0;
			CodeTemplateHierarchy hierarchy = this[provider] as CodeTemplateHierarchy;
			return hierarchy == null || keywords.Count == 0 ? null : hierarchy.FindTemplates(keywords, out matchCount);
		}
	}
}
