using System.IO;
using System.Xml;

namespace JallaRel.DbTools.CodeTemplates
{
	/// <summary>
	/// A .snippet file in the code template tree: holds its CodeTemplate, enters its shortcut in the
	/// hierarchy, and keeps its header in the SnippetsIndex.xml cache.
	/// </summary>
	internal class CodeTemplateNode : FileItem
	{
		private CodeTemplate template;

		public CodeTemplateNode(string path) : base(path, 0)
		{
			this.template = new CodeTemplate(path);
		}

		public CodeTemplate Template { get { return this.template; } }

		public override string ToString()
		{
			return this.template.Title;
		}

		/// <summary>Loads the whole template (the preview shows its code) and tells whether it parsed.</summary>
		public bool IsTemplateValid()
		{
			this.template.Load(false);
			return this.template.IsValid;
		}

		/// <summary>Loads the template from its file and enters its shortcut.</summary>
		public void ReadFile(bool headerOnly)
		{
			this.template.Load(headerOnly);
			if (this.template.IsValid)
				((CodeTemplateHierarchy)ParentHierarchy).AddToShortcuts(this.template);
		}

		/// <summary>Marks the node missing (overlay 215, as CodeTemplateCollection.CheckExists does) when its file is gone.</summary>
		public void UpdateDependencyNode()
		{
			this.overlayIndex = Exists ? -1 : 215;
			ParentHierarchy.UpdateNodeStatus(this);
		}

		/// <summary>Reads the header kept in the index; leaves the reader on the FilePath end tag.</summary>
		internal void ReadFromXmlWriter(XmlTextReader reader)
		{
			string title = reader.GetAttribute("Title");
			string shortcut = reader.GetAttribute("Shortcut");
			string description = reader.GetAttribute("Description");
			reader.Read();
			if (reader.Name != "FilePath")
				throw new System.Exception("Invalid XML file data");
			// A relative FilePath relies on the current directory that ReadIndexFile sets.
			this.Path = System.IO.Path.GetFullPath(reader.ReadString());
			this.Name = System.IO.Path.GetFileName(this.Path);
			this.template = new CodeTemplate(this.Path);
			this.template.Title = title;
			this.template.Shortcut = shortcut;
			this.template.Description = description;
			((CodeTemplateHierarchy)ParentHierarchy).AddToShortcuts(this.template);
		}

		internal void WriteToXmlWriter(XmlTextWriter writer)
		{
			writer.WriteStartElement("CodeSnippet");
			writer.WriteAttributeString("Title", this.template.Title);
			writer.WriteAttributeString("Shortcut", this.template.Shortcut);
			writer.WriteAttributeString("Description", this.template.Description);
			writer.WriteStartElement("FilePath");
			writer.WriteString(((CodeTemplateHierarchy)ParentHierarchy).GetReleativePath(this.Path));
			writer.WriteFullEndElement();
			writer.WriteFullEndElement();
		}
	}
}
