/*
 * Static table from event names to callback lists. AddListener appends, creating the list on first
 * use; RemoveListener drops one entry and deletes the name when its list empties; Broadcast runs
 * the callbacks in the order they were added.
 */
using System.Collections.Generic;

/// <summary>
/// 消息中心：按事件名登记回调，广播时逐个调用
/// 没有监听者时广播无效果；移除未登记的回调不报错；
/// 已销毁物体上的回调被跳过并清除
/// </summary>
public static class Messenger
{
    private static Dictionary<string, List<Callback>> eventTable = new Dictionary<string, List<Callback>>();

    public static void AddListener(string eventType, Callback handler)
    {
        if (handler == null)
        {
            return;
        }
        List<Callback> list;
        if (!eventTable.TryGetValue(eventType, out list))
        {
            list = new List<Callback>();
            eventTable.Add(eventType, list);
        }
        // Duplicates are kept, so a handler added twice runs twice per broadcast and needs two
        // removals.
        list.Add(handler);
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        List<Callback> list;
        if (handler == null || !eventTable.TryGetValue(eventType, out list))
        {
            return;
        }
        list.Remove(handler);
        if (list.Count == 0)
        {
            eventTable.Remove(eventType);
        }
    }

    public static void Broadcast(string eventType)
    {
        List<Callback> list;
        if (!eventTable.TryGetValue(eventType, out list))
        {
            return;
        }
        // 回调中可能增删监听，遍历副本
        var snapshot = list.ToArray();
        for (int i = 0; i < snapshot.Length; i++)
        {
            var handler = snapshot[i];
            if (IsDestroyed(handler))
            {
                list.Remove(handler);
                continue;
            }
            handler();
        }
    }

    private static bool IsDestroyed(Callback handler)
    {
        // Unity 的“假 null”：物体已销毁但引用还在
        var target = handler.Target as UnityEngine.Object;
        // A static method has a null Target and counts as alive; only a non-null target that
        // Unity's overloaded == reports as null is treated as destroyed.
        return !ReferenceEquals(target, null) && target == null;
    }
}
