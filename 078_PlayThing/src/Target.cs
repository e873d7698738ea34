/*
 * Prints a start line for the label, blocks the calling thread fifteen seconds, then prints an end
 * line.
 */
using System;
using System.Threading;

public class Target {

    /// <summary>
    /// Its signature matches Launch, so Launch can be wrapped in this delegate.
    /// </summary>
    public delegate void LaunchProc(string s);

    public static void Launch(string s)
    {
        Console.WriteLine("{0} Start", s);
        // Simulate a long-running program.
        Thread.Sleep(15000);
        Console.WriteLine("{0} End", s);
    }
}
