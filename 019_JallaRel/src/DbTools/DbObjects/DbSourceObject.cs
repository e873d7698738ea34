/*
 * Models a database object defined by source text, such as a routine. The text is kept in
 * sourceText and checked when it is assigned. Assigning SourceText runs CheckSourceTextHeader,
 * which lexes the header, drops a leading CREATE or CREATE OR REPLACE, and requires the typeLexems
 * keyword sequence. It also reconciles any schema and object names in the text with Owner and
 * Name, allowing changes only while the object is not yet created. Reading SourceText returns the
 * stored text or, when that is empty, what GetSourceText yields. Save runs the DDL from GetDdlText
 * and then calls OnSave.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

using JallaRel.DbTools.Utils;
using JallaRel.Common;

namespace JallaRel.DbTools.DbObjects
{
    public class DbSourceObject : DbObject, IContainerObject
    {
        private string typeName;
        protected bool described;
        protected string[] typeLexems;

        /// <summary>
        /// An empty string means no text is held, so the SourceText getter falls through to
        /// GetSourceText.
        /// </summary>
        protected string sourceText = "";
        protected Hashtable symbols;
        protected Hashtable keywords;
        /// <summary>
        /// Protected and writable, so a subclass can replace the error raised when the header names
        /// a different schema.
        /// </summary>
        protected string noChangeOwnerMessage = ErrorsRes.DbObjectSource_NoChangeDatabase;

        public DbSourceObject( string objectName, string owner,
            IDataConnectionSupport connectionSupport):
            base(objectName, owner, connectionSupport)
        {
        }

        [Browsable(false)]
        public string TypeName
        {
            get {return typeName;}
            set {typeName = value;}
        }

        public override void CopyTo(DbObject o)
        {
            base.CopyTo(o);

            // The target must be a DbSourceObject, or this cast throws; only TypeName is copied
            // here, not the source text.
            DbSourceObject sourceObject = (DbSourceObject) o;
            sourceObject.TypeName = TypeName;
        }

        public override void InitializeFromReader(IDataReader reader)
        {
            base.InitializeFromReader (reader);
            // Clearing the cached text and the described flag makes the next SourceText read go
            // back to GetSourceText instead of returning stale text.
            sourceText = "";
            described = false;
        }

        public override string GetDropText(IOptionGroup options)
        {
            string objectName;
            
            // A null options group gives the schema-qualified name; otherwise UseSchemaNamePrefix
            // decides. For example, with TypeName PROCEDURE and the prefix on, the result is DROP
            // PROCEDURE S.P;.
            if (options == null || (bool) options.GetValue("UseSchemaNamePrefix"))
            {
                objectName = FullName;
            }
            else
            {
                objectName = ((Utils.SchemaObjectNameConverter)
                    ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter")).Validate(Name, Utils.ValidateOptions.ValidateKeywords);
            }

            return "DROP " + typeName + " " + objectName + ";";
        }

        
        protected virtual string GetSourceText(IOptionGroup options)
        {
            return sourceText;
        }

        private Token GetNextCheckedToken(Lexer lexer)
        {
            Token token = lexer.GetNextToken();
            
            // An UnknownType token is taken as the text running out and is reported as an
            // unexpected end, so callers never receive it.
            if(token.Type == TokenType.UnknownType)
            {
                throw new DbToolsException(ErrorsRes.DbObjectSource_UnexpectedEnd);
            }
            return token;
        }

        protected virtual void CheckHeaderAttributes(Lexer lexer, ref Token token)
        {
        }

        protected string CheckSourceTextHeader(string sourceText)
        {
            string result = sourceText;
            string sourceName;
            // Comments are kept and case is left unchanged, so StartPosition and EndPosition index
            // into the original string for Substring.
            Lexer lexer = new Lexer(sourceText, symbols, keywords, LexerBehavior.UseComments |
                LexerBehavior.NoUseAlias | LexerBehavior.DoNotChangeUpCase);
            Token token = GetNextCheckedToken(lexer);
            int headerEndPosition = 0;
            bool findOrReplace = false;

            // Traces: "CREATE OR REPLACE PROCEDURE p" and "CREATE PROCEDURE p" both yield
            // "PROCEDURE p". Text not starting with CREATE is kept whole, and its first token goes
            // straight to the type check.
            if(token.ToString().ToUpper() == "CREATE")
            {
               token = GetNextCheckedToken(lexer);
                if(token.ToString().ToUpper() == "OR")
                {
                   token = GetNextCheckedToken(lexer);
                    if(token.ToString().ToUpper() == "REPLACE")
                    {
                        findOrReplace = true;
                        headerEndPosition = token.EndPosition;
                    }
                    else
                    {
                        // CREATE OR must be followed by REPLACE; any other word is rejected with
                        // its position.
                        throw (new DbToolsException(string.Format(ErrorsRes.DbObjectSource_InvalidSymbol, token, token.StartPosition)));
                    }
                }
                else
                {
                    headerEndPosition = token.EndPosition;
                }
            }
            if(headerEndPosition != 0)
            {
                if(findOrReplace)
                {
                    // After OR REPLACE, the current token is still REPLACE, so one more token is
                    // read to land on the type keyword before cutting the text there.
                    token = GetNextCheckedToken(lexer);
                }
                result = sourceText.Substring(token.StartPosition);
            }

            // Hook for subclasses to consume attributes between the header and the type keyword;
            // it can advance the token by reference.
            CheckHeaderAttributes(lexer, ref token);

            bool found = false;

            // The first type lexeme is compared with the current token, and each later one reads a
            // new token; matching ignores case. An empty typeLexems array leaves found false, so
            // the header is rejected.
            for(int i = 0; i < typeLexems.Length; i++)
            {
               if(i > 0)
               {
                  token = GetNextCheckedToken(lexer);
               }
               found = false;
                if(string.Compare(token.ToString(), typeLexems[i], true) != 0)
                {
                  break;
                }
               found = true;
            }
            if(!found)
            {
               throw new DbToolsException(string.Format(ErrorsRes.DbObjectSource_OnlyTypeName, TypeName));
            }

            // The identifier after the type keyword is either the object name or, if a dot
            // follows, the schema name.
            token = GetNextCheckedToken(lexer);
            if(token.Type != TokenType.Identifier)
            {
               throw new DbToolsException(string.Format(ErrorsRes.DbObjectSource_InvalidSymbol, token, token.StartPosition));
            }
            sourceName = token.ToString();
            token = GetNextCheckedToken(lexer);

            SchemaObjectNameConverter converter = 
                (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");

            // In the schema-qualified form, both the schema and the object name are compared with
            // Owner and Name through the converter's IsEqual rather than plain string equality.
            if(token.ToString() == ".")
            {
                token = GetNextCheckedToken(lexer);
                if(token.Type != TokenType.Identifier)
                {
                    throw new DbToolsException(string.Format(ErrorsRes.DbObjectSource_InvalidSymbol, token, token.StartPosition));
                }

               if(!converter.IsEqual(sourceName, Owner))
               {
                    if(IsNotCreated)
                    {
                        if(OwnerObject != null)
                        {
                            // While the object is not yet created, a schema change also moves
                            // OwnerObject to the sibling in its collection with that name, when
                            // one exists.
                            int index = OwnerObject.Collection.IndexOf(sourceName);
                            if( index >= 0)
                            {
                                OwnerObject = OwnerObject.Collection[index];
                            }
                        }
                        Owner = sourceName;
                    }
                    else
                    {
                        throw new DbToolsException(noChangeOwnerMessage); 
                    }
                }

               if(!converter.IsEqual(token.ToString(), Name))
               {
                    if(IsNotCreated)
                    {
                        Name = token.ToString();
                    }
                    else
                    {
                        throw new DbToolsException(ErrorsRes.DbObjectSource_NoChangeName);
                    }
                }
            }
            else
            {
                // An unqualified name relies on the connection's current database, so a missing
                // connection or an empty database name is rejected before any name is taken.
                if(ConnectionSupport == null || ConnectionSupport.Database == "")
                {
                    throw new DbToolsException(ErrorsRes.DbObject_NoDatabaseSelected);
                }

                if(IsNotCreated)
                {
                    Name = sourceName;
                }
                else
                {			
                    // For an existing object, the name in the text must match the current Name; a
                    // rename through the source is refused.
                    if(!converter.IsEqual(sourceName, Name))
                    {
                        throw new DbToolsException(ErrorsRes.DbObjectSource_NoChangeName);
                    }
                }
            }
            return result;
        }

        [Browsable(false)]
        public virtual string SourceText
        {
            get
            {
            	if(sourceText != "")
            	{
                    return sourceText;
               }
               return GetSourceText(null);
            }
            set
            {
                // The stored text is the checked result with any CREATE or CREATE OR REPLACE
                // prefix removed, and any check failure throws before sourceText changes.
                sourceText = CheckSourceTextHeader(value);
            }
        }

        public void Save()
        {
            // The finally block stops the wait indicator even when execution throws; OnSave runs
            // only after the statement succeeds.
            ServiceManager.Wait.Start();
            try
            {
                ConnectionSupport.ExecuteNonQuery(GetDdlText(null));
                OnSave();
            }
            finally
            {
                ServiceManager.Wait.Stop();
            }
        }
        
        public virtual void OnSave()
        {
        }
        
        public virtual void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
        {
        }

        public virtual void ClearChildren()
        {
        }
    }
}
