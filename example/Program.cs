// The start: does the host's part for the arena scene, playing it on the input script read from standard input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

Engine.Builder = Arena.Build;
Engine.Load();
// The pointer starts at the screen's centre, and an "at" command moves it.
Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
string line;
// The loop ends when input runs out or a frame turns Application.isPlaying off.
while (Application.isPlaying && (line = Console.ReadLine()) != null)
{
    // Anything after # is dropped, so a blank or comment-only line leaves no words; FirstOrDefault
    // then gives null, and the line does nothing.
    var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "wait":
                Run(int.Parse(words[1]));
                break;
            case "mouse":
                Input.mouseDelta = new Vector2(Number(words[1]), Number(words[2]));
                Run(int.Parse(words[3]));
                // The delta is held for the given number of frames and then cleared, so the
                // movement stops.
                Input.mouseDelta = new Vector2(0, 0);
                break;
            case "click":
            case "rclick":
                // Click uses button 0 and rclick button 1; the press lasts one frame, since
                // Engine.Frame clears Input.down.
                Input.down.Add(words[0] == "click" ? 0 : 1);
                Run(1);
                break;
            case "key":
                // Key names are matched ignoring case, and an unknown name throws
                // ArgumentException.
                Input.down.Add(Enum.Parse<KeyCode>(words[1], true));
                Run(1);
                break;
            case "at":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                break;
            case "seed":
                UnityEngine.Random.InitState(int.Parse(words[1]));
                break;
            case "show":
                foreach (var transform in UnityEngine.Object.FindObjectsOfType<Transform>())
                {
                    Console.WriteLine(transform.gameObject.name + " " + transform.position);
                }
                foreach (var group in UnityEngine.Object.FindObjectsOfType<CanvasGroup>())
                {
                    Console.WriteLine(group.gameObject.name + " alpha " + group.alpha.ToString(CultureInfo.InvariantCulture));
                }
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
    {
        // A missing word, a bad number or an unknown key name ends up here, and the loop goes on
        // with the next line.
        Console.WriteLine("Bad command: " + line);
    }
}

static float Number(string text)
{
    // Parsing with the invariant culture reads "0.5" the same on every system locale.
    return float.Parse(text, CultureInfo.InvariantCulture);
}

static void Run(int frames)
{
    for (int i = 0; i < frames && Application.isPlaying; i++)
    {
        Engine.Frame();
    }
}
