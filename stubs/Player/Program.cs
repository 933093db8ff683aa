// Stand-in of the host program (the Unity player on the phone): loads the first scene, "Title", runs frames,
// and takes the user's input from standard input, a command a line:
//   tap <object path> <handler> [argument]   what a button wired in a scene does: calls that handler
//   touch <x> <y>                            a finger on the screen (on a collider: its OnMouseDown/Up)
//   drag <x1> <y1> <x2> <y2>                 a finger rubbed across it
//   key escape                               the back key
//   wait <seconds>                           lets the game run
//   show                                     what the screen shows: the camera, the open dialogs and every active Text
//   quit
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        EngineLoop.LoadScene("Title");
        string line;
        while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
            EngineLoop.Step();
        }
        EngineLoop.Quit();
        return 0;
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "tap":
                EngineLoop.Tap(words[1], words[2], words.Length > 3 ? words[3] : null);
                break;
            case "touch":
                EngineLoop.Touch(Number(words[1]), Number(words[2]));
                break;
            case "drag":
                string[] to = words[3].Split(' ');
                EngineLoop.Drag(Number(words[1]), Number(words[2]), Number(to[0]), Number(to[1]));
                break;
            case "key":
                if (words[1] != "escape") throw new ArgumentException("unknown key " + words[1]);
                EngineLoop.Key(KeyCode.Escape);
                break;
            case "wait":
                EngineLoop.Run(Number(words[1]));
                break;
            case "show":
                Console.WriteLine(EngineLoop.Show());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
