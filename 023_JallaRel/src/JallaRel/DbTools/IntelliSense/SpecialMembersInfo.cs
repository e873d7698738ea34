/*
 * Holds a single read-write flag, ReplaceStatementNeeded, which stays false until set.
 */
namespace JallaRel.DbTools.IntelliSense
{
  internal class SpecialMembersInfo
  {
    private bool m_replaceStatementNeeded;
    public bool ReplaceStatementNeeded
    {
      get
      {
        return m_replaceStatementNeeded;
      }
      set
      {
        m_replaceStatementNeeded = value;
      }
    }
  }
}
