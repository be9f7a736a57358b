// Small helpers that the start uses to lay out scene objects, prefabs and animation clips in
// their plainest working form.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class Build
    {
        public static GameObject Node(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component
        {
            return Node(name, parent).AddComponent<T>();
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        // A clip of the given length whose events (function names) fire at its end.
        public static AnimationClip Clip(string name, float length, params string[] events)
        {
            AnimationClip clip = new AnimationClip { name = name, length = length };
            foreach (string function in events)
            {
                clip.AddEvent(new AnimationEvent { functionName = function, time = length });
            }
            return clip;
        }

        // An Animator on the object whose states are these clips, the first the default one.
        public static Animator Animator(GameObject go, params AnimationClip[] clips)
        {
            Animator animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController(clips);
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            return animator;
        }

        public static Animator Animator(GameObject go, params string[] states)
        {
            return Animator(go, states.Select(s => Clip(s, 0.5f)).ToArray());
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite { name = name, texture = new Texture2D(1, 1) };
        }

        public static T[] Many<T>(int count, Func<int, T> make)
        {
            return Enumerable.Range(0, count).Select(make).ToArray();
        }
    }
}
