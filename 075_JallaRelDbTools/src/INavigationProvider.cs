/*
 * Contract for a disposable navigation source. Each combo is chosen by an int and has counted
 * items, a selected index, and per-item text, an image index into ImageList, and a text span.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace JallaRel.DbTools{

  public interface INavigationProvider: IDisposable {

    ImageList ImageList { get; }
  
    object Parser { get; }

    /// <summary>
    /// Takes a text position as a Point.
    /// </summary>
    void Synchronize(Point posInText);

    int GetNumItems(int combo);

    int GetSelectedIndex(int combo);

    string GetItemText(int combo, int item);

    int GetItemImageIndex(int combo, int item);

    Rectangle GetItemTextSpan(int combo, int item);
	
	event EventHandler SynchRequired;
  }

}
