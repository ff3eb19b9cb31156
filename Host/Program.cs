// The start: plays the host's part. Registers the scenes, loads the splash screen and runs the
// player loop on typed commands, from the file given as argument or from standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Launch();
        using var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Commands.RunScript(input, Console.Out);
    }
}
