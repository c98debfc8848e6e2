// Stand-in for the Unity engine, which no registry serves: objects and scripts with their messages,
// the frame loop that the host drives, plain 2D physics with circle triggers, input held by the host,
// and PlayerPrefs kept in a text file. Rotations are about z only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal virtual bool Alive => true;

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = a is null || !a.Alive, bNull = b is null || !b.Alive;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, original.transform.rotation);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var map = new Dictionary<object, object>();
        GameObject copy = original.Clone(map);
        foreach (var pair in map.Where(pair => pair.Key is Component))
            foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(pair.Key);
                field.SetValue(pair.Value, value is Object && map.TryGetValue(value, out object mapped) ? mapped : value);
            }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        if (copy.activeInHierarchy) copy.Enable();
        return copy;
    }

    public static void Destroy(GameObject obj)
    {
        if (obj != null) Host.destroyed.Add(obj);
    }

    /// <summary>
    /// Empty in this stub; in Unity it keeps the object alive when a new scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) { }

    public static T FindObjectOfType<T>() => Host.Active().SelectMany(go => go.components).OfType<T>().FirstOrDefault();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal bool destroyed;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Host.scene.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    internal override bool Alive => !destroyed;

    public static GameObject FindGameObjectWithTag(string tag) => Host.Active().FirstOrDefault(go => go.tag == tag);

    public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Sends no Awake or OnEnable here, unlike Unity, which calls them at once when the object is
    /// active; a script added to a live object is woken only by a later Enable.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    /// <summary>
    /// Deactivating sends no OnDisable here, unlike Unity; only a change from inactive to active in
    /// the hierarchy sends messages.
    /// </summary>
    public void SetActive(bool value)
    {
        bool wasActive = activeInHierarchy;
        activeSelf = value;
        if (!wasActive && activeInHierarchy) Enable();
    }

    internal void Enable()
    {
        if (!Host.scene.Contains(this)) return;
        foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) behaviour.Enable();
        foreach (var child in transform.children.Where(child => child.gameObject.activeSelf).ToList()) child.gameObject.Enable();
    }

    internal GameObject Clone(Dictionary<object, object> map)
    {
        var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
        map[this] = copy;
        map[transform] = copy.transform;
        foreach (var component in components.Where(component => !(component is Transform)))
        {
            var added = (Component)Activator.CreateInstance(component.GetType());
            added.gameObject = copy;
            copy.components.Add(added);
            map[component] = added;
        }
        foreach (var child in transform.children) child.gameObject.Clone(map).transform.SetParent(copy.transform);
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    internal override bool Alive => gameObject.Alive;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    /// <summary>
    /// A world position of its own: moving a parent does not move its children here, unlike Unity.
    /// </summary>
    public Vector3 position;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Quaternion rotation;
    internal Transform parent;
    internal List<Transform> children = new List<Transform>();

    public Vector3 up => rotation * new Vector3(0, 1, 0);

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        newParent.children.Add(this);
    }
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    internal void Send(string message, params object[] args)
    {
        try
        {
            GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(this, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
    }

    internal void Enable()
    {
        if (!awoken)
        {
            awoken = true;
            Send("Awake");
        }
        Send("OnEnable");
    }

    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        Host.invokes.Add(new Host.Pending { behaviour = this, method = methodName, time = Time.time + time, repeat = repeatRate });

    public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(pending => ReferenceEquals(pending.behaviour, this) && pending.method == methodName);
}

// What Unity does around the scripts: loads the scene that the host built, runs frames, and clears all for a fresh start.
public static class Host
{
    internal class Pending
    {
        public MonoBehaviour behaviour;
        public string method;
        public float time, repeat;
    }

    internal static List<GameObject> scene = new List<GameObject>();
    internal static List<GameObject> destroyed = new List<GameObject>();
    internal static List<Pending> invokes = new List<Pending>();
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
    static int frames;
    public static bool quit;

    // Takes an object and its children out of the scene: a prefab gets no messages.
    public static GameObject Prefab(GameObject root)
    {
        scene.Remove(root);
        foreach (var child in root.transform.children) Prefab(child.gameObject);
        return root;
    }

    internal static List<GameObject> Active() => scene.Where(go => go.activeInHierarchy).ToList();

    static List<MonoBehaviour> Behaviours() => Active().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();

    public static void Load()
    {
        foreach (var go in scene.Where(go => go.transform.parent == null && go.activeSelf).ToList()) go.Enable();
    }

    public static void Frame()
    {
        Time.time = ++frames * Time.deltaTime;
        foreach (var behaviour in Behaviours().Where(b => !b.started))
        {
            behaviour.started = true;
            behaviour.Send("Start");
        }
        foreach (var behaviour in Behaviours()) behaviour.Send("FixedUpdate");
        foreach (var body in Active().SelectMany(go => go.components.OfType<Rigidbody2D>())) body.position += body.velocity * Time.deltaTime;
        var colliders = Active().SelectMany(go => go.components.OfType<Collider2D>()).ToList();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
            for (int j = i + 1; j < colliders.Count; j++)
                if (colliders[i].Touches(colliders[j])) now.Add((colliders[i], colliders[j]));
        foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)).ToList())
        {
            Trigger(a, b);
            Trigger(b, a);
        }
        touching = now;
        foreach (var behaviour in Behaviours()) behaviour.Send("Update");
        foreach (var pending in invokes.Where(p => p.time <= Time.time).ToList())
        {
            if (!invokes.Contains(pending)) continue;
            if (pending.repeat > 0 && pending.behaviour != null) pending.time += pending.repeat;
            else invokes.Remove(pending);
            if (pending.behaviour != null) pending.behaviour.Send(pending.method);
        }
        destroyed.ForEach(Kill);
        destroyed.Clear();
        Input.keysDown.Clear();
    }

    static void Trigger(Collider2D collider, Collider2D other)
    {
        foreach (var behaviour in collider.gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken)) behaviour.Send("OnTriggerEnter2D", other);
    }

    static void Kill(GameObject go)
    {
        go.destroyed = true;
        scene.Remove(go);
        foreach (var child in go.transform.children) Kill(child.gameObject);
    }

    public static void Reset()
    {
        scene.ForEach(go => go.destroyed = true);
        scene.Clear();
        destroyed.Clear();
        invokes.Clear();
        touching.Clear();
        Input.axes.Clear();
        frames = 0;
        Time.time = 0;
        quit = false;
    }
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    /// <summary>
    /// Kept but never applied by Host.Frame, so it does not turn the body, unlike Unity's physics.
    /// </summary>
    public float angularVelocity;

    public float rotation
    {
        get => 2 * Mathf.Atan2(transform.rotation.z, transform.rotation.w) * Mathf.Rad2Deg;
        set => transform.rotation = Quaternion.Euler(0, 0, value);
    }

    public Vector2 position
    {
        get => transform.position;
        set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }

    public void AddForce(Vector2 force) => velocity += force * Time.deltaTime;

    public void MoveRotation(float angle) => rotation = angle;

    public Vector2 GetRelativeVector(Vector2 relativeVector) => transform.rotation * relativeVector;

    public Vector2 GetRelativePoint(Vector2 relativePoint) => position + GetRelativeVector(relativePoint);
}

public class Collider2D : Component
{
    public float radius = 0.5f;

    /// <summary>
    /// Any two overlapping circles count as triggers here, with no Rigidbody2D needed and no
    /// collision response, unlike Unity, where colliders that are not triggers push apart.
    /// </summary>
    internal bool Touches(Collider2D other) => ((Vector2)transform.position - (Vector2)other.transform.position).magnitude < radius + other.radius;
}

public class SpriteRenderer : Component
{
    public bool enabled = true;
    public Color color;
}

public class Camera : Component
{
    public float orthographicSize = 5, aspect = 1;

    /// <summary>
    /// Returns the first active Camera, whatever its tag, unlike Unity, which looks for one tagged
    /// MainCamera.
    /// </summary>
    public static Camera main => Object.FindObjectOfType<Camera>();

    public Vector3 ViewportToWorldPoint(Vector3 position) =>
        transform.position + new Vector3((position.x - 0.5f) * 2 * orthographicSize * aspect, (position.y - 0.5f) * 2 * orthographicSize, position.z);
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 up => new Vector2(0, 1);
    public float magnitude => Mathf.Sqrt(x * x + y * y);
    public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : this;

    public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    /// <summary>
    /// Only the z angle is used; x and y are ignored here, unlike Unity.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) => new Quaternion(0, 0, Mathf.Sin(z * Mathf.Deg2Rad / 2), Mathf.Cos(z * Mathf.Deg2Rad / 2));

    public static Quaternion AngleAxis(float angle, Vector3 axis) => Euler(0, 0, angle * axis.z);

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        float angle = 2 * Mathf.Atan2(rotation.z, rotation.w), cos = Mathf.Cos(angle), sin = Mathf.Sin(angle);
        return new Vector3(point.x * cos - point.y * sin, point.x * sin + point.y * cos, point.z);
    }
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color green => new Color(0, 1, 0, 1);
    public static Color red => new Color(1, 0, 0, 1);

    public static Color Lerp(Color a, Color b, float t)
    {
        t = Mathf.Clamp(t, 0, 1);
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
}

public static class Mathf
{
    public const float Deg2Rad = (float)Math.PI / 180, Rad2Deg = 180 / (float)Math.PI;

    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
    public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
    public static float MoveTowards(float current, float target, float maxDelta) => Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;

    public static float DeltaAngle(float current, float target)
    {
        float delta = (target - current) % 360;
        return delta > 180 ? delta - 360 : delta < -180 ? delta + 360 : delta;
    }
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    /// <summary>
    /// Turns only about z here, unlike Unity, which gives a random rotation in three dimensions.
    /// </summary>
    public static Quaternion rotation => Quaternion.Euler(0, 0, Range(0f, 360f));

    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Time
{
    public static float time { get; internal set; }
    /// <summary>
    /// Fixed at 0.02 seconds in this stub, unlike Unity, where it is the length of the last frame.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public enum KeyCode { Escape }

// The host holds an axis, and presses a key for one frame.
public static class Input
{
    public static Dictionary<string, float> axes = new Dictionary<string, float>();
    public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

    /// <summary>
    /// Returns the host's value as it was set, without the smoothing Unity applies to keyboard
    /// axes.
    /// </summary>
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
}

public static class Application
{
    public static void Quit() => Host.quit = true;
}

public static class PlayerPrefs
{
    const string file = "PlayerPrefs.txt";
    static Dictionary<string, string> values;

    static Dictionary<string, string> Values => values ??= File.Exists(file)
        ? File.ReadAllLines(file).Select(line => line.Split('\t', 2)).ToDictionary(pair => pair[0], pair => pair[1])
        : new Dictionary<string, string>();

    public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;

    public static string GetString(string key, string defaultValue) => Values.GetValueOrDefault(key, defaultValue);

    public static void SetInt(string key, int value) => SetString(key, value.ToString());

    /// <summary>
    /// Rewrites the whole file on every set, unlike Unity, which saves on PlayerPrefs.Save or when
    /// the application quits.
    /// </summary>
    public static void SetString(string key, string value)
    {
        Values[key] = value;
        File.WriteAllLines(file, Values.Select(pair => pair.Key + "\t" + pair.Value));
    }

    public static void DeleteAll()
    {
        Values.Clear();
        File.Delete(file);
    }
}
