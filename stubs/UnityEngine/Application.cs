// Stand-in for Unity's Application, RuntimePlatform, QualitySettings, Screen and LayerMask.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11, LinuxPlayer = 13,
    }

    public static class Application
    {
        /// <summary>Folder for save files; the host or a test sets it.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "match3-persistent");

        /// <summary>The Assets folder: the parent of Resources.rootPath.</summary>
        public static string dataPath => Resources.rootPath != null ? Path.GetDirectoryName(Path.GetFullPath(Resources.rootPath).TrimEnd('/', '\\')) : "Assets";

        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }

        internal static void Reset() { width = 720; height = 1280; }
    }

    public struct LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "FX", "UI2" };

        /// <summary>Fixed layer numbers: Default 0, TransparentFX 1, Ignore Raycast 2, Water 4, UI 5, FX 8, UI2 9; -1 otherwise.</summary>
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++)
                if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Length ? s_Names[layer] ?? "" : "";
    }
}
