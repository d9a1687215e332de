// Stand-in for the engine's JSON serializer (UnityEngine.JsonUtility): public and [SerializeField] fields of [Serializable] types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine;

public static class JsonUtility
{
    /// <summary>
    /// Fields holding engine objects are left out here, while Unity writes them as instance IDs.
    /// </summary>
    static bool Skip(Type t) => typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t);

    public static string ToJson(object obj, bool prettyPrint = false) =>
        Write(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });

    static JsonObject Write(object o)
    {
        var j = new JsonObject();
        foreach (var f in Host.Fields(o.GetType()))
            if (!Skip(f.FieldType)) { var n = Val(f.GetValue(o), f.FieldType); if (n != null) j[f.Name] = n; }
        return j;
    }

    static Type Elem(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

    static JsonNode Val(object v, Type t)
    {
        if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
        if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
        if (t.IsPrimitive) return JsonSerializer.SerializeToNode(v, t);
        var e = Elem(t);
        if (e != null)
        {
            var a = new JsonArray();
            if (v != null && !Skip(e)) foreach (var x in (IEnumerable)v) a.Add(Val(x, e));
            return a;
        }
        if (!t.IsDefined(typeof(SerializableAttribute), false) || Skip(t)) return null;
        return Write(v ?? Host.New(t));
    }

    public static T FromJson<T>(string json)
    {
        object o = Host.New(typeof(T));
        Read(JsonNode.Parse(json).AsObject(), o);
        return (T)o;
    }

    static void Read(JsonObject j, object o)
    {
        foreach (var f in Host.Fields(o.GetType()))
        {
            if (Skip(f.FieldType)) continue;
            if (j.TryGetPropertyValue(f.Name, out var n) && n != null) f.SetValue(o, Parse(n, f.FieldType, f.GetValue(o)));
            else if (f.GetValue(o) == null && Elem(f.FieldType) != null) f.SetValue(o, Parse(new JsonArray(), f.FieldType, null));
        }
    }

    static object Parse(JsonNode n, Type t, object old)
    {
        if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
        if (t.IsPrimitive || t == typeof(string)) return n.Deserialize(t);
        var e = Elem(t);
        if (e != null)
        {
            var src = n as JsonArray ?? new JsonArray();
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
            foreach (var x in src) if (x != null) list.Add(Parse(x, e, null));
            if (!t.IsArray) return list;
            var a = Array.CreateInstance(e, list.Count); list.CopyTo(a, 0); return a;
        }
        if (!(n is JsonObject jo) || !t.IsDefined(typeof(SerializableAttribute), false)) return old;
        object o = old ?? Host.New(t);
        Read(jo, o);
        return o;
    }
}
