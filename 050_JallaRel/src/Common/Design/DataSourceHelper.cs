/*
 * Two internal enums whose first member, Unknown, is their default value of zero.
 */
namespace JallaRel.Common.Design
{
  #region enum IdeType
	internal enum IdeType
	{
		Unknown,
		Bds,
		VisualStudio
	}
  #endregion

  #region enum VsVerion
	internal enum VsVersion
	{
		Unknown,
		Vs2002,
		Vs2003,
    Vs2005
	}
  #endregion
}
