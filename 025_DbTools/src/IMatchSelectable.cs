/// <summary>
/// Contract for items carrying a settable selection flag and separate unmatched-left and
/// unmatched-right flags.
/// </summary>
internal interface IMatchSelectable
{
	bool IsSelected { get; set; }
	bool UnMatchedLeft { get; set; }
	bool UnMatchedRight { get; set; }
}
