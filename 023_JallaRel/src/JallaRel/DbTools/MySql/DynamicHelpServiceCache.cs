using System;
using System.Collections;

namespace JallaRel.DbTools.MySql
{
	// The dynamic help's copy of the server's help tables (mysql.help_*), as MySqlDynamicHelpService
	// fills, saves and reads it; written from that class.

	/// <summary>The version of the server the cache was read from.</summary>
	internal class DynamicHelpServiceCacheInfo
	{
		public int ServerVersion;
	}

	/// <summary>
	/// The help tables by id: categories and topics (their data), keywords (name to id) and
	/// relations (keyword id to the list of its topic ids).
	/// </summary>
	internal class DynamicHelpServiceCache
	{
		public DynamicHelpServiceCacheInfo info;
		public Hashtable help_category;
		public Hashtable help_topic;
		public Hashtable help_keyword;
		public Hashtable help_relation;
	}

	/// <summary>A row of mysql.help_topic; the values are kept as read (from the server or the cache file).</summary>
	internal class HelpTopicData
	{
		public object Id, CategoryId, Url, Name, Description, Example;

		public HelpTopicData(object id, object categoryId, object url, object name, object description, object example)
		{
			Id = id;
			CategoryId = categoryId;
			Url = url;
			Name = name;
			Description = description;
			Example = example;
		}
	}

	/// <summary>A row of mysql.help_category.</summary>
	internal class HelpCategoryData
	{
		public object Name, Url, Id, ParentId;

		public HelpCategoryData(object name, object url, object id, object parentId)
		{
			Name = name;
			Url = url;
			Id = id;
			ParentId = parentId;
		}
	}

	/// <summary>The help cache file cannot be reached.</summary>
	internal class DynamicHelpServiceException : Exception
	{
		public DynamicHelpServiceException(string message) : base(message)
		{
		}
	}
}
