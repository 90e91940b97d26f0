using System;
using UnityEngine;
using Xunit;

// Obstacles, collectables and their targets, played through the start on the shipped levels 8, 11-20.
public class ObstacleTests
{
    const string Hammer = "click UI/Booster/BoosterSingle/Content/ButtonBooster";

    static int Target(TargetType type, int color = -1)
    {
        return LevelLoader.Instance.gameTargetData.Find(t => t.type == type && (color < 0 || t.color == color)).amount;
    }

    static int Cells(Predicate<Node> match)
    {
        return UnityEngine.Object.FindObjectOfType<Board>().nodes.FindAll(n => n != null && match(n)).Count;
    }

    static string Show()
    {
        return Game.Run("show");
    }

    [Fact]
    public void Scratch()
    {
        var board = Game.Play(15);
        Host.NodeAt(board, 2, 3).GenerateItem(ItemType.Cookie3);
        Console.WriteLine(Game.Run("show", "swipe 6 2 down", "wait 3", "show", "wait 4", "show"));
        var m = typeof(Board).GetMethod("CheckGenerateCollectable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var r = m.Invoke(board, null) as System.Collections.Generic.List<ItemType>;
        Console.WriteLine("gen: " + (r == null ? "null" : string.Join(",", r)));
        foreach (var t in LevelLoader.Instance.gameTargetData) Console.WriteLine(t.type + " " + t.itemType + " " + t.amount);
        Console.WriteLine(Game.Run("swipe 5 2 right", "wait 3", "show"));
    }
}
