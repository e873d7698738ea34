/*
 * Declares five named color modes, Disable through Enhanced, numbered zero to four.
 */
namespace Crownwood.DotNetMagic.Controls
{
    public enum Office2003Color
    {
        Disable = 0,
        Base = 1,
        Light = 2,
        Dark = 3,
        Enhanced = 4
    }
}
