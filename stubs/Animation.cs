// Stand-in for the engine's animation (UnityEngine: Animator, AnimationClip, AnimationEvent, HumanBodyBones): clips play by name and fire their events by SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum HumanBodyBones { Hips, Chest, Head, LeftLowerArm, RightLowerArm, LeftHand, RightHand }

[Serializable]
public class AnimationEvent
{
    public float time;
    public string functionName;
}

public class AnimationClip : Object
{
    public float length = 1;
    public bool loop;
    public List<AnimationEvent> events = new List<AnimationEvent>();
}

public class Animator : Behaviour
{
    public List<AnimationClip> clips = new List<AnimationClip>();
    public float speed = 1;
    Dictionary<string, object> prm = new Dictionary<string, object>();
    AnimationClip cur;
    float t;
    bool done;

    T Get<T>(string n) => prm.TryGetValue(n, out var v) && v is T t ? t : default;
    public void SetInteger(string name, int value) => prm[name] = value;
    public int GetInteger(string name) => Get<int>(name);

    public void Play(string stateName)
    {
        if (cur != null && cur.name == stateName) return;
        Play(stateName, 0, 0);
    }
    public void Play(string stateName, int layer, float normalizedTime)
    {
        cur = clips.FirstOrDefault(c => c != null && c.name == stateName);
        t = cur == null ? 0 : normalizedTime * cur.length;
        done = false;
    }

    /// <summary>
    /// Bones are looked up here as a descendant named after the enum value; Unity maps them through
    /// the humanoid avatar and gives null for a rig that is not humanoid.
    /// </summary>
    public Transform GetBoneTransform(HumanBodyBones humanBoneId) => Find(transform, humanBoneId.ToString());
    static Transform Find(Transform t, string n)
    {
        foreach (Transform k in t) { if (k.name == n) return k; var r = Find(k, n); if (r != null) return r; }
        return null;
    }

    internal void Advance(float dt)
    {
        if (cur == null || done) return;
        var clip = cur;
        float len = Math.Max(clip.length, 1e-4f), to = t + dt * speed;
        while (true)
        {
            bool end = to >= len;
            foreach (var e in clip.events.ToArray())
                if (e.time >= t && (end ? e.time <= len : e.time < to))
                {
                    gameObject.SendMessage(e.functionName);
                    if (cur != clip || destroyed) return;
                }
            if (!end) { t = to; return; }
            if (!clip.loop) { t = len; done = true; return; }
            to -= len; t = 0;
        }
    }
}
