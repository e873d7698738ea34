using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// An object (a document, a project) that can be saved to a file in one of several formats.
	/// </summary>
	public interface IPersistFileFormat
	{
		/// <summary>Saves to fileName in the format of the given index of GetFormatList; saveCopy keeps the object's own file name.</summary>
		void Save(string fileName, int formatIndex, bool saveCopy);
		/// <summary>Adds the file-dialog filters of the formats to formatList and gives the index of the current one.</summary>
		void GetFormatList(IList formatList, ref int currentFormatIndex);
	}
}
