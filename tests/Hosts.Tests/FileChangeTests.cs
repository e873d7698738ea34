using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using JallaRel.DbTools;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// 009's file-change service (the Borland host's watch on open files).
    /// </summary>
    public class FileChangeTests
    {
        [Fact]
        public void FileChangeServiceReportsAChangeOfAWatchedFileOnItsMarshallingControl()
        {
            string dir = Path.Combine(Path.GetTempPath(), "hoststests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "watched.sql");
            File.WriteAllText(file, "select 1");
            try
            {
                using (Control marshal = new Control())
                {
                    marshal.CreateControl();
                    FileChangeService service = new FileChangeService(marshal);
                    string changed = null;
                    service.FileChanged += delegate (object sender, FileSystemEventArgs e) { changed = e.FullPath; };
                    service.AddFile(file);
                    service.EnableRaisingEvents = true;

                    File.AppendAllText(file, " from dual");
                    for (int i = 0; i < 100 && changed == null; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }
                    service.RemoveFile(file);

                    Assert.Equal(file, changed);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
