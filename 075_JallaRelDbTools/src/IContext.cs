/*
 * Contract for a named context with a settable Id that holds commands and command bars and is
 * switched on and off through Activate and Deactivate.
 */
namespace JallaRel.DbTools{
  public interface IContext {

    string Name { get; }

    string Id { get; set; }

    bool IsActive { get; }

    ICommandCollection Commands { get; }

    ICommandBarCollection CommandBars { get; }

    ICommandBarCollection ToolsBarsLayout { get; }

    void Activate();

    void Deactivate();

  }

}
