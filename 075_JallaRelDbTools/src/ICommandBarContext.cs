/*
 * Declares a named context that can be made active and groups command bars with a tools-bar
 * layout.
 */
namespace JallaRel.DbTools
{
    public interface ICommandBarContext
    {
        string Name
        { get; }

        string Id
        { get; set; }
        
        bool IsActive
        { get; set;}

        ICommandBarCollection CommandBars
        { get; }

		ICommandBarCollection ToolsBarsLayout { get; }

	}
}
