using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: loads the menu and reads the player's commands, one a line, until quit or the end
/// of input. The save lives in the user's local application data folder.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HoverRacing");
        Host.Boot(dataPath);
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Host.Execute(line);
            if (output.Length > 0)
                Console.WriteLine(output.TrimEnd());
        }
        return 0;
    }
}
