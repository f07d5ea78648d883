/*
 * Runs the built scenes from text commands. Start installs the scene builder, loads the menu, runs
 * one frame and prints the scene name. Do splits a line into words, looks up the named object by
 * name or by a slash path, applies the action, then steps one 1/60 s frame; if a scene loaded
 * meanwhile, it steps another frame and prints the new scene. ShowObject prints one object's
 * state, and Show prints the scene, gold, canvas and sounds.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Unity's part as host: loads the scenes that MenuScene and GameScene build, runs the frame loop and
/// plays the player's taps, sticks and contacts, one typed line each, answering on Out.
/// </summary>
public static class Host
{
    /// <summary>
    /// Every answer is written through this public field, which can be replaced.
    /// </summary>
    public static TextWriter Out = Console.Out;

    public static void Start()
    {
        // The name "menu" builds MenuScene, and any other name builds GameScene.
        Engine.sceneBuilder = name => (name == "menu" ? (Action)MenuScene.Build : GameScene.Build)();
        Engine.LoadScene("menu");
        Engine.Frame(1f / 60);
        Out.WriteLine("scene " + Engine.sceneName);
    }

    /// <summary>The live object of that name, or a path of names such as "Trees/Tree1"; inactive ones too.</summary>
    public static GameObject Find(string name)
    {
        // The first segment matches the first live object with exactly that name; later segments
        // go through Transform.Find on children. A missing link makes found null, and ?. carries
        // that null to the end, so "Trees/Tree9" returns null.
        var path = name.Split('/');
        var found = Engine.Objects.FirstOrDefault(o => o.name == path[0])?.transform;
        foreach (var child in path.Skip(1)) found = found?.Find(child);
        return found?.gameObject;
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>Plays one line; every action but wait and show is followed by one frame.</summary>
    public static void Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // The load count is saved so that a scene change caused by this command can be detected
        // afterwards.
        int loads = Engine.sceneLoads;
        // For stick and wait the second word is an axis name or a number, not an object, so no
        // lookup is done.
        bool named = words.Length > 1 && words[0] != "stick" && words[0] != "wait";
        var target = named ? Find(words[1]) : null;
        if (named && target == null)
        {
            Out.WriteLine("no " + words[1]);
            return;
        }
        try
        {
            var button = target?.GetComponent<Button>();
            // Pointer and slide actions need a target that is active in the hierarchy and, if it
            // has a Button, one that is interactable.
            if (new[] { "click", "press", "release", "slide" }.Contains(words[0]) && (!target.activeInHierarchy || button != null && !button.interactable))
            {
                Out.WriteLine(words[1] + " is hidden or not interactable");
                return;
            }
            switch (words[0])
            {
                case "click":
                    if (button == null)
                    {
                        Out.WriteLine(words[1] + " is not a button");
                        return;
                    }
                    Out.WriteLine("clicked " + words[1]);
                    button.onClick.Invoke();
                    break;
                case "press":
                    // Every pointer-down handler on the object receives a fresh event, and release
                    // does the same for pointer-up.
                    foreach (var handler in target.GetComponents<IPointerDownHandler>()) handler.OnPointerDown(new PointerEventData());
                    break;
                case "release":
                    foreach (var handler in target.GetComponents<IPointerUpHandler>()) handler.OnPointerUp(new PointerEventData());
                    break;
                case "slide":
                    // The third word is the new value; "slide TimberBoom 0.5" sets that scrollbar
                    // to 0.5.
                    target.GetComponent<Scrollbar>().value = Number(words[2]);
                    break;
                case "stick":
                    CrossPlatformInputManager.SetAxis(words[1], Number(words[2]));
                    break;
                case "enter":
                case "stay":
                case "exit":
                    // Without a third word, the other party is the player's object.
                    var other = words.Length > 2 ? Find(words[2]) : GameManager.instance.playerTransform.gameObject;
                    // The action word is capitalised into the phase, so "enter" becomes "Enter".
                    string phase = char.ToUpper(words[0][0]) + words[0].Substring(1);
                    if (!Engine.Trigger(phase, target.GetComponent<Collider>(), other?.GetComponent<Collider>()))
                        Out.WriteLine("no contact");
                    break;
                case "hit":
                    // The fourth word gives a relative velocity along z only.
                    if (!Engine.Collide(target.GetComponent<Collider>(), Find(words[2])?.GetComponent<Collider>(), new Vector3(0, 0, Number(words[3]))))
                        Out.WriteLine("no contact");
                    break;
                case "move":
                    target.transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
                    break;
                case "wait":
                    // wait runs for the given seconds and then skips the extra frame below.
                    Engine.Run(Number(words[1]));
                    break;
                case "show":
                    if (target != null) ShowObject(target);
                    else Show();
                    // show returns before any frame is stepped, so it changes no state.
                    return;
                default:
                    Out.WriteLine("unknown command " + words[0]);
                    return;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Out.WriteLine("cannot " + line);
            return;
        }
        catch (Exception e)
        {
            // As Unity does, an exception in the game's handler is logged and the game goes on.
            Debug.LogError(e);
        }
        if (words[0] != "wait") Engine.Frame(1f / 60);
        // After a load, a second frame runs before the new scene's name is printed.
        if (Engine.sceneLoads == loads) return;
        Engine.Frame(1f / 60);
        Out.WriteLine("scene " + Engine.sceneName);
    }

    static void ShowObject(GameObject go)
    {
        var t = go.transform;
        // Position is in world space; angles are local.
        Out.WriteLine($"{go.name} {(go.activeInHierarchy ? "active" : "inactive")} at {t.position} angles {t.localEulerAngles}");
    }

    /// <summary>The scene, paused or not, the gold, the active UI with its texts, and the sounds started since the last show.</summary>
    static void Show()
    {
        // The scene counts as paused when timeScale is 0.
        Out.WriteLine($"scene {Engine.sceneName}{(Time.timeScale == 0 ? ", paused" : "")}, gold {PlayerData.Gold}");
        var canvas = Engine.Objects.FirstOrDefault(o => o.name == "Canvas");
        // Skip(1) drops the Canvas's own Transform, which GetComponentsInChildren returns first;
        // inactive children are left out.
        foreach (var go in canvas?.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Skip(1) ?? Enumerable.Empty<GameObject>())
        {
            var text = go.GetComponent<Text>();
            var button = go.GetComponent<Button>();
            // Line breaks in a text are shown as " / ", and a non-interactable button is marked
            // "(off)".
            Out.WriteLine($"  {go.name}{(text != null ? ": " + text.text.Replace("\n", " / ") : "")}{(button != null && !button.interactable ? " (off)" : "")}");
        }
        if (Engine.soundsStarted.Count > 0)
            Out.WriteLine("  sounds: " + string.Join(", ", Engine.soundsStarted.GroupBy(s => s).Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key)));
        // The list is cleared on every show, so each show reports only the sounds started since
        // the one before.
        Engine.soundsStarted.Clear();
    }
}
