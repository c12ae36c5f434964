// A plain stand-in for the Unity engine: only what the scripts and the example call. The host
// steps the frames; nothing rotates or is drawn, and colliders are trigger boxes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    public static void Destroy(GameObject gameObject)
    {
        gameObject.destroyed = true;
        gameObject.components.ForEach(c => c.destroyed = true);
        // Destruction takes effect at once, so the object equals null immediately and its children
        // go too. Unity waits until the end of the frame.
        gameObject.transform.children.ForEach(t => Destroy(t.gameObject));
    }

    // Fields that point into the original point at the clone's own parts.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        Dictionary<GameObject, GameObject> copies = new();
        GameObject Copy(GameObject o)
        {
            GameObject clone = copies[o] = new GameObject(o.name) { tag = o.tag, activeSelf = o.activeSelf };
            clone.transform.position = o.transform.position;
            o.components.ForEach(c => clone.Add((Component)c.MemberwiseClone()));
            o.transform.children.ForEach(t => Copy(t.gameObject).transform.SetParent(clone.transform));
            return clone;
        }
        GameObject root = Copy(original);
        foreach (Component c in copies.Values.SelectMany(o => o.components))
        {
            foreach (FieldInfo f in c.GetType().GetFields().Where(f => f.GetValue(c) is GameObject v && copies.ContainsKey(v)))
            {
                f.SetValue(c, copies[(GameObject)f.GetValue(c)]);
            }
        }
        root.transform.position = position;
        return root;
    }

    /// <summary>
    /// Takes only the first matching component of each live object, while Unity returns every one.
    /// </summary>
    public static T[] FindObjectsOfType<T>() where T : Component => Engine.Live().Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();

    // As in Unity, a destroyed object equals null.
    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override string ToString() => name + " (" + GetType().FullName + ")";
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf = true;
    public Transform transform;
    internal List<Component> components = new();
    internal bool started;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }

    /// <summary>
    /// Children of an inactive object stay live here, unlike Unity, where they go inactive with
    /// their parent.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    internal Component Add(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public void SendMessage(string methodName, object value = null)
    {
        foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().Where(s => !destroyed))
        {
            script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, value == null ? null : new[] { value });
        }
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
}

public class Transform : Component
{
    internal List<Transform> children = new();
    Vector3 at;

    public Vector3 position
    {
        get => at;
        set => Translate(value + at * -1);
    }

    /// <summary>
    /// Does not remove the transform from a previous parent's children, unlike Unity, which
    /// reparents it.
    /// </summary>
    public void SetParent(Transform parent) => parent.children.Add(this);

    public void Translate(Vector3 translation)
    {
        at = at + translation;
        children.ForEach(c => c.Translate(translation));
    }

    /// <summary>
    /// Returns the direction unchanged, while Unity rotates it by the transform.
    /// </summary>
    public Vector3 TransformDirection(Vector3 direction) => direction;
    public Transform GetChild(int index) => children[index];
}

public class MonoBehaviour : Component
{
    public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Repeat(methodName, time, repeatRate));

    IEnumerator Repeat(string methodName, float time, float repeatRate)
    {
        for (float wait = time; ; wait = repeatRate)
        {
            yield return new WaitForSeconds(wait);
            GetType().GetMethod(methodName).Invoke(this, null);
        }
    }

    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine, Time.time);
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// The host's side: the scene's objects and the frame loop.
public static class Engine
{
    internal static List<GameObject> objects = new();
    static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new();
    static HashSet<(Collider, Collider)> touching = new();
    static GameObject hovered;
    public static GameObject hover; // under the mouse cursor

    // Takes a prefab and its children out of the scene.
    public static void Prefab(GameObject prefab)
    {
        objects.Remove(prefab);
        prefab.transform.children.ForEach(t => Prefab(t.gameObject));
    }

    internal static GameObject[] Live() => objects.Where(o => !o.destroyed && o.activeSelf).ToArray();

    static bool Overlap(Collider a, Collider b) =>
        Enumerable.Range(0, 3).All(i => Math.Abs(a.transform.position[i] - b.transform.position[i]) < (a.size[i] + b.size[i]) / 2);

    internal static void Resume(MonoBehaviour owner, IEnumerator routine, float due)
    {
        if (routine.MoveNext())
        {
            routines.Add((owner, routine, due + ((WaitForSeconds)routine.Current).seconds));
        }
    }

    public static void Step(float seconds)
    {
        objects.RemoveAll(o => o.destroyed);
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        GameObject[] live = Live();
        foreach (GameObject o in live.Where(o => !o.started))
        {
            o.started = true;
            o.SendMessage("Start");
        }
        foreach (GameObject o in live)
        {
            o.SendMessage("FixedUpdate");
            o.SendMessage("Update");
        }

        Collider[] c = Object.FindObjectsOfType<Collider>();
        // Every overlapping pair gets trigger messages, with no Rigidbody or trigger flag needed
        // as Unity requires.
        HashSet<(Collider, Collider)> now = c.SelectMany((a, i) => c.Skip(i + 1).Where(b => Overlap(a, b)).Select(b => (a, b))).ToHashSet();
        void Trigger(string message, IEnumerable<(Collider, Collider)> pairs)
        {
            foreach ((Collider a, Collider b) in pairs.ToArray())
            {
                a.gameObject.SendMessage(message, b);
                b.gameObject.SendMessage(message, a);
            }
        }
        Trigger("OnTriggerEnter", now.Except(touching));
        Trigger("OnTriggerExit", touching.Except(now));
        touching = now;

        if (hovered != hover)
        {
            hovered?.SendMessage("OnMouseExit");
        }
        hovered = hover;
        hover?.SendMessage("OnMouseOver");

        var due = routines.Where(r => r.owner != null).ToLookup(r => r.due <= Time.time);
        routines = due[false].ToList();
        due[true].ToList().ForEach(r => Resume(r.owner, r.routine, r.due));
        Input.down.Clear();
    }
}

public static class Time { public static float time, deltaTime, timeScale = 1; }

public static class Input
{
    // Held for one step: KeyCodes and mouse button numbers.
    public static HashSet<object> down = new();
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetMouseButtonDown(int button) => down.Contains(button);
}

public enum KeyCode { C }

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    /// <summary>
    /// Draws nothing, while Unity draws the ray in the Scene view.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
}

public static class Application
{
    public static event Action quitting;
    /// <summary>
    /// Only raises quitting and does not end the process, unlike a Unity player.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 left => right * -1;
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
}

public struct Quaternion { public static Quaternion identity; }

public struct Color { public static Color blue; }

public struct RaycastHit { public Collider collider; }

public class Collider : Component { public Vector3 size; }

public static class Physics
{
    // The nearest collider ahead: one that holds the origin was entered behind it.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
    {
        float Side(Collider c, int i, int side) => (c.transform.position[i] + side * c.size[i] / 2 - origin[i]) / direction[i];
        float Enter(Collider c) => Enumerable.Range(0, 3).Max(i => Math.Min(Side(c, i, -1), Side(c, i, 1)));
        float Exit(Collider c) => Enumerable.Range(0, 3).Min(i => Math.Max(Side(c, i, -1), Side(c, i, 1)));
        hitInfo = new RaycastHit
        {
            collider = Object.FindObjectsOfType<Collider>().Where(c => Enter(c) > 0 && Enter(c) <= Exit(c)).OrderBy(Enter).FirstOrDefault()
        };
        return hitInfo.collider != null;
    }
}

public class Sprite : Object { }

public class SpriteRenderer : Component { public Sprite sprite; }
