/*
 * Holds the outcome of one SQL statement for display: its text, whether it opened a query or
 * changed rows, timings, record count, and error and user-break flags. Setting StatementText
 * resets the per-run state. When auto-formatting is on, it also classifies the statement from its
 * leading keywords through the Lexer into a message template. StatusText picks a message in
 * priority order, and ToString adds timing, record and appendix text. Callers surround execution
 * and fetching with StartTiming and FinishTiming so that the right time field is filled.
 */
using System;
using System.Text;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools;
using System.Drawing;

using Math = System.Math;

using SqlStatement          = JallaRel.Common.SqlStatement;
using Lexer                 = JallaRel.Common.Lexer;
using Token                 = JallaRel.Common.Token;
using TokenType             = JallaRel.Common.TokenType;
using LexerBehavior         = JallaRel.Common.LexerBehavior;


namespace JallaRel.DbTools
{
    using SR = JallaRel.DbTools.SR;

    internal class StatementInfo
    {
        // Members
        private string          statementText = "";

        /// <summary>
        /// Replacing the parsed statement also clears any status appendix left from the previous
        /// statement.
        /// </summary>
        private SqlStatement    sqlStatement;

        /// <summary>
        /// When false, setting new text skips keyword classification and keeps the previous
        /// template, and isDML is then recomputed from that old template.
        /// </summary>
        private bool            autoFormatStatementStatus  = true;
        private string          autoFormatStatementText    = "";
        /// <summary>
        /// Set by AppendStatusText and shown only in ToString's non-query branch.
        /// </summary>
        private string          statusTextAppendix         = "";

        private bool            simpleQuery                = true;

        private bool            isQuery                    = false;
        private bool            isDML                      = false;

        private double          executeTime                = 0;
        private double          fetchTime                  = 0;
        private int             recordsCount               = 0;

        private bool            hasError                   = false;
        private bool            userBreak                  = false;

        private Point           scriptPosition             = new Point();

        private int             compileStatementIndex      = 0;
        /// <summary>
        /// Holds the value returned by MiscUtils.StartTiming; FinishTiming always measures from the
        /// most recent StartTiming call.
        /// </summary>
        private long            startTimingTicks;


        // Properties
        public string StatementText
        {
            get
            {
                return statementText;
            }
            set
            {
                // Assigning identical text is ignored, so counters, flags and timings survive it.
                if (statementText != value)
                {
                    statementText = value;

                    if (statementText != "")
                    {
                        if (autoFormatStatementStatus)
                            autoFormatStatementText = GetStatusText();
                        // isDML is true only when the template is the insert, update or delete
                        // message; StatusText later formats those templates with the record count.
                        isDML = (autoFormatStatementText == SR.StatementInfo_InsertSucceeded ||
                            autoFormatStatementText == SR.StatementInfo_UpdateSucceeded ||
                            autoFormatStatementText == SR.StatementInfo_DeleteSucceeded);
                    }
                    else
                    {
                        autoFormatStatementText = "";
                        isDML = false;
                    }

                    // New text clears every per-run result, including the statement index, so
                    // results from the last run never carry over.
                    isQuery = false;
                    executeTime = 0;
                    fetchTime = 0;
                    recordsCount = 0;
                    hasError = false;
                    userBreak = false;
                    compileStatementIndex = 0;
                }
            }
        }

        public bool AutoFormatStatementStatus
        {
            get
            {
                return autoFormatStatementStatus;
            }
            set
            {
                autoFormatStatementStatus = value;
            }
        }

        public Point ScriptPosition
        {
            get { return scriptPosition; }
            set { scriptPosition = value; }
        }

        public SqlStatement SqlStatement
        {
            get { return sqlStatement; }

            set
            {
                sqlStatement = value;
                statusTextAppendix = "";
            }
        }

        public int SqlStatementIndex
        {
            get { return compileStatementIndex; }
            set { compileStatementIndex = value; }
        }

        public bool SimpleQuery
        {
            get
            {
                return simpleQuery;
            }
            set
            {
                simpleQuery = value;
            }
        }

        public string StatusText
        {
            get
            {
                // Checked in this order: a user break wins over an error, an error wins over an
                // open query, and the keyword template comes next, then the generic messages.
                if (userBreak)
                    return SR.StatementInfo_UserBreak;
                if (hasError)
                    return SR.StatementInfo_ExecuteFailed;
                if (isQuery)
                    return SR.StatementInfo_QueryOpened;

                if (autoFormatStatementText != "")
                {
                    if (isDML)
                    {
                        // The singular word is used only for exactly one row; 0 and 3 both take
                        // the plural.
                        string itemRows = recordsCount == 1 ? SR.StatementInfo_Row : SR.StatementInfo_Rows;
                        return string.Format(autoFormatStatementText, recordsCount, itemRows);
                    }
                    else
                        return autoFormatStatementText;
                }

                if (isDML)
                    return SR.StatementInfo_DmlSucceded;

                return SR.StatementInfo_StatementSucceded;
            }
        }

        public bool HasError
        {
            get
            {
                return hasError;
            }
            set
            {
                hasError = value;
            }
        }

        public bool IsQuery
        {
            get { return isQuery; }
            set { isQuery = value; }
        }

        public double ExecuteTime
        {
            get { return executeTime; }
        }

        public double FetchTime
        {
            get { return fetchTime; }
        }

        public int Records
        {
            get { return recordsCount; }
            set { recordsCount = value; }
        }

        public bool UserBreak
        {
            get { return userBreak; }
            set { userBreak = value; }
        }

        // Methods
        public void StartTiming()
        {
            startTimingTicks = MiscUtils.StartTiming();
        }

        public void FinishTiming(TimingMode mode)
        {
            // Rounded to three decimals. A mode other than Fetch or Execute throws the measurement
            // away.
            double t = Math.Round(MiscUtils.FinishTiming(startTimingTicks), 3);

            if (mode == TimingMode.Fetch)
                fetchTime = t;
            else if (mode == TimingMode.Execute)
                executeTime = t;
        }

        /// <summary>
        /// Replaces any earlier appendix rather than adding to it, so only the latest text is kept.
        /// </summary>
        public void AppendStatusText(string text)
        {
            statusTextAppendix = text;
            return;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(256);

            sb.Append(StatusText);
            sb.Append(' ');

            if (isQuery)
            {
                double totalTime = executeTime + fetchTime;

                // Times under 0.001 show the unknown-time text instead; the (object) cast lets
                // each conditional return either a string or a double. For example, execute 0.0
                // and fetch 0.25 print total 0.25, execute as unknown and fetch 0.25.
                sb.AppendFormat(
                    SR.StatementInfo_QueryTime, 
                    totalTime < 0.001 ? SR.StatementInfo_UnknownTime : (object)totalTime, 
                    executeTime < 0.001 ? SR.StatementInfo_UnknownTime : (object)executeTime, 
                    fetchTime < 0.001 ? SR.StatementInfo_UnknownTime : (object)fetchTime);

                // A negative record count leaves out the records-selected line.
                if (recordsCount >= 0)
                {
                    sb.Append("\r\n");
                    sb.AppendFormat(SR.StatementInfo_RecordsSelected, recordsCount);
                }
            }
            else
            {
                sb.AppendFormat(SR.StatementInfo_ExecuteTime, executeTime < 0.001 ? SR.StatementInfo_UnknownTime : (object)executeTime);
                sb.Append(statusTextAppendix);
            }

            return sb.ToString();
        }

        // Private Methods
        private string GetStatusText()
        {
            // Only the first one to four tokens are read, so the rest of the statement is never
            // lexed.
            Lexer lexer = new Lexer(statementText, LexerBehavior.Default | LexerBehavior.RecognizeString | LexerBehavior.RecognizeDataType);

            Token token = lexer.GetNextToken();

            // A statement whose first token is not a keyword gets no template, and StatusText
            // falls back to its generic messages.
            if (token.Type == TokenType.Keyword)
            {
                Token nextToken;
                // Keywords are compared as exact upper-case strings.
                string firstKeyword = token.Value.ToString();

                if (firstKeyword == "SELECT")
                    return SR.StatementInfo_QueryOpened;

                if (firstKeyword == "INSERT")
                    return SR.StatementInfo_InsertSucceeded;

                if (firstKeyword == "UPDATE")
                    return SR.StatementInfo_UpdateSucceeded;

                if (firstKeyword == "DELETE")
                    return SR.StatementInfo_DeleteSucceeded;

                // Handles the optional OR REPLACE: "CREATE OR REPLACE VIEW v" moves past both
                // words and reports a view created, while "CREATE OR" followed by anything but
                // REPLACE gives no template.
                if (firstKeyword == "CREATE")
                {
                    nextToken = lexer.GetNextToken();
                    if (nextToken.Type == TokenType.Keyword)
                    {
                        string secondKeyword = nextToken.Value.ToString();

                        if (secondKeyword == "OR")
                        {
                            nextToken = lexer.GetNextToken();
                            if (nextToken.Value.ToString() == "REPLACE")
                            {
                                // The token after REPLACE is used as the object kind without
                                // checking that it is a keyword.
                                secondKeyword = lexer.GetNextToken().Value.ToString();
                            }
                            else
                            {
                                return "";
                            }
                        }


                        if (secondKeyword == "TABLE")
                            return SR.StatementInfo_TableCreated;

                        if (secondKeyword == "INDEX")
                            return SR.StatementInfo_IndexCreated;

                        if (secondKeyword == "VIEW")
                            return SR.StatementInfo_ViewCreated;

                        if (secondKeyword == "PROCEDURE")
                            return SR.StatementInfo_ProcedureCreated;

                        if (secondKeyword == "FUNCTION")
                            return SR.StatementInfo_FunctionCreated;

                        if (secondKeyword == "DATABASE")
                            return SR.StatementInfo_DatabaseCreated;

                        if (secondKeyword == "TRIGGER")
                            return SR.StatementInfo_TriggerCreated;

                        // Reads one more token to tell TYPE BODY from TYPE.
                        if (secondKeyword == "TYPE")
                        {
                            if (lexer.GetNextToken().Value.ToString() == "BODY")
                                return SR.StatementInfo_TypeBodyCreated;
                            else
                                return SR.StatementInfo_TypeCreated;
                        }

                        if (secondKeyword == "PACKAGE")
                        {
                            if (lexer.GetNextToken().Value.ToString() == "BODY")
                                return SR.StatementInfo_PackageBodyCreated;
                            else
                                return SR.StatementInfo_PackageCreated;
                        }
                        // Any other keyword after CREATE gets the generic object-created message;
                        // a second token that is not a keyword gives no template.
                        return SR.StatementInfo_ObjectCreated;
                    }
                    return "";
                }

                if (firstKeyword == "ALTER")
                {
                    nextToken = lexer.GetNextToken();
                    if (nextToken.Type == TokenType.Keyword)
                    {
                        string secondKeyword = nextToken.Value.ToString();

                        if (secondKeyword == "TABLE")
                            return SR.StatementInfo_TableAltered;

                        if (secondKeyword == "VIEW")
                            return SR.StatementInfo_ViewAltered;

                        if (secondKeyword == "PROCEDURE")
                            return SR.StatementInfo_ProcedureAltered;

                        if (secondKeyword == "FUNCTION")
                            return SR.StatementInfo_FunctionAltered;

                        // Any other keyword after ALTER gets the generic altered message.
                        return SR.StatementInfo_ObjectAltered;
                    }
                    return "";
                }

                // Unlike CREATE and ALTER, DROP has no generic message: an unlisted second
                // keyword, such as INDEX, falls through to an empty template.
                if (firstKeyword == "DROP")
                {
                    nextToken = lexer.GetNextToken();
                    if (nextToken.Type == TokenType.Keyword)
                    {
                        string secondKeyword = nextToken.Value.ToString();

                        if (secondKeyword == "TABLE")
                            return SR.StatementInfo_TableDropped;

                        if (secondKeyword == "VIEW")
                            return SR.StatementInfo_ViewDropped;

                        if (secondKeyword == "PROCEDURE")
                            return SR.StatementInfo_ProcedureDropped;

                        if (secondKeyword == "FUNCTION")
                            return SR.StatementInfo_FunctionDropped;

                        if (secondKeyword == "DATABASE")
                            return SR.StatementInfo_DatabaseDropped;

                        if (secondKeyword == "TRIGGER")
                            return SR.StatementInfo_TriggerDropped;

                        if (secondKeyword == "TYPE")
                        {
                            if (lexer.GetNextToken().Value.ToString() == "BODY")
                                return SR.StatementInfo_TypeBodyDropped;
                            else
                                return SR.StatementInfo_TypeDropped;
                        }

                        if (secondKeyword == "PACKAGE")
                        {
                            if (lexer.GetNextToken().Value.ToString() == "BODY")
                                return SR.StatementInfo_PackageBodyDropped;
                            else
                                return SR.StatementInfo_PackageDropped;
                        }
                    }
                    return "";
                }

                if (firstKeyword == "GRANT")
                    return SR.StatementInfo_GrantSucceeded;

                if (firstKeyword == "REVOKE")
                    return SR.StatementInfo_RevokeSucceeded;

                // CALL gets no template, so its status comes from the generic success text.
                if (firstKeyword == "CALL")
                {
                    return "";
                }

                return "";
            }

            return "";
        }
    }
}
