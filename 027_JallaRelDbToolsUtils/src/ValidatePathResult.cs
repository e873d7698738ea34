using System.Windows.Forms;

namespace JallaRel.DbTools.Utils
{
    /// <summary>
    /// Values are distinct bits, so results can be combined with bitwise OR.
    /// </summary>
    public enum ValidatePathResult 
    {
        Done				    = 0x00,
        InvalidFileName			= 0x01,
        FileAlreadyExist		= 0x02,
        FolderNotExist		    = 0x04,
        FileNotExist			= 0x08,
        InvalidFolder			= 0x10,
        /// <summary>With ValidatePathOptions.AllowNonExisted: the path names a file, or a folder, that is there.</summary>
        ExistFile               = 0x20,
        ExistDirectory          = 0x40,
        /// <summary>The names the export wizard reads: a good path, and a file that is there and not to be overwritten.</summary>
        OK = Done,
        NoOverwrite = FileAlreadyExist,
    }

   
}
