// Stand-in for UnityEngine.SceneManagement: a scene is the list of root layouts the host gives in
// SceneManager.sceneLayouts; LoadScene replaces the scene's roots with fresh copies of them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene : IEquatable<Scene>
    {
        internal string m_Name;

        public string name => m_Name ?? "";

        public bool Equals(Scene other) => m_Name == other.m_Name;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Name?.GetHashCode() ?? 0;
        public override string ToString() => name;
    }

    public static class SceneManager
    {
        /// <summary>Scene name -> Resources paths of its root layouts (the host fills it).</summary>
        public static Dictionary<string, List<string>> sceneLayouts { get; } = new Dictionary<string, List<string>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static Scene s_Active;

        public static Scene GetActiveScene() => s_Active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        /// <summary>Immediately: destroys the roots not kept by DontDestroyOnLoad (OnDestroy runs), instantiates the scene's
        /// root layouts as live roots (all are built before any Awake), then raises sceneLoaded.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !sceneLayouts.TryGetValue(sceneName, out var layouts))
                throw new ArgumentException($"Scene '{sceneName}' is not in SceneManager.sceneLayouts");
            if (mode == LoadSceneMode.Single) EngineLoop.DestroySceneRoots();
            var scene = new Scene { m_Name = sceneName };
            if (mode == LoadSceneMode.Single)
                s_Active = scene;
            var roots = new List<GameObject>();
            foreach (var path in layouts)
            {
                var template = Resources.LoadTemplate(path);
                var root = Cloner.CloneHierarchy(template, new Dictionary<Object, Object>());
                EngineLoop.BecameRootIfRoot(root);
                roots.Add(root);
            }
            foreach (var root in roots)
                if (root.activeInHierarchy) EngineLoop.Activate(root);
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void ResetState()
        {
            s_Active = default;
            sceneLoaded = null;
        }
    }
}
