// Plain stand-in for the Unity engine: only the members the game's scripts call, plus the scene
// list, the fixed step and the box physics that the start program (play/) needs to play the engine's part.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Here the copy keeps the original's name; Unity adds (Clone) to it.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var copy = new GameObject(original.name) { tag = original.tag };
        copy.SetActive(original.activeSelf);
        copy.transform.position = original.transform.position;
        copy.transform.SetParent(parent);
        foreach (var c in original.components)
        {
            var clone = (Component)c.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        foreach (var child in original.transform.children.ToList())
            Instantiate(child.gameObject, copy.transform);
        return copy;
    }

    /// <summary>
    /// A GameObject passed here is left untouched and a component goes at once; Unity destroys
    /// both, at the end of the frame.
    /// </summary>
    public static void Destroy(Object o)
    {
        if (o is Component c)
            c.gameObject.components.Remove(c);
    }
}

public class GameObject : Object
{
    // The loaded scene.
    public static List<GameObject> all = new();
    public string tag = "Untagged";
    public bool activeSelf = true;
    internal bool started;
    public readonly List<Component> components = new();
    public readonly Transform transform = new();

    public GameObject(string name)
    {
        this.name = name;
        transform.gameObject = this;
        all.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only sets the flag here; Unity also calls OnEnable or OnDisable.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SendMessage(string method, object arg = null)
    {
        foreach (var b in components.OfType<MonoBehaviour>().ToList())
            if (activeInHierarchy)
                b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(b, arg == null ? null : new[] { arg });
    }

    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

    /// <summary>
    /// An undefined tag just finds nothing here; Unity throws for it.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    /// <summary>
    /// Empty here; Unity cancels this behaviour's pending Invoke calls.
    /// </summary>
    public void CancelInvoke() { }
}

public class ScriptableObject : Object { }

public class Transform : Component
{
    /// <summary>
    /// A plain value here that doesn't follow the parent; Unity's position is in world space and
    /// moves with its parent.
    /// </summary>
    public Vector3 position;
    public Transform parent;
    public readonly List<Transform> children = new();

    public void SetParent(Transform p)
    {
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
    }

    public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float mass = 1;
    internal Vector2 force;

    public void AddForce(Vector2 f) { force.x += f.x; force.y += f.y; }
}

// A box: size around the object's position plus offset.
public class Collider2D : Component
{
    /// <summary>
    /// Unity's Collider2D is abstract and has no size; these box fields belong to BoxCollider2D
    /// there.
    /// </summary>
    public Vector2 offset, size = new Vector2(1, 1);
    public bool isTrigger;
}

public class Collision2D
{
    public GameObject gameObject;
}

public class AudioClip : Object { }

public class AudioSource : Component
{
    public AudioClip clip;
    // The audio device's stand-in: the clip last played, until the start program reads it.
    public AudioClip played;

    public void Play() => played = clip;
}

public static class Time
{
    public static float timeScale = 1, fixedDeltaTime = 0.02f;
}

public enum TouchPhase { Began, Stationary }

public struct Touch
{
    public TouchPhase phase;
}

public static class Input
{
    public static int mouseButtonDown = -1, touchCount;
    public static Touch touch;

    public static bool GetMouseButtonDown(int button) => button == mouseButtonDown;

    public static Touch GetTouch(int index) => touch;
}

public static class Random
{
    /// <summary>
    /// Stays below max here; Unity's float Range can return max itself.
    /// </summary>
    public static float Range(float min, float max) => min + (float)System.Random.Shared.NextDouble() * (max - min);
}

// Kept in a plain file in the working directory, read and written on every call.
public static class PlayerPrefs
{
    const string FileName = "playerprefs.txt";

    static Dictionary<string, string> Load() => File.Exists(FileName)
        ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1])
        : new();

    static string Get(string key) => Load().GetValueOrDefault(key);

    static void Set(string key, IFormattable value)
    {
        var d = Load();
        d[key] = value.ToString(null, CultureInfo.InvariantCulture);
        File.WriteAllLines(FileName, d.Select(p => p.Key + "=" + p.Value));
    }

    public static int GetInt(string key, int defaultValue = 0) => Get(key) is string s ? int.Parse(s) : defaultValue;
    public static float GetFloat(string key) => Get(key) is string s ? float.Parse(s, CultureInfo.InvariantCulture) : 0;
    public static void SetInt(string key, int value) => Set(key, value);
    public static void SetFloat(string key, float value) => Set(key, value);
}

public class SerializeField : Attribute { }

public class CreateAssetMenu : Attribute
{
    public string fileName, menuName;
}

// The engine's loop: Start once before the first FixedUpdate, FixedUpdate, then 2D physics.
public static class Engine
{
    static HashSet<(Collider2D, Collider2D)> contacts = new();

    static List<GameObject> Active() => GameObject.all.Where(g => g.activeInHierarchy).ToList();

    public static void Start()
    {
        foreach (var g in Active().Where(g => !g.started))
        {
            g.started = true;
            g.SendMessage("Start");
        }
    }

    // One frame holding one fixed step; Update runs in it even while the time scale is 0.
    public static void Frame()
    {
        FixedStep();
        Start();
        foreach (var g in Active())
            g.SendMessage("Update");
    }

    public static void FixedStep()
    {
        if (Time.timeScale <= 0)
            return;
        Start();
        foreach (var g in Active())
            g.SendMessage("FixedUpdate");
        float dt = Time.fixedDeltaTime;
        foreach (var rb in Active().SelectMany(g => g.components.OfType<Rigidbody2D>()))
        {
            rb.velocity.x += rb.force.x / rb.mass * dt;
            rb.velocity.y += (rb.force.y / rb.mass - 9.81f) * dt;
            rb.force = Vector2.zero;
            rb.transform.position.x += rb.velocity.x * dt;
            rb.transform.position.y += rb.velocity.y * dt;
        }
        var colliders = Active().SelectMany(g => g.components.OfType<Collider2D>()).ToList();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                if (a.gameObject == b.gameObject || !Overlap(a, b) || !now.Add((a, b)) || contacts.Contains((a, b)))
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                }
                else
                {
                    // Solid boxes only report contact here; unlike Unity's solver, nothing pushes
                    // them apart.
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                    b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                }
            }
        contacts = now;
    }

    static bool Overlap(Collider2D a, Collider2D b)
    {
        Vector3 p = a.transform.position, q = b.transform.position;
        return Math.Abs(p.x + a.offset.x - q.x - b.offset.x) < (a.size.x + b.size.x) / 2
            && Math.Abs(p.y + a.offset.y - q.y - b.offset.y) < (a.size.y + b.size.y) / 2;
    }
}
