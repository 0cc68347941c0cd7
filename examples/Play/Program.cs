/*
 * Runs the game without a window or player: it registers the scene builders, builds the first
 * scene, and then turns each line of standard input into one command. A command can advance
 * frames, hold or release inputs, move the mouse or touches, fire the wiring of a named button or
 * dropdown, or print the tree of active objects. Every command works on Engine's shared object
 * list and Input's static sets. A held key reads as held at once, but it reads as down through
 * GetKeyDown only during the next frame, whether that frame comes from "frames" or from "press".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads a scene (TitleScreen by default) and plays it from commands on standard input,
/// one a line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Arguments are read left to right. Each "--platform X" sets Application.platform, and any
        // other argument replaces the scene name, so the last one wins: "--platform Android
        // GameScene" plays GameScene as Android.
        var scene = "TitleScreen";
        for (int i = 0; i < args.Length; i++)
            if (args[i] == "--platform")
                Application.platform = Enum.Parse<RuntimePlatform>(args[++i]);
            else
                scene = args[i];
        // Register has to run before Load, because Load builds the scene at once by looking up its
        // name in Engine.Scenes.
        Scenes.Register();
        Engine.Load(scene);
        string line;
        // The loop stops at end of input or as soon as a script calls Application.Quit, and the
        // exit code is 0 either way.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            Run(line);
        return 0;
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same under any process locale, even though that
    /// locale also picks the game's language.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>The first active object of that name.</summary>
    static GameObject Named(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    public static void Run(string line)
    {
        // Runs of spaces give no empty words, and a blank line gives no words at all, so its first
        // word is null and falls to the null case.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "frames":
                // Stops early once a frame asks to quit, so no more frames run after
                // Application.Quit.
                for (int i = int.Parse(words[1]); i > 0 && !Application.quitRequested; i--)
                    Engine.Frame();
                break;
            case "hold":
                Input.Hold(words[1]);
                break;
            case "release":
                Input.Release(words[1]);
                break;
            // Holds the input for exactly one frame. Hold queues it as pressed, the frame's
            // Input.NextFrame turns it into down, and Update sees both GetKey and GetKeyDown
            // before the release.
            case "press":
                Input.Hold(words[1]);
                Engine.Frame();
                Input.Release(words[1]);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                break;
            case "touch":
                // The words after "touch" are read as x y pairs, and integer division drops an odd
                // last number: "touch 10 20 30" gives one touch at (10, 20). "touch" alone clears
                // all touches.
                Input.touches = Enumerable.Range(0, (words.Length - 1) / 2)
                    .Select(i => new Touch { position = new Vector2(Number(words[1 + 2 * i]), Number(words[2 + 2 * i])) }).ToArray();
                break;
            case "click":
                // Stands in for a real click. Nothing happens when no active object has the name,
                // it has no Button, or the button is not interactable.
                var button = Named(words[1])?.GetComponent<Button>();
                if (button != null && button.interactable)
                    button.GetComponent<Wiring>()?.call();
                break;
            case "select":
                var dropdown = Named(words[1])?.GetComponent<Dropdown>();
                if (dropdown != null)
                {
                    // The stub Dropdown clamps the value to its options before the wiring runs, so
                    // "select dropDownQuality 99" picks the last option.
                    dropdown.value = int.Parse(words[2]);
                    dropdown.GetComponent<Wiring>()?.call();
                }
                break;
            case "show":
                // With a name, prints only that object, and nothing if no active object has it.
                // Without a name, prints every root that is active.
                var roots = words.Length > 1 ? new[] { Named(words[1]) }.Where(o => o != null) : Engine.Objects.Where(o => o.transform.parent == null && o.activeSelf);
                foreach (var root in roots)
                    Show(root, "");
                break;
            case null:
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>The object, its position and what it shows, then its active children indented.</summary>
    static void Show(GameObject obj, string indent)
    {
        var parts = new List<string> { indent + obj.name + " " + obj.transform.position };
        // Components are checked in the order they were added, and each adds at most one part.
        // Buttons show up only when not interactable, and sounds and particles only while playing.
        foreach (var component in obj.GetComponents<Component>())
            switch (component)
            {
                case RectTransform rect:
                    parts.Add("anchored=" + rect.anchoredPosition);
                    break;
                case Text text:
                    parts.Add("\"" + text.text + "\"");
                    break;
                case Button button when !button.interactable:
                    parts.Add("[not interactable]");
                    break;
                case Dropdown dropdown:
                    parts.Add("options=" + string.Join("|", dropdown.options.Select(o => o.text)) + " value=" + dropdown.value);
                    break;
                case SpriteRenderer sprite:
                    // Alpha is printed only below 1, such as the 0.6 of the restore buttons' ad
                    // icons.
                    parts.Add("sprite=" + sprite.sprite?.name + (sprite.color.a < 1 ? " alpha=" + sprite.color.a.ToString(CultureInfo.InvariantCulture) : ""));
                    break;
                case Image image:
                    parts.Add("image=" + image.sprite?.name);
                    break;
                case Animator animator:
                    parts.Add("animation=" + animator.state);
                    break;
                case AudioSource audio when audio.isPlaying:
                    parts.Add("sound" + (audio.clip == null ? "" : "=" + audio.clip.name));
                    break;
                case ParticleSystem particles when particles.isPlaying:
                    parts.Add("spraying");
                    break;
                case ProgressBar bar:
                    // "0.#" keeps at most one decimal: 37.56 prints as 37.6 and 42 as 42.
                    parts.Add("bar=" + bar.BarValue.ToString("0.#", CultureInfo.InvariantCulture));
                    break;
            }
        Console.WriteLine(string.Join(" ", parts));
        // GetComponentsInChildren returns only active objects' transforms. Keeping just the direct
        // children lets the recursion print each active descendant once, and it leaves out
        // inactive subtrees.
        foreach (var child in obj.transform.GetComponentsInChildren<Transform>().Where(t => t.parent == obj.transform))
            Show(child.gameObject, indent + "  ");
    }
}
