// The start: builds the Runner (build index 0) or the Tower (1) scene, runs its first frame, then
// plays the commands read from standard input, one a line (README, "The start").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every name a command gives is looked up in Player.scene, so only objects still in the scene can
/// be named; objects registered as prefabs in Resources cannot.
/// </summary>
public static class Program
{
    /// <summary>
    /// Run rejects a line whose word count is not this number plus one, so "wait" alone or "hold 1"
    /// prints unknown command.
    /// </summary>
    static readonly Dictionary<string, int> arity = new Dictionary<string, int>
    {
        ["click"] = 1, ["hold"] = 2, ["release"] = 0, ["wait"] = 1, ["touch"] = 2, ["part"] = 2, ["show"] = 0, ["where"] = 1,
    };

    public static int Main(string[] args)
    {
        // FirstOrDefault gives null on empty args and IndexOf then gives -1; otherwise the
        // position in this array is the build index that Scenes.Register assigns.
        int index = Array.IndexOf(new[] { "Runner", "Tower" }, args.FirstOrDefault());
        // TryParse writes straight into Application.platform, so a second argument that parses
        // changes the platform the scripts see, and one that fails prints usage; with no second
        // argument the platform keeps its default.
        if (index < 0 || args.Length > 1 && !Enum.TryParse(args[1], out Application.platform))
        {
            Console.WriteLine("usage: Play Runner|Tower [platform, e.g. IPhonePlayer]");
            return 1;
        }
        // The prefs file is named after the scene, e.g. Runner.prefs, relative to the working
        // directory, and must be set before the first PlayerPrefs call because the values are read
        // once.
        PlayerPrefs.file = args[0] + ".prefs";
        // Builders must be registered before Load indexes into them.
        Scenes.Register();
        Player.Load(index);
        // This first frame runs Awake and then Start on the built behaviours before any command is
        // played.
        Player.Frame();
        // The loop ends at end of input, and the exit code is 0 whatever the commands did.
        for (string line; (line = Console.ReadLine()) != null;)
            Run(line);
        return 0;
    }

    /// <summary>Plays one command, as the player or the physics engine would.</summary>
    public static void Run(string line)
    {
        // Runs of spaces collapse, so extra spaces are harmless and a blank line does nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        if (!arity.TryGetValue(words[0], out int count) || words.Length != count + 1)
        {
            Console.WriteLine("unknown command: " + line);
            return;
        }
        switch (words[0])
        {
            // A found object without an active Button is reported; a missing object was already
            // reported by Find and gets no second message.
            case "click":
                var clicked = Find(words[1]);
                var button = clicked?.GetComponent<Button>();
                if (button?.IsActive() == true)
                    button.onClick.Invoke();
                else if (clicked != null)
                    Console.WriteLine(words[1] + " is not a visible button");
                break;
            // No frame runs here; scripts can read the press only in frames run by a later wait.
            case "hold":
                Input.mouseDown = true;
                Input.mousePosition = new Vector2(Number(words[1]), Number(words[2]));
                break;
            case "release":
                Input.mouseDown = false;
                break;
            case "wait":
                // Seconds are rounded to whole frames of 0.02: wait 1 runs 50 frames, and wait
                // 0.01 gives 0.5, which Math.Round takes to 0, so no frame runs.
                for (int i = (int)Math.Round(Number(words[1]) / Player.FrameSeconds); i > 0; i--)
                    Player.Frame();
                break;
            case "touch":
            case "part":
                // b is looked up only when a exists, so a missing first name prints one "no
                // object" line, not two; part on a pair that never touched does nothing.
                GameObject a = Find(words[1]), b = a == null ? null : Find(words[2]);
                if (b != null && words[0] == "touch")
                    Player.Touch(a, b);
                else if (b != null)
                    Player.Part(a, b);
                break;
            case "show":
                // Objects are listed in scene creation order, and those that Describe does not
                // recognise are skipped.
                foreach (var shown in Player.scene.Where(o => o.activeInHierarchy).Select(Describe).Where(d => d != null))
                    Console.WriteLine(shown);
                break;
            case "where":
                // Prints the world position, plus the material colour when the object has a
                // MeshRenderer.
                var target = Find(words[1]);
                if (target != null)
                    Console.WriteLine(words[1] + " at " + target.transform.position
                        + (target.GetComponent<MeshRenderer>() is MeshRenderer renderer ? " colour " + renderer.material.color : ""));
                break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same under any locale; a malformed number throws
    /// FormatException, which nothing catches, so the program stops.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>An object by name, the first in the scene, or by a path whose numbers pick children by index.</summary>
    static GameObject Find(string path)
    {
        // "Group1/0" takes the first scene object named Group1 and then its child at index 0; a
        // part that parses as an integer is always an index, so a child named "2" is reachable
        // only by position.
        var parts = path.Split('/');
        var found = Player.scene.FirstOrDefault(o => o.name == parts[0]);
        // TakeWhile stops the walk once a step finds nothing, so found stays null.
        foreach (var part in parts.Skip(1).TakeWhile(_ => found != null))
        {
            var children = Enumerable.Range(0, found.transform.childCount).Select(i => found.transform.GetChild(i).gameObject).ToList();
            // An index out of range gives null through ElementAtOrDefault; a name picks the first
            // matching child.
            found = int.TryParse(part, out int index) ? children.ElementAtOrDefault(index) : children.Find(c => c.name == part);
        }
        if (found == null)
            Console.WriteLine("no object " + path);
        return found;
    }

    static string Describe(GameObject o)
    {
        // A Text's string wins over a TMP_Text's; newlines become " / " so each object stays on
        // one output line.
        string text = o.GetComponent<Text>()?.text ?? o.GetComponent<TMP_Text>()?.text;
        if (text != null)
            return "label " + o.name + ": " + text.Replace("\n", " / ");
        // Text is checked first, so an object with both a Button and a Text, such as the
        // tapToContinue label, is listed as a label.
        if (o.GetComponent<Button>() != null)
            return "button " + o.name + (o.GetComponent<Image>()?.sprite is Sprite sprite ? " [" + sprite.name + "]" : "");
        if (o.GetComponent<Slider>() is Slider slider)
            return "slider " + o.name + ": " + slider.value.ToString("0.#", CultureInfo.InvariantCulture);
        if (o.GetComponent<ProgressBarCircle>() is ProgressBarCircle circle)
            return "circle " + o.name + ": " + circle.BarValue.ToString("0.#", CultureInfo.InvariantCulture);
        // Null leaves the object out of the show output.
        return o.GetComponent<Image>() != null ? "image " + o.name : null;
    }
}
