// Stands in for the WriteOutFiles COM component (its interop class WriteoutFileClass), which the tree lacks.
using System.IO;

namespace WriteOutFiles
{
    public class WriteoutFileClass
    {
        /// <summary>
        /// True when the named file exists.
        /// </summary>
        public bool checkfile(string filename)
        {
            return File.Exists(filename);
        }
    }
}
