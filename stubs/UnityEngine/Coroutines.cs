// Stand-in for Unity's coroutine machinery: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, and the
// scheduler that EngineLoop drives.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Coroutine }

        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_ResumeFrame;
        internal double m_ResumeTime;
        internal Coroutine m_WaitFor;
        internal List<Coroutine> m_Waiters;

        internal Coroutine() { }
    }

    internal static class CoroutineRunner
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();
        internal static bool s_InEndOfFrame;

        internal static void Reset()
        {
            foreach (var c in s_All) c.m_Done = true;
            s_All.Clear();
            s_InEndOfFrame = false;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            // A null routine quietly gives null here, while Unity's MonoBehaviour.StartCoroutine
            // throws a NullReferenceException for a null routine.
            if (routine == null) return null;
            if (owner == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.EngineError($"Coroutine couldn't be started because the the game object '{(owner == null ? "null" : owner.name)}' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_All.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the coroutine until its next yield (or its end).</summary>
        internal static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { End(c, true); return; }
                var top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.ReportException(e, $"coroutine of {c.m_Owner.GetType().Name} on '{c.m_Owner.gameObject?.name}'");
                    End(c, true);
                    return;
                }
                if (c.m_Done) return;
                if (!moved) { c.m_Stack.Pop(); continue; }
                object y = top.Current;
                switch (y)
                {
                    case null:
                        NextFrame(c);
                        return;
                    case WaitForSeconds w:
                        c.m_Wait = Coroutine.Wait.Seconds;
                        c.m_ResumeTime = Time.s_Time + w.m_Seconds;
                        c.m_ResumeFrame = Time.s_FrameCount + 1;
                        return;
                    case WaitForEndOfFrame _:
                        c.m_Wait = Coroutine.Wait.EndOfFrame;
                        c.m_ResumeFrame = s_InEndOfFrame ? Time.s_FrameCount + 1 : Time.s_FrameCount;
                        return;
                    case Coroutine other:
                        if (other.m_Done || other == c) { NextFrame(c); return; }
                        c.m_Wait = Coroutine.Wait.Coroutine;
                        c.m_WaitFor = other;
                        (other.m_Waiters ??= new List<Coroutine>()).Add(c);
                        return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested);
                        continue;
                    default:
                        NextFrame(c);
                        return;
                }
            }
        }

        static void NextFrame(Coroutine c)
        {
            c.m_Wait = Coroutine.Wait.Frame;
            c.m_ResumeFrame = Time.s_FrameCount + 1;
        }

        /// <summary>Ends the coroutine. When it ran to its end, whoever waits on it goes on at once; when it was stopped
        /// from outside (killed), they go on next frame.</summary>
        static void End(Coroutine c, bool finished)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            var waiters = c.m_Waiters;
            c.m_Waiters = null;
            if (waiters == null) return;
            foreach (var w in waiters)
            {
                if (w.m_Done || w.m_WaitFor != c) continue;
                w.m_WaitFor = null;
                if (!finished) NextFrame(w);
                else if (Alive(w)) Advance(w);
                else End(w, false);
            }
        }

        static bool Alive(Coroutine c) => !c.m_Owner.m_Destroyed && c.m_Owner.gameObject.activeInHierarchy;

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case Coroutine.Wait.Frame: return Time.s_FrameCount >= c.m_ResumeFrame;
                case Coroutine.Wait.Seconds: return Time.s_FrameCount >= c.m_ResumeFrame && Time.s_Time + 1e-5 >= c.m_ResumeTime;
                default: return false;
            }
        }

        /// <summary>The frame's coroutine phase (after Update).</summary>
        internal static void RunFrame()
        {
            foreach (var c in s_All.ToArray())
            {
                if (c.m_Done) continue;
                if (!Alive(c)) { End(c, false); continue; }
                if (Ready(c)) Advance(c);
            }
            s_All.RemoveAll(c => c.m_Done);
        }

        /// <summary>WaitForEndOfFrame resumes here (after LateTick, before destruction).</summary>
        internal static void RunEndOfFrame()
        {
            s_InEndOfFrame = true;
            try
            {
                foreach (var c in s_All.ToArray())
                {
                    if (c.m_Done || c.m_Wait != Coroutine.Wait.EndOfFrame) continue;
                    if (!Alive(c)) { End(c, false); continue; }
                    if (Time.s_FrameCount >= c.m_ResumeFrame) Advance(c);
                }
            }
            finally { s_InEndOfFrame = false; }
            s_All.RemoveAll(c => c.m_Done);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_All)
                if (c.m_Owner == owner && !c.m_Done) End(c, false);
        }
    }
}
