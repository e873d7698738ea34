/*
 * Names the external SQL Server tools that the connection editor can launch.
 */
namespace JallaRel.Sdac.Design
{
  public enum TServerTool : byte
  {
    stQueryAnalyser = 0,
    stManagementStudio = 1
  }
}
