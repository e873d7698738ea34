// The parts whose Delphi-built classes override the handler's protected internal members.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ScIndy")]
