// Stand-in for the engine's core (UnityEngine): objects, components, transforms, frames; Host plays the engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.AI;
using UnityEngine.Events;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
public class HideInInspectorAttribute : PropertyAttribute { }
public class SerializeField : PropertyAttribute { }
public class AddComponentMenu : PropertyAttribute { public AddComponentMenu(string menuName) { } }
/// <summary>
/// The type argument is ignored, so AddComponent here adds no required component; Unity adds the
/// component that a RequireComponent type names.
/// </summary>
public class RequireComponent : PropertyAttribute { public RequireComponent(Type type) { } }

public class Object
{
    string _name;
    internal bool destroyed;
    public virtual string name { get => _name; set => _name = value; }
    static bool Dead(Object o) => (object)o == null || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);
    public override bool Equals(object o) => o == null ? destroyed : ReferenceEquals(this, o);
    public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
    public override string ToString() => name;

    public static GameObject Instantiate(GameObject original) => Host.Clone(original, null, out _);
    public static GameObject Instantiate(GameObject original, Transform parent) => Host.Clone(original, parent, out _);
    public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        if (original is GameObject g) return (T)(Object)Host.Clone(g, parent, out _);
        Host.Clone(((Component)(Object)original).gameObject, parent, out var map);
        return (T)map[original];
    }
    public static void Destroy(Object obj, float delay = 0) { if (obj) Host.destroys.Add((obj, Time.time + delay)); }
}

public sealed class GameObject : Object
{
    internal List<Component> comps = new List<Component>();
    internal bool active = true, asset;
    public int layer;
    public Transform transform { get; }
    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { go = this };
        comps.Add(transform);
        Host.objects.Add(this);
    }
    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.p == null || transform.p.go.activeInHierarchy);
    internal bool InScene { get { var t = transform; while (t.p != null) t = t.p; return !destroyed && !t.go.asset; } }
    internal bool Live => InScene && activeInHierarchy;

    /// <summary>
    /// Matches the whole name only; Unity also reads a name containing '/' as a path through the
    /// hierarchy.
    /// </summary>
    public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.Live);
    /// <summary>
    /// Activating awakens components not yet awoken; no OnEnable or OnDisable is sent, while Unity
    /// sends them as objects are activated or deactivated.
    /// </summary>
    public void SetActive(bool value)
    {
        bool was = activeInHierarchy;
        active = value;
        if (!was && Live) Host.AwakeTree(this);
    }
    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        var c = (Component)Activator.CreateInstance(type);
        c.go = this;
        comps.Add(c);
        Host.FillDefaults(c, 0);
        if (Live && c is MonoBehaviour m) Host.DoAwake(m);
        return c;
    }
    /// <summary>
    /// Components without such a method are skipped silently; Unity's SendMessage by default logs
    /// an error when no component receives the message.
    /// </summary>
    public void SendMessage(string methodName) => SendMessage(methodName, null, 0);
    public void SendMessage(string methodName, object value) => SendMessage(methodName, new[] { value }, 1);
    void SendMessage(string n, object[] a, int argc)
    {
        foreach (var c in comps.ToArray()) if (c is MonoBehaviour && !c.destroyed) Host.Call(c, n, argc, a);
    }
}

public class Component : Object
{
    internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public void SendMessage(string methodName) => go.SendMessage(methodName);
    public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
}

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;
    public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));
}

public class Transform : Component, IEnumerable
{
    internal Transform p;
    internal List<Transform> kids = new List<Transform>();
    Vector3 lp, ls = Vector3.one;
    Quaternion lr = Quaternion.identity;
    public Transform parent { get => p; set => SetParent(value, true); }
    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
        p?.kids.Remove(this);
        p = parent;
        p?.kids.Add(this);
        if (!worldPositionStays) return;
        position = wp; rotation = wr;
        var s = p == null ? Vector3.one : p.lossyScale;
        ls = new Vector3(ws.x / s.x, ws.y / s.y, ws.z / s.z);
    }
    public int childCount => kids.Count;
    public Transform GetChild(int index) => kids[index];
    public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();
    public Transform Find(string n)
    {
        Transform t = this;
        foreach (var part in n.Split('/')) { t = t.kids.FirstOrDefault(k => k.name == part); if (t == null) return null; }
        return t;
    }
    public Vector3 localPosition { get => lp; set => lp = value; }
    public Quaternion localRotation { get => lr; set => lr = value; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
    public Vector3 position
    {
        get => p == null ? lp : p.position + p.rotation * Vector3.Scale(p.lossyScale, lp);
        set
        {
            if (p == null) { lp = value; return; }
            var v = Quaternion.Inverse(p.rotation) * (value - p.position); var s = p.lossyScale;
            lp = new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }
    }
    public Quaternion rotation
    {
        get => p == null ? lr : p.rotation * lr;
        set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value;
    }
    public Vector3 forward => rotation * Vector3.forward;
    public void Rotate(float xAngle, float yAngle, float zAngle) => lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle);
    public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    internal void CopyLocal(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }
}

public static class Time { public static float deltaTime, fixedDeltaTime = 0.02f, time; }

public static class Debug
{
    public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
}

public static class Application
{
    public static string openedURL;
    /// <summary>
    /// Settable and set to the working directory here; in Unity it is read-only and points at a
    /// per-platform folder for user data.
    /// </summary>
    public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
    public static void OpenURL(string url) => openedURL = url;
    /// <summary>
    /// Only sets Host.quit, which ends Host.Run; Unity closes the player and ignores the call in
    /// the Editor.
    /// </summary>
    public static void Quit() => Host.quit = true;
}

public static class Input
{
    internal static Dictionary<string, float> axes = new Dictionary<string, float>();
    /// <summary>
    /// An axis never set gives 0 here; Unity throws for an axis not defined in the Input Manager.
    /// SetAxis has no Unity counterpart.
    /// </summary>
    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
    public static void SetAxis(string axisName, float value) => axes[axisName] = value;
}

// The host's part (not an engine class): runs the frames of the scene.
public static class Host
{
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<(Object o, float t)> destroys = new List<(Object, float)>();
    internal static List<(MonoBehaviour m, string n, float t)> invokes = new List<(MonoBehaviour, string, float)>();
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
    static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public static bool quit;
    public static IEnumerable<GameObject> Objects => objects.Where(o => o.InScene).ToList();

    public static void Asset(GameObject go) => go.asset = true;

    public static void Reset()
    {
        objects.Clear(); destroys.Clear(); invokes.Clear(); touching.Clear();
        Time.time = 0; Time.deltaTime = 0; Time.fixedDeltaTime = 0.02f;
        quit = false;
        Input.axes.Clear();
        Advertisements.Advertisement.Reset();
    }

    public static void Run(float seconds, float delta = 0.02f)
    {
        float end = Time.time + seconds - delta * 0.001f;
        while (!quit && Time.time < end) Frame(delta);
    }

    public static void Frame(float delta)
    {
        // What was destroyed between frames (the host's input) goes before this frame's FixedUpdate.
        foreach (var d in destroys.Where(d => d.t <= Time.time + 1e-5f).ToList()) { destroys.Remove(d); Kill(d.o); }
        Time.deltaTime = Time.fixedDeltaTime = delta;
        Time.time += delta;
        var snap = objects.ToArray();
        IEnumerable<T> Comps<T>() where T : Component => snap.Where(o => o.Live).SelectMany(o => o.comps.OfType<T>().ToArray()).Where(c => !c.destroyed && (!(c is Behaviour b) || b.enabled) && c.go.Live);
        void Starts() { foreach (var m in Comps<MonoBehaviour>()) Begin(m); }
        void Send(string msg) { foreach (var m in Comps<MonoBehaviour>()) { Begin(m); if (m.enabled && m.go.Live) Call(m, msg, 0, null); } }

        Starts();
        Send("FixedUpdate");
        foreach (var r in Comps<Rigidbody>()) r.transform.position += r.velocity * delta;
        foreach (var a in Comps<NavMeshAgent>()) a.Step(delta);
        Triggers(Comps<Collider>().ToList());
        foreach (var i in invokes.Where(i => i.t <= Time.time + 1e-5f).OrderBy(i => i.t).ToList())
        {
            invokes.Remove(i);
            if (!i.m.destroyed) Call(i.m, i.n, 0, null);
        }
        // Animators advance and fire their events before Update here; Unity updates animation
        // after Update and before LateUpdate.
        foreach (var a in Comps<Animator>()) a.Advance(delta);
        Starts();
        Send("Update");
        Send("LateUpdate");
        foreach (var d in destroys.Where(d => d.t <= Time.time + 1e-5f).ToList()) { destroys.Remove(d); Kill(d.o); }
    }

    static void Begin(MonoBehaviour m)
    {
        if (m.started || !m.enabled) return;
        if (!m.awoken) DoAwake(m);
        m.started = true;
        Call(m, "Start", 0, null);
    }

    static bool Overlap(Collider t, Collider c)
    {
        var b = c.bounds;
        // Triggers that are not spheres test bounding boxes, and a sphere tests only the other
        // collider's box, whereas Unity tests the actual collider shapes.
        if (!(t is SphereCollider s)) return t.bounds.Intersects(b);
        var ctr = s.transform.position + s.center; var ls = s.transform.lossyScale;
        float r = s.radius * Math.Max(Math.Abs(ls.x), Math.Max(Math.Abs(ls.y), Math.Abs(ls.z)));
        var min = b.min; var max = b.max;
        var q = new Vector3(Mathf.Clamp(ctr.x, min.x, max.x), Mathf.Clamp(ctr.y, min.y, max.y), Mathf.Clamp(ctr.z, min.z, max.z));
        return (q - ctr).sqrMagnitude <= r * r;
    }

    static void Triggers(List<Collider> cols)
    {
        var now = new HashSet<(Collider, Collider)>();
        // Any trigger meeting a collider of another object counts, with no Rigidbody or layer
        // check, and only the trigger's object is told. In Unity, one of the pair needs a
        // Rigidbody, the layer matrix applies, and both objects get the message.
        foreach (var t in cols) if (t.isTrigger) foreach (var c in cols) if (c.go != t.go && Overlap(t, c)) now.Add((t, c));
        foreach (var (t, c) in touching.ToList()) if (!now.Contains((t, c)) && t.go && t.go.Live) Tell(t, "OnTriggerExit", c);
        foreach (var (t, c) in now) if (!touching.Contains((t, c))) Tell(t, "OnTriggerEnter", c);
        touching = now;
    }

    static void Tell(Collider t, string msg, Collider other)
    {
        foreach (var m in t.go.comps.OfType<MonoBehaviour>().ToArray()) if (m.enabled && !m.destroyed) Call(m, msg, 1, new object[] { other });
    }

    internal static void Call(Component c, string name, int argc, object[] args)
    {
        var key = (c.GetType(), name, argc);
        if (!methods.TryGetValue(key, out var mi))
        {
            for (var t = c.GetType(); t != null && mi == null; t = t.BaseType)
                mi = t.GetMethods(All | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
            methods[key] = mi;
        }
        if (mi == null) return;
        try { mi.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
        catch (Exception e) { Debug.LogError($"{c.GetType().Name}.{name}: {e}"); }
    }

    internal static void DoAwake(MonoBehaviour m) { if (m.awoken) return; m.awoken = true; Call(m, "Awake", 0, null); }

    internal static void AwakeTree(GameObject g)
    {
        if (!g.activeInHierarchy) return;
        foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray()) if (!m.destroyed && g.activeInHierarchy) DoAwake(m);
        foreach (var k in g.transform.kids.ToArray()) AwakeTree(k.go);
    }

    static void Kill(Object o)
    {
        if (o.destroyed) return;
        if (o is GameObject g)
        {
            foreach (var k in g.transform.kids.ToArray()) Kill(k.go);
            foreach (var m in g.comps.OfType<MonoBehaviour>().Where(m => m.awoken).ToArray()) Call(m, "OnDestroy", 0, null);
            foreach (var c in g.comps) c.destroyed = true;
            g.transform.p?.kids.Remove(g.transform);
            objects.Remove(g);
        }
        else if (o is Component c && !(o is Transform)) c.go.comps.Remove(c);
        else return;
        o.destroyed = true;
    }

    internal static GameObject Clone(GameObject original, Transform parent, out Dictionary<object, object> map)
    {
        map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var root = Tree(original, map);
        foreach (var kv in map.ToList()) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
        root.name = original.name + "(Clone)";
        if (parent != null) root.transform.SetParent(parent, false);
        else { root.transform.position = original.transform.position; root.transform.rotation = original.transform.rotation; }
        if (root.Live) AwakeTree(root);
        return root;
    }

    static GameObject Tree(GameObject o, Dictionary<object, object> map)
    {
        var n = new GameObject(o.name) { layer = o.layer, active = o.active };
        map[o] = n; map[o.transform] = n.transform;
        n.transform.CopyLocal(o.transform);
        foreach (var c in o.comps)
        {
            if (c is Transform) continue;
            var k = (Component)Activator.CreateInstance(c.GetType());
            k.go = n; n.comps.Add(k); map[c] = k;
        }
        foreach (var kid in o.transform.kids)
        {
            var t = Tree(kid.go, map).transform;
            t.p = n.transform; n.transform.kids.Add(t);
        }
        return n;
    }

    internal static IEnumerable<FieldInfo> Fields(Type type)
    {
        for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    yield return f;
    }

    static bool IsData(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

    static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
    {
        foreach (var f in Fields(src.GetType())) f.SetValue(dst, Map(f.GetValue(src), map, depth));
    }

    static object Map(object v, Dictionary<object, object> map, int depth)
    {
        switch (v)
        {
            case null: return null;
            case Object o: return map.TryGetValue(o, out var m) ? m : o;
            // A UnityEvent comes out empty in the clone; Unity's Instantiate copies its persistent
            // listeners.
            case UnityEventBase e: return Activator.CreateInstance(e.GetType());
            case Array a:
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map, depth), i);
                return na;
        }
        var t = v.GetType();
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var nl = (IList)Activator.CreateInstance(t);
            foreach (var x in (IList)v) nl.Add(Map(x, map, depth));
            return nl;
        }
        if (t.IsValueType || !IsData(t) || depth > 10) return v;
        var n = New(t);
        CopyFields(v, n, map, depth + 1);
        return n;
    }

    internal static object New(Type t) => t.GetConstructor(All, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

    internal static object Empty(Type t, int depth)
    {
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        if (!t.IsValueType && IsData(t) && depth < 10) { var n = New(t); FillDefaults(n, depth + 1); return n; }
        return null;
    }

    internal static void FillDefaults(object o, int depth)
    {
        foreach (var f in Fields(o.GetType())) if (f.GetValue(o) == null) f.SetValue(o, Empty(f.FieldType, depth));
    }
}
