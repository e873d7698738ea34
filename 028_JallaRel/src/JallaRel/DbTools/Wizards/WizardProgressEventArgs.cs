/*
 * Carries a wizard progress position, always clamped to the range 0 to 100, together with a status
 * message.
 */
namespace JallaRel.DbTools.Wizards
{
  public class WizardProgressEventArgs
  {
    private int position;
    private string message;

    public int Position
    {
      get
      {
        return position;
      }
    }

    public string Message
    {
      get
      {
        return message;
      }
    }

    public WizardProgressEventArgs(int position, string message)
    {
      // Out-of-range values are clamped, for example -5 becomes 0 and 150 becomes 100; the message
      // is stored as given, null included.
      if (position < 0)
        this.position = 0;
      else if (position > 100)
        this.position = 100;
      else
        this.position = position;

      this.message = message;
    }
  }
}
