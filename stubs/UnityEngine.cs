// Stand-in for the Unity engine (UnityEngine; its modules are in UnityEngine.Modules.cs): only the
// members that the scripts, the example and the tests use, and the player loop that the engine runs.
// The host registers a builder per scene in Engine.scenes and runs the frames of a span of game time
// with Engine.Run. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public const float step = 0.02f;
    public static Dictionary<string, Action> scenes = new();
    public static string scene, next;
    internal static float time;
    internal static List<GameObject> objects = new();
    internal static List<(float at, Action run)> timers = new();
    static HashSet<(Collider trigger, Collider other)> touching = new();

    public static void Run(float seconds)
    {
        for (int i = Math.Max(1, (int)MathF.Round(seconds / step)); i > 0; i--) Frame();
    }

    static void Frame()
    {
        Time.deltaTime = step * Time.timeScale;
        time += Time.deltaTime;
        foreach (var b in Live<MonoBehaviour>().Where(b => !b.awake)) Wake(b);
        // A script that a Start switches on starts in the same frame.
        for (List<MonoBehaviour> starting; (starting = Live<MonoBehaviour>().Where(b => b.awake && !b.started && Alive(b)).ToList()).Count > 0;)
        {
            foreach (var b in starting)
            {
                b.started = true;
                Send(b, "Start");
            }
        }
        foreach (var message in new[] { "FixedUpdate", "Update" })
        {
            foreach (var b in Live<MonoBehaviour>().Where(b => b.started && Alive(b))) Send(b, message);
        }
        foreach (var agent in Live<AI.NavMeshAgent>().Where(a => a.enabled)) agent.Walk();
        Triggers();
        // Invoke'd methods and delayed Destroys whose time has come.
        foreach (var t in timers.Where(t => t.at <= time).ToList())
        {
            timers.Remove(t);
            t.run();
        }
        if (next == null) return;
        foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) Remove(o);
        timers.Clear();
        touching.Clear();
        (scene, next) = (next, null);
        scenes[scene]();
    }

    internal static void Wake(MonoBehaviour b)
    {
        b.awake = true;
        Send(b, "Awake");
        if (b.enabled) Send(b, "OnEnable");
    }

    static void Triggers()
    {
        var live = Live<Collider>().Where(c => c.enabled).ToList();
        var now = (from t in live where t.isTrigger from o in live
                   where o.gameObject != t.gameObject && Vector3.Distance(t.transform.position, o.transform.position) < t.radius + o.radius
                   select (trigger: t, other: o)).ToHashSet();
        foreach (var p in now.Except(touching)) Touch(p, "OnTriggerEnter");
        // As in the engine, a collider that is switched off or goes away leaves without an exit.
        foreach (var p in touching.Except(now).Where(p => live.Contains(p.trigger) && live.Contains(p.other))) Touch(p, "OnTriggerExit");
        touching = now;
    }

    static void Touch((Collider trigger, Collider other) p, string message)
    {
        foreach (var b in p.trigger.gameObject.components.OfType<MonoBehaviour>()) Send(b, message, p.other);
        foreach (var b in p.other.gameObject.components.OfType<MonoBehaviour>()) Send(b, message, p.trigger);
    }

    internal static void Remove(GameObject o)
    {
        if (o.destroyed) return;
        foreach (var child in o.transform.children.ToList()) Remove(child.gameObject);
        foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => b.awake))
        {
            if (Alive(b)) Send(b, "OnDisable");
            Send(b, "OnDestroy");
        }
        o.destroyed = true;
        objects.Remove(o);
        o.transform.parent?.children.Remove(o.transform);
    }

    internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

    static bool Alive(Behaviour b) => b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;

    // A script's message method, private or not, found by name; what it throws is logged, as the
    // engine does, and the frame goes on.
    internal static void Send(Component c, string message, params object[] args)
    {
        try { c.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(c, args); }
        catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
    }
}

public class Object
{
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        // Only a bare object with the new name and pose is made; Unity's Instantiate also copies
        // the original's components and children.
        var copy = new GameObject(original.name + "(Clone)");
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    public static void Destroy(GameObject obj, float t = 0) => Engine.timers.Add((Engine.time + t, () => Engine.Remove(obj)));
    public static T FindObjectOfType<T>() where T : Component => Engine.Live<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Component => Engine.Live<T>().ToArray();
}

public class GameObject : Object
{
    public string name, tag = "Untagged";
    public Transform transform;
    public GameObject gameObject => this;
    internal List<Component> components = new();
    internal bool destroyed;
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        // Unity runs Awake and OnEnable at once when a script is added to an active object; here
        // they wait for the next Frame.
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() where T : Component =>
        components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

    public void SetActive(bool value)
    {
        var turning = GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy != value).ToList();
        activeSelf = value;
        foreach (var b in turning.Where(b => b.gameObject.activeInHierarchy == value))
        {
            if (!b.awake && value) Engine.Wake(b);
            else if (b.awake && b.enabled) Engine.Send(b, value ? "OnEnable" : "OnDisable");
        }
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string name => gameObject.name;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
}

public class Behaviour : Component
{
    /// <summary>
    /// Setting this sends no OnEnable or OnDisable, unlike Unity; here it only decides whether
    /// Start and the update messages reach the script.
    /// </summary>
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awake, started;
    public void Invoke(string methodName, float time) =>
        Engine.timers.Add((Engine.time + time, () => { if (!gameObject.destroyed) Engine.Send(this, methodName); }));
}

public class Transform : Component
{
    internal List<Transform> children = new();
    Vector3 localPosition;
    Quaternion localRotation = Quaternion.identity;
    public Transform parent { get; private set; }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        var (p, r) = (position, rotation);
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
        if (worldPositionStays) (position, rotation) = (p, r);
    }

    public void Translate(Vector3 translation) => position += rotation * translation;
    public void LookAt(Transform target) => LookAt(target.position);

    public void LookAt(Vector3 worldPosition)
    {
        if (Vector3.Distance(worldPosition, position) > 0) rotation = Quaternion.LookRotation(worldPosition - position);
    }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public float magnitude => MathF.Sqrt(Dot(this, this));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);
    public static Quaternion identity => new(0, 0, 0, 1);

    // Turns about z, then x, then y, in degrees, as the engine does.
    public static Quaternion Euler(float x, float y, float z) => Axis(Vector3.up, y) * Axis(new(1, 0, 0), x) * Axis(Vector3.forward, z);

    static Quaternion Axis(Vector3 axis, float degrees)
    {
        float half = degrees * MathF.PI / 360, s = MathF.Sin(half);
        return new(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
    }

    public static Quaternion LookRotation(Vector3 forward) =>
        Euler(-MathF.Asin(forward.y / forward.magnitude) * 180 / MathF.PI, MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0);

    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var u = new Vector3(q.x, q.y, q.z);
        var t = Vector3.Cross(u, v) * 2;
        return v + t * q.w + Vector3.Cross(u, t);
    }
}

public struct Ray
{
    public Vector3 origin, direction;
}

public struct RaycastHit
{
    public Collider collider;
    public Vector3 point;
}

public static class Physics
{
    // Each collider is a sphere of its radius; the nearest hit counts, and a collider that holds
    // the ray's origin is passed over.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        var d = ray.direction * (1 / ray.direction.magnitude);
        foreach (var c in Engine.Live<Collider>().Where(c => c.enabled))
        {
            var o = c.transform.position - ray.origin;
            float along = Vector3.Dot(o, d), off = Vector3.Dot(o, o) - along * along, r2 = c.radius * c.radius;
            if (o.magnitude < c.radius || off > r2) continue;
            float t = along - MathF.Sqrt(r2 - off);
            if (t >= 0 && t <= maxDistance)
            {
                maxDistance = t;
                hitInfo = new RaycastHit { collider = c, point = ray.origin + d * t };
            }
        }
        return hitInfo.collider != null;
    }
}

public class Collider : Behaviour
{
    public bool isTrigger;
    public float radius = 0.5f;
}

public class SphereCollider : Collider { }
/// <summary>
/// A capsule here is a sphere of its radius, 0.5 unless set, whereas Unity's CapsuleCollider also
/// has a height, 2 by default, along its axis.
/// </summary>
public class CapsuleCollider : Collider { }

public class Rigidbody : Component
{
    /// <summary>
    /// In this stub no body is simulated: gravity and forces never move the object, and isKinematic
    /// changes nothing, unlike Unity.
    /// </summary>
    public bool isKinematic;
}

public class Animator : Behaviour
{
    public string state;
    /// <summary>
    /// Only records the state name for reading back; nothing is animated, unlike Unity.
    /// </summary>
    public void Play(string stateName) => state = stateName;
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public int plays;
    /// <summary>
    /// Counts calls instead of playing the clip.
    /// </summary>
    public void Play() => plays++;
}

public class Light : Behaviour { }

public class LineRenderer : Behaviour
{
    public Vector3[] positions = new Vector3[2];
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
}

public static class AudioListener
{
    public static float volume = 1;
}

public static class Time
{
    public static float deltaTime, timeScale = 1;
}

public static class PlayerPrefs
{
    /// <summary>
    /// Held in memory only, so nothing outlives the process, unlike Unity's PlayerPrefs, which are
    /// written to storage.
    /// </summary>
    static Dictionary<string, object> prefs = new();
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void SetString(string key, string value) => prefs[key] = value;
    public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void DeleteAll() => prefs.Clear();
}

public static class Application
{
    public static string openedURL;

    /// <summary>
    /// Records and logs the address; nothing is opened, unlike Unity.
    /// </summary>
    public static void OpenURL(string url)
    {
        openedURL = url;
        Debug.Log("open " + url);
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}
