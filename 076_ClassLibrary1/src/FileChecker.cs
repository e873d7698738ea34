/*
 * Forwards a file name to WriteoutFileClass.checkfile and returns its boolean answer.
 */
namespace ClassLibrary1
{
    public class FileChecker
    {
        public FileChecker()
        {
        }

        public bool kiemtrataptin(string filename)
        {
            // A new instance is made on each call, so nothing carries between checks.
            WriteOutFiles.WriteoutFileClass fileClass = new WriteOutFiles.WriteoutFileClass();
            return fileClass.checkfile(filename);
        }
    }
}
