// The engine's part: starts the game at a scene and plays the typed commands through the engine
// stand-in's input feed (click, tap, drag, swipe, key, wait, look, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Turns typed commands into mouse, touch or key input on EngineDriver. Each input is followed by
/// Step calls, so the game's scripts see press, move and release on separate frames.
/// </summary>
public class Session
{
    /// <summary>
    /// Holds every line the engine prints, whether or not Echo is on, so a caller can read back
    /// what a run produced.
    /// </summary>
    public readonly List<string> Output = new List<string>();
    public bool Echo;

    /// <summary>A fresh engine with the game's scenes, at SCENE (a name or a build index).</summary>
    public Session(string scene = "0", bool debug = false, string prefsPath = null, bool echo = false)
    {
        Echo = echo;
        EngineDriver.Reset(prefsPath);
        EngineDriver.Output = line =>
        {
            Output.Add(line);
            if (Echo) Console.WriteLine(line);
        };
        EngineDriver.DebugBuild = debug;
        Scenes.Register();
        // A number is taken as a build index and anything else as a scene name. A negative result,
        // from an unknown name or a negative number, stops the session with ArgumentException.
        int index = int.TryParse(scene, out int i) ? i : EngineDriver.SceneIndex(scene);
        if (index < 0) throw new ArgumentException("no scene " + scene);
        EngineDriver.LoadScene(index);
        // The scene is stepped twice before any command runs, so the first command acts on a scene
        // that has already run frames.
        EngineDriver.Step();
        EngineDriver.Step();
    }

    public bool Quit { get { return EngineDriver.QuitRequested; } }

    /// <summary>Runs one command line; false for an unknown command.</summary>
    public bool Do(string line)
    {
        // A blank or all-space line splits to no words; it does nothing and counts as a known
        // command.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        // n holds one entry per argument, so the when-clauses check argument counts. A word that
        // is not a number becomes NaN instead of throwing.
        float[] n = w.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        switch (w[0])
        {
            // If a case's when-clause fails, control falls to the unknown-command message. For
            // example, "wait" with no argument prints it and returns false.
            case "click" when w.Length == 2:
                GameObject go = Find(w[1]);
                if (go == null)
                {
                    EngineDriver.Print("no visible object " + w[1]);
                    return true;
                }
                // The object's world position is converted to screen pixels, so the press goes
                // through the same input path as a real click.
                Press(ToScreen(go.transform.position));
                return true;
            case "tap" when n.Length == 2:
                Press(ToScreen(new Vector3(n[0], n[1])));
                return true;
            case "drag" when n.Length == 4:
                Drag(new Vector3(n[0], n[1]), new Vector3(n[2], n[3]), false);
                return true;
            case "swipe" when n.Length == 4:
                Drag(new Vector3(n[0], n[1]), new Vector3(n[2], n[3]), true);
                return true;
            // Key names match KeyCode members ignoring case. For example, "key escape" gives
            // KeyCode.Escape, which Level uses to open its quit dialog.
            case "key" when w.Length == 2 && Enum.TryParse(w[1], true, out KeyCode key):
                EngineDriver.PressKey(key);
                EngineDriver.Step();
                return true;
            case "wait" when n.Length == 1:
                EngineDriver.Run(n[0]);
                return true;
            case "look":
                foreach (string l in Screen()) EngineDriver.Print(l);
                return true;
            case "quit":
                Application.Quit();
                return true;
        }
        EngineDriver.Print("unknown command: " + line.Trim());
        return false;
    }

    /// <summary>
    /// Do's result is ignored here, so an unknown line only prints its message and the remaining
    /// lines still run.
    /// </summary>
    public void Play(params string[] lines)
    {
        foreach (string l in lines) Do(l);
    }

    static Vector2 ToScreen(Vector3 world)
    {
        Camera cam = Camera.main;
        // With no main camera, every point maps to the screen origin.
        return cam == null ? Vector2.zero : (Vector2)cam.WorldToScreenPoint(world);
    }

    static void Press(Vector2 at)
    {
        // A button-up frame comes first so the down frame is a fresh button-down edge. Down and
        // release are separate frames, and a final step lets reactions to the release run.
        EngineDriver.SetMouse(at, false);
        EngineDriver.Step();
        EngineDriver.SetMouse(at, true);
        EngineDriver.Step();
        EngineDriver.SetMouse(at, false);
        EngineDriver.Step();
        EngineDriver.Step();
    }

    static void Drag(Vector3 from, Vector3 to, bool touch)
    {
        // Ten steps give eleven sample points, t = 0, 0.1, … 1.0, covering both ends.
        const int steps = 10;
        Vector2 a = ToScreen(from), b = ToScreen(to);
        // A mouse drag starts with a button-up frame at the start point. A touch drag instead
        // opens with TouchPhase.Began on its first sample.
        if (!touch)
        {
            EngineDriver.SetMouse(a, false);
            EngineDriver.Step();
        }
        for (int i = 0; i <= steps; i++)
        {
            Vector2 p = Vector2.Lerp(a, b, (float)i / steps);
            if (touch) EngineDriver.SetTouch(p, i == 0 ? TouchPhase.Began : TouchPhase.Moved);
            else EngineDriver.SetMouse(p, true);
            EngineDriver.Step();
        }
        if (touch) EngineDriver.SetTouch(b, TouchPhase.Ended);
        else EngineDriver.SetMouse(b, false);
        EngineDriver.Step();
        // Setting null after Ended clears the touch, so later frames see none.
        if (touch) EngineDriver.SetTouch(b, null);
        EngineDriver.Step();
    }

    /// <summary>The visible object of that name, the one nearest the camera first.</summary>
    public static GameObject Find(string name)
    {
        // Among active objects with that name, those with an enabled ex2D sprite sort first, then
        // the lowest z.
        return EngineDriver.Objects.Where(g => g.name == name && g.activeInHierarchy)
            .OrderByDescending(g => Visible(g)).ThenBy(g => g.transform.position.z).FirstOrDefault();
    }

    static bool Visible(GameObject g)
    {
        exSpriteBase s = g.GetComponent<exSpriteBase>();
        return s != null && s.enabled;
    }

    /// <summary>Each visible sprite with its frame and each text with its string, with positions.</summary>
    public static IEnumerable<string> Screen()
    {
        // Objects are listed from top to bottom by y, ties from left to right by x.
        foreach (GameObject g in EngineDriver.Objects.Where(o => o.activeInHierarchy).OrderBy(o => -o.transform.position.y).ThenBy(o => o.transform.position.x))
        {
            Vector3 p = g.transform.position;
            // At most one decimal is printed: 12.34 gives "12.3" and 5 gives "5".
            string at = " at " + p.x.ToString("0.#", CultureInfo.InvariantCulture) + " " + p.y.ToString("0.#", CultureInfo.InvariantCulture);
            foreach (exSpriteBase s in g.GetComponents<exSpriteBase>().Where(s => s.enabled))
            {
                if (s is exSpriteFont font) yield return "text " + g.name + " \"" + font.text + "\"" + at;
                else if (s is exSprite sprite) yield return "sprite " + g.name + " " + sprite.frameName + at;
            }
            SpriteRenderer r = g.GetComponent<SpriteRenderer>();
            // SpriteRenderer and UI Image sprites come after the ex2D entries, named by the sprite
            // asset. Find does not count these objects as visible.
            if (r != null && r.enabled && r.sprite != null) yield return "sprite " + g.name + " " + r.sprite.name + at;
            UnityEngine.UI.Image image = g.GetComponent<UnityEngine.UI.Image>();
            if (image != null && image.enabled && image.sprite != null) yield return "sprite " + g.name + " " + image.sprite.name + at;
        }
    }
}
