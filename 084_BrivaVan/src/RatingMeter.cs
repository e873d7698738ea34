/*
 * Draws an average rating as a one-row HTML table, one cell per rating unit, with each cell filled
 * by red and white image strips in proportion to how much of that unit the average reaches.
 * Callers set the score total, vote count, scale and cell size through the properties before
 * Render runs. Zero votes, or an average above the maximum, writes a message paragraph instead of
 * the table.
 */
namespace BrivaVan
{
public class RatingMeter : System.Web.UI.Control
{
	private bool m_bShowRatingText;
	private long m_lCellWidth;
	private long m_lCellHeight;
	/// <summary>
	/// Sum of all ratings given, not an average; Render divides it by m_lVotes.
	/// </summary>
	private double m_fScore;
	private long m_lVotes;
	private long m_lMaxRating;
	
	public RatingMeter()
	{
		m_lVotes = 0;
		m_lMaxRating = 5;
		m_lCellWidth = 20;
		m_lCellHeight = 5;
		m_bShowRatingText = true;
	}
	public double Score
	{
		get {return m_fScore;}
		set{m_fScore = value;}
	}
	public long Votes
	{
		get {return m_lVotes;}
		set{m_lVotes = value;}
	}
	public long MaxRating
	{
		get {return m_lMaxRating;}
		set{m_lMaxRating = value;}
	}
	public long CellWidth
	{
		get {return m_lCellWidth;}
		set{m_lCellWidth = value;}
	}
	public long CellHeight
	{
		get {return m_lCellHeight;}
		set{m_lCellHeight = value;}
	}
	public bool ShowText
	{
		get {return m_bShowRatingText;}
		set{m_bShowRatingText = value;}
	}

	protected override void Render(System.Web.UI.HtmlTextWriter objWriter)
	{
		if (m_lVotes == 0) {
			NoRating(objWriter);
		} else {
			// Score 17 over 5 votes gives 3.4, drawn on 5 cells as three full cells, one partial
			// cell and one empty cell.
			double fRating = m_fScore / m_lVotes;
			if (fRating > m_lMaxRating) {
				RaiseError(objWriter, "Average rating exceeds maximum defined");
			} else {
				objWriter.Write("<table border='2' cellpadding='0' cellspacing='0'>");
				objWriter.Write("<tr>");
				for (long lCount = 0; lCount < m_lMaxRating; lCount++) {
					objWriter.Write("<td width=" + m_lCellWidth + " height=" + m_lCellHeight + ">");
					if (fRating > 0) {
						if (fRating > 1) {
							objWriter.Write("<img src='images/reddot.gif' width=" + m_lCellWidth + " height=" + m_lCellHeight + " border='0' />");
						} else {
							// Fill width is truncated: with a width of 20 and 0.4 remaining, lFill
							// is 8 and lNoFill is 12.
							long lFill = (long)(m_lCellWidth * fRating);
							long lNoFill = m_lCellWidth -lFill;
							if (lFill != 0) {
								objWriter.Write("<img src='images/reddot.gif' width=" + lFill + " height=" + m_lCellHeight + " border='0' />");
							}
							if (lNoFill != 0) {
								objWriter.Write("<img src='images/whitedot.gif' width=" + lNoFill + " height=" + m_lCellHeight + " border='0' />");
							}							
						}
					} else {
						objWriter.Write("<img src='images/whitedot.gif' width=" + m_lCellWidth + " height=" + m_lCellHeight + " border='0' />");						
					}
					// Moves on to the next unit, so once the value drops to zero or below, every
					// later cell is all white.
					fRating = fRating - 1;
					objWriter.Write("</td>");
				}
				objWriter.Write("</tr>");
				objWriter.Write("</table>");
				if (m_bShowRatingText) {
					// Shows the raw total against the maximum possible total, for example 17 out
					// of 25.
					objWriter.Write("<p>Adventure Works Rating " + m_fScore.ToString() + " out of a possible " + (m_lMaxRating * m_lVotes) + "</p>");
				}
			}
		}
	}
 
	protected void NoRating(System.Web.UI.HtmlTextWriter objWriter)
	{
		objWriter.Write("<p>No votes for this item yet</p>");
	}
 
	protected void RaiseError(System.Web.UI.HtmlTextWriter objWriter, string sError)
	{
		objWriter.Write("<p>Error:" + sError + "</p>");
	}
}
}
