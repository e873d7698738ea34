/*
 * Loads and saves SQL code templates stored as code-snippet XML files, and exposes them through
 * the editor's snippet interfaces. CodeTemplate holds the header fields, the snippet types, one
 * declaration of literals and the code text. Load fills these from the file named by Path with a
 * forward-only XmlTextReader, either the header only or in full, and remembers which part it has
 * read. CodeTemplateParameter holds one literal, and CodeTemplateParameterCollection is both the
 * declaration and its list of literals. Save writes the same layout back in a fixed element order.
 * Many snippet interface members return null or ignore assignments.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Text;

using VelneNo.Syntax;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Utils.Xml;


namespace JallaRel.DbTools.CodeTemplates
{
  /// <summary>
  /// CodeTemplates parameter collection
  /// </summary>
  internal class CodeTemplateParameterCollection: CollectionBase, ICodeSnippetLiterals,ICodeSnippetDeclaration
  {
    
    /// <summary>
    /// Adds a CodeTemplate parameter to collection.
    /// </summary>
    /// <param name="item">CodeTemplateParameter object.</param>
    /// <returns>Index into collection where new parameter is stored.</returns>
    public int Add(CodeTemplateParameter item)
    {
      // Access to InnerList is locked on List.SyncRoot so that adds, inserts and indexed reads
      // from different threads do not interleave; the returned value is the new item's index.
      int res;
      lock (List.SyncRoot)
      {
        res = InnerList.Add(item);
      }
      return res;
    }
    
    /// <summary>
    /// Returns CodeTemplate parameter object at specified position.
    /// </summary>
    /// <param name="index">Index of CodeTemplateParamterer to be returned.</param>
    /// <returns>CodeTemplateParameter object with associated index.</returns>
    [Browsable(false)]
    public ICodeSnippetLiteral this[int index]
    {
      get
      {
        ICodeSnippetLiteral result;
        lock (List.SyncRoot) 
        {
          // The cast means any stored item that is not a CodeTemplateParameter throws
          // InvalidCastException here; the parameter is handed out through its ICodeSnippetLiteral
          // interface.
          result = (CodeTemplateParameter)InnerList[index];
        }
        return result;
      }
    }

    public void AddRange(CodeTemplateParameterCollection parameterCollection)
    {
      lock (List.SyncRoot)
      {
        // The other collection is enumerated as an ICollection, so its items are appended in order
        // and the same parameter object references end up in both collections.
        InnerList.AddRange(parameterCollection);
      }
    }

    /// <summary>
    /// Each collection owns a separate object list, returned by Objects; nothing in this class adds
    /// to it.
    /// </summary>
    private CodeSnippetObjects objects = new CodeSnippetObjects();
    
    #region ICodeSnippetLiterals Members

    public ICodeSnippetLiteral AddLiteral()
    {
      // Add returns the index of the new parameter, which is then read back from InnerList; that
      // read happens outside the lock that Add takes.
      return (ICodeSnippetLiteral)InnerList[Add(new CodeTemplateParameter())];
    }

    public ICodeSnippetLiteral InsertLiteral(int index)
    {
      ICodeSnippetLiteral result;
      lock (List.SyncRoot)
      {
        // Insert and read share one lock, so the returned literal is the one just placed at index;
        // an index below zero or above Count makes Insert throw ArgumentOutOfRangeException.
        InnerList.Insert(index, new CodeTemplateParameter());
        result = (ICodeSnippetLiteral)InnerList[index];
      }
      return result;
    }

    [Browsable(false)]
    public ICodeSnippetLiterals Literals
    {
      // The collection acts as its own literal list, so a declaration and its literals are the
      // same object.
      get { return this; }
    }

    [Browsable(false)]
    public ICodeSnippetObjects Objects
    {
      get { return objects; }
    }

    #endregion
  }

  /// <summary>
  /// Representation of one parameter in code template.
  /// </summary>
  internal class CodeTemplateParameter: ICodeSnippetLiteral
    {
    #region Private Members
    private string id;
    private string defaultVal;
    private string type;
    private string toolTip;
    private string function;
    /// <summary>
    /// Literals start out editable; Load sets this from the Editable attribute and Save writes that
    /// attribute only when the value is false.
    /// </summary>
    private bool editable = true;
    
    #endregion

    #region Properties
    /// <summary>
    /// ID properyty.
    /// </summary>
    public string ID
    {
      get
      {
        return id;
      }
      set
      {
        id = value;
      }
    }
    /// <summary>
    /// Default property.
    /// </summary>
    public string Default
    {
      get
      {
        return defaultVal;
      }
      set
      {
        defaultVal = value;
      }
    }

    /// <summary>
    /// Type property.
    /// </summary>
    public string Type
    {
      get
      {
        return type;
      }
      set
      {
        type = value;
      }
    }

    /// <summary>
    /// ToolTip property.
    /// </summary>
    public string ToolTip
    {
      get { return toolTip;  }
      set { toolTip = value; }
    }

    /// <summary>
    /// Function property.
    /// </summary>
    public string Function
    {
      get { return function;  }
      set { function = value; }
    }


    /// <summary>
    /// Parameter is not editable if equals false.
    /// </summary>
    public bool Editable
    {
      get { return editable;  }
      set { editable = value; }
    }
    #endregion
  }

  /// <summary>
  /// Representation of Code Templates
  /// </summary>
  internal class CodeTemplate : ICodeSnippetHeader, ICodeSnippetCode, ICodeSnippetMember, ICodeSnippet, ICodeTemplate
  {
    #region XML

    /// <summary>
    /// Extension of the file is not '.snippet' or file path not found.
    /// </summary>
    public const string Can_Not_Load = "Load: File does not Exist.";
    /// <summary>
    /// In loaded XML file is wrong root element.
    /// </summary>
    public const string XML_Root = "First Root element must be 'CodeSnippets'.";
    /// <summary>
    /// In loaded XML file is wrong CodeSnippet element.
    /// </summary>
    public const string XML_CodeSnippet = "Element must be 'CodeSnippet'.";
    /// <summary>
    /// 'Format' attribute while loading is missing.
    /// </summary>
    public const string XML_Format = "Element 'CodeSnippet' must contain attribute 'Format'.";
    /// <summary>
    /// Wrong element 'Header' while loading is missing.
    /// </summary>
    public const string XML_Header = "Element must be 'Header'.";
    /// <summary>
    /// Element 'Title' in 'Header' found more than once.
    /// </summary>
    public const string XML_Title_One = "Element 'Title' must be the only one.";
    /// <summary>
    /// In element SnippetTypes something is wrong.
    /// </summary>
    public const string XML_SnippetTypes_Error = "Format error in element SnippetTypes.";
    /// <summary>
    /// In element SnippetType 'Expansion' or 'Refactoring' or 'SurroundsWith' was not found.
    /// </summary>
    public const string XML_SnippetType = "Loading error.There is bad data in 'SnippetType' element.";
    /// <summary>
    /// Wrong Format in the Header element.
    /// </summary>
    public const string XML_Header_Format = "Wrong Header format.";
    /// <summary>
    /// 'Snippet' element was not found.
    /// </summary>
    public const string XML_Snippet = "After 'Header' element 'Snippet' is required.";
    /// <summary>
    /// In element 'Declarations' element is not of type 'Literal'.
    /// </summary>
    public const string XML_Literal = "Loading error: 'Literal' element has wrong subelement.";
    /// <summary>
    /// In element 'Declarations' element is not of type 'Literal'.
    /// </summary>
    public const string XML_No_Literal = "If 'Declarations' element was declaration there shoud be 'Literal' element.";
    /// <summary>
    /// XML Code element does not have Language attribute.
    /// </summary>
    public const string XML_Language = "Code element shoud have 'Language' attribute.";
    /// <summary>
    /// Invalid value in XML Code Language attribute.
    /// </summary>
    public const string XML_Language_Bad = "Bad dataColumnValue of Language attribute.";
    /// <summary>
    /// Unexpected the XML Snippet element.
    /// </summary>
    public const string XML_Snippet_Format = "In 'Snippet' element can de only 'Declarations' and 'Code' elements.";
    /// <summary>
    /// XML reading Invalid Format.
    /// </summary>
    public const string XML_Required = "XML reading: 'Format' attribute,'Code' element and 'Title' are required.";

    /// <summary>
    /// ID empty while loading.
    /// </summary>
    public const string XML_ID = "XML reading: Id does not exist in Literal element.";    

    /// <summary>
    /// Something is invalid before saving.
    /// </summary>
    public const string XML_Data_Save = "XML saving: not enough data for successful saving.";    
    
    /// <summary>
    /// ID empty while saving.
    /// </summary>
    public const string XML_NO_ID = "XML saving: ID does not exict in Literal element.";    

    
    #endregion

    #region Private Members
    private string format;
    private string title;
    private string author;
    private string description;
    private string helpUrl;
    private string shortcut;
    /// <summary>
    /// Header and body state filled by Load and written by Save; Load replaces snippetTypes on each
    /// SnippetTypes element, while declarations is cleared and rebuilt in place.
    /// </summary>
    private CodeSnippetTypes snippetTypes = new CodeSnippetTypes();
    private CodeSnippetDeclarations declarations = new CodeSnippetDeclarations();
    private string code;
    private string path;
    private string codeTemplateName;
    /// <summary>
    /// -1 means no index was read; Save writes the Icon element only when both indices differ from
    /// -1.
    /// </summary>
    private int largeIconIndex = -1;
    private int smallIconIndex = -1;
    /// <summary>
    /// Cleared at the start of each load attempt and set to true only in Load's catch block, so it
    /// records that the last load failed; IsValid reports its negation.
    /// </summary>
    private bool isValid;    
    /// <summary>
    /// These flags record which parts of the file have been read so that repeated Load calls return
    /// at once; a successful full load sets both.
    /// </summary>
    private bool loadedHeader;
    private bool loadedContent;
    #endregion

    #region Constructor
    /// <summary>
    /// CodeTemplate parametrized Constructor. Initialises path and title of CodeTemplate.
    /// </summary>
    /// <param name="filePath">Path to the XML file representing Code Template.</param>
    public CodeTemplate(string filePath)
    {
      // Setting Path also sets Name to the file name without its extension, so a template at
      // templates/select.snippet gets Name and default Title "select" until a Title element
      // replaces it.
      this.Path = filePath;
      this.title = this.Name;
    }
    #endregion
    
    #region Properties

    /// <summary>
    /// Large icon index.
    /// </summary>
    [Browsable(false)]
    public int LargeIconIndex
    {
      get { return largeIconIndex; }
    }

    /// <summary>
    /// Small icon index.
    /// </summary>
    [Browsable(false)]
    public int SmallIconIndex
    {
      get { return smallIconIndex;  }
    }

    /// <summary>
    /// Template path
    /// </summary>
    [Browsable(true)]
    public string Path
    {
        get { return path; }
        set
        {
          path = value;
          // Each change of path renames the template; GetFileNameWithoutExtension returns null for
          // a null path.
          this.Name = System.IO.Path.GetFileNameWithoutExtension(path);
        }
    }

    /// <summary>
    /// Template name
    /// </summary>
    [Browsable(false)]
    public string Name
    {
        get { return this.codeTemplateName;  }
        set { this.codeTemplateName = value; }
    }

    /// <summary>
    /// Code Template code.
    /// </summary>
    [Browsable(false)]
    public string Code
    {
      get { return code;  }
      set { code = value; }
    }
    
    /// <summary>
    /// Collection of snippet types.
    /// </summary>
    [Browsable(false)]
    public CodeSnippetTypes CodeTypes
    {
        get { return snippetTypes; }
        set { snippetTypes = value; }
    }
    
    /// <summary>
    /// Checks whether current template is valid. 
    /// </summary>
    [Browsable(false)]
    public bool IsValid
    {
      // True before any load and after a load that succeeded; false after a load attempt that
      // ended in an exception.
      get { return isValid == false; }
    }

    /// <summary>
    /// Format owner property.
    /// </summary>
    [Browsable(false)]
    public string Format
    {
      get { return format; }
      set { format = value; }
    }

    /// <summary>
    /// Title property.
    /// </summary>
    public string Title
    {
      get { return title; }
      set { title = value; }
    }

    /// <summary>
    /// Author property.
    /// </summary>
    [Browsable(false)]
    public string Author
    {
      get { return author;  }
      set { author = value; }
    }
    
    /// <summary>
    /// Description property.
    /// </summary>
    public string Description
    {
      get { return description;  }
      set { description = value; }
    }
    
    /// <summary>
    /// URL property.
    /// </summary>
    [Browsable(false)]
    public string HelpUrl
    {
      get { return helpUrl;  }
      set { helpUrl = value; }
    }

    /// <summary>
    /// Shortcut property.
    /// </summary>
    [Browsable(true)]
    public string Shortcut
    {
      get { return shortcut;  }
      set { shortcut = value; }
    }

    [Browsable(false)]
    string ICodeSnippetCode.Code
    {
      // The explicit ICodeSnippetCode.Code shares the code field with the public Code property.
      get { return code;  }
      set { code = value; }
    }

    #endregion // properties

    #region ToString
    /// <summary>
    /// Returns template title.
    /// </summary>
    /// <returns>The template title.</returns>
    public override string ToString()
    {
      // Title falls back to the file name set in the constructor, so a template that has not been
      // loaded still shows a name.
      return Title;
    }
    #endregion

    #region Load & Save
    /// <summary>
    /// Loads code template data from XML file.
    /// </summary>
    public void Load(bool headerOnly)
    {
      // A header-only request is satisfied by an earlier header or full load; a full request runs
      // again until a full load has succeeded, re-reading the header on the way.
      if ((headerOnly && loadedHeader) || (!headerOnly && loadedContent))
      {
        return;
      }

      // Cleared before parsing so that only a failure in this attempt leaves the failure flag set.
      isValid = false;
      XmlTextReader xmlReader = null;
      try
      {
        // The extension check is an exact, case-sensitive comparison, so a file ending in .SNIPPET
        // is rejected in the same way as a missing file.
        if (!File.Exists(this.Path) || System.IO.Path.GetExtension(this.Path) != ".snippet")
        {
          throw new ArgumentException(Can_Not_Load, Path);
        }
        xmlReader = new XmlTextReader(this.path);
        // With no resolver, external DTDs or entities are not fetched; skipping whitespace nodes
        // lets each Read land on the next element or end tag that the name checks below expect.
        xmlReader.XmlResolver = null;
        xmlReader.Normalization = false;
        xmlReader.WhitespaceHandling = WhitespaceHandling.None;
        
        // MoveToContent steps over the XML declaration and any comments so that the root element
        // can be checked by name.
        xmlReader.MoveToContent();
        if (xmlReader.Name != "CodeSnippets")
        {
          throw new ArgumentException(XML_Root);
        }

        // After each Read the reader must sit on the next expected element; a comment or
        // processing instruction in that place fails the name check.
        xmlReader.Read();
        if (xmlReader.Name != "CodeSnippet")
        {
          throw new ArgumentException(XML_CodeSnippet);
        }

        if (xmlReader.GetAttribute("Format") == null)
        {
          throw new ArgumentException(XML_Format);
        }

        // Format is only checked for presence here; its value is not interpreted, and emptiness is
        // tested after the whole file is read.
        format = xmlReader.GetAttribute("Format");
        xmlReader.Read();
        if (xmlReader.Name != "Header")
        {
          throw new ArgumentException(XML_Header);
        }
        xmlReader.Read();


        // Header children may come in any order; the loop runs until the first end tag, normally
        // </Header>, and each case leaves the reader on the node after the element it handled.
        while (xmlReader.Name != "Header" && xmlReader.NodeType != XmlNodeType.EndElement)
        {
          // Nodes other than elements, such as comments or text, are stepped over with a single
          // Read.
          if (xmlReader.NodeType == XmlNodeType.Element)
          {
            switch (xmlReader.Name)
            {
              case "Title":
                // ReadElementString returns the element's text and moves past its end tag; an
                // element with child elements makes it throw, which ends the load through the
                // catch block.
                this.title = xmlReader.ReadElementString();
                break;
              case "Author":
                this.author = xmlReader.ReadElementString();
                break;
              case "Description":
                this.description = xmlReader.ReadElementString();
                break;
              case "HelpUrl":
                helpUrl = xmlReader.ReadElementString();
                break;
              case "Shortcut":
                this.shortcut = xmlReader.ReadElementString();
                break;
              case "SnippetTypes":
                this.snippetTypes = new CodeSnippetTypes();
                xmlReader.Read();

                while (xmlReader.Name != "SnippetTypes" && xmlReader.NodeType != XmlNodeType.EndElement)
                {
                  if (xmlReader.Name != "SnippetType")
                  {
                    // Any child other than SnippetType, including a stray text node, aborts the
                    // load with that child's name as the parameter name.
                    throw new ArgumentException(XML_SnippetTypes_Error, xmlReader.Name);
                  }
                  switch (xmlReader.ReadElementString())
                  {
                    case "Expansion":
                      // Types read from the file are appended to a list that is renewed when
                      // SnippetTypes is reached, so a repeated load does not duplicate them.
                      this.snippetTypes.Add(CreateSnippetType(SnippetType.Expansion));
                      break;
                    case "SurroundsWith":
                      this.snippetTypes.Add(CreateSnippetType(SnippetType.SurroundsWith));
                      break;
                    case "Refactoring":
                      this.snippetTypes.Add(CreateSnippetType(SnippetType.Refactoring));
                      break;
                    default:
                      throw new ArgumentException(XML_SnippetType, xmlReader.ReadElementString());
                  }
                  // ReadElementString has already moved to the next node, so an extra Read is done
                  // only when that node is neither an element nor the closing tag.
                  if (xmlReader.Name != "SnippetTypes" && xmlReader.NodeType != XmlNodeType.Element && xmlReader.NodeType != XmlNodeType.EndElement)
                  {
                    xmlReader.Read();
                  }
                }

                // Steps past </SnippetTypes> so that the outer loop continues with the next header
                // element.
                xmlReader.Read();
                break;
              case "Icon":

                xmlReader.Read();
                while (xmlReader.Name != "Icon" && xmlReader.NodeType != XmlNodeType.EndElement)
                {
                  switch (xmlReader.Name)
                  {
                    case "Large":
                      // Convert.ToInt32 throws on text that is not a whole number, so a malformed
                      // index makes the whole load fail.
                      this.largeIconIndex = Convert.ToInt32(xmlReader.ReadElementString());
                      break;
                    case "Small":
                      this.smallIconIndex = Convert.ToInt32(xmlReader.ReadElementString());
                      break;
                    default:
                      throw new ArgumentException(XML_SnippetTypes_Error,xmlReader.Name);
                  }
                  if (xmlReader.Name != "Icon" && xmlReader.NodeType != XmlNodeType.Element && xmlReader.NodeType != XmlNodeType.EndElement)
                  {
                    xmlReader.Read();
                  }
                }
                xmlReader.Read();
                break;
              default:
                // An unknown header element aborts the load, so a file with extra header elements
                // is never accepted.
                throw new ArgumentException(XML_Header_Format, xmlReader.Name);
            }
          }
          else
          {
            xmlReader.Read();
          }
        }
        

        // Steps past </Header>; the header counts as loaded only after the whole Header element
        // has been read.
        xmlReader.Read();

        loadedHeader = true;

        if (headerOnly)
        {
          // Returning inside try still runs finally, which closes the reader; the Snippet part
          // stays unread and loadedContent is left unchanged.
          return;
        }

        if (xmlReader.Name != "Snippet")
        {
          throw new ArgumentException(XML_Snippet);
        }
        // Moves onto the first child of Snippet. Only Declarations and Code are accepted, and the
        // loop stops at the </Code> end tag that the Code case leaves, so Declarations must come
        // before Code to be read.
        xmlReader.Read(); 
        
        // Loading Data from Snippet element.
        while (xmlReader.Name != "Snippet"&&xmlReader.NodeType != XmlNodeType.EndElement)
        {
          switch (xmlReader.Name)
          {
            case "Declarations":
              xmlReader.Read();
              
              // Each Declarations element starts from an empty list holding one new declaration,
              // so literals from an earlier load are dropped and all literals go into
              // declarations[0].
              if (declarations.Count != 0)
              {
                declarations.Clear();
              }
              declarations.AddDeclaration();
              
              while(xmlReader.Name!="Declarations"&&xmlReader.NodeType!=XmlNodeType.EndElement)
              {
                if (xmlReader.Name == "Literal")
                {
                  CodeTemplateParameter temp = new CodeTemplateParameter();                  
                  // A Literal with no attributes is editable. If it has attributes but no Editable
                  // attribute, GetAttribute gives null, which Convert.ToBoolean turns into false;
                  // a value other than true or false throws.
                  if (!xmlReader.HasAttributes)
                  {
                    temp.Editable = true;
                  }
                  else
                  {
                    temp.Editable = Convert.ToBoolean(xmlReader.GetAttribute("Editable"));                    
                  }
                  xmlReader.Read();
                  while (xmlReader.Name != "Literal" && xmlReader.NodeType != XmlNodeType.EndElement||xmlReader.EOF)
                  {
                    switch (xmlReader.Name)
                    {
                      case "ID":
                        // Each child is read with ReadElementString, which leaves the reader on
                        // the next child or on </Literal>; a repeated child overwrites the earlier
                        // value.
                        temp.ID = xmlReader.ReadElementString();
                        break;
                      case "Type":
                        temp.Type = xmlReader.ReadElementString();
                        break;
                      case "ToolTip":
                        temp.ToolTip = xmlReader.ReadElementString();
                        break;
                      case "Default":
                        temp.Default = xmlReader.ReadElementString();
                        break;
                      case "Function":
                        temp.Function = xmlReader.ReadElementString();
                        break;
                      default:
                        throw new ArgumentException(XML_Literal, xmlReader.Name);
                    }
                  }
                  // The literal is added even without an ID; the ID check runs only after the
                  // whole file has been read.
                  declarations[0].Literals.Add(temp);
                }
                else
                {
                  throw new ArgumentException(XML_No_Literal);
                }
                // Steps past </Literal> to the next Literal or to </Declarations>.
                xmlReader.Read();                
              }
              // Steps past </Declarations> to the next Snippet child.
              xmlReader.Read();
              break;
            case "Code":
              if (!xmlReader.HasAttributes)
              {
                throw new ArgumentException(XML_Language);
              }
              // The Language value is compared ignoring case, so "sql (jallarel)" is accepted; any
              // other language aborts the load.
              if (String.Compare(xmlReader.GetAttribute("Language"), "SQL (JallaRel)", true) != 0)
              {
                throw new ArgumentException(XML_Language_Bad, xmlReader.GetAttribute("Language").ToLower());
              }
              // Read moves into the Code element and MoveToContent lands on its text or CDATA
              // node, whose Value becomes the code; the next Read leaves the reader on </Code>,
              // which ends the loop.
              xmlReader.Read();
              xmlReader.MoveToContent();
              code = xmlReader.Value;
              xmlReader.Read();
              break;
            default:
              throw new ArgumentException(XML_Snippet_Format,xmlReader.Name);
          }
        }

        // Steps from </Code> to </Snippet>; the two ReadEndElement calls then consume </Snippet>
        // and </CodeSnippet>, and any other node there throws an XmlException that the catch block
        // handles.
        xmlReader.Read();
        xmlReader.ReadEndElement();
        xmlReader.ReadEndElement();
        // A missing or empty Format, Code or Title makes the load fail; Title is empty here only
        // if the file gave an empty Title element, since it otherwise holds the file name.
        if (format == null || code == null || title == null || format == "" || code == "" || title == "")
        {
          throw new ArgumentException(XML_Required);
        }

        // Every literal must have had an ID element; a single missing ID fails the load even
        // though the literal is already in the list.
        if (declarations.Count > 0)
        {
          for (int i = 0; i < declarations[0].Literals.Count; i++)
          {
            if (declarations[0].Literals[i].ID == null)
            {
              throw new ArgumentException(XML_ID);
            }
          }
        }
        

        // Only a load that reaches this point marks the content as read, so later full loads
        // return at once.
        loadedContent = true;
      }
      catch (Exception e)
      {
        // A failed load is not rethrown: the code is emptied, the failure flag is set and the
        // exception is traced, while fields read before the failure keep their new values.
        code = "";
        isValid = true;
        string errMessage = e.Message;
        if (e is ArgumentException && ((ArgumentException)e).ParamName != null)
        {
          errMessage += " " + ((ArgumentException)e).ParamName;
        }
        Tracer.WriteException(e);        
      }
      finally
      {
        if (xmlReader != null)
        {
          // Closing in finally releases the file after success, after failure and after the
          // header-only return.
          xmlReader.Close();
        }
      }
    }

    /// <summary>
    /// Wraps an enum value in a new CodeSnippetType so that it can be added to the snippetTypes
    /// list.
    /// </summary>
    private static CodeSnippetType CreateSnippetType(SnippetType snippetType)
    {
      CodeSnippetType result = new CodeSnippetType();
      result.SnippetType = snippetType;
      return result;
    }
    
    private void Save(string filePath)
    {
      XmlTextWriter xmlWriter = null;
      try
      {
        // Save applies the same required-field and literal ID rules as Load, but does so before
        // the file is created, so data that fails them leaves any existing file untouched.
        if (format == null || code == null || title == null || format == "" || code == "" || title == "")
        {
          throw new ArgumentException(XML_Data_Save);
        }

        if (declarations.Count > 0)
        {
          for (int i = 0; i < declarations[0].Literals.Count; i++)
          {
            if (declarations[0].Literals[i].ID == null)
            {
              throw new ArgumentException(XML_NO_ID);
            }
          }
        }

        // The writer overwrites filePath with UTF-8 text; header elements are written in a fixed
        // order, and optional ones are left out when null.
        xmlWriter = new XmlTextWriter(filePath, Encoding.UTF8);
        xmlWriter.Formatting = Formatting.Indented;
        xmlWriter.WriteStartDocument();
        xmlWriter.WriteStartElement("CodeSnippets");
        // The root carries the code-snippet schema namespace as a plain xmlns attribute.
        xmlWriter.WriteAttributeString("xmlns", "http://schemas.microsoft.com/VisualStudio/2005/CodeSnippet");
        xmlWriter.WriteStartElement("CodeSnippet");
        xmlWriter.WriteAttributeString("Format", format);
        xmlWriter.WriteStartElement("Header");
        xmlWriter.WriteElementString("Title", title);
        if (shortcut != null)
        {
          xmlWriter.WriteElementString("Shortcut", shortcut);
        }
        if (description != null)
        {
          xmlWriter.WriteElementString("Description", description);
        }
        if (author != null)
        {
          xmlWriter.WriteElementString("Author", author);
        }
        if (helpUrl != null)
        {
          xmlWriter.WriteElementString("HelpUrl", helpUrl);
        }
        if (snippetTypes.Count > 0)
        {
          xmlWriter.WriteStartElement("SnippetTypes");
          
          // Each stored type becomes one SnippetType element holding the name that Load accepts
          // for it.
          foreach (CodeSnippetType item in snippetTypes)
          {
            if (item.SnippetType == SnippetType.Expansion)
            {
              xmlWriter.WriteElementString("SnippetType", "Expansion");
            }
            if (item.SnippetType == SnippetType.Refactoring)
            {
              xmlWriter.WriteElementString("SnippetType", "Refactoring");
            }
            if (item.SnippetType == SnippetType.SurroundsWith)
            {
              xmlWriter.WriteElementString("SnippetType", "SurroundsWith");
            }
          }

          xmlWriter.WriteEndElement();
        }
        // Icon is written only when both indices are set; if only one is set, neither is written.
        if (this.largeIconIndex != -1 && this.smallIconIndex != -1)
        {
          xmlWriter.WriteStartElement("Icon");
          xmlWriter.WriteElementString("Large", this.largeIconIndex.ToString());
          xmlWriter.WriteElementString("Small", this.smallIconIndex.ToString());
          xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement("Snippet");
        #region Declarations
        if (declarations.Count > 0 && declarations[0].Literals.Count > 0)
        {
          // The declaration is cast back to CodeTemplateParameterCollection to use its indexer,
          // and Type is read through a further cast to CodeTemplateParameter.
          CodeTemplateParameterCollection temp = (CodeTemplateParameterCollection)declarations[0];
          xmlWriter.WriteStartElement("Declarations");
          
        for (int i = 0; i < temp.Count;i++)
          {
            xmlWriter.WriteStartElement("Literal");
            if (!temp[i].Editable)
            {
              // Only a non-editable literal gets the attribute, which matches Load treating a
              // Literal without attributes as editable.
              xmlWriter.WriteAttributeString("Editable", "false");
            }
            xmlWriter.WriteElementString("ID", temp[i].ID);

            if (temp[i].Default != null)
            {
              xmlWriter.WriteElementString("Default", temp[i].Default);
            }

            if (temp[i].ToolTip != null)
            {
              xmlWriter.WriteElementString("ToolTip", temp[i].ToolTip);
            }

            if (((CodeTemplateParameter)temp[i]).Type != null)
            {
              xmlWriter.WriteElementString("Type", ((CodeTemplateParameter)temp[i]).Type);
            }

            if (temp[i].Function != null)
            {
              xmlWriter.WriteElementString("Function", temp[i].Function);
            }
            xmlWriter.WriteEndElement();
          }

          xmlWriter.WriteEndElement();
        }
        #endregion

        xmlWriter.WriteStartElement("Code");
        xmlWriter.WriteAttributeString("Language", "SQL (JallaRel)");
        // The code goes into a CDATA section, which Load reads back as the first content node of
        // the Code element.
        xmlWriter.WriteCData(code);
        xmlWriter.WriteEndElement(); // Code

        xmlWriter.WriteEndElement(); // Snippet
        xmlWriter.WriteEndElement(); // CodeSnippet;
        xmlWriter.WriteEndElement(); // CodeSnippets
        xmlWriter.WriteEndDocument();
      }
      catch(Exception e)
      {
        Tracer.WriteException(e);
        // Unlike Load, Save rethrows after tracing, so the caller sees the failure.
        throw;
      }
      finally
      {
        if (xmlWriter != null)
        {
          // Flushing and closing in finally releases the file whether or not the writing
          // succeeded.
          xmlWriter.Flush();
          xmlWriter.Close();
        }
      }
    }
    #endregion

    #region ICodeSnippet Members

    public int CompareTo(object obj)
    {
      // Only the same instance compares equal; every other object, including another template with
      // identical content, compares as greater.
      if (obj != this)
      {
        return 1;
      }

      return 0;
    }

    public void Assign(ICodeSnippetHeader source)
    {

    }


    /// <summary>
    /// Snippet Header property. Represents code snippet header with reduced abilities in comparison with Header property. This Code Template is only descendant of ICodeSnippetHeader
    /// </summary>
    [Browsable(false)]
    public ICodeSnippetHeader Header
    {
      // The template is its own header, so Header and the CodeTemplate share all their fields.
      get { return this; }
      set { this.Assign(value); }
    }

    /// <summary>
    /// Type of the ICodeSnippet representation.
    /// </summary>
    [Browsable(false)]
    public ICodeSnippetTypes Types
    {
      // Returns the current list object; Load replaces it when it reads SnippetTypes, so a
      // reference kept from before a load no longer reflects the template.
      get { return this.snippetTypes; }
    }    

    /// <summary>
    /// Declarations of code snippet.
    /// </summary>
    [Browsable(false)]
    public ICodeSnippetDeclarations Declarations
    {
      get 
      {
        return this.declarations; 
      }
    }
    

    [Browsable(false)]
    public ICodeSnippetImports Imports
    {
      get { return null; }
    }

    [Browsable(false)]
    public ICodeSnippetReferences References
    {
      get { return null; }
    }

    #endregion

    #region ICodeSnippetCode Members

    [Browsable(false)]
    ICodeSnippetCode ICodeSnippet.Code
    {
      // The template serves as its own code object, and assigning a different one is ignored.
      get { return this; }
      set { }
    }

    [Browsable(false)]
    public int ImageIndex
    {
      get
      {
        // Every template shows the same image, looked up in the shared repository on each read;
        // assignments are ignored.
        return ServiceManager.ImageRepository.GetImageIndex(ImageConsts.CodeTemplate);
      }
      set { }
    }
    [Browsable(false)]
    public object CustomData
    {
      get
      {
        return null;
      }
      set { }
    }

    [Browsable(false)]
    ICodeSnippets ICodeSnippet.Parent
    {
      get { return null; }
      set { }
    }

    public void Assign(ICodeSnippetCode source)
    {
    }

    [Browsable(false)]
    public string Delimiter
    {
      // Always the default delimiter from SyntaxConsts; assignments are ignored.
      get { return SyntaxConsts.DefaultSnippetDelimiter; }
      set { }
    }

    [Browsable(false)]
    public string Kind
    {
      get { return null; }
      set { }
    }

    /// <summary>
    /// Specifies language of the Code element.
    /// </summary>
    [Browsable(false)]
    public string Language
    {
      // Fixed to the one language that Load accepts and Save writes; assignments are ignored.
      get { return "SQL (JallaRel)"; }
      set { }
    }


    [Browsable(false)]
    public ICodeSnippetMembers Members
    {
      get { return null; }
    }
    #endregion

    #region ICodeSnippetMember Members

    [Browsable(false)]
    ICodeSnippets ICodeSnippetMember.Snippets
    {
      get { return null; }
    }

    [Browsable(false)]
    string ICodeSnippetMember.Name
    {
      get
      {
        // As a member, the template is named by its Title, not by the file-based Name.
        return Title;
      }
      set
      {}
    }

    [Browsable(false)]
    ICodeSnippetMembers ICodeSnippetMember.Parent
    {
      get
      {
        return null;
      }
      set
      {}
    }

    #endregion

  [Browsable(false)]
    public string EditPath
    {
      // Returns a single space whatever Path holds.
      get { return " "; }
    }

    #region ICodeSnippetMember Members


    [Browsable(false)]
    public ICodeSnippetsProvider SnippetsAndMembers
    {
      get 
      {
        return null;
      }
    }
    #endregion
  
  }
}
