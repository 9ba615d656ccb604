using System;
using System.IO;
using System.Linq;
using Engine;
using UnityEngine;
using UnityEngine.UI;

// The start of the program: lays out the sign-in scene, runs frames against the server named by
// GAME_SERVER, and reads commands from standard input:
//   click NAME     taps the active Button of that name, as a finger would
//   wait SECONDS   runs game time
// After each command it prints what the screen shows. End of input ends it. Saved data (PlayerPrefs)
// lives in the folder given as the first argument (default .game-data), so a second run starts
// with the saved account.
Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : ".game-data");
if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER")))
    Console.WriteLine("GAME_SERVER is not set: every request fails as a network error.");

SignInScene scene = null;
Host.Layout("0- SignIn", () => scene = SignInScene.Build());
Host.Run(0.5f);
Print();

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2);
    if (words[0] == "click" && words.Length == 2)
    {
        Button button = scene.Find(words[1]);
        if (button == null) Console.WriteLine("no button " + words[1] + " on screen");
        else Host.Click(button);
        Host.Run(0.5f);
    }
    else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
        Host.Run(seconds);
    else if (words[0].Length > 0)
    {
        Console.WriteLine("commands: click NAME, wait SECONDS");
        continue;
    }
    else continue;
    Print();
}
Host.Quit();

void Print()
{
    Console.WriteLine("> " + string.Join("\n  ", scene.Screen()));
}
