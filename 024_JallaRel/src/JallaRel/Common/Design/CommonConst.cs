/*
 * Enumerations naming the host IDE kind and Visual Studio release, with zero meaning Unknown.
 */
namespace JallaRel.Common.Design
{
	internal enum IdeType : int
	{
		Unknown = 0,
		Bds = 1,
		VisualStudio = 2,
	}

	internal enum  VsVersion
	{
		Unknown = 0,
		Vs2002 = 1,
		Vs2003 = 2,
		Vs2005 = 3,
		Vs2008 = 4,
	}
}
