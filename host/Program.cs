// The start: builds the scene (Scene.cs), then plays it from typed commands, one a line, and prints the
// screen after each. PlayerPrefs go to the file named by the first argument.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // Without an argument, the prefs file falls back to the default name.
        PlayerPrefs.Open(args.Length > 0 ? args[0] : "runemojirun.prefs");
        Scene.Build();
        Console.WriteLine(Screen());
        string line;
        // The loop ends at end of input, or once Engine.quit has been set during a step. The
        // screen is printed after every command, even one that was not understood.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            if (!Do(line)) Console.WriteLine("commands: Component.Method | swipe left|right|up|down | key Escape | wait <seconds>");
            Console.WriteLine(Screen());
        }
        // Prefs are saved once, as the program ends, whichever way the loop stopped.
        PlayerPrefs.Save();
    }

    // One command: a button (Component.Method), a swipe, a key or a wait. False when it is not one.
    public static bool Do(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The seconds are parsed with the invariant culture, so a point is always the decimal
        // mark. They are rounded to whole frames: wait 1 runs 32 steps and wait 0.01 runs none.
        // Each step advances game time by one frame times the time scale, so at time scale 0 a
        // wait passes frames but no game time.
        if (w.Length == 2 && w[0] == "wait" && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            for (int i = (int)Math.Round(seconds / Engine.frame); i > 0 && !Engine.quit; i--) Engine.Step();
            return true;
        }
        // The key must be spelled exactly as a KeyCode member, or given as a number. Input.key is
        // set just before the one step that reads it.
        if (w.Length == 2 && w[0] == "key" && Enum.TryParse(w[1], out KeyCode key))
        {
            Input.key = key;
            Engine.Step();
            return true;
        }
        int d = w.Length == 2 && w[0] == "swipe" ? Array.IndexOf(new[] { "left", "right", "up", "down" }, w[1]) : -1;
        if (d >= 0)
        {
            // A swipe is a press at the origin on one step and a release 200 pixels away on the
            // next, because SwipeInput reads the press and the release in separate frames. With
            // its default threshold of 50, swipe up gives (0, 200, 0), which is mostly vertical
            // and upward, so the player jumps.
            Input.mousePosition = Vector3.zero;
            Input.pressed = true;
            Engine.Step();
            Input.mousePosition = new Vector3(d == 0 ? -200 : d == 1 ? 200 : 0, d == 2 ? 200 : d == 3 ? -200 : 0, 0);
            Input.released = true;
            Engine.Step();
            return true;
        }
        string[] button = w.Length == 1 ? w[0].Split('.') : new string[0];
        // The type is looked up by full name in the game's own assembly. The target is whatever
        // component FindObjectOfType returns, and the method must be public and take no arguments,
        // as in _ScoreManager.Reset.
        Type type = button.Length == 2 ? typeof(_GameManager).Assembly.GetType(button[0]) : null;
        var target = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as Component;
        if (target == null || type.GetMethod(button[1], Type.EmptyTypes) == null) return false;
        Engine.Send(target, button[1]);
        Engine.Step();
        return true;
    }

    // The active panels with their texts, bars and alphas; the player, camera, time and music; the paths.
    public static string Screen()
    {
        var s = new StringBuilder();
        Transform ui = Scene.canvas.transform;
        // Only the canvas's direct children that are themselves active are listed, each with its
        // active descendants flattened into one bracketed line by Show.
        for (int i = 0; i < ui.childCount; i++)
            if (ui.GetChild(i).gameObject.activeSelf) s.AppendLine("[" + Show(ui.GetChild(i)).Trim() + "]");
        Transform p = Scene.player.transform;
        AudioSource music = SoundManager.instance.music;
        s.AppendLine($"player {p.position} facing {p.rotation.eulerAngles.y:F0} running={p.GetComponent<PlayerMovement>().running} " +
            $"shield={p.GetComponent<_PickUpManager>().shield.activeSelf} | camera {Camera.main.transform.position} | " +
            $"time scale {Time.timeScale} | music {(music.isPlaying ? music.clip.name : "-")} | path colour {UnityEngine.Object.FindObjectOfType<PathColor>().Lit.color}");
        // Path pieces appear by name and z only while active. A piece without Obstacles, such as
        // the first, adds no hurdle positions.
        s.AppendLine("path: " + string.Join(" ", PathManager.instance.path.Where(x => x.active).Select(x => x.name + "@" + x.transform.position.z +
            string.Concat(x.GetComponent<Obstacles>()?.hurdlesPositions.Select(h => " " + h.name + "@" + h.transform.position.z) ?? new string[0]))));
        Transform chain = UnityEngine.Object.FindObjectOfType<PathGeneration>().transform;
        s.Append("generator:");
        for (int i = 0; i < chain.childCount; i++) s.Append(" " + chain.GetChild(i).name + "@" + chain.GetChild(i).position.z);
        return s.ToString();
    }

    static string Show(Transform t)
    {
        var text = t.GetComponent<Text>();
        var image = t.GetComponent<Image>();
        var group = t.GetComponent<CanvasGroup>();
        string s = " " + t.name + (text != null ? " " + text.text : "") + (image != null ? " " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : "")
            + (group != null ? " alpha " + group.alpha.ToString("F2", CultureInfo.InvariantCulture) : "");
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) s += Show(t.GetChild(i));
        return s;
    }
}
