/*
 * The game's start: opens it in the host, then reads one command a line from standard input until
 * the input ends. See README.md for the commands.
 */
using System;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Host.Execute(line);
        }
    }
}
