/*
 * Tracks the outcome of one executed SQL statement for display: its text, whether it was a query,
 * data modification, error or user break, its timings and its record count. Setting StatementText
 * resets all outcome fields and, with auto format on, derives a status template from the leading
 * keywords through GetAutoFormatStatus. StatusText picks a message in order of precedence, and
 * ToString adds timing and record details to it. StartTiming must come before FinishTiming, which
 * stores the rounded elapsed time as fetch or execute time.
 */
using System;
using System.Text;

using System.Drawing;

using JallaRel.Common;

namespace JallaRel.DbTools
{
	class StatementInfo
	{
		string statementText = "";
		public string StatementText 
		{
			get 
			{
				return statementText;
			}
		
			set 
			{
				// Assigning the same text again leaves all state untouched; new text resets flags,
				// timings, records and the index.
				if (statementText != value) 
				{
					statementText = value;
					if (statementText != "") 
					{
						if (m_AutoFormatStatement) 
						{
							m_AutoFormatStatementStatus = GetAutoFormatStatus();
						}
						else 
						{
							m_AutoFormatStatementStatus = "";
						}

						// Data modification is inferred only from the INSERT, UPDATE or DELETE
						// status strings, so with auto format off it is not inferred.
						m_IsDataModification = m_AutoFormatStatementStatus == SR.StatementInfo_InsertSucceeded ||
							m_AutoFormatStatementStatus == SR.StatementInfo_UpdateSucceeded ||
							m_AutoFormatStatementStatus == SR.StatementInfo_DeleteSucceeded;
					}
					else 
					{
						m_AutoFormatStatementStatus = "";
						m_IsDataModification = false;
					}

					m_IsQuery = false;
					m_ExecuteTime = 0.0d;
					m_FetchTime = 0.0d;
					m_Records = 0;
					m_HasError = false;
					m_UserBreak = false;
					m_VisibleIndex = 0;
				}
			}
		}

		bool m_AutoFormatStatement = true;
		/// <summary>
		/// Only read when StatementText changes, so toggling it later has no effect until the text
		/// changes again.
		/// </summary>
		public bool AutoFormatStatementStatus
		{
			get 
			{
				return m_AutoFormatStatement;
			}
			set
			{
				m_AutoFormatStatement = value;
			}
		}

		string m_AutoFormatStatementStatus = "";
		string m_AutoFormatSecondLine = "";

			
		private Point m_ScriptPosition;

		public Point ScriptPosition
		{
			get
			{
				return m_ScriptPosition;
			}
			set
			{
				m_ScriptPosition = value;
			}
		}


		private JallaRel.Common.SqlStatement m_SqlStatement;

		public JallaRel.Common.SqlStatement SqlStatement 
		{
			get
			{
				return m_SqlStatement;
			}
			set
			{
				m_SqlStatement = value;
				m_AutoFormatSecondLine = "";
			}
		}

		/// <summary>
		/// Backs SqlStatementIndex and is reset to 0 by each new statement text.
		/// </summary>
		int m_VisibleIndex;

		public int SqlStatementIndex
		{
			get
			{
				return m_VisibleIndex;
			}
			set
			{
				m_VisibleIndex = value;
			}
		}

		private bool m_SimpleQuery = true;

		public bool SimpleQuery 
		{
			get
			{
				return m_SimpleQuery;
			}
			set
			{
				m_SimpleQuery = value;
			}
		}

		/// <summary>
		/// Precedence is user break, then error, then open query, then the auto format status, then
		/// a generic data modification or success message.
		/// </summary>
		public string StatusText 
		{
			get 
			{
				if(m_UserBreak) 
				{
					return SR.StatementInfo_UserBreak;
				}
				else if (m_HasError) 
				{
					return SR.StatementInfo_ExecuteFailed;
				}
				else if (m_IsQuery) 
				{
					return SR.StatementInfo_QueryOpened;
				}
				else if(m_AutoFormatStatementStatus != "") 
				{
					if (m_IsDataModification) 
					{
						// Records becomes argument 0 of the status template and the row word
						// argument 1; Records 1 picks the singular word, 0 or 2 the plural.
						string format = m_Records == 1 ? SR.StatementInfo_Row : SR.StatementInfo_Rows;
						return string.Format(m_AutoFormatStatementStatus, m_Records, format);
					}
					else 
					{
						return m_AutoFormatStatementStatus;
					}
				}
				else if (m_IsDataModification)
				{
					return SR.StatementInfo_DmlSucceded;
				}
				else 
				{
					return SR.StatementInfo_StatementSucceded;
				}
			}
		}

		bool m_HasError = false;

		public bool HasError 
		{
			get 
			{
				return m_HasError;
			}
			set 
			{
				m_HasError = value;
			}
		}

		bool m_IsQuery = false;

		public bool IsQuery 
		{
			get 
			{
				return m_IsQuery;
			}
			set 
			{
				m_IsQuery = value;
			}
		}

		bool m_IsDataModification = false;

		double m_ExecuteTime = 0.0;

		public double ExecuteTime 
		{
			get
			{
				return m_ExecuteTime;
			}
		}

		double m_FetchTime = 0.0;

		public double FetchTime 
		{
			get
			{
				return m_FetchTime;
			}
		}

		int m_Records = 0;

		public int Records 
		{
			get 
			{
				return m_Records;
			}
			set 
			{
				m_Records = value;
			}
		}

		bool m_UserBreak = false;

		public bool UserBreak 
		{
			get 
			{
				return m_UserBreak;
			}
			set 
			{
				m_UserBreak = value;
			}
		}
	
		/// <summary>
		/// Holds the value from MiscUtils.StartTiming and has no meaning until StartTiming has been
		/// called.
		/// </summary>
		long m_StartTime;

		public void StartTiming()
		{
			m_StartTime = Utils.MiscUtils.StartTiming();
		}

		public void FinishTiming(TimingMode mode) 
		{
			// Rounded to three decimals; a mode other than Fetch or Execute leaves both times
			// unchanged.
			double time = Math.Round(Utils.MiscUtils.FinishTiming(m_StartTime), 3);

			if (mode == TimingMode.Fetch) 
			{
				m_FetchTime = time;
			}
			else if (mode == TimingMode.Execute) 
			{
				m_ExecuteTime = time;
			}
		}

		/// <summary>
		/// AppendStatusText replaces this on each call; ToString adds it only for statements that
		/// are not queries.
		/// </summary>
		string UpdateText = "";

		public void AppendStatusText(string text) 
		{
			UpdateText = text;
		}

		public override string ToString()
		{
			StringBuilder timeInfo = new StringBuilder(256);

			timeInfo.Append(StatusText);
			timeInfo.Append(' ');

			if (m_IsQuery) 
			{
				double totalTime = m_ExecuteTime + m_FetchTime;
				// Any time under 0.001 is shown with the unknown-time word; execute 0.25 and fetch
				// 0 show total 0.25, execute 0.25 and fetch unknown.
				timeInfo.AppendFormat(SR.StatementInfo_QueryTime, 
					totalTime < 0.001 ? SR.StatementInfo_UnknownTime : (object)totalTime, 
					m_ExecuteTime < 0.001 ? SR.StatementInfo_UnknownTime : (object)m_ExecuteTime, 
					m_FetchTime < 0.001 ? SR.StatementInfo_UnknownTime : (object)m_FetchTime);

				// A negative record count leaves out the records line.
				if (m_Records >= 0) 
				{
					timeInfo.Append("\r\n");
					timeInfo.AppendFormat(SR.StatementInfo_RecordsSelected, m_Records);
				}
			}
			else
			{
				timeInfo.AppendFormat(SR.StatementInfo_ExecuteTime, 
					m_ExecuteTime < 0.001 ? SR.StatementInfo_UnknownTime : (object)m_ExecuteTime);

				timeInfo.Append(UpdateText);
			}
			return timeInfo.ToString();
		}

		/// <summary>
		/// Classifies the statement by its first token after comments and spaces are stripped; a
		/// first token that is not a keyword, or an unlisted keyword, gives "".
		/// </summary>
		string GetAutoFormatStatus() 
		{
			Lexer lexer = new Lexer(statementText, LexerBehavior.StripComments | LexerBehavior.StripSpaces);
			Token t = lexer.GetNextToken();

			if (t.Type == TokenType.Keyword) 
			{
				string left, right;
				Token t2;

				left = t.Value.ToString();

				if (left == "SELECT")
					return SR.StatementInfo_QueryOpened;

				if (left == "INSERT")
					return SR.StatementInfo_InsertSucceeded;

				if (left == "UPDATE")
					return SR.StatementInfo_UpdateSucceeded;

				if (left == "DELETE")
					return SR.StatementInfo_DeleteSucceeded;

				if (left == "CREATE") 
				{
					t2 = lexer.GetNextToken();

					if (t2.Type == TokenType.Keyword) 
					{
						right = t2.Value.ToString();

						// CREATE OR REPLACE skips both words and classifies by the next token,
						// whose type is not checked; CREATE OR without REPLACE gives "".
						if (right == "OR") 
						{
							t2 = lexer.GetNextToken();

							if (t2.Value.ToString() == "REPLACE") 
							{
								right = lexer.GetNextToken().Value.ToString();
							}
							else 
							{
								return "";
							}
						}

						if (right == "TABLE")
							return SR.StatementInfo_TableCreated;

						if (right == "INDEX")
							return SR.StatementInfo_IndexCreated;

						if (right == "VIEW")
							return SR.StatementInfo_ViewCreated;

						if (right == "PROCEDURE")
							return SR.StatementInfo_ProcedureCreated;

						if (right == "FUNCTION")
							return SR.StatementInfo_FunctionCreated;

						if (right == "DATABASE") 
							return SR.StatementInfo_DatabaseCreated;

						if (right == "TRIGGER")
							return SR.StatementInfo_TriggerCreated;
						
						// TYPE and PACKAGE read one more token: CREATE PACKAGE BODY p gives the
						// package body message, anything else the plain package message.
						if (right == "TYPE")
							if (lexer.GetNextToken().Value.ToString() == "BODY")
								return SR.StatementInfo_TypeBodyCreated;
							else
								return SR.StatementInfo_TypeCreated;

						if (right == "PACKAGE")
							if (lexer.GetNextToken().Value.ToString() == "BODY")
								return SR.StatementInfo_PackageBodyCreated;
							else
								return SR.StatementInfo_PackageCreated;
						
						// Any other keyword after CREATE gives the generic object-created message.
						return SR.StatementInfo_ObjectCreated;

					}
					return "";
				}
				
				if (left == "ALTER") 
				{
					t2 = lexer.GetNextToken();

					if (t2.Type == TokenType.Keyword) 
					{
						right = t2.Value.ToString();

						if (right == "TABLE")
							return SR.StatementInfo_TableAltered;

						if (right == "VIEW")
							return SR.StatementInfo_ViewAltered;

						if (right == "PROCEDURE")
							return SR.StatementInfo_ProcedureAltered;

						if (right == "FUNCTION")
							return SR.StatementInfo_FunctionAltered;

						// Any other keyword after ALTER gives the generic object-altered message.
						return SR.StatementInfo_ObjectAltered;

					}
					return "";
				}

				if (left == "DROP") 
				{
					t2 = lexer.GetNextToken();

					// Unlike CREATE and ALTER, an unlisted keyword after DROP gives "" rather than
					// a generic message.
					if (t2.Type == TokenType.Keyword) 
					{
						right = t2.Value.ToString();

						if (right == "TABLE")
							return SR.StatementInfo_TableDropped;

						if (right == "VIEW")
							return SR.StatementInfo_ViewDropped;

						if (right == "PROCEDURE")
							return SR.StatementInfo_ProcedureDropped;

						if (right == "FUNCTION")
							return SR.StatementInfo_FunctionDropped;

						if (right == "DATABASE") 
							return SR.StatementInfo_DatabaseDropped;

						if (right == "TRIGGER")
							return SR.StatementInfo_TriggerDropped;

						if (right == "TYPE")
							if (lexer.GetNextToken().Value.ToString() == "BODY")
								return SR.StatementInfo_TypeBodyDropped;
							else
								return SR.StatementInfo_TypeDropped;

						if (right == "PACKAGE")
							if (lexer.GetNextToken().Value.ToString() == "BODY")
								return SR.StatementInfo_PackageBodyDropped;
							else
								return SR.StatementInfo_PackageDropped;

					}
					return "";
				}

				if (left == "GRANT")
					return SR.StatementInfo_GrantSucceeded;

				if (left == "REVOKE")
					return SR.StatementInfo_RevokeSucceeded;

				if (left == "CALL")
					return "";
			}

			return "";
		}
	}
}
