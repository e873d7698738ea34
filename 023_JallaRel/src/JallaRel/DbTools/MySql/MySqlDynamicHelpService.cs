/*
 * Provides MySQL help data: topics, categories, keywords and keyword-to-topic relations are copied
 * from the server's mysql help tables into one shared in-memory cache and mirrored to an XML file
 * under the user's application-data folder. UpdateHelp compares the file header's server version
 * with the connected server's version. It then either refreshes from the server, writes the file
 * and reloads it, or just loads the file. GetHelpTopics and GetShortDescription answer lookups
 * from the in-memory tables. ShowDatabaseHelpWindow puts a topic's text into the help tool window,
 * and ParseInfo colours keywords and bolds captions in it. GetShortDescription and
 * ShowDatabaseHelpWindow index the cache directly, so UpdateHelp must have loaded it first.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;


using System.Security.Permissions;
using Microsoft.Win32;
using Microsoft.VisualStudio.Shell.Interop;
using System.Collections.Generic;

using JallaRel.Common;

using JallaRel.DbTools;
using JallaRel.DbTools.Data;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.CommonRes;

using JallaRel.MySql;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlDynamicHelpService : IDatabaseHelpService
	{
		static private MySqlDynamicHelpService _instance;
		/// <summary>
		/// Creates the single instance on first access and returns the same object afterwards, so
		/// every caller shares one cache.
		/// </summary>
		static public IDatabaseHelpService Instance
		{
			get
			{
				if ( _instance == null )
					_instance = new MySqlDynamicHelpService();
				return _instance;
			}
		}

		public sealed class RichEdit : RichTextBox
		{
			private const int WM_KEYDOWN = 0x0100;
			private const int WM_KEYUP = 0x0101;

			/// <summary>
			/// Same rule as the editor in DatabaseHelpControl: Return key-down and key-up skip
			/// preprocessing so the control receives them itself.
			/// </summary>
			public override bool PreProcessMessage(ref Message msg)
			{
				if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_KEYUP)
				{
					if (msg.WParam.ToInt32() == (int)Keys.Return)
					{
						return false;
					}
				}
				return base.PreProcessMessage (ref msg);
			}
		}

		#region Initialization

		/// <summary>
		/// File name of the XML cache. OpenHelpCacheFile joins it with the configured folder under
		/// application data.
		/// </summary>
		private const string HELP_CACHE_FILE = "DynamicHelp.xml";

        private const string EXAMPLE_CAPTION = "Example";

		private const int WM_SETREDRAW = 0x000B;
		
		/// <summary>
		/// Written into the cache header and compared as a string by GetCacheHeader. A file
		/// carrying any other value counts as having no header, which forces a refresh from the
		/// server.
		/// </summary>
		static string HELP_CACHE_FORMAT_VERSION = "1.1";

		/// <summary>
		/// Shared by every method. It is null until UpdateHelp or a load creates it, and it is set
		/// back to null after a failed server copy, a missing connection or malformed XML.
		/// </summary>
		DynamicHelpServiceCache cache;
		/// <summary>
		/// Descriptions with more than this many line breaks are shortened by GetShortDescription.
		/// </summary>
		const int maxParagraphsCount = 8; 

		/// <summary>
		/// The sentinel id UInt64.MaxValue marks the fallback topic. GetHelpTopics returns it when
		/// nothing matches, and GetShortDescription answers it with null.
		/// </summary>
		protected MySqlDynamicHelpService()
		{
			contextHelpTopic = new HelpTopic();
			contextHelpTopic.TopicId = UInt64.MaxValue;

			WinUtils.FixFPU();
			infoFont = new Font("Verdana", 8, FontStyle.Regular);
			WinUtils.FixFPU();
			exampleFont = new Font("Verdana", 8, FontStyle.Regular);
			WinUtils.FixFPU();
			exampleCaptionFont = new Font("Verdana", 8, FontStyle.Bold);
		}

		#endregion
		
		#region IDatabaseHelpService implementation

		private HelpTopic contextHelpTopic;

		public string GetShortDescription(HelpTopic topic)
		{
			string description = null;

			if ( topic.TopicId == UInt64.MaxValue ) return null;

			// Topic ids are cast to int to match the int keys that ReadHelpTopics stores.
			if ( cache.help_topic.ContainsKey((int)topic.TopicId) )
			{
				HelpTopicData topicData = (HelpTopicData)cache.help_topic[(int)topic.TopicId];
				if ( topicData != null ) 
				{
					description = topicData.Description.ToString();
					if ( description != null && description != String.Empty && description.Length > 0 )
					{
						if ( maxParagraphsCount > 0 )
						{
							// n counts line breaks. iParagraph records the index of the eighth
							// break, and lastEmpty records the first break followed directly by
							// another, that is, a blank line. The loop stops one character early
							// so description[i + 1] stays in range.
							int n = 0, lastEmpty = -1, iParagraph = -1;
							for ( int i = 0; i < description.Length - 1; i ++ )
							{
								if ( description[i] == '\n' )
								{
									n ++;
									if ( n == maxParagraphsCount )
										iParagraph = i;
									if ( description[i + 1] == '\n' && lastEmpty < 0 )
										lastEmpty = i;
								}
							}
							
							// Example: with 10 breaks and the first blank line at index 40, the
							// text is cut to its first 40 characters. With no blank line, it ends
							// just before the eighth break. Eight or fewer breaks leave the text
							// whole.
							if ( n > maxParagraphsCount )
								description = description.Substring(0, lastEmpty > 0 ? lastEmpty : iParagraph);
						}
					}
				}
			}
			return description;
		}
		
		public void ShowDatabaseHelpWindow(HelpTopic topic)
		{
			// If the help window is not found, nothing is shown and the window is not activated.
			IToolWindow window = ServiceManager.Windows.FindToolWindow( ConfigRes.DynamicHelpWindowId );
			if ( window != null ) 
			{
				RichTextBox edit = (window.HostedControl as DatabaseHelpControl).Editor;
				if ( edit != null ) 
				{
					HelpTopicData topicData = (HelpTopicData)cache.help_topic[ (int)topic.TopicId ];
					if ( topicData != null && topicData.Description != null ) 
					{
						// The editor is writable only while its Text is replaced, then it is made
						// read-only again before formatting.
						edit.ReadOnly = false;
						string example = topicData.Example.ToString();
						if ( example != null && example != String.Empty && example.Length > 0 )
						{
							// With an example, the text becomes the description, a line reading
							// the caption plus a colon, then the example. ParseInfo later bolds
							// that caption.
							edit.Text = String.Format("{0}\n{1}:\n{2}",
								topicData.Description.ToString(),
								EXAMPLE_CAPTION,
								((topicData.Example != null)?example:String.Empty));
						}
						else
						{
							edit.Text = topicData.Description.ToString();
						}
						edit.ReadOnly = true;
						edit.Font = infoFont;

						// Formatting runs after the text and base font are set, because it changes
						// the font and colour of selections inside that text.
						ParseInfo(edit, topicData.Description.ToString().Length-1);
					}
					// The window is activated even when the topic has no data, in which case the
					// editor keeps its previous text.
					window.Activate();
				}
			}
		}
		
		Font infoFont;
		Font exampleFont;
		Font exampleCaptionFont;
		
		/// <summary>
		/// Tokenizes the whole editor text and selects each matching token to format it. Names
		/// found in the keyword table turn blue. The example caption anywhere, and "Syntax" at
		/// position 0, get the bold caption font.
		/// </summary>
		private void ParseInfo(RichTextBox rich, int len)
		{
			Lexer lexer = new Lexer(rich.Text, LexerBehavior.MultiLine);
			Token t = null;

			// Redraw is switched off while the selection moves across the text, so the many
			// selection changes are not painted one by one. Redraw is switched back on and the
			// control invalidated at the end.
			UnsafeNativeMethods.SendMessage(rich.Handle, WM_SETREDRAW, 0, 0);
			do
			{
				t = lexer.GetNextToken();
				// The keywords are the server's help keywords (the provider's keyword table stands nowhere).
				if ( cache.help_keyword.ContainsKey(t.Value.ToString().ToUpper()) )
				{
					rich.SelectionStart  = t.StartPosition;
					rich.SelectionLength = t.EndPosition - t.StartPosition;
					rich.SelectionColor  = Color.Blue;
				}
				// The keyword lookup upper-cases the token, but the caption matches here are
				// case-sensitive.
				if (t.Value.ToString()	== EXAMPLE_CAPTION)
				{
					rich.SelectionStart = t.StartPosition;
					rich.SelectionLength = t.EndPosition - t.StartPosition;
					rich.SelectionFont = exampleCaptionFont;
				}
				if ( t.Value.ToString() == "Syntax" && t.StartPosition == 0)
				{
					rich.SelectionStart = t.StartPosition;
					rich.SelectionLength = t.EndPosition - t.StartPosition;
					rich.SelectionFont = exampleCaptionFont;
				}
			}
			while (t.Type != TokenType.EOF);

			// Clears the selection so the caret ends at the start and no formatted token stays
			// highlighted.
			rich.SelectionStart  = 0;
			rich.SelectionLength = 0;

			UnsafeNativeMethods.SendMessage(rich.Handle, WM_SETREDRAW, 1, 0);
			rich.Invalidate();
		}
		
		/// <summary>
		/// Copies the four mysql help tables into the cache, clearing each existing table first,
		/// and returns true on success. Returns false without touching the cache when the server
		/// has no mysql database. On a MySqlException it drops the cache and returns false; other
		/// exceptions propagate.
		/// </summary>
		private bool TryUpdateHelpCache(IDataConnectionSupport connectionSupport)
		{
			// The server version is recorded once the tables are read, so a successful copy is
			// saved under the version that caused it.
			IDbConnection connection = null;
			IDbCommandWrapper command = null;

			bool isFatalError = false;
			bool mysqlExists = false;
			
			try 
			{
				// Database names are compared with "mysql" case-insensitively.
				foreach (String db in connectionSupport.GetDatabaseNames(true))
				{
					if (String.Compare(db, "mysql", true) == 0)
					{
						mysqlExists = true; 
						break;
					}
				}

				if (!mysqlExists)
				{
					return false;
				}

				// The locked connection is released in finally. It is flagged as broken there when
				// IsFatalError judged the MySQL error fatal.
				connection = connectionSupport.LockIDbConnection();
				
				// One DataSet and one adapter serve all four queries, each query filling its own
				// named table.
				DataSet ds = new DataSet();
				IDbDataAdapterWrapper adapter = connectionSupport.CreateDataAdapter();

				command = connectionSupport.CreateCommand("SELECT * FROM mysql.help_category");
				command.Connection = connection;
				if ( cache.help_category == null ) cache.help_category = new Hashtable(); 
				else cache.help_category.Clear();
				adapter.Fill(ds, "help_category", command.ExecuteReader());
				
				foreach (DataRow row in ds.Tables["help_category"].Rows)
				{
					HelpCategoryData f = new HelpCategoryData(row["name"], row["url"], row["help_category_id"], row["parent_category_id"]);
					// Entries are keyed by the id column value as the reader returned it, so a
					// repeated id keeps the last row.
					cache.help_category[row["help_category_id"]] = f;
				}
				
				command.CommandText = "SELECT * FROM mysql.help_topic";
				if ( cache.help_topic == null ) cache.help_topic = new Hashtable();
				else cache.help_topic.Clear();
				adapter.Fill(ds, "help_topic", command.ExecuteReader());

				foreach (DataRow row in ds.Tables["help_topic"].Rows)
				{
					HelpTopicData t = new HelpTopicData(row["help_topic_id"], row["help_category_id"], row["url"], row["name"], row["description"], row["example"]);
					cache.help_topic[row["help_topic_id"]] = t;
				}
				
				command.CommandText = "SELECT * FROM mysql.help_keyword";
				if ( cache.help_keyword == null ) cache.help_keyword = new Hashtable();
				else cache.help_keyword.Clear();
				adapter.Fill(ds, "help_keyword", command.ExecuteReader());
				
				foreach (DataRow  row in ds.Tables["help_keyword"].Rows)
				{
					// Keywords map name to id. GetHelpTopics and ParseInfo look names up
					// upper-cased.
					cache.help_keyword[ row["name"] ] = row["help_keyword_id"];
				}

				command.CommandText = "SELECT * FROM mysql.help_relation";
				if ( cache.help_relation == null ) cache.help_relation = new Hashtable();
				else cache.help_relation.Clear();
				adapter.Fill(ds, "help_relation", command.ExecuteReader());

				// Relations are grouped as keyword id to a list of topic ids. For example, rows
				// (5, 10) and (5, 12) become 5 → [10, 12].
				foreach (DataRow row in ds.Tables["help_relation"].Rows)
				{
					object keywordId = row["help_keyword_id"];
					if ( !cache.help_relation.ContainsKey(keywordId) ) 
						cache.help_relation[ keywordId ] = new ArrayList();
					((IList)cache.help_relation[keywordId]).Add( row["help_topic_id"] );
				}

				this.cache.info.ServerVersion = connectionSupport.ServerVersionNumber;
				return true;
			}
			catch ( Exception e ) 
			{
				// Dropping the whole cache means a partly filled copy is not kept after an
				// exception.
				this.cache = null;
				if (!(e is MySqlException))
				{
					throw;
				}

				// isFatalError is set before finally runs, so the unlock call sees it.
				isFatalError = connectionSupport.IsFatalError(e);
				return false;
			}
			finally
			{
				if ( connection != null ) 
					connectionSupport.UnlockIDbConnection(connection, isFatalError);
				if ( command != null ) 
					command.Dispose();
			}
		}
		
		public void UpdateHelp(IDataConnectionSupport connectionSupport)
		{
			bool needUpdate = false;
			bool needInvalidate = false;
			// reloadCache stays true only when a cache already existed before this call. A newly
			// created cache still has to be filled from the file.
			bool reloadCache = true;

			if ( this.cache == null )
			{
				this.cache = new DynamicHelpServiceCache();
				reloadCache = false;
			}

			// The header is read from the file only once per cache object. A missing, unreadable
			// or other-format header is replaced by a fresh info object and marks the file for
			// rewriting.
			if ( this.cache.info == null ) 
			{
				try 
				{
					this.cache.info = GetCacheHeader();
				}
				catch ( DynamicHelpServiceException ) 
				{
					// old cache file
					this.cache.info = null;
				}

				if ( this.cache.info == null ) 
				{
					this.cache.info = new DynamicHelpServiceCacheInfo();
					needInvalidate = true;
				}
			}
			
			// Example: a cached version of 5 against a server version of 6 triggers a refresh. An
			// equal or newer cached version does not.
			needUpdate = 
				this.cache.info.ServerVersion < connectionSupport.ServerVersionNumber;

			if ( needUpdate || needInvalidate ) 
			{
				if ( connectionSupport != null && connectionSupport.IsOpen ) 
				{
					// On success the new tables are written to the file first. The cache is then
					// dropped and rebuilt from that file, so memory holds what was saved.
					if ( TryUpdateHelpCache(connectionSupport) && this.cache != null ) 
					{
						InvalidateHelpCache();
						
						// force correct cache data loading
						cache = null;
						
						LoadHelpCache();
					}
					else if ( !reloadCache && !needInvalidate )
					{
						LoadHelpCache();
					}
				}
				else 
				{
					// Without an open connection the cache is dropped, so GetHelpTopics returns an
					// empty list until a later update succeeds.
					cache = null;
					return;
				}
			}
			else if ( !reloadCache )
			{
				LoadHelpCache();
			}
		}

		/// <summary>
		/// Resolves the upper-cased keyword to its id, then to related topic ids. Adds a HelpTopic
		/// for each topic whose data and category are both cached. Returns the fallback context
		/// topic when nothing matches, and an empty list when any table is missing.
		/// </summary>
		public IList GetHelpTopics(string keyword, string context)
		{
			ArrayList topics = new ArrayList();
			bool cacheLoaded = this.cache != null && 
				this.cache.help_category != null &&
				this.cache.help_keyword != null &&
				this.cache.help_relation != null &&
				this.cache.help_topic != null;


			if ( cacheLoaded )
			{
				string upKeyword = keyword.ToUpper();
				if ( cache.help_keyword.ContainsKey(upKeyword) )
				{
					object keywordId = cache.help_keyword[upKeyword];

					if ( cache.help_relation.ContainsKey(keywordId) )
					{
						// Topic ids are unboxed as ulong, matching the values ReadHelpRelation
						// stores.
						foreach (ulong topicId in ((IList)cache.help_relation[keywordId]))
						{
							if ( cache.help_topic.ContainsKey((int)topicId) )
							{
								HelpTopicData topicData = (HelpTopicData)cache.help_topic[(int)topicId];
								HelpTopic topic = new HelpTopic();
								topic.TopicId = topicId;
								object categoryId = topicData.CategoryId;

								if ( cache.help_category.ContainsKey(categoryId) )
								{
									topic.Category = ((HelpCategoryData)cache.help_category[categoryId]).Name.ToString();
									topic.Name = topicData.Name.ToString();
									topics.Add( topic );
								}
							}
						}
					}
				}

				if ( topics.Count == 0 )
					topics.Add(contextHelpTopic);
			}
			
			return topics;
		}
		
		#endregion

		#region Cache

		/// <summary>
		/// Written first so that GetCacheHeader, which stops at this element, does not have to scan
		/// the larger sections.
		/// </summary>
		void WriteCacheInfo(XmlTextWriter w)
		{
			w.WriteStartElement("CacheInfo");
			w.WriteAttributeString("ServerVersion", cache.info.ServerVersion.ToString());
			w.WriteAttributeString("FormatVersion", HELP_CACHE_FORMAT_VERSION);
			w.WriteEndElement();
		}

		void WriteHelpCategories(XmlTextWriter w)
		{
			w.WriteStartElement("help_categories");

			foreach (object key in cache.help_category.Keys)
			{
				w.WriteStartElement("Item");
				w.WriteAttributeString("Key", key.ToString());

				HelpCategoryData hcData = (HelpCategoryData)cache.help_category[key];
				w.WriteAttributeString("Name", hcData.Name.ToString());
				w.WriteAttributeString("ParentId", hcData.ParentId.ToString());
				w.WriteAttributeString("Url", hcData.Url.ToString());
				w.WriteAttributeString("Id", hcData.Id.ToString());
				w.WriteEndElement();
			}

			w.WriteEndElement();
		}

		/// <summary>
		/// Each keyword's topic ids are joined with commas and the trailing comma is removed. For
		/// example, [10, 12] becomes "10,12", which ReadHelpRelation splits back.
		/// </summary>
		void WriteHelpRelation(XmlTextWriter w)
		{
			w.WriteStartElement("help_relation");
			
			foreach (object key in cache.help_relation.Keys)
			{
				w.WriteStartElement("Item");
				w.WriteAttributeString("Key", key.ToString());

				StringBuilder ids = new StringBuilder();

				foreach (object id in ((IList)cache.help_relation[key]))
				{
					ids.Append(id.ToString());
					ids.Append(',');
				}
				
				string idList = ids.ToString();
				string trimmedIdList = idList.Remove(idList.Length - 1, 1);
				
				w.WriteAttributeString("Value", trimmedIdList);
				w.WriteEndElement();
			}

			w.WriteEndElement();
		}

		void WriteHelpKeyword(XmlTextWriter w)
		{
			w.WriteStartElement("help_keyword"); 

			foreach (object key in cache.help_keyword.Keys)
			{
				w.WriteStartElement("Item");
				w.WriteAttributeString("Key", key.ToString());
				w.WriteAttributeString("Value", cache.help_keyword[key].ToString());
				w.WriteEndElement();
			}

			w.WriteEndElement();
		}

		void WriteHelpTopics(XmlTextWriter w)
		{
			w.WriteStartElement("help_topic");

			HelpTopicData t;
			foreach (object key in cache.help_topic.Keys)
			{
				w.WriteStartElement("Item");
				w.WriteAttributeString("Key", key.ToString());

				t = (HelpTopicData)cache.help_topic[key];
				w.WriteAttributeString("Name", t.Name.ToString());
				w.WriteAttributeString("CategoryId", t.CategoryId.ToString());
				// An empty or null Url is omitted, and ReadHelpTopics then leaves it null.
				// Description and Example are child elements, not attributes.
				if( t.Url != null && t.Url.ToString() != String.Empty ) 
				w.WriteAttributeString("Url", t.Url.ToString());
				w.WriteAttributeString("Id", t.Id.ToString());

				w.WriteElementString("Description", t.Description.ToString());
				w.WriteElementString("Example", t.Example.ToString());

				w.WriteEndElement();
			}
			
			w.WriteEndElement();
		}

		/// <summary>
		/// Writes the whole cache as one indented UTF-8 document: header, then categories,
		/// relations, keywords and topics. The writer is closed even when writing fails.
		/// </summary>
		void SaveHelpCacheRaw(Stream stream)
		{
			XmlTextWriter w = null;

			try 
			{
				w = new XmlTextWriter(stream, Encoding.UTF8);
				w.Formatting = Formatting.Indented;
				w.Indentation = 3;
				w.IndentChar = ' ';

				// write definition
				w.WriteStartDocument();
				w.WriteStartElement("DatabaseHelpCache");

				WriteCacheInfo(w);
				WriteHelpCategories(w);
				WriteHelpRelation(w);
				WriteHelpKeyword(w);
				WriteHelpTopics(w);

				w.WriteEndElement();
			}
			finally
			{
				if ( w != null )
					w.Close();
			}
		}

		#region HelpCache loading methods

		/// <summary>
		/// Entered on the section's start element. Walks nodes until the section's end element,
		/// parsing each Item's attributes into the table.
		/// </summary>
		private void ReadHelpCategories(XmlTextReader r) 
		{
			if (cache.help_category == null)
				cache.help_category = new Hashtable();

			do 
			{
				// After an Item is parsed, the reader sits on one of its attributes, not an
				// element, so the next pass takes this branch and moves on.
				if (r.NodeType != XmlNodeType.Element || r.Name != "Item") 
				{
					r.Read();
					if (r.NodeType == XmlNodeType.EndElement && r.Name == "help_categories")
						break;
					continue;
				}

				// ReadAttributeValue steps into the attribute's text node. Value still returns the
				// same text.
				r.MoveToAttribute("Key");
				r.ReadAttributeValue();
				int key = Int32.Parse(r.Value);

				object name = null;
				object id = null;
				// Url defaults to an empty string rather than null, and an empty ParentId leaves
				// the parent null.
				object url = String.Empty;
				object parentId = null;

				if (r.MoveToAttribute("Name")) 
				{
					name = r.Value;
				}
				if (r.MoveToAttribute("Url")) 
				{
					url = r.Value;
				}
				if (r.MoveToAttribute("ParentId") && r.Value.Length > 0) 
				{
					parentId = Int32.Parse(r.Value);
				}
				if (r.MoveToAttribute("Id")) 
				{
					id = Int32.Parse(r.Value);
				}

				cache.help_category[key] = (new HelpCategoryData(name, url, id, parentId));
			}
			while (!r.EOF);
		}

		private void ReadHelpRelation(XmlTextReader r)
		{
			if ( cache.help_relation == null )
				cache.help_relation = new Hashtable();

			do 
			{
				if ( r.NodeType != XmlNodeType.Element || r.Name != "Item") 
				{
					r.Read();
					if (r.NodeType == XmlNodeType.EndElement && r.Name == "help_relation")
						break;
					continue;
				}

				int key = -1;
				ArrayList value = null;

				// A missing Key stores the entry under -1. A missing Value stores a null list.
				if (r.MoveToAttribute("Key")) 
				{
					r.ReadAttributeValue();
					key = Int32.Parse(r.Value);
				}
				if (r.MoveToAttribute("Value")) 
				{
					string[] ids = r.Value.Split(',');
					value = new ArrayList();
					foreach ( string id in ids )
					{
						value.Add( UInt64.Parse(id) );
					}
				}

				cache.help_relation[key] = value;
			}
			while (!r.EOF);
		}

		private void ReadHelpKeywords(XmlTextReader r) 
		{
			if ( cache.help_keyword == null )
				cache.help_keyword = new Hashtable();

			do 
			{
				if ( r.NodeType != XmlNodeType.Element || r.Name != "Item") 
				{
					r.Read();
					if (r.NodeType == XmlNodeType.EndElement && r.Name == "help_keyword")
						break;
					continue;
				}
				
				// A missing Key stores the entry under the empty string.
				string key = String.Empty;
				object value = null;

				if (r.MoveToAttribute("Key")) 
				{
					key = r.Value;
				}
				if (r.MoveToAttribute("Value")) 
				{
					value = Int32.Parse(r.Value);
				}

				cache.help_keyword[key] = value;
			}
			while (!r.EOF);
		}

		private void ReadHelpTopics(XmlTextReader r) 
		{
			if ( cache.help_topic == null )
				cache.help_topic = new Hashtable();

			do 
			{
				if ( r.NodeType != XmlNodeType.Element || r.Name != "Item") 
				{
					r.Read();
					if (r.NodeType == XmlNodeType.EndElement && r.Name == "help_topic")
						break;
					continue;
				}

				int key = -1;
				if (r.MoveToAttribute("Key")) 
				{
					r.ReadAttributeValue();
					key = Int32.Parse(r.Value);
				}
				// Items without a positive Key are skipped. The reader stays on the attribute, so
				// the next pass reads on.
				if (key <= 0)
					continue;

				object name = null;
				object id = null;
				object url = null;
				object categoryId = null;
				object description = null;
				object example = null;

				if (r.MoveToAttribute("Name")) 
				{
					name = r.Value;
				}
				if (r.MoveToAttribute("Url")) 
				{
					url = r.Value;
				}
				if (r.MoveToAttribute("CategoryId")) 
				{
					categoryId = Int32.Parse(r.Value);
				}
				if (r.MoveToAttribute("Id")) 
				{
					id = Int32.Parse(r.Value);
				}
				
				// Move to sub-element

				while (!r.EOF) 
				{
					if (r.NodeType == XmlNodeType.Element) 
					{
						switch (r.Name) 
						{
							case "Description":
								description = r.ReadString();
								break;
							case "Example":
								example = r.ReadString();
								break;
						}
					}

					r.Read();
					if (r.NodeType == XmlNodeType.EndElement && r.Name == "Item") 
					{
						break;
					}
				}
			
				cache.help_topic[key] = new HelpTopicData(id, categoryId, url, name, description, example);
			}
			while (!r.EOF);
		}

		/// <summary>
		/// Sends each section element to its reader. A null stream, from a missing file, leaves the
		/// cache untouched. A section absent from the file leaves its table as it was.
		/// </summary>
		private void LoadHelpCacheRaw(Stream stream)
		{
			if ( stream == null )
				return;
			
			XmlTextReader r = null;

			try 
			{
				r = new XmlTextReader(stream);
				r.WhitespaceHandling = WhitespaceHandling.Significant;

				if ( cache == null )
					cache = new DynamicHelpServiceCache();

				while ( !r.EOF )
				{
					if ( r.NodeType == XmlNodeType.Element )
					{
						switch( r.Name )
						{
							case "help_categories":
								ReadHelpCategories(r);
								break;
							case "help_relation":
								ReadHelpRelation(r);
								break;
							case "help_keyword":
								ReadHelpKeywords(r);
								break;
							case "help_topic":
								ReadHelpTopics(r);
								break;
						}
					}
					r.Read();
				}
			}
			finally
			{
				if ( r != null )
					r.Close();
			}
		}
		#endregion
		
		/// <summary>
		/// Returns the header when CacheInfo has both attributes and the format version matches.
		/// Returns null for a missing file, a missing attribute, another format version or a parse
		/// error, which is traced. A file with no CacheInfo element yields a header with default
		/// values.
		/// </summary>
		DynamicHelpServiceCacheInfo GetCacheHeader()
		{
			DynamicHelpServiceCacheInfo cacheHeader = new DynamicHelpServiceCacheInfo();
			// Errors raised while opening the file are not caught here. UpdateHelp catches the
			// DynamicHelpServiceException that OpenHelpCacheFile throws.
			Stream s = OpenHelpCacheFile(FileMode.Open);
			XmlTextReader r = null;

			if ( s != null )
				try
				{
					r = new XmlTextReader(s);
					r.WhitespaceHandling = WhitespaceHandling.Significant;

					while ( !r.EOF ) 
					{
						if ( r.NodeType == XmlNodeType.Element && r.Name == "CacheInfo" )
						{
							if ( !r.MoveToAttribute("ServerVersion") )
								return null;
							cacheHeader.ServerVersion = Int32.Parse(r.Value);
							if ( !r.MoveToAttribute("FormatVersion") )
								return null;
							if ( HELP_CACHE_FORMAT_VERSION != r.Value ) 
								return null;
							break;
						}
						r.Read();
					}

					return cacheHeader;
				}
				catch (Exception e)
				{
					Tracer.WriteException( e );
				}
				finally
				{
					if (r != null)
						r.Close();
				}

			return null;
		}
		
		/// <summary>
		/// Builds the path as application data, then the configured folder, then the cache file
		/// name. Returns null when opening a file that does not exist; Create mode creates or
		/// truncates the file. Any failure is rethrown as DynamicHelpServiceException.
		/// </summary>
		Stream OpenHelpCacheFile(FileMode mode)
		{
			try 
			{
				string cachedir = ServiceManager.Globals[ConfigRes.ConfigFolder] as string;

				if ( cachedir == null )
					throw new DynamicHelpServiceException("Set ConfigFolder value");

				cachedir = System.IO.Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), cachedir);

				string cacheFile = System.IO.Path.Combine(
					cachedir, HELP_CACHE_FILE);

				if ( File.Exists(cacheFile) || mode == FileMode.Create )
				{
					return new FileStream(cacheFile, mode, FileAccess.ReadWrite);
				}
			}
			catch ( Exception e ) 
			{
				DynamicHelpServiceException se = null;
				if ( e is DynamicHelpServiceException )
					se = e as DynamicHelpServiceException;
				else 
					se = new DynamicHelpServiceException("Database help cache accessing error");
				if ( se != null )
					throw se;
			}
			return null;
		}

		/// <summary>
		/// Writes the current in-memory cache to the file, replacing its previous contents.
		/// </summary>
		void InvalidateHelpCache()
		{
			using ( Stream s = OpenHelpCacheFile(FileMode.Create) )
			{
				SaveHelpCacheRaw(s);
			}
		}
		/// <summary>
		/// Loads the file into the cache. Malformed XML is traced and drops the cache. A missing
		/// file gives a null stream, which both the using statement and LoadHelpCacheRaw accept.
		/// </summary>
		void LoadHelpCache()
		{
			try 
			{
				using ( Stream s = OpenHelpCacheFile(FileMode.Open) )
				{
					LoadHelpCacheRaw(s);
				}
			}
			catch ( XmlException e ) 
			{
				ServiceManager.TraceException(null, e);
				cache = null;
			}
		}

		#endregion
	}

}
