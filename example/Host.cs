/*
 * Drives the game from typed commands. Boot resets the engine, names the layers, registers the
 * menu and track scenes and loads the menu. Execute then parses one space-separated command at a
 * time into engine input, frame steps, reflective method calls or a text snapshot of the screen.
 * Call and Convert mimic editor-wired button events by finding components and turning words into
 * parameter values, while Screen, Car and Visible gather what is currently showing. All state
 * lives in the engine and the scene, so Boot must run before any Execute.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part of starting the game: registers the scenes, loads the menu and turns
/// the player's typed commands into calls, input and frames.
/// </summary>
public static class Host
{
    /// <summary>Starts the game afresh; the save lives under dataPath.</summary>
    public static void Boot(string dataPath)
    {
        // Reset comes first, so a second Boot starts from an empty engine and the assets Prefabs
        // keeps are rebuilt on the next scene build.
        EngineHost.Reset();
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        // The names go on the same indices Build declares, so layer masks and name lookups agree.
        LayerMask.SetLayerName(Build.GroundLayer, "Ground");
        LayerMask.SetLayerName(Build.WallLayer, "Wall");
        LayerMask.SetLayerName(Build.WayPointLayer, "WayPoint");
        EngineHost.RegisterScene("Menu", MenuScene.Build);
        // Every track name maps to the same builder, TrackScene.Build. MenuScene.Tracks is also
        // the source of the scene names in the level table, so a track left out here could not be
        // loaded.
        foreach (var track in MenuScene.Tracks)
            EngineHost.RegisterScene(track, TrackScene.Build);
        EngineHost.LoadScene("Menu");
        EngineHost.Step();
    }

    /// <summary>Runs one typed command and returns what it prints (the screen, or an error).</summary>
    public static string Execute(string line)
    {
        // Repeated spaces are dropped, so "wait  2" reads the same as "wait 2". A blank line
        // returns an empty string without touching the engine.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        try
        {
            switch (words[0])
            {
                case "wait":
                    EngineHost.Run(Number(words[1]));
                    return "";
                case "call":
                    return Call(words[1], words[2], words.Skip(3).ToArray());
                case "click":
                    var button = Active(words[1])?.GetComponent<Button>();
                    if (button == null)
                        return "no button " + words[1];
                    button.Press();
                    return "";
                case "key":
                    // A word such as "Mouse1" presses mouse button 1; any other word is parsed
                    // case-insensitively as a KeyCode. One Step follows in both cases.
                    if (words[1].StartsWith("Mouse"))
                        EngineHost.PressMouseButton(int.Parse(words[1].Substring(5)));
                    else
                        EngineHost.PressKey(Enum.Parse<KeyCode>(words[1], true));
                    EngineHost.Step();
                    return "";
                case "hold":
                    EngineHost.SetAxis(words[1], Number(words[2]));
                    return "";
                case "mouse":
                    EngineHost.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0));
                    return "";
                case "tilt":
                    // Only the x axis of acceleration is set; y and z stay 0.
                    EngineHost.SetAcceleration(new Vector3(Number(words[1]), 0, 0));
                    return "";
                case "touch":
                    // The touch exists for exactly one Step and is cleared right after. For
                    // example, "touch 100 200 began" gives one Began touch at (100, 200).
                    EngineHost.SetTouches(new Touch { position = new Vector2(Number(words[1]), Number(words[2])), phase = Enum.Parse<TouchPhase>(words[3], true) });
                    EngineHost.Step();
                    EngineHost.SetTouches();
                    return "";
                case "platform":
                    Application.platform = Enum.Parse<RuntimePlatform>(words[1], true);
                    return "";
                case "screen":
                    return Screen();
                case "quit":
                    EngineHost.QuitRequested = true;
                    return "";
                default:
                    return "unknown command " + words[0];
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            return "cannot read: " + line;
        }
    }

    static float Number(string word)
    {
        // Uses the invariant culture, so "0.5" parses with a dot whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static GameObject Active(string name)
    {
        // FindObjectsOfType skips inactive objects, so hidden panels and buttons cannot be found.
        // When several objects share a name, whichever the search returns first is used.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    /// <summary>
    /// What a button wired in the editor does: calls a method on the component of that type, or on
    /// a component of the active object of that name that has the method.
    /// </summary>
    static string Call(string target, string method, string[] args)
    {
        // Candidates are every component whose class name equals target, followed by every
        // MonoBehaviour on an active object of that name, in that order.
        var components = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.GetType().Name == target).ToList();
        var named = Active(target);
        if (named != null)
            components.AddRange(named.GetComponents<MonoBehaviour>());
        foreach (var component in components)
        {
            var info = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
            if (info == null)
                continue;
            // Each word is converted to its parameter's type, and the method runs on the first
            // matching component only.
            var values = info.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            info.Invoke(component, values);
            return "";
        }
        return "no " + method + " on " + target;
    }

    static object Convert(string word, Type type)
    {
        if (type == typeof(Color))
        {
            var parts = word.Split(',').Select(Number).ToArray();
            // A colour is written as comma-separated floats, with alpha defaulting to 1: "1,0.5,0"
            // becomes (1, 0.5, 0, 1). Fewer than three parts throws IndexOutOfRangeException,
            // which Execute reports.
            return new Color(parts[0], parts[1], parts[2], parts.Length > 3 ? parts[3] : 1);
        }
        if (type == typeof(string))
            return word;
        // Anything else, such as "3" for an int or "true" for a bool, goes through ChangeType with
        // the invariant culture.
        return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    /// <summary>What the player would see: texts, sliders, open panels and the cars.</summary>
    public static string Screen()
    {
        var text = new StringBuilder();
        if (DataHandler.Instance != null)
            text.AppendLine("balance: " + DataHandler.Instance.data.balance);
        // Empty legacy Text labels are left out, but TextMeshPro labels are listed even when
        // empty.
        foreach (var label in UnityEngine.Object.FindObjectsOfType<Text>().Where(Visible))
            if (!string.IsNullOrEmpty(label.text))
                text.AppendLine(label.name + ": " + label.text);
        foreach (var label in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Where(Visible))
            text.AppendLine(label.name + ": " + label.text);
        foreach (var slider in UnityEngine.Object.FindObjectsOfType<Slider>().Where(Visible))
            text.AppendLine(slider.name + " = " + Show(slider.value) + "/" + Show(slider.maxValue));
        // Only buttons that cannot be pressed are listed, so no line for a visible button means it
        // is interactable.
        foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => Visible(b) && !b.interactable))
            text.AppendLine(button.name + " (not pressable)");
        var panels = UnityEngine.Object.FindObjectsOfType<Transform>()
            .Where(t => (t.name.EndsWith("Panel") || t.name.EndsWith("Lock") || t.name == "Loading" || t.name == "WrongWay") && Visible(t))
            .Select(t => t.name);
        // The open line is always printed, possibly with nothing after the colon.
        text.AppendLine("open: " + string.Join(", ", panels));
        // Each car is found through a MeshRenderer named Body; its parent is the car root that Car
        // describes.
        foreach (var body in UnityEngine.Object.FindObjectsOfType<MeshRenderer>().Where(r => r.name == "Body"))
            text.AppendLine(Car(body.transform.parent));
        return text.ToString();
    }

    /// <summary>A car's look: paint, texture, stickers, rims and the parts fitted.</summary>
    static string Car(Transform car)
    {
        var material = car.Find("Body").GetComponent<MeshRenderer>().material;
        var line = new StringBuilder(car.name + ": colour " + Show(material.GetColor("_Color")) + " fresnel " + Show(material.GetColor("_FresnelColor")));
        line.Append(" texture " + (material.GetTexture("_MainTex")?.name ?? "none"));
        foreach (var sticker in new[] { "BonnetSticker", "SideSticker" })
        {
            var projector = car.Find(sticker)?.GetComponent<Projector>();
            if (projector != null)
                line.Append(" " + sticker + " " + (projector.enabled ? projector.material.GetTexture("_ShadowTex")?.name ?? "none" : "none"));
        }
        var wheel = car.Find("Wheel 0").GetComponent<MeshFilter>().mesh;
        line.Append(" rims " + (wheel != null ? wheel.name : "none"));
        // A car without a Parts child lists no parts. activeSelf counts parts switched on even
        // when the car itself is inactive.
        var parts = (car.Find("Parts")?.Cast<Transform>() ?? Enumerable.Empty<Transform>()).Where(p => p.gameObject.activeSelf).Select(p => p.name);
        line.Append(" parts [" + string.Join(", ", parts) + "]");
        var racer = car.GetComponent<global::Car>();
        // Lap and waypoint appear only for objects carrying the Car component, such as the cars
        // Prefabs.Car builds, and not for the garage showcases.
        if (racer != null)
            line.Append(" lap " + racer.currentLap + " waypoint " + racer.currentWayPoint);
        return line.ToString();
    }

    /// <summary>Hidden under an end panel that has not faded in (alpha 0 and not interactable).</summary>
    static bool Visible(Component component)
    {
        // Walks from the component up to the root. One fully transparent, non-interactable
        // CanvasGroup anywhere above is enough to hide it. Alpha must be exactly 0, so a group
        // part way through a fade counts as visible.
        for (var t = component.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.alpha == 0 && !group.interactable)
                return false;
        }
        return true;
    }

    static string Show(float value)
    {
        // Shows up to two decimals without trailing zeros: 0.5 shows as 0.5, 1 as 1 and 0.333 as
        // 0.33.
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    static string Show(Color color)
    {
        return Show(color.r) + "," + Show(color.g) + "," + Show(color.b);
    }
}
