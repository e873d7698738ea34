namespace JallaRel.DbTools
{
	/// <summary>
	/// Image ids of the explorer and project nodes, in the shared image list (026's ImageConsts).
	/// </summary>
	internal enum DatabaseImage
	{
		InvalidObject = 20,
		TextFile = 139,
		/// <summary>The overlay of a project item that stands for a part of an object.</summary>
		Segment = 215
	}
}
