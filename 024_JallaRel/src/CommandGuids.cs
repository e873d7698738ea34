/*
 * Holds the fixed GUIDs of the package; CommandRegistrar registers all but one of its commands
 * under CommandSetGuid, the other going to the standard Visual Studio set.
 */
using System;

class CommandGuids
{
  public static readonly Guid ServiceGuid = new Guid("39E9E59C-8300-4c33-8891-EC7769533530");
  public static readonly Guid ProjectGuid = new Guid("C64BC9B6-C3EC-4dfa-81CA-50F88271BB0F");
  public static readonly Guid EditorGuid = new Guid("7FA1F9F2-9CC3-48eb-90CE-E3A7CA71B18D");

  public static readonly Guid CommandSetGuid = new Guid("82a39b03-64ae-4b37-b1b4-c57c8221c9f8");
  public static readonly Guid ToolWindowGuid = new Guid("d8afb8c6-41c9-4310-ab13-cab7acb49924");
}
