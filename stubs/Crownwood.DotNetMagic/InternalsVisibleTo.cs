// Stand-in for Crownwood.DotNetMagic: the Oracle XML schema editor (018) handles TabControl.SelectedIndexChanged,
// whose delegate is internal here (see Controls.cs).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("018_DbTools")]
