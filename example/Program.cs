// The program's start: it plays the engine's part for one page. It loads the page into a
// GUIDesign script as the engine's inspector would, calls Start, then runs one frame for each
// command read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's script: its handlers print what the page asked of them.
/// </summary>
class ExampleScript : GUIDesign
{
    /// <summary>
    /// Takes the element's Id, or its Tag when the Id is null or empty; an argument that is not an
    /// HTMLElement throws InvalidCastException on the cast.
    /// </summary>
    static string Name(object element)
    {
        HTMLElement htmlElement = (HTMLElement)element;
        return string.IsNullOrEmpty(htmlElement.Id) ? htmlElement.Tag : htmlElement.Id;
    }

    void Clicked(object[] args)
    {
        Console.WriteLine("Clicked " + Name(args[0]));
    }

    void Pressed(object[] args)
    {
        Console.WriteLine("Pressed " + Name(args[0]));
    }

    void Released(object[] args)
    {
        Console.WriteLine("Released " + Name(args[0]));
    }

    void Changed(object[] args)
    {
        // The invariant culture makes a float argument print with a dot in every locale, for
        // example 0.5 rather than 0,5.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Changed {0} {1} -> {2}", Name(args[0]), args[1], args[2]));
    }
}

static class Program
{
    static int Main(string[] args)
    {
        List<string> files = args.ToList();
        EInputType inputType = EInputType.Mouse;
        // The "--input" flag and its value are removed before the remaining arguments are read as
        // files; a trailing "--input" with no value stays in the list as a file name.
        int input = files.IndexOf("--input");
        if (input >= 0 && input + 1 < files.Count)
        {
            // The name is matched ignoring case, so "touch" gives Touch; an unknown name throws
            // here, outside the try below, so no usage line is printed.
            inputType = (EInputType)Enum.Parse(typeof(EInputType), files[input + 1], true);
            files.RemoveRange(input, 2);
        }

        ExampleScript script = new ExampleScript();
        script.InputType = inputType;
        // This folder is added first, so Resources.Load searches it before the page's own
        // Resources folder.
        EngineHost.ResourceFolders.Add(Path.Combine(AppContext.BaseDirectory, "Resources"));
        try
        {
            if (files.Count > 0)
            {
                script.htmlFile = new TextAsset(File.ReadAllText(files[0]));
                // Every name after the page is a style sheet, kept in command-line order.
                script.cssFiles = files.Skip(1).Select(n => new TextAsset(File.ReadAllText(n))).ToList();
                EngineHost.ResourceFolders.Add(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(files[0])), "Resources"));
            }
            script.Start();
        }
        catch (Exception e)
        {
            // Any failure reading the files or in Start prints its message and the usage, then
            // exits with code 1.
            Console.Error.WriteLine(e.Message);
            Console.Error.WriteLine("usage: dotnet run --project example -- [--input Mouse|Touch|InputManager|Auto] PAGE.html [STYLE.css ...]");
            return 1;
        }

        // One frame runs before any input, so scenes or a cursor set during Start and the first
        // frame are printed at once.
        Frame(script);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Empty entries are dropped, so "  move 10  20" gives move, 10 and 20, and a blank
            // line is skipped.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                case "move":
                    EngineHost.MoveMouse(Number(words[1]), Number(words[2]));
                    break;
                case "down":
                    EngineHost.MouseDown(words.Length > 1 ? int.Parse(words[1]) : 0);
                    break;
                case "up":
                    EngineHost.MouseUp(words.Length > 1 ? int.Parse(words[1]) : 0);
                    break;
                case "drag":
                    EngineHost.Drag(Number(words[1]), Number(words[2]));
                    break;
                case "key":
                    // The text is the raw line after "key" and one space, so inner spaces are
                    // kept; "\b" becomes a backspace, so "key ab\b" leaves "a" in a focused field.
                    EngineHost.Type(line.Substring(line.IndexOf("key") + 4).Replace("\\b", "\b"));
                    break;
                case "button":
                    // Only "down" presses; any other word releases.
                    EngineHost.Button(words[1], words[2] == "down");
                    break;
                case "touch":
                    EngineHost.Touch(Number(words[1]), Number(words[2]), words[3] == "ended" ? TouchPhase.Ended : TouchPhase.Began);
                    break;
                case "wait":
                    // This loop runs n-1 frames and the frame below runs one more, so "wait 5"
                    // runs 5 frames, and "wait 1" or "wait 0" runs one.
                    for (int i = 1; i < int.Parse(words[1]); i++)
                    {
                        Frame(script);
                    }
                    break;
                case "screen":
                    break;
                default:
                    Console.Error.WriteLine("unknown command: " + words[0]);
                    // Unknown commands skip the frame below.
                    continue;
            }
            Frame(script);
            if (words[0] == "screen")
            {
                // RunFrame ends with a Repaint, so Record holds what this frame drew; each entry
                // prints as kind, x, y, width, height and text.
                foreach (Drawn drawn in EngineHost.Record)
                {
                    Console.WriteLine(drawn);
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Counts the scenes already printed, so each frame prints only the new ones.
    /// </summary>
    static int scenesShown;
    static Texture2D cursor;

    /// <summary>
    /// Runs one frame, then prints the scenes it asked for and the cursor when it changed.
    /// </summary>
    static void Frame(ExampleScript script)
    {
        EngineHost.RunFrame(script);
        foreach (string scene in EngineHost.Scenes.Skip(scenesShown))
        {
            Console.WriteLine("scene " + scene);
        }
        scenesShown = EngineHost.Scenes.Count;
        // Compared by reference; both start null, so no "cursor default" line appears until a
        // cursor has been set and later cleared.
        if (EngineHost.Cursor != cursor)
        {
            cursor = EngineHost.Cursor;
            Console.WriteLine("cursor " + (cursor == null ? "default" : cursor.name));
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
