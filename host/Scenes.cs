using System.Collections.Generic;

// The scenes of the game: for each scene name, the root layouts (Resources paths, without ".json")
// that SceneManager.LoadScene instantiates, in this order.
public static class Scenes
{
    public static readonly Dictionary<string, string[]> Layouts = new Dictionary<string, string[]>
    {
        ["Splash"] = new[]
        {
            "Scenes/Splash/Managers",
            "Scenes/Splash/Main Camera",
            "Scenes/Splash/UISplash",
        },
        ["LevelSelect"] = new[]
        {
            "Scenes/LevelSelect/Main Camera",
            "Scenes/LevelSelect/UIManager",
            "Scenes/LevelSelect/UISelectLevel",
        },
        ["Play"] = new[]
        {
            "Scenes/Play/Main Camera",
            "Scenes/Play/UIManager",
            "Scenes/Play/Board",
            "Scenes/Play/UI",
        },
    };
}
