/*
 * Rich text box that reports messages 256 and 257 with WParam 13 as not preprocessed.
 */
using VelneNo.Common;
using System.Windows.Forms;

internal sealed class NoEnterRichTextBox : RichTextBox
{
	public override bool PreProcessMessage(ref Message msg)
	{
		if (msg.Msg == 256 || msg.Msg == 257)
		{
			if (msg.WParam.ToInt32() == 13)
			{
				return false;
			}
		}

		return base.PreProcessMessage(ref msg);
	}
}
