/*
 * Describes where a debug stop is: the unit's name, owner, namespace and kind, the document
 * moniker shown for it, and the current statement row. The moniker follows document renames.
 */
using System;
using System.Drawing;

using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects.Oracle;

namespace JallaRel.DbTools.Debugging.Oracle
{		
	public class OracleDocumentContext:IDocumentContext
	{
        #region Private Fields

        private Rectangle startToken;
		private Rectangle currentToken;
		private string document;
		private Guid provider;
		private string unitName;
		private string unitOwner;
		private NameSpace nameSpace;
		private LibunitType libunitType;

		#endregion

		/// <summary>
		/// Binds the context to a document moniker and the Oracle provider; the four-argument form
		/// leaves both unset.
		/// </summary>
		public OracleDocumentContext(string name, string owner, NameSpace nameSpace, LibunitType libunitType, string document)
			:this(name, owner, nameSpace, libunitType)
		{
			this.document = document;
			this.provider = OracleProviderModule.Instance.Guid;
		}

		public OracleDocumentContext(string name, string owner, NameSpace nameSpace, LibunitType libunitType)
		{
			unitName = name; 
			unitOwner = owner; 
			this.nameSpace = nameSpace;
			this.LibunitType = libunitType;
			// Subscribed so DocumentSaved can follow renames of the bound document.
			ServiceManager.Documents.DocumentSaved+=new DocumentSavedEventHandler(this.DocumentSaved);
		}

		#region Implementation of IDocumentContext

		/// <summary>
		/// The source code range
		/// </summary>
		public Rectangle SourceRange
		{
			get {return startToken;}
		}

		/// <summary>
		/// The current point of execution
		/// </summary>
		public Rectangle StatementRange
		{
			get {return currentToken;}
		}

		public string UnitName
		{
			get {return unitName;}
			set {unitName = value;}
		}

		public string UnitOwner
		{
			get {return unitOwner;}
			set {unitOwner = value;}
		}

		public NameSpace NameSpace
		{
			get {return nameSpace;}
			set {nameSpace = value;}
		}

		public LibunitType LibunitType
		{
			get {return libunitType;}
			set {libunitType = value;}
		}

		public int CurrentLine
		{
			set {currentToken.Y = value-1;}
		}

		public string Document
		{
			get {return document;}
		}

		public Guid Provider
		{
			get {return provider;}
		}

		#endregion

		private void DocumentSaved(object sender, DocumentSavedEventArgs e)
		{
			// Only a context whose moniker equals the old one is updated.
			if(document==e.OldMoniker)
			{
				document = e.NewMoniker;
			}
		}
	}
}
