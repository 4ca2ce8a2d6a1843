// Stand-in for the Unity engine, for the members the scripts and the host call: no renderer, physics or network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Scene
{
    public static readonly List<GameObject> Objects = new List<GameObject>();
    internal static readonly Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

    public static void Reset()
    {
        Objects.Clear();
        destroys.Clear();
        coroutines.Clear();
        Input.held.Clear();
        Time.time = 0;
        Time.timeScale = 1;
        Networking.NetworkManager.startPositions.Clear();
    }

    // One frame: Start, FixedUpdate while time runs, contacts, Update, coroutines, destroys.
    public static void Step(float dt, Action contacts = null)
    {
        Time.deltaTime = dt * Time.timeScale;
        Time.time += Time.deltaTime;
        foreach (var b in Live(false)) { b.started = true; b.Call("Start"); }
        // FixedUpdate runs once per Step with the frame's scaled deltaTime in this stub; Unity
        // runs it at its own fixed timestep, as often as that falls within the frame.
        if (Time.timeScale > 0) foreach (var b in Live(true)) b.Call("FixedUpdate");
        contacts?.Invoke();
        foreach (var b in Live(true)) b.Call("Update");
        foreach (var c in coroutines.ToArray())
            if (!c.owner.gameObject.inScene || Time.time >= c.until && !c.Next()) coroutines.Remove(c);
        foreach (var d in destroys.Where(d => d.Value <= Time.time).ToList()) Remove(d.Key);
        Input.down.Clear();
    }

    static IEnumerable<MonoBehaviour> Live(bool started) =>
        Objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray())
            .Where(b => b.gameObject.inScene && b.gameObject.activeInHierarchy && b.started == started);

    public static void Remove(GameObject obj)
    {
        obj.inScene = false;
        Objects.Remove(obj);
        destroys.Remove(obj);
        foreach (var child in obj.transform.children) Remove(child.gameObject);
    }
}

public class Object
{
    public static void Destroy(GameObject obj, float t = 0f)
    {
        // A delay of zero removes the object at once in this stub; Unity defers destruction to the
        // end of the frame.
        if (t <= 0) Scene.Remove(obj);
        else Scene.destroys[obj] = Math.Min(Scene.destroys.GetValueOrDefault(obj, float.MaxValue), Time.time + t);
    }

    public static T[] FindObjectsOfType<T>() => Scene.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = Copy(original, original.name + "(Clone)", null);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    static GameObject Copy(GameObject original, string name, Transform parent)
    {
        var copy = new GameObject(name) { tag = original.tag };
        copy.transform.parent = parent;
        copy.SetActive(original.activeSelf);
        foreach (var c in original.components.Where(c => !(c is Transform)))
        {
            // MemberwiseClone is shallow, so a clone's fields keep pointing at the original's
            // objects; Unity's Instantiate remaps references within the copied hierarchy.
            var clone = (Component)c.MemberwiseClone();
            clone.started = false;
            copy.Add(clone);
        }
        foreach (var child in original.transform.children) Copy(child.gameObject, child.gameObject.name, copy.transform);
        return copy;
    }
}

public class GameObject : Object
{
    public string name;
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    internal bool inScene = true;
    internal readonly List<Component> components = new List<Component>();
    public readonly Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Scene.Objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    string path => transform.parent == null ? name : transform.parent.gameObject.path + "/" + name;

    /// <summary>
    /// No OnEnable or OnDisable is sent here, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    internal Component Add(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        c.Call("Awake");
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SendMessage(string methodName, object value)
    {
        foreach (var c in components.ToArray()) c.Call(methodName, value);
    }

    // By name or by path.
    public static GameObject Find(string name) => Scene.Objects.FirstOrDefault(o => o.activeInHierarchy && ("/" + o.path).EndsWith("/" + name));
    public static GameObject FindGameObjectWithTag(string tag) => Scene.Objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    internal bool started;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
    public T GetComponentInChildren<T>() where T : class =>
        GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

    internal void Call(string method, params object[] args) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
}

public class MonoBehaviour : Component
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var c = new Coroutine { owner = this, routine = routine };
        if (c.Next()) Scene.coroutines.Add(c);
        return c;
    }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal float until;

    internal bool Next()
    {
        if (!routine.MoveNext()) return false;
        until = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
        return true;
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    Transform _parent;
    Quaternion _rotation = Quaternion.identity;
    public Vector3 position;

    public Quaternion rotation { get => _rotation; set => _rotation = value.normalized; }

    public Transform parent
    {
        get => _parent;
        set { _parent = value; value?.children.Add(this); }
    }

    public void Translate(Vector3 translation) => position += rotation * translation;
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3();
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // A zero quaternion counts as no rotation.
    public Quaternion normalized
    {
        get
        {
            var n = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
            return n == 0 ? identity : new Quaternion(x / n, y / n, z / n, w / n);
        }
    }

    // Rotations about Z only, as the scripts use.
    public static Quaternion Euler(float x, float y, float z) =>
        new Quaternion(0, 0, (float)Math.Sin(z * Math.PI / 360), (float)Math.Cos(z * Math.PI / 360));

    /// <summary>
    /// Keeps only the z and w parts, which holds for rotations about Z alone; Unity's product uses
    /// all four.
    /// </summary>
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(0, 0, a.w * b.z + a.z * b.w, a.w * b.w - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float cos = q.w * q.w - q.z * q.z, sin = 2 * q.w * q.z;
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }
}

public static class Time { public static float time, deltaTime, timeScale = 1; }

// The host adds to down for one frame (pressed) and to held until released.
public static class Input
{
    public static readonly HashSet<string> down = new HashSet<string>(), held = new HashSet<string>();
    public static bool GetKeyDown(string name) => down.Contains(name);
    public static bool GetKey(string name) => held.Contains(name) || down.Contains(name);
}

public static class Random
{
    static readonly System.Random random = new System.Random();
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class AudioSource : Component
{
    public bool isPlaying;
    /// <summary>
    /// isPlaying is never reset here; in Unity it turns false when the clip ends.
    /// </summary>
    public void Play() => isPlaying = true;
}

public class Collider2D : Component { }

public class SerializeField : Attribute { }
