/*
 * Holds output-pane text and state, summary event data, and a tool window that shows a summary
 * read-only. LogOutputPane adds to a pane a text buffer, a sequence number, an enabled flag, a
 * saved location and a tag table, and hands each out as the live object. SummaryEventArgs carries
 * a summary object and a command extension along with the asynchronous operation.
 * SummaryEditorControl takes the summary text in UpdateContentsHandler and shows it in
 * DisplayContents, so the handler must run first for new text to appear.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Collections;
using System.ComponentModel;
using Devart.SytaTor;
using JallaRel.DbTools.Controls;
using Devart.SytaTor.Utils;
using JallaRel.Data;

internal sealed class LogOutputPane : OutputPane
{
	private System.Drawing.Point _savedLocation;
	private StringBuilder _textBuffer;
	private Hashtable _tags;
	private int _sequence = 0;
	private bool _enabled = true;

	public LogOutputPane(OutputService output, string name, string caption, int iconIndex, int position, bool showTime)
		: base(output, name, caption, iconIndex, position, showTime)
	{
		// GetTextBuffer hands out this builder itself; AppOutputService appends pane text to it
		// and clears it in place.
		_textBuffer = new StringBuilder();
		_tags = new Hashtable();
	}

	public StringBuilder GetTextBuffer()
	{
		return _textBuffer;
	}

	public int GetSequence()
	{
		return _sequence;
	}

	public void SetSequence(int sequence)
	{
		_sequence = sequence;
	}

	public bool IsEnabled()
	{
		return _enabled;
	}

	public void SetEnabled(bool enabled)
	{
		_enabled = enabled;
	}

	public System.Drawing.Point GetSavedLocation()
	{
		return _savedLocation;
	}

	public void SetSavedLocation(System.Drawing.Point location)
	{
		_savedLocation = location;
	}

	public Hashtable GetTags()
	{
		return _tags;
	}
}

internal class SummaryEventArgs : AsyncOperationEventArgs
{
	private ISummaryObject _summary;
	private IDbCommandExtension _commandExtension;

	public SummaryEventArgs(IAsyncOperation operation, ISummaryObject summary, IDbCommandExtension commandExtension)
		: base(operation)
	{
		_summary = summary;
		_commandExtension = commandExtension;
	}

	public ISummaryObject GetSummary()
	{
		return _summary;
	}

	public IDbCommandExtension GetCommandExtension()
	{
		return _commandExtension;
	}
}

internal class SummaryEditorControl : ToolWindowControl, IRecordContentsView
{
	private Control _sourceEditor;
	private System.ComponentModel.Container components = null;
	private string _summaryText = null;

	public SummaryEditorControl()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();

		ITextEditor sourceEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
		// DisplayContents casts _sourceEditor to ITextEditor, so it relies on this call leaving
		// the created editor in the field; the editor stays hidden until there is summary text.
		MiscUtils.SubstituteControl(sourceEditor, ref _sourceEditor, true);

		_sourceEditor.Visible = false;
	}

	public void UpdateContentsHandler(object sender, SummaryEventArgs e)
	{
		ISummaryObject summary = e.GetSummary();
		// A summary info result that is not a string leaves _summaryText null, which hides the
		// editor on the next display.
		if (summary != null)
			_summaryText = summary.GetSummaryInfo(null, null, e.AsyncOperation) as string;
		else
			_summaryText = null;
	}

	public void DisplayContents(string displayName, out int recordCount)
	{
		_sourceEditor.Text = string.Empty;
		if (_summaryText != null)
		{
			if (ServiceManager.Connections.CurrentConnection != null)
			{
				ITextEditor editor = _sourceEditor as ITextEditor;
				// The language source is created once, from the current connection's
				// LanguageService, and the editor is made read-only at the same time; with no
				// current connection the text is shown without a source.
				if (editor.Source == null)
				{
					ILanguageService languageSvc = ServiceManager.Connections.CurrentConnection.ConnectionSupport.Factory.CreateObject("LanguageService") as ILanguageService;
					editor.Source = languageSvc.CreateSource();
					editor.ReadOnly = true;
				}
			}

			_sourceEditor.Visible = true;
			_sourceEditor.Text = _summaryText;
		}
		else
			_sourceEditor.Visible = false;

		// One record is reported whether or not any text is shown.
		recordCount = 1;
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated (e);

		MiscUtils.SetToolWindowControlLayout(this, _sourceEditor);

		// Size editor
		_sourceEditor.Location = new Point(1, 1);
		// Fills the control except for a one-pixel border: a 200 by 100 control gives a 198 by 98
		// editor at (1, 1).
		_sourceEditor.Size = new Size(Width - 2, Height - 2);
	}

	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this._sourceEditor = new TextBox();
		this.SuspendLayout();
		// 
		// _sourceEditor
		// 
		this._sourceEditor.Location = new System.Drawing.Point(1, 1);
		this._sourceEditor.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
		this._sourceEditor.Name = "edSourceText";
		this._sourceEditor.TabIndex = 0;
		this._sourceEditor.Text = string.Empty;
		this.Controls.Add(this._sourceEditor);
		// 
		// SummaryEditorControl
		// 
		this.Name = "SummaryEditorControl";
		this.ResumeLayout(false);
	}
	#endregion
}
