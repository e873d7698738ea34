using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Command shown on command bars; FindCommand looks it up by Name together with Group.
	/// </summary>
	public interface ICommand
    {
        string Name
        { get; }

        string Text
        {get; set;}

        string ToolTip
        { get; set;}

        string Category
        { get;}

        string Group
        { get;}

        bool Enabled
        { get; set; }

        bool Checked
        { get; set; }

        bool Visible
        { get; set; }

        int ImageId
        { get;}

		Hashtable Controls { get; }

		/// <summary>The image of the command's bar controls (null: none).</summary>
		System.Drawing.Image Icon { get; }

		CommandFlags Flags { get; }

	}
}
