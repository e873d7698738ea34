using System.Resources;
using JallaRel.DbTools;

/// <summary>
/// Texts of the Find and Replace window.
/// </summary>
internal static class FindReplaceStrings
{
	private static ResourceManager resourceManager;

	private static ResourceManager ResourceManager
	{
		get
		{
			if (resourceManager == null)
				resourceManager = new ResourceManager(typeof(FindReplaceStrings));
			return resourceManager;
		}
	}

	public static string FindAllButtonText()
	{
		return ResourceManager.GetString("FindAllButtonText", ServiceManager.CultureInfo);
	}

	public static string FindButtonText()
	{
		return ResourceManager.GetString("FindButtonText", ServiceManager.CultureInfo);
	}

	public static string FindCaption()
	{
		return ResourceManager.GetString("FindCaption", ServiceManager.CultureInfo);
	}

	public static string FindDescription()
	{
		return ResourceManager.GetString("FindDescription", ServiceManager.CultureInfo);
	}

	public static string FindInFilesCaption()
	{
		return ResourceManager.GetString("FindInFilesCaption", ServiceManager.CultureInfo);
	}

	public static string FindInFilesDescription()
	{
		return ResourceManager.GetString("FindInFilesDescription", ServiceManager.CultureInfo);
	}

	public static string FindWhatLabel()
	{
		return ResourceManager.GetString("FindWhatLabel", ServiceManager.CultureInfo);
	}

	public static string LookInLabel()
	{
		return ResourceManager.GetString("LookInLabel", ServiceManager.CultureInfo);
	}

	public static string MarkAllButtonText()
	{
		return ResourceManager.GetString("MarkAllButtonText", ServiceManager.CultureInfo);
	}

	public static string MatchCaseText()
	{
		return ResourceManager.GetString("MatchCaseText", ServiceManager.CultureInfo);
	}

	public static string OptionsGroupText()
	{
		return ResourceManager.GetString("OptionsGroupText", ServiceManager.CultureInfo);
	}

	public static string ReplaceAllButtonText()
	{
		return ResourceManager.GetString("ReplaceAllButtonText", ServiceManager.CultureInfo);
	}

	public static string ReplaceButtonText()
	{
		return ResourceManager.GetString("ReplaceButtonText", ServiceManager.CultureInfo);
	}

	public static string ReplaceCaption()
	{
		return ResourceManager.GetString("ReplaceCaption", ServiceManager.CultureInfo);
	}

	public static string ReplaceDescription()
	{
		return ResourceManager.GetString("ReplaceDescription", ServiceManager.CultureInfo);
	}

	public static string ReplaceInFilesCaption()
	{
		return ResourceManager.GetString("ReplaceInFilesCaption", ServiceManager.CultureInfo);
	}

	public static string ReplaceInFilesDescription()
	{
		return ResourceManager.GetString("ReplaceInFilesDescription", ServiceManager.CultureInfo);
	}

	public static string ReplaceWithLabel()
	{
		return ResourceManager.GetString("ReplaceWithLabel", ServiceManager.CultureInfo);
	}

	public static string SearchHiddenText()
	{
		return ResourceManager.GetString("SearchHiddenText", ServiceManager.CultureInfo);
	}

	public static string SearchUpText()
	{
		return ResourceManager.GetString("SearchUpText", ServiceManager.CultureInfo);
	}

	public static string UseText()
	{
		return ResourceManager.GetString("UseText", ServiceManager.CultureInfo);
	}

	public static string WholeWordText()
	{
		return ResourceManager.GetString("WholeWordText", ServiceManager.CultureInfo);
	}
}
