using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CwtD.Tests
{
    /// <summary>Builds a scene in the engine stand-in, runs frames, sets Inspector fields.</summary>
    public static class Rig
    {
        private static int _scenes;
        private static readonly List<string> _exceptions = new();

        static Rig() => Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) lock (_exceptions) _exceptions.Add(text + "\n" + stack); };

        /// <summary>Loads a fresh scene (the previous one is unloaded): a main camera at the origin, then what build makes.</summary>
        public static void Play(System.Action build)
        {
            System.Exception error = null;
            string name = "TestScene" + ++_scenes;
            SceneManager.RegisterScene(name, () =>
            {
                Obj("MainCamera").AddComponent<Camera>().gameObject.tag = "MainCamera";
                try { build(); } catch (System.Exception e) { error = e; }
            });
            Engine.Play(name);
            Assert.Null(error);
        }

        /// <summary>Runs n frames; fails if a script threw meanwhile.</summary>
        public static void Frames(int n = 1)
        {
            lock (_exceptions) _exceptions.Clear();
            for (int i = 0; i < n; i++) Engine.Frame();
            lock (_exceptions) Assert.True(_exceptions.Count == 0, string.Join("\n", _exceptions));
        }

        private static FieldInfo Field(object target, string name)
        {
            for (System.Type t = target.GetType(); t != null; t = t.BaseType)
                if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
            throw new System.MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>Sets fields (public or not, as the Inspector does) and returns the target.</summary>
        public static T Set<T>(T target, params (string field, object value)[] fields)
        {
            foreach (var (field, value) in fields) Field(target, field).SetValue(target, value);
            return target;
        }

        public static object Get(object target, string field) => Field(target, field).GetValue(target);

        public static T Add<T>(GameObject go, params (string, object)[] fields) where T : Component => Set(go.AddComponent<T>(), fields);

        public static GameObject Obj(string name, Transform parent = null, Vector3 position = default, Vector3 euler = default)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.SetLocalPositionAndRotation(position, Quaternion.Euler(euler));
            return go;
        }

        /// <summary>A card, askew, with a collider, a trail and an icon; showing rps (index id) if given.</summary>
        public static CardGameobject Card(string name, Transform parent, RPSCard rps = null, int id = 0)
        {
            GameObject go = Obj(name, parent, new Vector3(0.3f, 0.1f, -0.2f), new Vector3(0f, 40f, 10f));
            go.AddComponent<BoxCollider>();
            CardIcon icon = Add<CardIcon>(go, ("_renderer", go.AddComponent<MeshRenderer>()));
            CardGameobject card = Add<CardGameobject>(go, ("_cardIcon", icon), ("_trail", Obj(name + "Trail", go.transform)));
            if (rps != null) card.UpdateLook(rps, id);
            return card;
        }

        public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
            Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, was {actual}");

        /// <summary>Same orientation within about half a degree.</summary>
        public static void Same(Quaternion expected, Quaternion actual) =>
            Assert.True(Mathf.Abs((Quaternion.Inverse(expected) * actual).w) > 0.99999f, $"expected {expected}, was {actual}");
    }
}
