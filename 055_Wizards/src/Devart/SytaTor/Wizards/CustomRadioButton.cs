/*
 * A radio button that, while AutoSize is on, lets form scaling move it but never resize it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Devart.SytaTor.Wizards
{
  public class CustomRadioButton : RadioButton
  {
    protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
    {
      base.ScaleControl(factor, (this.AutoSize) ? BoundsSpecified.Location : specified);
    }
  }
}
