// The names under which QueryBuilder/GroupEditor spells two Crownwood.DotNetMagic types: the
// flat-styled tool button (ButtonWithStyle, as the root copy of the editor names it) and the
// style it is given.
internal class ic : Crownwood.DotNetMagic.Controls.ButtonWithStyle
{
}

internal static class jo
{
	public const Crownwood.DotNetMagic.Common.VisualStyle Flat = Crownwood.DotNetMagic.Common.VisualStyle.Plain;
}
