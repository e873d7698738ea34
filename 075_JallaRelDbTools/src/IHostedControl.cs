/*
 * Contract for a hosted control shown with a caption and an icon, and notified through OnClosing.
 */
using System.Drawing;


namespace JallaRel.DbTools{
  public interface IHostedControl {

    string Caption { get; }

    Image Icon { get; }

    void OnClosing();

  }

}
