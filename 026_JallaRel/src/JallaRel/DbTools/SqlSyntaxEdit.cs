/*
 * Provides a SQL-aware editor control on top of a custom syntax editor. It adds code completion,
 * snippet and template-shortcut expansion, hover tips from text markers, toggling of error markers
 * by gutter clicks, outlining of parser contours, and inserting table names by drag and drop.
 * ApplyOptions reads the option service into the parser's completion trigger characters,
 * line-style colours and the contour-highlight fields, and key handling, completion and drawing
 * then use that state. Text markers are held by dbEdit, and tips, wave-line drawing and gutter
 * clicks all read them. A nested notifier moves open completion windows as the text is edited, and
 * it closes mouse-leave hints when the caret moves.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Utils;
using JallaRel.XEditors;
using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Syntax;

namespace JallaRel.DbTools
{
    // Class: SqlSyntaxEdit
	internal partial class SqlSyntaxEdit : CustomSyntaxEdit
	{
        /// <summary>
        /// One-shot tip timer. Its Tag carries the KeywordTipInfo that OnTipTimer passes to
        /// ShowQuickInfo, and it is disposed together with the control.
        /// </summary>
        private InfoTipTimer tipTimer;
        private Point lastMouseTextPos;
        /// <summary>
        /// Text range of the current code-mark hint. ScrollTipWindow uses it to move the hint after
        /// scrolling, and hintEnd is reset to Point.Empty whenever a hint closes.
        /// </summary>
        private Point hintStart;
        private Point hintEnd;
        /// <summary>
        /// Screen position of the mouse at the moment the completion hint last closed.
        /// </summary>
        private Point toolTipMousePos;
        /// <summary>
        /// These two fields cache the "HighlightSelects" option and the "Select Marker" colour.
        /// ApplyOptions sets them, and TextSrc_Draw uses them to outline each contour node.
        /// </summary>
        private bool highlightSelectsEnabled;
        private Color highlightMarkerColor;

        # region Dispose
        /// <summary>
        /// Only managed disposal releases the tip timer; the base class runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                tipTimer.Dispose();
            }
            base.Dispose(disposing);
        }
        # endregion

        # region Insert text

        /// <summary>
        /// Sends the replacement through InsertTextFromProvider with no provider and the replacing
        /// flag set. A replace therefore takes the same insertion path as other inserted text.
        /// </summary>
        public override void ReplaceText(Point startPos, Point endPos, string text)
        {
            InsertTextFromProvider(null, text, startPos, endPos, true /*isReplacing*/);
        }

        # endregion

        # region Text
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        # endregion

        /// <summary>
        /// After the base class closes the hint, clearing hintEnd and recording the mouse position
        /// keeps later hint placement from reusing stale coordinates.
        /// </summary>
        protected override void CloseCodeCompletionHint(object sender, VelneNo.Syntax.ClosingEventArgs e)
        {
            base.CloseCodeCompletionHint(sender, e);
            hintEnd = Point.Empty;
            toolTipMousePos = Control.MousePosition;
        }

        protected override VelneNo.Editor.ICodeCompletionBox CreateCodeCompletionBox()
        {
            return new SqlCompletionBox(this);
        }

        protected override VelneNo.Editor.ICodeCompletionHint CreateCodeCompletionHint()
        {
            return new CustomCompletionHint(this);
        }

        /// <summary>
        /// Any editor that the base class creates is another SqlSyntaxEdit bound to the same dbEdit
        /// and inplace values.
        /// </summary>
        protected override SyntaxEdit CreateSyntaxEdit()
        {
            return new SqlSyntaxEdit(dbEdit, inplace);
        }

        /// <summary>
        /// Slot 0 of the trigger characters is filled per keystroke by InternalProcessKey. It is
        /// cleared here so one trigger does not persist into the next completion.
        /// </summary>
        protected override void DoCodeCompletion(ISyntaxParser parser, string text, Point position, CodeCompletionArgs e)
        {
            parser.CodeCompletionChars[0] = '\0';

            // The && binds tighter than ||. Completion is therefore skipped when the editor is
            // read-only, or when ')' was typed while no hint is showing.
            if (ReadOnly || e.KeyChar == ')' && !CodeCompletionHint.Visible)
            {
                return;
            }

            TextSource textSource = Source as TextSource;
            // When the text source reports that a pending format timer has ended, formatting runs
            // now under the wait indicator. The parser then sees formatted text before completion
            // runs.
            if (textSource != null && textSource.EndFmtTimer())
            {
                ServiceManager.Wait.Start();
                try
                {
                    textSource.DoFormatText();
                }
                finally
                {
                    ServiceManager.Wait.Stop();
                }
            }

            base.DoCodeCompletion(parser, text, position, e);
        }

        /// <summary>
        /// Switches off partial parsing while the base class replaces every match, then reformats
        /// the whole source. The finally block sets partial parsing back to true even if replacing
        /// throws. The code requires Lexer to be a SyntaxParser whose tree is a SqlSyntaxTree.
        /// </summary>
        protected override bool DoReplaceAll(string str, string replaceWith, SearchOptions options, Regex expr, out int count)
        {
            SqlSyntaxTree syntaxTree = (((SyntaxParser)Lexer).SyntaxTree as SqlSyntaxTree);
            syntaxTree.PartialParsing = false;
            try
            {
                bool result = base.DoReplaceAll(str, replaceWith, options, expr, out count);
                Source.FormatText();
                return result;
            }
            finally
            {
                syntaxTree.PartialParsing = true;
            }
        }

        /// <summary>
        /// Before each key is processed, slot 0 of the parser's trigger characters is set to the
        /// trigger that the parser derives from the current line and caret column. When
        /// auto-listing is not allowed, slot 0 is set to '\0'. ApplyOptions keeps slot 0 reserved
        /// for this.
        /// </summary>
        protected override void InternalProcessKey(char ch)
        {
            if (!ReadOnly)
            {
                ISyntaxParser parser = Lexer as ISyntaxParser;
                if (CanShowAutoList)
                {
                    parser.CodeCompletionChars[0] = (Lexer as ICodeSyntaxParser).GetCompletionTrigger(Lines[Position.Y], Position.X);
                }
                else
                {
                    parser.CodeCompletionChars[0] = '\0';
                }
            }
            base.InternalProcessKey(ch);
        }

        /// <summary>
        /// When the base class rejects the position, lexer state decides. At column 0 the previous
        /// line's ending state must be 0. At the end of the line the line's own state must be 0.
        /// Otherwise the character before the caret must not be plain text, and its stored colour
        /// value minus one is used as the style index. An empty line that the base class accepts
        /// still needs state 0.
        /// </summary>
        public override bool IsValidText(Point position)
        {
            bool result = base.IsValidText(position);
            IStrItem item = Lines.GetItem(position.Y);
            if (!result)
            {
                int x = position.X;
                if (x == 0)
                {
                    result = item.PrevLexState == 0;
                }
                else if (x == item.String.Length)
                {
                    result = item.LexState == 0;
                }
                else
                {
                    x--;
                    result = !Lexer.Scheme.IsPlainText((byte)item.ColorData[x] - 1);
                }
            }
            else if (item.String == string.Empty)
            {
                result = item.LexState == 0;
            }
            return result;
        }

        /// <summary>
        /// With the completion box open, CompleteWord completes inside that box and ListMembers or
        /// SpecialListMembers are ignored so the open list stays. Any other completion type, or any
        /// type when the box is closed, goes to the base class.
        /// </summary>
        protected override void ListMembers(CodeCompletionArgs e, CodeCompletionType completionType)
        {
            bool processed = CodeCompletionBox.Visible;
            if (processed)
            {
                if (completionType == CodeCompletionType.CompleteWord)
                {
                    ((SqlCompletionBox)CodeCompletionBox).CompleteWord();
                    return;
                }
                switch (completionType)
                {
                    case CodeCompletionType.ListMembers:
                    case CodeCompletionType.SpecialListMembers:
                        break;
                    default:
                        processed = false;
                        break;
                }
            }
            if (!processed)
            {
                base.ListMembers(e, completionType);
            }
        }

        protected override void OnSourceStateChanged(NotifyState state, int first, int last)
        {
            if (Lexer != null)
            {
                // A syntax change can bring a parser with different identifier rules, so the word
                // delimiters are rebuilt.
                if ((state & NotifyState.SyntaxChanged) == NotifyState.SyntaxChanged)
                {
                    SetWordBreaks();
                }
            }
            base.OnSourceStateChanged(state, first, last);
        }

        /// <summary>
        /// Builds the word delimiters from space, tab and each default delimiter. A default
        /// delimiter is left out when it is the parser's identifier quote or appears in
        /// IdentifierAllows. For example, if '$' is a default delimiter but IdentifierAllows
        /// contains it, words holding '$' are not split at it.
        /// </summary>
        private void SetWordBreaks()
        {
            ICodeSyntaxParser parser = Lexer as ICodeSyntaxParser;

            ArrayList arr = new ArrayList(VelneNo.Editor.EditConsts.DefaultDelimiters.Length + 1);
            arr.Add(' ');
            arr.Add('\t');
            foreach (char ch in VelneNo.Editor.EditConsts.DefaultDelimiters)
            {
                if (ch != parser.IdentifierQuote && parser.IdentifierAllows.IndexOf(ch) < 0)
                {
                    arr.Add(ch);
                }
            }
            char[] result = new char[arr.Count];
            arr.CopyTo(result);
            Lines.Delimiters = result;
        }

        private void InitBracesAndOutlining()
        {
            Braces.BracesOptions = BracesOptions.HighlightBounds;
            Outlining.AllowOutlining = true;
            Outlining.OutlineOptions = OutlineOptions.DrawLines | OutlineOptions.DrawButtons | OutlineOptions.ShowHints;
            Outlining.OutlineColor = SystemColors.ControlDark;
        }

        /// <summary>
        /// Cloned once from dbEdit.Parser, so reparsing snippets never touches the editor's live
        /// parser. While dbEdit.Parser is null the field stays null and the next call tries again.
        /// </summary>
        private ICodeSyntaxParser replaceSnippetParser;
        /// <summary>
        /// Lets the cloned parser rework the snippet code together with the text it wraps. That
        /// text is selText if it is non-empty. Otherwise it is the piece of the start line between
        /// startPos.X and endPos.X, used only when endPos.X is larger. Without a parser, the code
        /// is returned unchanged.
        /// </summary>
        protected override String ProcessSnippetCode(String code, Point startPos, Point endPos, String selText)
        {
            string result;

            String selectedText = null;
            StringReader snippetReader = null;
            StringReader selTextReader = null;

            if (replaceSnippetParser == null)
            {
                if (dbEdit.Parser != null)
                {
                    replaceSnippetParser = ((ICloneable)dbEdit.Parser).Clone() as ICodeSyntaxParser;
                }
            }

            if (replaceSnippetParser == null)
                return code;

            if (selText != null && selText != String.Empty)
            {
                selectedText = selText;
            }
            else if (endPos.X > startPos.X)
            {
                String line = dbEdit.SyntaxEdit.Strings[startPos.Y];
                selectedText = line.Substring(startPos.X, endPos.X - startPos.X);
            }

            try
            {
                if (selectedText != null && selectedText != String.Empty)
                {
                    selTextReader = new StringReader(selectedText);
                }

                // The using block closes the snippet reader. The selection reader is closed in the
                // finally block because it may never have been created.
                using (snippetReader = new StringReader(code))
                {
                    result = (replaceSnippetParser.ReparseSnippet(snippetReader, selTextReader));
                }
            }
            finally
            {
                if (selTextReader != null)
                {
                    selTextReader.Close();
                }
            }

            // If the snippet code ends with a newline, one is appended to the result. This keeps
            // the line break that the snippet ended with.
            if (code.EndsWith(Environment.NewLine))
            {
                result += Environment.NewLine;
            }

            return result;
        }

        /// <summary>
        /// If the caret is inside a highlighted snippet that is not the first one, moving forward
        /// removes the snippet highlighting and returns false, and moving backward returns true
        /// without moving. Otherwise the caret moves to the next or previous snippet and selects
        /// it. When the index does not change, nothing moves but true is still returned.
        /// </summary>
        protected override bool SelectSnippet(Point position, bool selectNext, bool insertNew)
        {

            int snippetIndex;
            TextSource ts = (TextSource)Source;
            if (ts.CodeSnippets.FindSnippet(position, false, out snippetIndex))
            {
                if (!ts.CodeSnippets.IsFirstSnippet(snippetIndex))
                {
                    if (selectNext)
                    {
                        ts.UnhighlightCodeSnippets();
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                int newIndex = selectNext ? ts.CodeSnippets.GetNextSnippet(snippetIndex) : ts.CodeSnippets.GetPrevSnippet(snippetIndex);
                if (newIndex != snippetIndex)
                {
                    IRange snippetSelection = (IRange)ts.CodeSnippets[newIndex];
                    MoveTo(snippetSelection.StartPoint);
                    Selection.SetSelection(SelectionType.Stream, snippetSelection.StartPoint, snippetSelection.EndPoint);
                }

                return true;
            }

            // With insertNew set, a template shortcut is expanded only when the caret sits right
            // after a word. The line must be editable and not blank, completion must be wanted,
            // the character before the caret must not be a delimiter, and the caret must be at the
            // end of the line or on a delimiter. For example, in "sel" with the caret at column 3,
            // the line ends there and 'l' is not a delimiter, so expansion is tried.
            if (insertNew)
            {
                if (Lexer is ICodeSyntaxParser && !Readonly)
                {
                    if (!Source.IsLineReadonly(Position.Y))
                    {
                        string line = Lines[Position.Y];
                        if (line.Trim() != string.Empty && ((TextSource)Source).NeedCodeCompletion()
                            && Position.X <= line.Length
                            && !Lines.IsDelimiter(line, Math.Max(Position.X - 1, 0))
                            && (Position.X == line.Length || Lines.IsDelimiter(Position.Y, Math.Max(Position.X, 0))))
                        {
                            return ExpandTemplateShortcut(position, ts);
                        }
                    }
                }
            }
            else
            {
                return base.SelectSnippet(position, selectNext, insertNew);
            }
            return false;
        }

        /// <summary>
        /// Looks up the templates registered for the parser's completion provider and gives up when
        /// there are none. Any pending formatting is flushed first so FindNode works on current
        /// syntax.
        /// </summary>
        private bool ExpandTemplateShortcut(Point position, TextSource ts)
        {
            ISyntaxParser parser = Lexer as ISyntaxParser;
            ICodeSyntaxParser codeParser = (ICodeSyntaxParser)parser;
            ICodeTemplateManager manager = (ICodeTemplateManager)ServiceManager.GetService(typeof(ICodeTemplateManager));

            Guid providerId = codeParser.CompletionRepository.ProviderId;
            IHierarchy templates = manager[providerId];
            if (templates == null || templates.GetChildCount(null) == 0)
            {
                return false;
            }

            if (ts != null && ts.EndFmtTimer())
            {
                ServiceManager.Wait.Start();
                try
                {
                    ts.DoFormatText();
                }
                finally
                {
                    ServiceManager.Wait.Stop();
                }
            }

            // Climbs out of nodes of type 8 to their parent. The method then gives up when no node
            // is left or the node is of type 6 or 7.
            ISyntaxNode node = codeParser.FindNode(position, false) as ISyntaxNode;
            while (node != null && SqlNodeType.Equals(node.NodeType, new int[] { 8 }))
            {
                node = node.Parent;
            }
            if (node == null || SqlNodeType.Equals(node.NodeType, new int[] { 6, 7 }))
            {
                return false;
            }

            Point start = node.Range.StartPoint;
            // Re-tokenizes from the start of the node up to the caret. Each token 1 or keyword is
            // added to the run, and any other token empties it. At the end, words holds the
            // unbroken run of words just before the caret, with their positions.
            parser.Reset(start.Y, start.X, 0);

            ArrayList positions = new ArrayList();
            ArrayList words = new ArrayList();
            while (parser.CurrentPosition.Y <= position.Y
                && (parser.CurrentPosition.Y != position.Y || parser.CurrentPosition.X < position.X))
            {
                int token = parser.NextToken();
                if (token == 1 || codeParser.IsKeyword(token))
                {
                    positions.Add(parser.TokenPosition);
                    words.Add(parser.TokenString);
                }
                else
                {
                    positions.Clear();
                    words.Clear();
                }
            }
            // Keeps only the last five words, so a shortcut can match at most five words.
            if (words.Count > 5)
            {
                words.RemoveRange(0, words.Count - 5);
                positions.RemoveRange(0, words.Count - 5);
            }

            int matchedLength = 0;
            // The template manager reports how many trailing words the shortcut matched. The
            // replacement starts at the first of those words. For example, with words [A, B, C]
            // and matchedLength 2, start is positions[1], the position of B.
            object template = manager.FindTemplateByShortcut(providerId, words, out matchedLength);
            if (template != null && matchedLength > 0)
            {
                start = (Point)positions[positions.Count - matchedLength];
                if (template is ICodeSnippet)
                {
                    ICodeSnippetsProvider provider = parser.CodeSnippets;
                    InsertCodeSnippet((ICodeSnippet)template, start, position, provider.UseIndent);
                    return true;
                }
                // A list result means several templates fit. They are shown as a code-snippet
                // completion list over the matched range, and Templates is cleared in the finally
                // block so the shared args object does not keep the list.
                if (template is IList)
                {
                    codeCompletionArgs.Init(CodeCompletionType.CodeSnippets, start);
                    codeCompletionArgs.StartPosition = start;
                    codeCompletionArgs.EndPosition = position;
                    codeCompletionArgs.DisplayPosition = position;
                    codeCompletionArgs.NeedShow = true;
                    ((CustomCompletionArgs)codeCompletionArgs).Templates = (IList)template;
                    try
                    {
                        if (((TextSource)Source).NeedCodeCompletion())
                        {
                            DoCodeCompletion(Lexer as ISyntaxParser, RemovePlainText(position.Y), position, codeCompletionArgs);
                        }
                        OnNeedCompletion(codeCompletionArgs);
                    }
                    finally
                    {
                        ((CustomCompletionArgs)codeCompletionArgs).Templates = null;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A template is loaded and checked before insertion, and an invalid one throws
        /// DbToolsException naming the template's title. Other snippets go straight to the base
        /// class.
        /// </summary>
        public override void InsertCodeSnippet(ICodeSnippet snippet, Point startPos, Point endPos, bool useIndent)
        {
            if (snippet is ICodeTemplate)
            {
                ICodeTemplate t = (ICodeTemplate)snippet;
                t.Load(false);
                if (!t.IsValid)
                {
                    throw new DbToolsException(string.Format(ErrorsRes.InvalidTemplate, t.Title));
                }
            }
            base.InsertCodeSnippet(snippet, startPos, endPos, useIndent);
        }

        # region ApplyOptions
        /// <summary>
        /// Copies the foreground and background colour of each line style from the
        /// "FontColorsOptions" entry of the same name. Bordered entries also set the pen colour to
        /// the foreground. This runs only when the lexer is an ISyntaxParser.
        /// </summary>
        public override void ApplyOptions()
        {
            base.ApplyOptions();
            ISyntaxParser parser = Lexer as ISyntaxParser;
            if (parser == null) return;

            SortedList fonts = (SortedList)ServiceManager.Options.GetValue("FontColorsOptions");
            int n;

            for (n = 0; n < LinesStyles.Count; n++)
            {
                if (fonts[LinesStyles[n].Name] != null)
                {
                    TextElement e = (TextElement)fonts[LinesStyles[n].Name];
                    LinesStyles[n].ForeColor = e.ForeColor;
                    LinesStyles[n].BackColor = e.BackColor;

                    if (e.Bordered)
                    {
                        LinesStyles[n].PenColor = e.ForeColor;
                    }
                }
            }

            IOptionService srv = ServiceManager.Options;

            bool autoList = (bool)srv.GetValue("AutoListMembers");
            bool showParameterInfo = (bool)srv.GetValue("ShowParameterInfo");
            // Slot 0 stays '\0' for InternalProcessKey to fill. ')' and ',' are always triggers,
            // '.' is added when auto-listing is on, and '(' when parameter info is on. With both
            // options on, the array is "\0),.(".
            string codeCompletionChars = "\0),";
            if (autoList)
            {
                codeCompletionChars += ".";
            }
            if (showParameterInfo)
            {
                codeCompletionChars += "(";
            }
            parser.CodeCompletionChars = codeCompletionChars.ToCharArray();

            // The highlight fields are written only when either value changed. Refresh then
            // repaints with the new settings.
            bool highlightSelects = (bool)srv.GetValue("HighlightSelects");
            Color markerColor = ((TextElement)fonts["Select Marker"]).ForeColor;
            if (highlightSelects != highlightSelectsEnabled || markerColor != highlightMarkerColor)
            {
                highlightSelectsEnabled = highlightSelects;
                highlightMarkerColor = markerColor;
            }

            Refresh();
        }
        # endregion

        /// <summary>
        /// Asks dbEdit's parser for the tip at a text position. The call overwrites both range
        /// arguments, and the method returns true only for non-empty text.
        /// </summary>
        protected bool GetQuickInfoText(Point posInText, ref Point rangeStart, ref Point rangeEnd, ref string text)
        {
            if (dbEdit == null || dbEdit.Parser == null)
            {
                return false;
            }

            text = dbEdit.Parser.GetTipText(posInText, out rangeStart, out rangeEnd);
            return text != null && text != String.Empty;
        }

        /// <summary>
        /// Adds line styles named after marker types, each with its own colours and gutter image.
        /// OnGutterClick finds the same styles by these names. The gutter-click handler is attached
        /// here, once for each call of this method.
        /// </summary>
        protected override void InitLineStyles()
        {
            base.InitLineStyles();

            LinesStyles.AddLineStyle(TextMarkerType.Error.ToString(),
                Color.White, Color.DarkRed, Color.Empty,
                ServiceManager.ImageRepository.GetImageIndex((int)ConfigRes.ToolbarError), LineStyleOptions.None);
            LinesStyles.AddLineStyle(TextMarkerType.QuickFixMarker.ToString(),
                Color.White, Color.DarkRed, Color.Empty,
                ServiceManager.ImageRepository.GetImageIndex((int)ConfigRes.ToolbarQuickFix), LineStyleOptions.None);

            LinesStyles.AddLineStyle(TextMarkerType.IndentMarker.ToString(),
                Color.Empty, Color.Empty, Color.Empty,
                ServiceManager.ImageRepository.GetImageIndex((int)ConfigRes.ToolbarIndentBlock), LineStyleOptions.None);
            LinesStyles.AddLineStyle(TextMarkerType.UnIndentMarker.ToString(),
                Color.Empty, Color.Empty, Color.Empty,
                ServiceManager.ImageRepository.GetImageIndex((int)ConfigRes.ToolbarUnIndentBlock), LineStyleOptions.None);
            LinesStyles.AddLineStyle(TextMarkerType.TrimMarker.ToString(),
                Color.Black, Color.Yellow, Color.Empty,
                ServiceManager.ImageRepository.GetImageIndex((int)ConfigRes.ToolbarTrimToLeft), LineStyleOptions.None);
            LinesStyles.AddLineStyle(TextMarkerType.ModifyMarker.ToString(),
                Color.Black, Color.LightGreen, Color.Empty,
                ServiceManager.ImageRepository.GetImageIndex((int)ConfigRes.ToolbarKeywordsToCases), LineStyleOptions.None);

            this.GutterClick += new EventHandler(OnGutterClick);
        }

        /// <summary>
        /// The first marker in dbEdit.TextMarkers whose span contains the position and has a
        /// non-empty tooltip supplies the text. Its span's Left and Top become the range start, and
        /// its Right and Bottom become the range end.
        /// </summary>
        protected virtual bool FindMarkerWithInfoTip(Point posInText, ref Point rangeStart, ref Point rangeEnd, ref string text)
        {
            if (dbEdit == null)
            {
                return false;
            }

            foreach (TextMarker marker in dbEdit.TextMarkers)
            {
                Point markerPosStart = new Point(marker.TextSpan.Left, marker.TextSpan.Top);
                Point markerPosEnd = new Point(marker.TextSpan.Right, marker.TextSpan.Bottom);
                if (IsPointInTextRange(posInText, markerPosStart, markerPosEnd)
                    && (marker.ToolTip != null && marker.ToolTip != string.Empty))
                {
                    text = marker.ToolTip;
                    rangeStart = markerPosStart;
                    rangeEnd = markerPosEnd;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Follows dbEdit, then its Document, then the connection support, and returns null when
        /// either link is missing. The document must implement IConnectable.
        /// </summary>
        private IDataConnectionSupport ConnectionSupport
        {
            get
            {
                IDataConnectionSupport connection = null;
                if (dbEdit != null)
                {
                    IDocument document = dbEdit.Document;
                    if (document != null)
                    {
                        connection = ((IConnectable)document).ConnectionSupport;
                    }
                }
                return connection;
            }
        }

        /// <summary>
        /// Each read asks the connection's factory for a new "DynamicHelpService" object. With no
        /// connection it returns null.
        /// </summary>
        private IDatabaseHelpService DatabaseHelpService
        {
            get
            {
                IDatabaseHelpService helpService = null;

                IDataConnectionSupport connection = ConnectionSupport;
                if (connection != null)
                {
                    IDatabaseProviderObjectFactory factory = connection.Factory;
                    helpService = (IDatabaseHelpService)factory.CreateObject("DynamicHelpService");
                }

                return helpService;
            }
        }

        /// <summary>
        /// Updates the help service against the current connection before asking it for topics.
        /// Without a service, an empty list is returned.
        /// </summary>
        private IList ShowDynamicHelp(string word, string owner)
        {
            IDatabaseHelpService service = DatabaseHelpService;
            if (service != null)
            {
                service.UpdateHelp(ConnectionSupport);
                return service.GetHelpTopics(word, owner);
            }
            else
            {
                return new ArrayList();
            }
        }

        /// <summary>
        /// Keyword whose start OnPaint marks with a small bar while dynamic help is on.
        /// </summary>
        private KeywordTipInfo tipInfo = null;

        /// <summary>
        /// Only hints flagged CloseOnMouseLeave are closed here, and closing one also clears the
        /// stored hint end.
        /// </summary>
        private void CloseCodeMarkHintMayBe()
        {
            if (CodeCompletionHint.Visible)
            {
                if ((CodeCompletionHint.CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) != 0)
                {
                    CodeCompletionHint.Close(false);
                    hintEnd = Point.Empty;
                }
            }
        }

        # region ShowCodeMarkHint
        /// <summary>
        /// Puts the hint at the left column of the range and one font height below the end line. If
        /// that point is outside the text area, the method returns false unless scrollIntoView is
        /// set, in which case the base class adjusts the point. The result is given in screen
        /// coordinates.
        /// </summary>
        internal bool ShowCodeMarkHint(Point hintStart, Point hintEnd, bool scrollIntoView, out Point hintPos)
        {
            hintPos = Point.Empty;
            Point start = TextToScreen(Math.Min(hintStart.X, hintEnd.X), hintStart.Y);
            Point end = TextToScreen(Math.Min(hintEnd.X, hintStart.X), hintEnd.Y);

            end.X = start.X;
            end.Y += FontHeight;
            Rectangle rect = GetTextRect();
            if (!rect.Contains(end))
            {
                if (!scrollIntoView)
                {
                    return false;
                }
                else
                {
                    end = base.AdjustHintPos(end, rect);
                }
            }
            hintPos = PointToScreen(end);
            return true;
        }
        # endregion

        # region OnTipTimer
        /// <summary>
        /// Stops the timer so the tip fires once. The quick info is then shown only while no
        /// completion hint is open.
        /// </summary>
        private void OnTipTimer(object sender, EventArgs e)
        {
            tipTimer.Stop();
            if (!this.CodeCompletionHint.Visible)
            {
                ShowQuickInfo(true, tipTimer.Tag as KeywordTipInfo);
            }
        }
        # endregion

        #region OnScrollChanged
        private void OnScrollChanged(object sender, EventArgs e)
        {
            this.Invalidate();
            ScrollTipWindow(sender, e);
        }
        #endregion

        #region ScrollTipWindow
        /// <summary>
        /// A mouse-leave hint gets a fake mouse move at the current mouse position, so the normal
        /// hover handling decides whether to keep it. Any other visible hint is moved to follow its
        /// text range.
        /// </summary>
        private void ScrollTipWindow(object sender, EventArgs e)
        {
            if (!this.CodeCompletionHint.Visible)
            {
                return;
            }
            if ((this.CodeCompletionHint.CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) != 0)
            {
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
                return;
            }

            Point newLocation;
            ShowCodeMarkHint(hintStart, hintEnd, true, out newLocation);
            this.CodeCompletionHint.Location = newLocation;
        }
        #endregion

        #region DrawMarker
        /// <summary>
        /// Converts the range to screen points and keeps both left edges at or right of the gutter.
        /// An end column of int.MaxValue stretches to the right edge of the client area. When
        /// EvaluateHighlightTag returns no outline points, nothing is drawn.
        /// </summary>
        private void DrawMarker(VelneNo.Common.IPainter painter, IRange range, Color markerColor)
        {
            painter.ForeColor = markerColor;
            Point startPoint = TextToScreen(range.StartPoint.X, range.StartPoint.Y);
            Point endPoint = TextToScreen(range.EndPoint.X, range.EndPoint.Y);
            startPoint.X = Math.Max(startPoint.X, Gutter.Rect.Width);
            endPoint.X = Math.Max(endPoint.X, Gutter.Rect.Width);
            if (range.EndPoint.X == int.MaxValue)
            {
                endPoint.X = ClientRect.Right - 1;
            }

            Point[] lines = EvaluateHighlightTag(startPoint, endPoint, painter.FontHeight);
            if (lines == null)
            {
                return;
            }

            // Special case for a range that ends on the row after it starts, with its end column
            // left of its start column. Segments 2 and 6 are then clipped to the start and end X.
            // If the end column does not lie beyond the horizontal scroll origin, segments 3 to 6
            // are skipped.
            bool isSingleRow = range.EndPoint.Y - range.StartPoint.Y == 1;
            bool isEndRowInvisibale = isSingleRow && range.EndPoint.X < range.StartPoint.X;
            bool isRowBeforeWindowOrigin = isEndRowInvisibale && !(range.EndPoint.X > this.Scroll.WindowOriginX);
                        
            for (int i = 0; i < lines.Length; i++)
            {
                if (isRowBeforeWindowOrigin && (i > 2 && i < 7))
                {
                    continue;
                }

                // Each segment joins point i to point i+1. The last segment joins the final point
                // back to point 0, which closes the outline. Points are swapped when needed so
                // each line runs toward larger X or Y.
                Point start = lines[i < lines.Length - 1 ? i : 0];
                Point end = lines[i < lines.Length - 1 ? i + 1 : i];
                if (start.X > end.X || start.Y > end.Y)
                {
                    end = lines[i < lines.Length - 1 ? i : 0];
                    start = lines[i < lines.Length - 1 ? i + 1 : i];
                }

                if (isEndRowInvisibale && i == 2)
                {
                    start.X = startPoint.X;
                }
                else if (isEndRowInvisibale && i == 6)
                {
                    end.X = endPoint.X;
                }

                // Each drawn segment is removed from the clip region, so later painting in this
                // pass does not cover it.
                Rectangle r = new Rectangle(start.X, start.Y, Math.Max(1, end.X - start.X + 1), Math.Max(1, end.Y - start.Y + 1));
                painter.DrawLine(start.X, start.Y, end.X, end.Y);
                painter.ExcludeClipRect(r);
            }
        }
        #endregion

        #region TextSourceDraw
        private void TextSrc_Draw(object sender, CustomDrawEventArgs e)
        {
            // After text is drawn, a wave line is added under each wave-line marker on this
            // display line that overlaps the drawn chunk. The marker span is cut to the chunk's
            // columns, and column offsets become pixels through StringWidth. QuoteBound markers
            // are drawn in red and all others in navy.
            if (e.DrawStage == DrawStage.After && (e.DrawState & DrawState.Text) != 0)
            {
                DrawInfo info = e.DrawInfo;
                Point displayPointInLine = this.DisplayLines.DisplayPointToPoint(e.DrawInfo.Char, e.DrawInfo.Line);
                for (int i = 0; i < dbEdit.TextMarkers.Count; ++i)
                {
                    TextMarker m = (TextMarker)dbEdit.TextMarkers[i];
                    Rectangle r = m.TextSpan;
                    if (m.VelneNoMarkerType == VelneNoMarkerType.WaveLine
                        && r.Y == displayPointInLine.Y
                        && r.Right >= displayPointInLine.X)
                    {
                        if (r.X <= displayPointInLine.X || r.X < displayPointInLine.X + info.Text.Length)
                        {
                            Rectangle drawingRect = e.Rect;
                            r.Intersect(new Rectangle(displayPointInLine.X, displayPointInLine.Y, info.Text.Length, 0));
                            int screenWidth;
                            if (r.X > displayPointInLine.X)
                            {
                                drawingRect.X += e.Painter.StringWidth(info.Text, 0, r.X - displayPointInLine.X, e.Rect.Width, out screenWidth);
                            }
                            drawingRect.Width = e.Painter.StringWidth(info.Text, r.X - displayPointInLine.X, r.Width, e.Rect.Width, out screenWidth);

                            e.Painter.DrawWave(drawingRect, m.MarkerType == TextMarkerType.QuoteBound ? Color.Red : Color.Navy);
                        }
                    }
                }

                return;
            }

            // Before the control is painted, and only with contour highlighting on, an outline is
            // drawn around the range of each contour node the parser reports.
            if (highlightSelectsEnabled && e.DrawStage == DrawStage.Before && e.DrawState == DrawState.Control)
            {
                ICodeSyntaxParser src = Lexer as ICodeSyntaxParser;
                if (src != null && src.Contours != null)
                {
                    foreach (ISyntaxNode node in src.Contours)
                    {
                        DrawMarker(e.Painter, node.Range, highlightMarkerColor);
                    }
                }
            }
        }
        #endregion

        # region OnPaint
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            bool dynamicHelpEnabled = (bool)ServiceManager.Options.GetValue("DynamicHelpEnabled");
            // Draws a 2-pixel bar at the keyword's start, as wide as half the pixel width of its
            // first two characters. Its height comes from the measured height of "DECLARE" minus
            // 3. For example, if two characters span 16 pixels, the bar is 8 pixels wide.
            if (dynamicHelpEnabled && tipInfo != null && !CodeCompletionHint.Visible && DatabaseHelpService != null)
            {
                Point p1 = new Point(tipInfo.StartPos.X + 2, tipInfo.StartPos.Y);
                Point screenP1 = TextToScreen(p1);
                Point screenP0 = TextToScreen(tipInfo.StartPos);

                SizeF headerSize = e.Graphics.MeasureString("DECLARE", this.Font);
                int headerNonLinedHeight = (int)headerSize.Height - 3;
                e.Graphics.FillRectangle(Brushes.LightBlue
                    , screenP0.X, screenP0.Y + headerNonLinedHeight, (screenP1.X - screenP0.X) / 2, 2);
                e.Graphics.DrawRectangle(Pens.Blue
                    , screenP0.X, screenP0.Y + headerNonLinedHeight, (screenP1.X - screenP0.X) / 2, 2);
            }
        }
        #endregion

        /// <summary>
        /// Auto-listing is allowed only while the completion box is closed and both
        /// "AutoListMembers" and "ShowAfterFirstCharTyped" are on.
        /// </summary>
        private bool CanShowAutoList
        {
            get
            {
                IOptionService srv = ServiceManager.Options;
                return (!CodeCompletionBox.Visible) && ((bool)srv.GetValue("AutoListMembers"))
                    && ((bool)srv.GetValue("ShowAfterFirstCharTyped"));
            }
        }

        /// <summary>
        /// Returns the full name of the dragged table, or an empty string when the data holds no
        /// IDbTable. When the editor is empty or noSelectTop is true, the name is wrapped in the
        /// SelectAllFrom format.
        /// </summary>
        private string GetTableDraggingText(IDataObject dataObject, bool noSelectTop)
        {
            string result = null;
            IDbTable dbTable = dataObject.GetData(ConfigRes.MetaDataTableFormat) as IDbTable;
            if (dbTable == null)
            {
                return string.Empty;
            }

            result = dbTable.FullName;
            if (this.Text == string.Empty || noSelectTop)
            {
                result = string.Format(ConfigRes.SelectAllFrom, result);
            }
            return result;
        }

        /// <summary>
        /// Routes text-source notifications. Position-change arguments shift the open completion
        /// windows. Any other notification whose source state includes PositionChanged closes a
        /// mouse-leave hint.
        /// </summary>
        private class TextSourceNotifier : INotifier
        {
            private SqlSyntaxEdit edit;

            public TextSourceNotifier(SqlSyntaxEdit editor)
            {
                edit = editor;
            }

            public void Notification(object sender, System.EventArgs e)
            {
                VelneNo.Editor.TextSource source = sender as VelneNo.Editor.TextSource;
                if (e is VelneNo.Editor.PositionChangedEventArgs)
                {
                    this.Source_PositionChanged(source, e as VelneNo.Editor.PositionChangedEventArgs);
                }
                else
                {
                    if ((source.State & VelneNo.Editor.NotifyState.PositionChanged) != 0)
                    {
                        this.Source_PositionChanged(source);
                    }
                }
            }

            private void Source_PositionChanged(VelneNo.Editor.TextSource source)
            {
                VelneNo.Editor.ISyntaxEdit edit = source.ActiveEdit;

                VelneNo.Editor.ICodeCompletionHint comletionHint = edit.CodeCompletionHint;
                if ((comletionHint.Visible) 
                    && ((comletionHint.CompletionFlags & VelneNo.Editor.CodeCompletionFlags.CloseOnMouseLeave) != 0))
                {
                    comletionHint.Close(false);
                }
            }

            /// <summary>
            /// An open completion box is closed when a block is inserted and shifted for any other
            /// edit. A visible hint is shifted only when it shows parameter info.
            /// </summary>
            private void Source_PositionChanged(VelneNo.Editor.TextSource source, VelneNo.Editor.PositionChangedEventArgs e)
            {
                VelneNo.Editor.ISyntaxEdit edit = source.ActiveEdit;
                if (edit.CodeCompletionBox.Visible)
                {
                    if (e.Reason == VelneNo.Syntax.UpdateReason.InsertBlock)
                    {
                        edit.CodeCompletionBox.Close(false);
                    }
                    else
                    {
                        Source_PositionChanged(edit.CodeCompletionBox, e);
                    }
                }
                if (edit.CodeCompletionHint.Visible && edit.CodeCompletionHint.Provider is VelneNo.Syntax.ParameterInfo)
                {
                    Source_PositionChanged(edit.CodeCompletionHint, e);
                }
            }

            private void Source_PositionChanged(VelneNo.Editor.ICodeCompletionWindow window
                , VelneNo.Editor.PositionChangedEventArgs e)
            {
                // Edits with reason None or Other are ignored. Break and UnBreak are ignored for
                // completion boxes but still move hints, because && binds tighter than ||.
                if (e.Reason == VelneNo.Syntax.UpdateReason.None
                    || e.Reason == VelneNo.Syntax.UpdateReason.Other
                    || (e.Reason == VelneNo.Syntax.UpdateReason.Break
                    || e.Reason == VelneNo.Syntax.UpdateReason.UnBreak)
                    && !(window is VelneNo.Editor.ICodeCompletionHint))
                {
                    return;
                }

                // Moves the window's end by the edit's deltas and then updates the owner's hint.
                // For example, an end of (10, 4) with DeltaX 3 and DeltaY 0 becomes (13, 4).
                Point endPos = window.EndPos;
                if (endPos.Y == window.EndPos.Y)
                {
                    endPos.X += e.DeltaX;
                }
                endPos.Y += e.DeltaY;
                window.EndPos = endPos;
                ((VelneNo.Editor.ISyntaxEdit)window.OwnerControl).CodeCompletionHint.Update();
            }
        }

        # region OnGutterClick
        /// <summary>
        /// Maps the mouse to a text line and ignores clicks outside the existing lines. If the line
        /// carries an error, quick-fix, indent or unindent style, the first one found is removed
        /// within a BeginUpdate/EndUpdate pair. That line is then marked changed for repainting,
        /// and the method stops.
        /// </summary>
        private void OnGutterClick(object sender, EventArgs e)
        {
            Point point = ScreenToText(this.PointToClient(Control.MousePosition));
            if (point.Y < 0 || point.Y >= Lines.Count)
            {
                return;
            }

            int errStyleIndex = this.LinesStyles.IndexOfName(TextMarkerType.Error.ToString());
            int quickFixedIndex = this.LinesStyles.IndexOfName(TextMarkerType.QuickFixMarker.ToString());
            int indentIndex = this.LinesStyles.IndexOfName(TextMarkerType.IndentMarker.ToString());
            int unIndentIndex = this.LinesStyles.IndexOfName(TextMarkerType.UnIndentMarker.ToString());
            ArrayList styles = new ArrayList();

            Source.LineStyles.GetLineStyles(point.Y, styles);
            for (int i = 0; i < styles.Count; i++)
            {
                BookMark bookMark = (BookMark)styles[i];
                if (bookMark.Index == errStyleIndex || bookMark.Index == quickFixedIndex ||
                    bookMark.Index == indentIndex || bookMark.Index == unIndentIndex)
                {
                    ((ISourceNotify)Source).BeginUpdate(UpdateReason.Other);
                    try
                    {
                        Source.LineStyles.Remove(bookMark);
                        Source.State |= VelneNo.Editor.NotifyState.BookMarkChanged;
                        ((ISourceNotify)Source).LinesChanged(point.Y, point.Y);
                    }
                    finally
                    {
                        Source.EndUpdate();
                    }

                    return;
                }
            }

            // A click on a line without such a style adds an error marker over the whole line,
            // unless the line is empty. Clicking the same line again removes it.
            if (!Lines[point.Y].Equals(string.Empty))
            {
                Rectangle r = new Rectangle(0, point.Y, Lines[point.Y].Length, 1);
                dbEdit.CreateTextMarker(TextMarkerType.Error, r);
            }
        }
        # endregion

        # region OnEditorDragDrop
        /// <summary>
        /// After the base class handles the drop, an accepted drop of table metadata replaces the
        /// selection with the table text. Bit 8 of the key state sets noSelectTop, and the effect
        /// reported back to the drag source becomes None.
        /// </summary>
        protected override void DoEditorDragDrop(DragEventArgs e)
        {
            base.DoEditorDragDrop(e);
            if ((e.Effect == DragDropEffects.None) || (!e.Data.GetDataPresent(ConfigRes.MetaDataTableFormat)))
            {
                return;
            }

            string text = GetTableDraggingText(e.Data, ((e.KeyState & 8) == 8));
            this.Selection.Clear();
            this.Selection.SelectedText = text;
            e.Effect = DragDropEffects.None;
        }
        # endregion
    }
}
