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

		CommandBarControlTable Controls { get; }

		/// <summary>The image of the command's bar controls (null: none).</summary>
		System.Drawing.Image Icon { get; }

		CommandFlags Flags { get; }

	}
	/// <summary>
	/// The bar controls of a command, each with the bar that holds it; a foreach over the table
	/// gives the controls.
	/// </summary>
	public class CommandBarControlTable : Hashtable, System.Collections.Generic.IEnumerable<ICommandBarControl>
	{
		public new System.Collections.Generic.IEnumerator<ICommandBarControl> GetEnumerator()
		{
			foreach (ICommandBarControl control in new ArrayList(Keys))
				yield return control;
		}
	}
}
