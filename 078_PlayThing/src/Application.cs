/*
 * Reads file.txt through an UpperCaseStream wrapper and prints the text, then writes 100 ASCII
 * "Hello World!" lines to fileout.txt through a second wrapper.
 */
using System.IO;
using CustomStreams;

class Application
{
    static void Main()
    {
        // FileMode.Open throws if file.txt is missing.
        UpperCaseStream uStream = new UpperCaseStream(
                new FileStream("file.txt", FileMode.Open));
        StreamReader r = new StreamReader(uStream);
        System.Console.WriteLine("{0}", r.ReadToEnd());
        uStream.Close();
        uStream = new UpperCaseStream(
                      new FileStream("fileout.txt", FileMode.Create));
        StreamWriter w = new StreamWriter(uStream,
                                      System.Text.Encoding.ASCII);
        for (int i = 0; i < 100; i++)
            w.WriteLine("Hello World!");
        // Closing the writer flushes its buffered lines into uStream; skipping it could lose
        // output.
        w.Close();
    }
}
