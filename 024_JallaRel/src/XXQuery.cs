/*
 * Oracle-specific SQL document plus two text shapes for drawing. OracleDataConnection subscribes
 * to its connection support's info messages and passes them to the UI thread. After each reader
 * execution it writes pending DBMS output when enabled, and it turns an error's character offset
 * into a column and line. TextLabel draws and measures text through a StringFormat that is cached
 * and rebuilt after any alignment change. SortHeaderLabel widens the measured text to leave room
 * for a sort mark.
 */
#region using

using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Oracle;

#endregion

#pragma warning disable 1591

internal class OracleDataConnection : SqlDocument
{
	/// <summary>
	/// Both handlers are created once by EnsureDelegates, and the same instance is used for += and
	/// -=.
	/// </summary>
	private InfoMessageHandler _connectionSupport_InfoMessage;
	private InfoMessageHandler _BeginInvoke_InfoMessage;

	public OracleDataConnection(IDatabaseProviderObjectFactory factory, string sqlStatement)
		: base(factory, new SessionFactory(), new ParameterParser(), sqlStatement)
	{}

    public override void ReleaseResources()
    {
        // The info-message handler is detached before the base class releases its resources.
        if (this.DataConnectionSupport != null)
        {
            ((OracleDataConnectionSupport)this.DataConnectionSupport).InfoMessage -= _connectionSupport_InfoMessage;
        }
        base.ReleaseResources();
    }

    public override void SetConnectionSupport(IDataConnectionSupport value)
    {
        IDataConnectionSupport old = this.DataConnectionSupport;

        if (old != value)
        {
            // The delegates are ensured before any += or -= so a null handler is never passed.
            EnsureDelegates();

            // When the support is being cleared, the handler is detached from the current support
            // while it is still reachable, before the base call replaces it.
            if (value == null)
            {
                ((OracleDataConnectionSupport)this.DataConnectionSupport).InfoMessage -= _connectionSupport_InfoMessage;
            }

            base.SetConnectionSupport(value);

            // A new non-null support must be an OracleDataConnectionSupport, or the cast throws.
            if (value != null)
            {
                ((OracleDataConnectionSupport)value).InfoMessage += _connectionSupport_InfoMessage;
            }
        }
    }

    public override DataSourceBase GetDesignData()
    {
        return new ConnectionDataSource(_factory);
    }

    protected override IDataReader ExecuteReader2(IDbCommandWrapper wrapper, bool autoTranCommit)
    {
        IDataReader dataReader = base.ExecuteReader2(wrapper, autoTranCommit);

        // DBMS output is fetched from the command's connection right after execution. A null
        // buffer writes nothing.
        if (((OracleDataConnectionSupport) this.DataConnectionSupport).EnableDbmsOutput)
        {
            string s = OracleDataConnectionSupport.GetOutputBuffer(((IDbCommand) wrapper).Connection);

            if (s != null)
            {
                _outputWindow.WriteString(s);
            }
        }

        return dataReader;
    }

    protected override void OnQueryCancelled()
    {
        ((JallaRel.Common.DbCommand) ((CommandAccessor) GetCommand())).Cancel();
    }

    protected override Point GetErrorPosition(string sqlStatement, Exception exception)
    {
	    // Only FatalDbException carries a position. Any other exception maps to the start, (0, 0).
	    FatalDbException sqlException = exception as FatalDbException;

        if (sqlException == null)
        {
            return new Point(0, 0);
        }

        int line = 0;
        int col = 0;
	
        int position = sqlException.Position;
        // The offset is clamped to the statement length so the scan below stays inside the string.
        if (position > sqlStatement.Length)
        {
            position = sqlStatement.Length;
        }

	    for (int i=0; i<position; i++)
	    {
		    if (sqlStatement[i] == '\n')			
		    {
			    line++;
			    col = 0;
		    }
		    else
		    {
			    col++;
		    }
	    }

	    return new Point(col, line);
    }

    private void EnsureDelegates()
    {
        if (_connectionSupport_InfoMessage == null)
        {
            _connectionSupport_InfoMessage = new InfoMessageHandler(this.connectionSupport_InfoMessage);
            _BeginInvoke_InfoMessage = new InfoMessageHandler(this.BeginInvoke_InfoMessage);
        }
    }

    private void connectionSupport_InfoMessage(object sender, InfoMessageEventArgs args)
    {
        // Info messages can arrive off the UI thread, so they are marshalled with the synchronous
        // Invoke on the UIParent control when required.
        Control con = ((Control) ServiceManager.Globals[ObjectTypes.UIParent]);
        if (con.InvokeRequired)
            con.Invoke(_BeginInvoke_InfoMessage, sender, args);
        else
            BeginInvoke_InfoMessage(sender, args);
    }

    private void BeginInvoke_InfoMessage(object sender, InfoMessageEventArgs args)
    {
        // Only messages raised for the command currently held by the document are written out.
        // Each one also sets the _statistics flag.
        if ((object)sender == (object)GetCommand())
        {
            _statistics = true;
            DbScriptHelper.OutputLines(this, _outputWindow, GetCommand(), args);
        }
    }
}

internal class TextLabel : Shape
{
	protected Font m_font;
	protected string m_text;
	private Color m_textColor;
	private StringAlignment m_horzAlignment;
	private StringAlignment m_vertAlignment;
	/// <summary>
	/// Cached format. It is null until first needed and reset to null by the alignment setters.
	/// </summary>
	private StringFormat m_textFormat;

	public TextLabel(Graphics gfx, Font font, string text) : base(gfx)
	{
		m_font = font;
		m_text = text;
        m_textColor = SystemColors.InfoText;
		HorizontalAlignment = StringAlignment.Near;
		VerticalAlignment = StringAlignment.Near;
	}

	// Draw

	public override void DrawText(PointF location)
	{
		// Nothing is drawn for null or empty text. A new solid brush is requested on each draw.
		if (HasText())
		{
            RectangleF rect = new RectangleF(location, Size);
            Graphics.DrawString(m_text, m_font, BrushFactory.CreateSolidBrush(TextColor), rect, GetStringFormat());
        }
	}

	protected StringFormat GetStringFormat()
	{
		if (m_textFormat == null)
		{
			m_textFormat = CreateStringFormat(m_horzAlignment, m_vertAlignment);
		}

		return m_textFormat;
	}

	protected override void MeasureContent() 
	{
        // The parameterless base layout runs first. The text is then measured within the current
        // Width, and that size, or SizeF.Empty when there is no text, is passed to the sized
        // layout.
        base.PerformLayout();

        if (HasText())
        {
            SizeF textSize = Graphics.MeasureString(m_text, m_font, Width, GetStringFormat());

            base.PerformLayout(textSize);

        }
        else
        {
            base.PerformLayout(SizeF.Empty);
        }
    }

    // static

	private static StringFormat CreateStringFormat(StringAlignment horzAlignment, StringAlignment vertAlignment)
	{
		// Starts from a clone of GenericTypographic. The assigned flags replace its existing
		// flags: trailing spaces are measured, and glyphs may overhang the layout rectangle.
		StringFormat sf = (StringFormat) StringFormat.GenericTypographic.Clone();
		sf.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces;
		sf.Alignment = horzAlignment;
		sf.LineAlignment = vertAlignment;

		return sf;
	}

    protected bool HasText()
	{
		return m_text != null && m_text.Length > 0;
	}

    // Props

    public Color TextColor
	{
		get { return m_textColor; }
		set { m_textColor = value; }
	}

	public StringAlignment HorizontalAlignment
	{
		get { return m_horzAlignment; }
		set { m_horzAlignment = value; m_textFormat = null; }
	}

	public StringAlignment VerticalAlignment
	{
		get { return m_vertAlignment; }
		set { m_vertAlignment = value; m_textFormat = null; }
	}
}

internal class SortHeaderLabel : TextLabel
{
	/// <summary>
	/// Both the mark size and the margin start at 10.
	/// </summary>
	private float m_markSize;
	private float m_marginWidth;

	public SortHeaderLabel(Graphics gfx, Font font, string text) : base(gfx, font, text)
	{
	    m_markSize = 10;
	    m_marginWidth = 10;
	}

    // Draw

    private void DrawMark(float x, float y, bool down)
    {
        // Draws a grey square of m_markSize, then a black triangle. With both sizes 10, sideSize
        // is 5 and diff is 2.5, so a down mark has corners (x, y+2.5), (x+5, y+7.5) and (x+10,
        // y+2.5). The triangle's width follows m_marginWidth, not m_markSize.
        Brush brush = BrushFactory.CreateSolidBrush(Color.FromArgb(192, 192, 192));
        Graphics.FillRectangle(brush, new RectangleF(x, y, m_markSize, m_markSize));

        float sideSize = (float) (m_markSize / 2.0);
        float diff = (float) (m_markSize / 4.0);

        brush = Brushes.Black;
        if (down)
            Graphics.FillPolygon(brush, new PointF[] { new PointF(x, y + sideSize - diff), new PointF(x + m_marginWidth/2, y + sideSize + diff), new PointF(x + m_marginWidth, y + sideSize - diff)});
        else
            Graphics.FillPolygon(brush, new PointF[] { new PointF(x, y + sideSize + diff), new PointF(x + m_marginWidth/2, y + sideSize - diff), new PointF(x + m_marginWidth, y + sideSize + diff)});
    }

	// Uncached layout
	protected override void MeasureContent() 
	{
        // Unlike TextLabel, the parameterless base layout is not called. Two margins plus 8 are
        // added to the text width, so text 50 wide lays out as 78.
        if (HasText())
        {
            SizeF textSize = Graphics.MeasureString(m_text, m_font, Width, GetStringFormat());
            textSize.Width += m_marginWidth * 2 + 8;

            base.PerformLayout(textSize);
        }
        else
        {
            base.PerformLayout(SizeF.Empty);
        }
    }
}
