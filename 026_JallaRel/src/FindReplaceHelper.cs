using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

/// <summary>
/// Runs what the Find and Replace window asks for on its search target: the syntax edit of the
/// scope chosen there. Matches are found with a regular expression built from the window's text
/// and options; positions are (column, line) points.
/// </summary>
internal static class FindReplaceHelper
{
	private static EditorBase searchTarget;
	/// <summary>The edits whose markers came from Mark All, so they can be taken away again.</summary>
	private static Hashtable markedEdits = new Hashtable();

	/// <summary>Set while the search steps to the next target, so the window keeps its scopes.</summary>
	public static bool ShowingNextTarget;

	/// <summary>Set while a search moves the selection, so the Selection scope stays.</summary>
	public static bool InSearchProcess;

	public static EditorBase SearchTarget
	{
		get { return searchTarget; }
	}

	public static IToolWindow FindReplaceWindow
	{
		get { return ServiceManager.Windows.FindToolWindow(ConfigRes.FindReplaceWindowId); }
	}

	private static FindReplaceControl Control
	{
		get
		{
			IToolWindow window = FindReplaceWindow;
			return window == null ? null : window.HostedControl as FindReplaceControl;
		}
	}

	public static void UpdateTarget(ITextSearchProvider provider)
	{
		searchTarget = provider == null ? null : provider.GetSearchTarget() as EditorBase;
	}

	/// <summary>Forgets the search target and closes the Find and Replace window, if it is open.</summary>
	public static void Close()
	{
		searchTarget = null;
		IToolWindow window = ServiceManager.IsServiceLoaded(typeof(IWindowService)) ? FindReplaceWindow : null;
		if (window != null)
			window.Close();
	}

	/// <summary>The document shown in the edit's editor; null for an edit without one.</summary>
	public static IDocument GetDocument(EditorBase edit)
	{
		ITextEditor editor = edit == null ? null : edit.VelneNoSynInterf as ITextEditor;
		return editor == null ? null : editor.Document;
	}

	/// <summary>
	/// Selects the next match after the caret (before it when searching up), going round the
	/// text once. Returns false, and unless silent tells the user, when there is none.
	/// </summary>
	public static bool Find(bool silent)
	{
		FindReplaceControl control = Control;
		if (searchTarget == null || control == null)
			return false;
		Regex regex = GetRegex(control);
		bool backward = (control.CurrentSearchOptions() & VelneNo.Editor.SearchOptions.BackwardSearch) != 0;
		string text = searchTarget.Text;
		int caret = searchTarget.Selection.SelectionStart + (backward ? 0 : searchTarget.Selection.SelectionLength);
		Match match = backward ? regex.Match(text, 0, caret) : regex.Match(text, caret);
		if (!match.Success)
			match = regex.Match(text);
		if (!match.Success)
		{
			if (!silent)
				ServiceManager.Messages.ShowMessage(null, StringsRes.ResultNotFound);
			return false;
		}
		InSearchProcess = true;
		try
		{
			searchTarget.Selection.SelectionStart = match.Index;
			searchTarget.Selection.SelectionLength = match.Length;
		}
		finally
		{
			InSearchProcess = false;
		}
		return true;
	}

	/// <summary>Replaces the selected match, then selects the next one.</summary>
	public static bool Replace(bool silent)
	{
		FindReplaceControl control = Control;
		if (searchTarget == null || control == null)
			return false;
		Match match = GetRegex(control).Match(searchTarget.Selection.SelectedText);
		if (match.Success && match.Length == searchTarget.Selection.SelectionLength)
			searchTarget.Selection.SelectedText = control.ReplaceText();
		return Find(silent);
	}

	/// <summary>Replaces every match; with report, tells the user how many.</summary>
	public static int ReplaceAll(bool report)
	{
		FindReplaceControl control = Control;
		if (searchTarget == null || control == null)
			return 0;
		Regex regex = GetRegex(control);
		int count = regex.Matches(searchTarget.Text).Count;
		if (count > 0)
			searchTarget.Text = regex.Replace(searchTarget.Text, control.ReplaceText().Replace("$", "$$"));
		if (report)
			ServiceManager.Messages.ShowMessage(null, string.Format(StringsRes.ReplaceAllDone, count));
		return count;
	}

	/// <summary>Puts a bookmark marker on every match; with report, tells the user how many.</summary>
	public static int MarkAll(bool report)
	{
		FindReplaceControl control = Control;
		ITextEditor editor = searchTarget == null ? null : searchTarget.VelneNoSynInterf as ITextEditor;
		if (editor == null || control == null)
			return 0;
		SetMarkersMatchDocument(searchTarget, false);
		ArrayList markers = new ArrayList();
		foreach (Match match in GetRegex(control).Matches(searchTarget.Text))
		{
			Point start = searchTarget.Source.AbsolutePositionToTextPoint(match.Index);
			ITextMarker marker = editor.CreateTextMarker(TextMarkerType.Bookmark, new Rectangle(start.X, start.Y, match.Length, 0));
			if (marker != null)
				markers.Add(marker);
		}
		markedEdits[searchTarget] = markers;
		if (report)
			ServiceManager.Messages.ShowMessage(null, string.Format(StringsRes.ResultFindComplete, markers.Count));
		return markers.Count;
	}

	/// <summary>
	/// Lists every match of the target (provider null: the current one) in the Find Results window.
	/// </summary>
	public static int FindAll(ITextSearchProvider provider)
	{
		FindReplaceControl control = Control;
		EditorBase edit = provider == null ? searchTarget : provider.GetSearchTarget() as EditorBase;
		if (edit == null || control == null)
			return 0;
		IToolWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.FindResultsWindowId);
		FindResultsControl results = window == null ? null : window.HostedControl as FindResultsControl;
		int count = 0;
		if (results != null)
			results.Clear();
		foreach (Match match in GetRegex(control).Matches(edit.Text))
		{
			Point start = edit.Source.AbsolutePositionToTextPoint(match.Index);
			if (results != null)
				results.AddResult(edit, start, match.Length, edit.Lines[start.Y]);
			count++;
		}
		if (window != null)
			window.Activate();
		return count;
	}

	/// <summary>
	/// Searches the editor again for the window's text, up or down (reverse), from the start of
	/// the text (fromBegin) or from the caret.
	/// </summary>
	public static void StartIncrementalSearch(ITextEditor editor, bool reverse, bool fromBegin)
	{
		TextEditorControl control = editor as TextEditorControl;
		if (control == null || Control == null)
			return;
		searchTarget = control.GetActiveEdit();
		if (searchTarget == null)
			return;
		if (fromBegin)
			searchTarget.Selection.SelectionStart = 0;
		Control.ApplySearchOptions(reverse
			? Control.CurrentSearchOptions() | VelneNo.Editor.SearchOptions.BackwardSearch
			: Control.CurrentSearchOptions() & ~VelneNo.Editor.SearchOptions.BackwardSearch);
		Find(false);
	}

	/// <summary>Takes away the markers Mark All put into the edit, unless they still match it.</summary>
	public static void SetMarkersMatchDocument(EditorBase edit, bool match)
	{
		if (match || edit == null || !markedEdits.Contains(edit))
			return;
		foreach (ITextMarker marker in (ArrayList)markedEdits[edit])
			marker.Delete();
		markedEdits.Remove(edit);
	}

	private static Regex GetRegex(FindReplaceControl control)
	{
		Regex regex = control.SearchRegex();
		if (regex != null)
			return regex;
		VelneNo.Editor.SearchOptions options = control.CurrentSearchOptions();
		string expression = Regex.Escape(control.FindText());
		if ((options & VelneNo.Editor.SearchOptions.WholeWordsOnly) != 0)
			expression = @"\b" + expression + @"\b";
		RegexOptions regexOptions = RegexOptions.Multiline;
		if ((options & VelneNo.Editor.SearchOptions.CaseSensitive) == 0)
			regexOptions |= RegexOptions.IgnoreCase;
		return new Regex(expression, regexOptions);
	}
}
