// Stand-in for the Unity engine: scenes (UnityEngine.SceneManagement), built by builders the start registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        public string name; public int buildIndex; public bool isLoaded;
    }

    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData d;
        internal Scene(SceneData d) { this.d = d; }
        public string name => d?.name;
        public int buildIndex => d?.buildIndex ?? -1;
        public bool isLoaded => d != null && d.isLoaded;
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var go in Engine.objects)
                if (d != null && go.Alive && go.live && go.transform.parent == null && go.sceneData == d) l.Add(go);
            return l.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => ReferenceEquals(a.d, b.d);
        public static bool operator !=(Scene a, Scene b) => !ReferenceEquals(a.d, b.d);
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => d == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(d);
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> registered = new List<(string, Action)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<Action> pending = new List<Action>();
        internal static readonly SceneData DontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
        internal static SceneData Active => loaded.Count > 0 ? loaded[0] : null;

        /// <summary>Stand-in hook: registers a scene's builder; build index = registration order.</summary>
        public static void RegisterScene(string name, Action build) => registered.Add((name, build));

        public static int sceneCount => loaded.Count;
        public static int loadedSceneCount => loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetSceneByName(string name)
        {
            foreach (var s in loaded) if (s.name == name) return new Scene(s);
            return default;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (registered.FindIndex(r => r.name == sceneName) < 0)
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add(() => { LoadNow(sceneName, mode); op.isDone = true; });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // This stub also lets the last loaded scene be unloaded, while Unity refuses that case
            // with an error and returns no operation.
            if (!scene.isLoaded || scene.d == DontDestroy) throw new ArgumentException("Scene to unload is invalid");
            var op = new AsyncOperation();
            pending.Add(() => { Unload(scene.d); op.isDone = true; });
            return op;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
            // Any Scene is accepted here, even a default one, which leaves the object in no scene;
            // Unity rejects an invalid or unloaded target scene with an exception.
            go.sceneData = scene.d;
        }

        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var a = pending[0];
                pending.RemoveAt(0);
                a();
            }
        }

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            int index = registered.FindIndex(r => r.name == name);
            if (index < 0) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings."); return; }
            if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToArray()) Unload(s);
            var sd = new SceneData { name = name, buildIndex = index, isLoaded = true };
            loaded.Add(sd);
            var ctx = Engine.BeginBuild(sd, false);
            try { registered[index].build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Engine.EndBuild(ctx); }
        }

        static void Unload(SceneData sd)
        {
            if (!sd.isLoaded) return;
            foreach (var go in new Scene(sd).GetRootGameObjects()) Engine.DestroyNow(go);
            sd.isLoaded = false;
            loaded.Remove(sd);
        }
    }
}
