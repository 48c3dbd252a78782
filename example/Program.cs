// The start: plays Unity's part for Sealegend's scripts, reading commands from standard input (see README.md).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Start(Environment.GetEnvironmentVariable("SEALEGEND_DATA")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".sealegend"));
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Console.Write(Host.Run(line));
    }
}
