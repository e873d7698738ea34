/*
 * Splits a PostgreSQL script into one statement at a time for the base DbScript, using a lexer
 * that skips whitespace and comments. The text can come from a string, a stream or a reader.
 * TryReadStatement reads tokens until it meets a separator, a backslash at the start of a line, or
 * end of input. It also tracks whether the scan has entered a dollar-quoted body, so that
 * separators inside that body do not end the statement.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace JallaRel.PostgreSql
{
	[Designer("JallaRel.PostgreSql.Design.PgSqlScriptDesigner, JallaRel.PostgreSql.Design")]
	[JallaRel.Common.ResourceDescription("DbScript_Description")]
	public class PgSqlScript : JallaRel.Common.DbScript
	{
		/// <summary>
		/// TryReadStatement matches lexer token ids against these constants, so each value must
		/// match the id that LexerRules gives the token.
		/// </summary>
		private const int StatementSeparatorId = 1010;
		private const int BackslashId = 1007;
		private const int DollarQuoteId1 = 3001;
		private const int DollarQuoteId2 = 3002;
		private const int DollarQuoteId3 = 3003;
		private const int DollarQuoteId5 = 3005;
		private const int DollarQuoteId6 = 3006;
		private const int AsKeywordId = 2026;

		#region 构造函数

		public PgSqlScript()
			: this((string)null, null)
		{
		}

		public PgSqlScript(string scriptText)
			: this(scriptText, null)
		{
		}

		public PgSqlScript(string scriptText, PgSqlConnection connection)
			: base(new JallaRel.Common.Lexer(scriptText, LexerRules.Instance, LexerRules.Symbols,
				JallaRel.Common.LexerBehavior.SkipWhiteSpace | JallaRel.Common.LexerBehavior.SkipComments | JallaRel.Common.LexerBehavior.KeepText))
		{
			this.Connection = connection;
			this.ScriptText = scriptText;
		}

		public PgSqlScript(Stream stream)
			: this(stream, null)
		{
		}

		public PgSqlScript(TextReader reader)
			: this(reader, null)
		{
		}

		public PgSqlScript(Stream stream, PgSqlConnection connection)
			: base(new JallaRel.Common.Lexer(
				new StreamReader(stream, System.Text.Encoding.Default), 
				LexerRules.Instance, LexerRules.Symbols,
				JallaRel.Common.LexerBehavior.SkipWhiteSpace | JallaRel.Common.LexerBehavior.SkipComments))
		{
			this.Connection = connection;
		}

		public PgSqlScript(TextReader reader, PgSqlConnection connection)
			: base(new JallaRel.Common.Lexer(reader, 
				LexerRules.Instance, LexerRules.Symbols,
				JallaRel.Common.LexerBehavior.SkipWhiteSpace | JallaRel.Common.LexerBehavior.SkipComments))
		{
			this.Connection = connection;
		}

		#endregion

		#region 成员方法

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}

		#endregion

		#region 公有属性

		[JallaRel.Common.ResourceDescription("DbScript_Connection")]
		[Category("Behavior")]
		[Editor("JallaRel.PostgreSql.Design.PgSqlConnectionEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[DefaultValue((string) null)]
		[MergableProperty(false)]
		public new PgSqlConnection Connection
		{
			// The explicit cast throws InvalidCastException if the base holds a connection of
			// another type.
			get { return (PgSqlConnection)base.Connection; }
			set { base.Connection = value; }
		}

		[JallaRel.Common.ResourceDescription("PgSqlScript_ScriptText")]
		[Category("Data")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Editor("JallaRel.PostgreSql.Design.PgSqlScriptTextEditor, JallaRel.PostgreSql.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public override string ScriptText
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

		#endregion

		#region 内部方法

		protected override bool TryReadStatement(out JallaRel.Common.SqlStatement sqlStatement)
		{
			// When the lexer reads from a TextReader, it records raw text from here so that
			// EndBlock can return the statement's source.
			if (lexer.TextReader != null)
				lexer.BeginBlock();

			// The start token is only peeked, not consumed, so the first token of the statement is
			// still read by the loop.
			JallaRel.Common.Token stmtBeginToken = lexer.PeekNextToken();
			JallaRel.Common.Token token;
			bool bInBlock = false;

			do
			{
				token = lexer.GetNextToken();
				if (token.Type == JallaRel.Common.TokenType.EOF ||
					((token.Id == StatementSeparatorId) && bInBlock == false) ||
					(token.Id == BackslashId && token.LineBegin == token.StartPosition))
				{
					// An empty statement, such as the gap in ";;", has no tokens before its
					// terminator. It is skipped, and the next token becomes the new start.
					if (stmtBeginToken.StartPosition < token.StartPosition)
					{
						string blockText;

						if (lexer.TextReader != null)
							blockText = lexer.EndBlock(token);
						else
							blockText = null;

						sqlStatement = CreateSqlStatement(
							stmtBeginToken.StartPosition, token.StartPosition - stmtBeginToken.StartPosition,
							stmtBeginToken.LineNumber, stmtBeginToken.LinePosition,
							blockText, JallaRel.Common.SqlStatementType.Unspecified);
						return true;
					}

					stmtBeginToken = lexer.PeekNextToken();
				}
				else
				{
					lexer.PeekPreviousToken();
					JallaRel.Common.Token nextToken = lexer.PeekNextToken();

					// bInBlock latches. Once it is true, separators stop ending the statement, and
					// only EOF or a line-start backslash can end it. One case sets it: the
					// statement's first token is AS and the next token is DollarQuoteId3, 5 or 6.
					bInBlock = bInBlock || (token.Id == DollarQuoteId1) || (token.Id == DollarQuoteId2) ||
						((nextToken.Id == DollarQuoteId3 || nextToken.Id == DollarQuoteId5 || nextToken.Id == DollarQuoteId6) &&
						(token.Id == AsKeywordId && token.StartPosition == stmtBeginToken.StartPosition));
				}
			}
			while (token.Type != JallaRel.Common.TokenType.EOF);

			// This is reached only at EOF after empty statements, which means the script has no
			// more statements.
			sqlStatement = null;
			return false;
		}

		#endregion
	}
}
