// A plain stand-in for the Unity engine, which no registry serves: only the types and members that src/
// and the example host call. Engine runs the frames and Engine.Show is a text view standing in for the
// renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class WaitForEndOfFrame { }

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}

public static class Random
{
    static readonly System.Random random = new();
    public static float value => (float)random.NextDouble();
}

public static class Time
{
    public static float timeScale = 1;
    public static float fixedDeltaTime = 0.02f;
    /// <summary>
    /// In this stub every frame lasts fixedDeltaTime scaled by timeScale, 0.02 s at normal speed.
    /// In Unity, deltaTime is the measured frame time.
    /// </summary>
    public static float deltaTime => fixedDeltaTime * timeScale;
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180;
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Max(float a, float b) => MathF.Max(a, b);
    public static float Min(float a, float b) => MathF.Min(a, b);
    public static float Clamp01(float f) => Math.Clamp(f, 0, 1);
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.x * f, a.y * f);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public override string ToString() => $"({x:0.00}, {y:0.00})";
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion
{
    public float x, y, z, w;

    // Rotates about z, then x, then y, as the engine does.
    public static Quaternion Euler(float x, float y, float z)
    {
        var q = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad);
        return new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W };
    }

    public Vector3 eulerAngles => new Vector3(
        Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        Degrees(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
        Degrees(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

    static float Degrees(float radians) => (radians / Mathf.Deg2Rad + 360) % 360;
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color green => new Color(0, 1, 0);
    public static Color blue => new Color(0, 0, 1);
    public static Color yellow => new Color(1, 0.92f, 0.016f);
    public static Color red => new Color(1, 0, 0);
    public static Color white => new Color(1, 1, 1);
    public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
}

// As in the engine, a destroyed object compares equal to null.
public class Object
{
    public string name;
    internal bool destroyed;

    static bool Gone(Object o) => (object)o == null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : (object)a == b;
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object target)
    {
        // Destroy takes effect at once in this stub. Unity destroys the object after the current
        // Update loop.
        target.destroyed = true;
        if (target is GameObject gameObject)
        {
            Engine.objects.Remove(gameObject);
            gameObject.components.ForEach(c => c.destroyed = true);
        }
        else if (target is Component component)
        {
            component.gameObject.components.Remove(component);
        }
    }

    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).persistent = true;

    public static T[] FindObjectsOfType<T>() => Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool activeSelf = true;
    public Transform transform;
    internal bool persistent;
    internal List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public void SetActive(bool value) => activeSelf = value;

    // A behaviour's Awake runs here when its object is active.
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        // A behaviour added to an inactive object never gets Awake in this stub, even when the
        // object is activated later. Unity runs Awake on first activation.
        if (activeSelf) { (component as MonoBehaviour)?.Call("Awake"); }
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.Euler(0, 0, 0);
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float rotation;
}

public class Material : Object
{
    public Color color = Color.white;
}

public class Renderer : Component
{
    public Material material;
    public bool enabled = true;
}

public class AudioSource : Component
{
    public float volume = 1;
    public bool isPlaying;
    public void Play() => isPlaying = true;
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) { Engine.newRoutines.Add((this, routine)); }
    }

    // Calls a script's own message, such as a private Start, and logs what it throws.
    internal void Call(string message)
    {
        try
        {
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError(e.InnerException);
        }
    }
}

// The engine loop that the host drives, one frame a call.
public static class Engine
{
    internal static List<GameObject> objects = new();
    static List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
    internal static List<(MonoBehaviour owner, IEnumerator routine)> newRoutines = new();

    static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

    public static void Frame()
    {
        // Coroutines started since the last frame's coroutines resume in this one.
        routines.AddRange(newRoutines);
        newRoutines.Clear();
        SceneManagement.SceneManager.LoadPending();
        foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
        {
            behaviour.started = true;
            behaviour.Call("Start");
        }
        if (Time.timeScale > 0)
        {
            // FixedUpdate runs exactly once per frame here. Unity runs it as many times as fixed
            // steps fit in the frame.
            foreach (MonoBehaviour behaviour in Behaviours()) { behaviour.Call("FixedUpdate"); }
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                // Bodies only move by their velocity here, with no collisions, and
                // Rigidbody2D.rotation never reaches the transform. Unity's physics does both.
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
        }
        foreach (MonoBehaviour behaviour in Behaviours()) { behaviour.Call("Update"); }
        foreach (var entry in routines.ToArray())
        {
            // Whatever a coroutine yields, it resumes one frame later here. Unity waits according
            // to the yielded object, such as WaitForEndOfFrame.
            if (entry.owner == null || !entry.routine.MoveNext()) { routines.Remove(entry); }
        }
    }

    // Destroys every object and clears the engine's state, so that the host can boot again.
    public static void Reset()
    {
        objects.ToList().ForEach(Object.Destroy);
        routines.Clear();
        newRoutines.Clear();
        SceneManagement.SceneManager.Reset();
        Time.timeScale = 1;
    }

    // The text view: each active object with its position and rotation, and what it shows.
    public static void Show()
    {
        foreach (GameObject o in objects.Where(o => o.activeSelf))
        {
            string line = $"{o.name} {o.transform.position} rotation {o.transform.rotation.eulerAngles}";
            foreach (Component c in o.components)
            {
                line += c switch
                {
                    Image i => $" fill {i.fillAmount:0.00}",
                    TextMeshProUGUI t => $" \"{t.text}\" {t.color}",
                    AudioSource a => $" volume {a.volume:0.00}" + (a.isPlaying ? " playing" : ""),
                    Rigidbody2D r => $" velocity {r.velocity} heading {r.rotation:0}",
                    Renderer r when r.enabled => $" {r.name} {r.material?.color}",
                    _ => ""
                };
            }
            Console.WriteLine(line);
        }
    }
}
