// Stand-in for UnityEngine.SceneManagement: a scene is the list of root layouts the host gives in
// SceneManager.sceneLayouts; LoadScene replaces the scene's roots with fresh copies of them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal string m_Name;
        internal int m_BuildIndex;

        public string name => m_Name ?? "";
        public int buildIndex => m_BuildIndex;
        public bool isLoaded => m_Name != null;
        public bool IsValid() => m_Name != null;

        public static bool operator ==(Scene a, Scene b) => a.m_Name == b.m_Name;
        public static bool operator !=(Scene a, Scene b) => a.m_Name != b.m_Name;
        public bool Equals(Scene other) => m_Name == other.m_Name;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Name?.GetHashCode() ?? 0;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        /// <summary>Scene name -> Resources paths of its root layouts (the host fills it).</summary>
        public static Dictionary<string, List<string>> sceneLayouts { get; set; } = new Dictionary<string, List<string>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static Scene s_Active;

        public static int sceneCount => s_Active.isLoaded ? 1 : 0;

        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>Immediately: destroys the roots not kept by DontDestroyOnLoad (OnDestroy runs), instantiates the scene's
        /// root layouts as live roots (all are built before any Awake), then raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !sceneLayouts.TryGetValue(sceneName, out var layouts))
                throw new ArgumentException($"Scene '{sceneName}' is not in SceneManager.sceneLayouts");
            if (mode == LoadSceneMode.Single) EngineLoop.DestroySceneRoots();
            int index = 0;
            foreach (var k in sceneLayouts.Keys)
            {
                if (k == sceneName) break;
                index++;
            }
            var scene = new Scene { m_Name = sceneName, m_BuildIndex = index };
            if (mode == LoadSceneMode.Single)
            {
                s_Active = scene;
                Time.s_LevelLoadTime = Time.s_Time;
            }
            var roots = new List<GameObject>();
            foreach (var path in layouts)
            {
                var template = Resources.LoadTemplate(path);
                var root = Cloner.CloneHierarchy(template, new Dictionary<Object, Object>());
                root.name = template.name;
                EngineLoop.BecameRootIfRoot(root);
                roots.Add(root);
            }
            foreach (var root in roots)
                if (root.IsLiveActive) EngineLoop.Activate(root);
            sceneLoaded?.Invoke(scene, mode);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            int i = 0;
            foreach (var k in sceneLayouts.Keys)
                if (i++ == sceneBuildIndex) { LoadScene(k); return; }
            throw new ArgumentException($"No scene with build index {sceneBuildIndex}");
        }

        internal static void ResetState()
        {
            s_Active = default;
            sceneLoaded = null;
        }
    }
}
