using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using JallaRel.Common;

namespace JallaRel.Oracle
{
    /// <summary>
    /// Represents a text or file consisting of one or more sql statements.
    /// </summary>
    [System.ComponentModel.Designer("JallaRel.Oracle.Design.OracleScriptDesigner, JallaRel.Oracle.Design")]
    [System.ComponentModel.Design.Serialization.DesignerSerializer("JallaRel.Oracle.Design.OracleScriptSerializer, JallaRel.Oracle.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    [LocalizedDescription("DbScript_Description")]
    public class OracleScript : DbScript
    {
        private bool shouldSerializeConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleScript"/> class.
        /// </summary>
        public OracleScript() : this((string)null, null)
        {
            shouldSerializeConnection = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleScript"/> class.
        /// </summary>
        /// <param name="stream">The <see cref="System.IO.Stream"/> that contain the text of the sql statements.</param>
        public OracleScript(Stream stream) : this(stream, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleScript"/> class.
        /// </summary>
        /// <param name="reader">The <see cref="System.IO.TextReader"/> that contain the text of the sql statements.</param>
        public OracleScript(TextReader reader) : this(reader, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleScript"/> class.
        /// </summary>
        /// <param name="scriptText">The text of the sql statements.</param>
        public OracleScript(string scriptText) : this(scriptText, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleScript"/> class.
        /// </summary>
        /// <param name="stream">The <see cref="System.IO.Stream"/> that contain the text of the sql statements.</param>
        /// <param name="connection">The <see cref="OracleConnection"/> used to execute the script.</param>
        public OracleScript(Stream stream, OracleConnection connection)
            : base(new Lexer(new StreamReader(stream, Encoding.Default), OracleReservedWords.OracleKeywords, OracleReservedWords.Operators,
                LexerBehavior.CompleteSqlScript))
        {
            // The stream is read in the system ANSI code page unless it starts with a byte order
            // mark.
            Connection = connection;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleScript"/> class.
        /// </summary>
        /// <param name="reader">The <see cref="System.IO.TextReader"/> that contain the text of the sql statements.</param>
        /// <param name="connection">The <see cref="OracleConnection"/> used to execute the script.</param>
        public OracleScript(TextReader reader, OracleConnection connection)
            : base(new Lexer(reader, OracleReservedWords.OracleKeywords,
                OracleReservedWords.Operators, LexerBehavior.CompleteSqlScript))
        {
            Connection = connection;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OracleScript"/> class.
        /// </summary>
        /// <param name="scriptText">The text of the sql statements.</param>
        /// <param name="connection">The <see cref="OracleConnection"/> used to execute the script.</param>
        public OracleScript(string scriptText, OracleConnection connection)
            : base(new Lexer(scriptText, OracleReservedWords.OracleKeywords,
                OracleReservedWords.Operators, LexerBehavior.CompleteSqlScript))
        {
            // Only this overload also stores the text in ScriptText. The stream and reader
            // overloads give their text to the lexer alone.
            Connection = connection;
            ScriptText = scriptText;
        }

        /// <summary>
        /// Connection is written by the designer serializer when it is set or when the flag is on.
        /// </summary>
        private bool ShouldSerializeConnection()
        {
            return (this.shouldSerializeConnection || (Connection!=null));
        }

        /// <summary>
        /// Releases the resources used by this <see cref="OracleScript"/>.
        /// </summary>
        /// <param name="disposing">A boolean value indicating whether Dispose was called explicitly. Pass <b>true</b> if disposing is called explicitly; otherwise <b>false</b>.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Executes a sql statement that is delimited by a semicolon (;) or decleared with the "/" characters on its own line.
        /// </summary>
        /// <param name="reader">An <see cref="OracleDataReader"/> that can be used to access the data returned by the executed statement.</param>
        /// <returns>A boolean value indicating whether viewing the data returned by the executed statement is supported. Returns <b>false</b> if there are no results to view; otherwise <b>true</b>.</returns>
        public bool ExecuteNext(out OracleDataReader reader)
        {
            IDataReader oraReader;
            bool result = ExecuteNext(out oraReader);
            // A null reader casts to null, so reader is null when the statement returned no rows.
            reader = (OracleDataReader)oraReader;
            return result;
        }

        /// <summary>
        /// Creates and returns a <see cref="OracleSqlStatementCollection"/> instance.
        /// </summary>
        /// <returns></returns>
        protected override SqlStatementCollection CreateStatementCollection()
        {
            // Statements casts the base collection to OracleSqlStatementCollection, so this
            // override must keep returning that type.
            return new OracleSqlStatementCollection();
        }

        /// <summary>
        /// Executes the specified <see cref="SqlStatement"/>.
        /// </summary>
        /// <param name="statement">The <see cref="SqlStatement"/> to execute.</param>
        /// <returns>An <see cref="OracleDataReader"/> if the statement returns data that can be viewed. Otherwise returns <b>null</b>.</returns>
        protected override IDataReader ExecuteStatement(SqlStatement statement)
        {
            OracleDataReader reader;
            SqlStatementStatus status = ExecuteSqlStatement((OracleSqlStatement)statement, out reader);

            // The status comes from the SqlStatementExecute handler. ReaderReturned hands back the
            // handler's reader without running the statement. Executed runs it through the base
            // class. Cancelled and any other status return the handler's reader without running
            // it.
            switch (status)
            {
                case SqlStatementStatus.ReaderReturned:
                    {
                        return reader;
                    }
                case SqlStatementStatus.Cancelled:
                    {
                        CancelExecute(); // stop processing this and the rest of the statements
                        return reader;
                    }
                case SqlStatementStatus.Executed:
                    {
                        return base.ExecuteSqlStatement(statement);
                    }
                default:
                    return reader;
            }
        }

        /// <summary>
        /// Returns the text of the specified <see cref="SqlStatement"/>.
        /// </summary>
        /// <param name="statement">The <see cref="SqlStatement"/> whose text is to be returned.</param>
        /// <returns>The text of the specified <see cref="SqlStatement"/>.</returns>
        protected override string GetExecutableText(SqlStatement statement)
        {
            // Line endings are reduced to "\n" so the "-\n" continuation match also works on CRLF
            // text.
            string text = base.GetStatementText(statement).Replace("\r\n", "\n");

            if (statement.StatementType == SqlStatementType.SqlPlusStatement)
            {
                // A SQL*Plus line ending in "-" continues on the next line. The dash is dropped
                // and the newline kept, then one trailing "-" and one trailing ";" are cut in that
                // order. "COL x FORMAT a10;" becomes "COL x FORMAT a10".
                text = text.Replace("-\n", "\n");
                if (text[text.Length - 1] == '-')
                    text = text.Substring(0, text.Length - 1);
                if (text[text.Length - 1] == ';')
                    text = text.Substring(0, text.Length - 1);
            }
            return text;
        }

        /// <summary>
        /// Gets or sets the <see cref="OracleConnection"/> used to execute the script.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Browsable(true)]
        [Category("Data")]
        [LocalizedDescription("DbScript_Connection")]
        [MergableProperty(false)]
        [TypeConverter("JallaRel.Common.Design.ParentTypeConverter, JallaRel.Data.Design")]
        [Editor("JallaRel.Oracle.Design.OracleConnectionEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public new OracleConnection Connection
        {
            get
            {
                return (OracleConnection)base.Connection;
            }

            set
            {
                base.Connection = value;
            }
        }

        /// <summary>
        /// Moves to the next statement in the <see cref="OracleScript"/>.
        /// </summary>
        /// <param name="statement">The next <see cref="SqlStatement"/> in the <see cref="OracleScript"/>.</param>
        /// <returns>A boolean value. False if the next statement does not exist; otherwise true.</returns>
        protected override bool TryGetNextStatement(out SqlStatement statement)
        {
            // With a text reader, the lexer captures the text of each statement between BeginBlock
            // and EndBlock. Otherwise statementText stays null and the statement is known only by
            // offset and length.
            if (lexer.TextReader != null)
                lexer.BeginBlock();

            // The first token is peeked, not consumed; the loop consumes it as its first endToken.
            Token startToken = lexer.PeekNextToken();
            Token endToken = null;
            bool foundStatement = false;
            statement = null;
            SqlStatementType statementType = SqlStatementType.Unknown;
            SqlPlusStatementType sqlPlusStatementType = SqlPlusStatementType.Unknown;

            do
            {
                // endToken is never null here, because the type becomes SqlPlusStatement only
                // after a token was consumed. A SQL*Plus command ends when the next token is on
                // the following line and the last token is not "-", or when it is two or more
                // lines down.
                if (statementType == SqlStatementType.SqlPlusStatement)
                {
                    Token newEndToken = lexer.PeekNextToken();
                    int lineDifference = newEndToken.LineNumber - endToken.LineNumber;

                    if ((lineDifference == 1 && endToken.Id != (int)Token.Separators.Minus) ||
                        lineDifference > 1)
                    {
                        foundStatement = true;
                        break;
                    }
                    else
                    {
                        endToken = lexer.GetNextToken();

                        if (endToken.Type == TokenType.EndOfScript)
                        {
                            foundStatement = true;
                            break;
                        }
                    }
                }
                else
                {
                    endToken = lexer.GetNextToken();
                    // A statement ends at end of script, at a ";" outside a PL/SQL block, or at a
                    // "/" that is the first character of its line. Inside a PL/SQL block only the
                    // "/" or the end of script ends it.
                    if ((endToken.Type == TokenType.EndOfScript) ||
                        (endToken.Id == (int)Token.Separators.Semicolon && statementType != SqlStatementType.PlSqlBlock) ||
                        (endToken.Id == (int)Token.Separators.ForwardSlash && endToken.LineBegin == endToken.StartPosition))
                    {
                        // A delimiter right at the start, as in ";;" or a lone "/", is an empty
                        // statement. It is skipped and the start moves past it.
                        if (startToken.StartPosition < endToken.StartPosition)
                        {
                            // A type known from the first token replaces the one found while
                            // scanning, and Unknown keeps that one.
                            SqlStatementType newStatementType = GetStatementType(startToken);
                            if (newStatementType != SqlStatementType.Unknown)
                                statementType = newStatementType;
                            foundStatement = true;
                            break;
                        }
                        else
                        {
                            startToken = lexer.PeekNextToken();
                        }
                    }
                    else
                    {
                        Token prevToken = lexer.PeekPreviousToken();
                        Token nextToken = lexer.PeekNextToken();

                        // PL/SQL mode starts on an AS or IS token in a statement that begins with
                        // CREATE, on DECLARE as the first token
                        // followed by BEGIN, TYPE, FUNCTION or PROCEDURE, on PACKAGE BODY followed
                        // by one of those, and on CREATE TRIGGER. Once set, it stays for the rest
                        // of the statement.
                        if ((startToken.Id == (int)Token.Keywords.Create &&
                             (endToken.Id == (int)Token.Keywords.As || endToken.Id == (int)Token.Keywords.Is)) ||
                            ((nextToken.Id == (int)Token.Keywords.Begin || nextToken.Id == (int)Token.Keywords.Type ||
                              nextToken.Id == (int)Token.Keywords.Function || nextToken.Id == (int)Token.Keywords.Procedure)
                             && ((endToken.Id == (int)Token.Keywords.Declare && endToken.StartPosition == startToken.StartPosition) ||
                             (endToken.Id == (int)Token.Keywords.Body && prevToken.Id == (int)Token.Keywords.Package))) ||
                            (endToken.Id == (int)Token.Keywords.Trigger && prevToken.Id == (int)Token.Keywords.Create)) // PL/SQL block
                        {
                            statementType = SqlStatementType.PlSqlBlock;
                        }
                        else if (startToken.Id > (int)Token.Keywords.FirstSqlPlus &&
                            startToken.Id <= (int)Token.Keywords.LastSqlPlus)   // SQL*Plus reserved word
                        {
                            sqlPlusStatementType = (SqlPlusStatementType)(startToken.Id - (int)Token.Keywords.FirstSqlPlus);
                            statementType = SqlStatementType.SqlPlusStatement;
                        }
                    }
                }
            }
            while (endToken.Type != TokenType.EndOfScript);

            if (foundStatement)
            {
                string statementText;
                if (lexer.TextReader != null)
                    statementText = lexer.EndBlock(endToken);
                else
                    statementText = null;
                // A normal statement stops before its delimiter: "select 1;" at offset 0 has ";"
                // at 8, so length is 8. A SQL*Plus command has no delimiter and includes its last
                // token: from 10 to a token ending at 25 gives length 15.
                int length = endToken.StartPosition - startToken.StartPosition;
                if (statementType == SqlStatementType.SqlPlusStatement)
                    length = (endToken != startToken) ?
                        (endToken.EndPosition - startToken.StartPosition) :	// length = length of new statement
                        (endToken.EndPosition - endToken.StartPosition);	// single-line SQL*Plus statement
                statement = new OracleSqlStatement(this, startToken.StartPosition,
                    length, startToken.LineNumber, startToken.LinePosition,
                    statementText, statementType, sqlPlusStatementType);
            }

            return foundStatement;
        }

        private SqlStatementStatus ExecuteSqlStatement(OracleSqlStatement statement,
            out OracleDataReader reader)
        {
            reader = null;
            SqlStatementStatus status = SqlStatementStatus.Executed;
            // With no handler, the result is Executed and the base class runs the statement. All
            // handlers share one args object, so the last value set for status and reader is the
            // one used.
            if (sqlStatementExecute != null)
            {
                SqlStatementExecuteEventArgs args = new SqlStatementExecuteEventArgs(statement.Text,
                    statement.Offset, statement.Length, statement.LineNumber, statement.LinePosition,
                    statement.StatementType, statement.SqlPlusStatementType);

                sqlStatementExecute(this, args);
                reader = args.Reader;
                return args.StatementStatus;
            }
            return status;
        }

        /// <summary>
        /// Gets or sets the text of the sql statements.
        /// </summary>
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("Data")]
        [LocalizedDescription("OracleScript_ScriptText")]
        [Editor("JallaRel.Oracle.Design.OracleScriptTextEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public new string ScriptText
        {
            get
            {
                return base.ScriptText;
            }
            set
            {
                base.ScriptText = value;
            }
        }

        /// <summary>
        /// Gets an <see cref="SqlStatement"/> collection that contains all of the sql statements in the <see cref="OracleScript"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new OracleSqlStatementCollection Statements
        {
            get
            {
                return (OracleSqlStatementCollection)base.Statements;
            }
        }

        private SqlStatementExecuteEventHandler sqlStatementExecute;

        /// <summary>
        /// Occurs when an <see cref="SqlStatement"/> is executed.
        /// </summary>
        [LocalizedDescription("DbScript_StatementExecute")]
        public event SqlStatementExecuteEventHandler SqlStatementExecute
        {
            add
            {
                // Subscribing and unsubscribing lock on the script instance itself.
                lock (this)
                {
                    this.sqlStatementExecute += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.sqlStatementExecute -= value;
                }
            }
        }
    }
}
