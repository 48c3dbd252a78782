// The host's part: the commands a player gives Unity's window (clicks, keys, axes, the mouse, waiting) and a text screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// The data path is set before Boot, so persistentDataPath already holds it while GameStart is
    /// built. The extra Frame gives the new behaviours Start and a first Update before any command
    /// is read.
    /// </summary>
    public static void Start(string dataPath)
    {
        Engine.dataPath = dataPath;
        Scenes.Register();
        Engine.Boot("GameStart");
        Engine.Frame();
    }

    /// <summary>Runs one command, then at least one frame; returns what it prints.</summary>
    public static string Run(string line)
    {
        // Splitting on single spaces means a doubled space yields an empty word, and a blank line
        // gives an empty a[0], which the empty case passes over.
        var a = line.Trim().Split(' ');
        string output = "";
        try
        {
            switch (a[0])
            {
                case "click": output = Click(a[1]); break;
                // The key is held for exactly one Frame. Input.Set stamps the press with the next
                // frame number, so GetKeyDown is true in this Frame. The release is stamped for
                // the Frame at the end of Run, where GetKeyUp is true.
                case "key":
                    var key = Enum.Parse<KeyCode>(a[1]);
                    Engine.SetKey(key, true);
                    Engine.Frame();
                    Engine.SetKey(key, false);
                    break;
                case "axis": Engine.SetAxis(a[1], F(a[2])); break;
                case "mouse": Engine.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(F(a[1]), F(a[2])))); break;
                case "down": case "up": Engine.SetMouseButton(int.Parse(a[1]), a[0] == "down"); break;
                // wait 0.1 runs 5 frames of 0.02 s before the final one every command gets; the
                // 1e-4 margin absorbs float rounding.
                case "wait": for (float t = F(a[1]); t > 1e-4f; t -= 0.02f) Engine.Frame(); break;
                case "show": output = Show(); break;
                case "": break;
                default: output = $"unknown command: {a[0]}\n"; break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is OverflowException)
        {
            output = $"bad command: {line.Trim()}\n";
        }
        Engine.Frame();
        return output;
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>The active object of that name; NAME#N is the N-th of them.</summary>
    public static GameObject Find(string name)
    {
        // Door#2 gives the second active Door in FindObjectsOfType order. A leading # or a
        // non-numeric suffix keeps the whole string as the name with n = 1.
        int i = name.LastIndexOf('#'), n = 1;
        if (i > 0 && int.TryParse(name.Substring(i + 1), out n)) name = name.Substring(0, i); else n = 1;
        return Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Skip(n - 1).FirstOrDefault()?.gameObject;
    }

    static string Click(string name)
    {
        var g = Find(name);
        if (g == null) return $"no active object: {name}\n";
        var button = g.GetComponent<Button>();
        // An object without a Button gets an OnMouseDown message; an inactive or non-interactable
        // Button is left alone, with no output.
        if (button == null) g.SendMessage("OnMouseDown");
        else if (button.IsActive() && button.IsInteractable())
            try { button.onClick.Invoke(); } catch (Exception e) { Debug.LogError(e); } // as Unity's event system does
        return "";
    }

    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Print(t, 0, sb);
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        sb.Append(' ', depth * 2).Append($"{t.name} ({t.position.x:0.##}, {t.position.y:0.##})");
        var text = t.GetComponent<TextMeshProUGUI>()?.text;
        if (!string.IsNullOrEmpty(text)) sb.Append($" \"{text.Replace("\n", " | ")}\"");
        var button = t.GetComponent<Button>();
        if (button != null) sb.Append(button.IsInteractable() ? " [button]" : " [button: off]");
        sb.AppendLine();
        foreach (Transform c in t) Print(c, depth + 1, sb);
    }
}
