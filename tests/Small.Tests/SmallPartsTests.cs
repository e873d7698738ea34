using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web.UI;
using BrivaVan;
using ClassLibrary1;
using Xunit;

namespace Small.Tests
{
    public class SmallPartsTests
    {
        [Fact]
        public void DesignFailureSurvivesSerializationAsADesignException()
        {
            var type = Type.GetType("JallaRel.Common.Design.DesignFailureException, JallaRel.Common.Design", true);
            var failure = (Exception)Activator.CreateInstance(type, "broken");
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, failure);
            stream.Position = 0;
            var back = (Exception)new BinaryFormatter().Deserialize(stream);
            Assert.IsType(type, back);
            Assert.Equal("broken", back.Message);
            Assert.Equal(-2146232032, back.HResult);
            Assert.Equal("JallaRel.Common.Design.DesignException", type.BaseType.BaseType.FullName);
        }

        [Fact]
        public void FileCheckerTellsWhetherTheFileExists()
        {
            string file = Path.GetTempFileName();
            var checker = new FileChecker();
            Assert.True(checker.kiemtrataptin(file));
            File.Delete(file);
            Assert.False(checker.kiemtrataptin(file));
        }

        [Fact]
        public void ValueConverterReadsBasicNumbers()
        {
            Assert.Equal(31, new ValueConverter().getValue("&H1F"));
        }

        [Fact]
        public void UpperCaseReadsAndWritesUpperCase()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "file.txt"), "Hello, file");
            var (exit, output) = Run("UpperCase.exe", dir);
            Assert.Equal(0, exit);
            Assert.Equal("HELLO, FILE", output.Trim());
            string[] lines = File.ReadAllLines(Path.Combine(dir, "fileout.txt"));
            Assert.Equal(100, lines.Length);
            Assert.All(lines, line => Assert.Equal("HELLO WORLD!", line));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void RatingMeterReportsAnAverageAboveTheMaximum()
        {
            var meter = new RatingMeter { Score = 12, Votes = 2, MaxRating = 5 };
            var text = new StringWriter();
            meter.RenderControl(new HtmlTextWriter(text));
            Assert.Equal("<p>Error:Average rating exceeds maximum defined</p>", text.ToString());
        }

        private static (int Exit, string Output) Run(string program, string workingDirectory)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = workingDirectory,
            };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return (process.ExitCode, output);
            }
        }
    }
}
