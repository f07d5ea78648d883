/*
 * Creates GameObjects with a name, a parent, a local position, an identity rotation and an active
 * state, and attaches components to them, so that a scene's hierarchy can be laid out in code. Obj
 * is the base that Trigger, Label, Button, Slider and the other helpers build on. Add is an
 * extension method, so calls chain as Obj(...).Add<T>(). Set writes a field by name through
 * reflection and reaches non-public fields as well.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Small helpers that lay out objects as a scene file would: names, parents, places and components.
/// </summary>
static class Build
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = new GameObject(name);
        // The parent is set before the position, so localPosition is measured in the parent's
        // space; with a null parent, x, y and z are world coordinates.
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localRotation = Quaternion.identity;
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

    /// <summary>Sets a field by name, as the inspector sets a private [SerializeField].</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Returns the Collider and not the object, so callers go through .gameObject to add the
    /// component that reacts to contacts.
    /// </summary>
    public static Collider Trigger(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var go = Obj(name, parent, x, y, z, active);
        return go.Add<Collider>();
    }

    public static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        var label = Obj(name, parent, active: active).Add<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Each action becomes its own listener in the order given, so a click runs them left to right;
    /// GameScene's Accept runs AcceptTask, then Play, then hides the panel.
    /// </summary>
    public static Button Button(string name, Transform parent, params Action[] onClick)
    {
        var button = Obj(name, parent).Add<Button>();
        foreach (var call in onClick) button.onClick.AddListener(call);
        return button;
    }

    /// <summary>A button that hides one panel and shows another, as the scene's GUI switches do.</summary>
    public static Button Switch(string name, Transform parent, GameObject hide, GameObject show) =>
        Button(name, parent, () => hide.SetActive(false), () => show.SetActive(true));

    /// <summary>
    /// Puts a Scrollbar and a LoggingTruckManipulatorScrollbar on one object and hands back the
    /// latter, the type that the crane components' slider fields hold.
    /// </summary>
    public static LoggingTruckManipulatorScrollbar Slider(string name, Transform parent)
    {
        var go = Obj(name, parent);
        go.Add<Scrollbar>();
        return go.Add<LoggingTruckManipulatorScrollbar>();
    }

    /// <summary>
    /// The clip is made from the given name alone, and the new AudioSource is added next to any the
    /// object already has.
    /// </summary>
    public static AudioSource Sound(GameObject go, string clip)
    {
        var source = go.Add<AudioSource>();
        source.clip = new AudioClip(clip);
        return source;
    }

    /// <summary>
    /// With no arguments this gives an empty set; NewTask starts all four of a task's object sets
    /// that way.
    /// </summary>
    public static ObjectSet Objects(params GameObject[] objects) => new ObjectSet { objects = objects };
}
