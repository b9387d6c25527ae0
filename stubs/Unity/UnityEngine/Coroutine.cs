// Stand-in for UnityEngine.Coroutine and the yield instructions (Unity engine): coroutines stepped by the frame loop
// on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        internal int ReadyFrame;
        internal double Until;
        internal bool EndOfFrame;
        internal Coroutine WaitFor;
        internal WWW WaitWww;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner };
            co.Stack.Push(routine);
            Running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co != null)
            {
                co.Done = true;
                Running.Remove(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in Running.ToArray())
            {
                if (co.Owner == (object)owner)
                {
                    Stop(co);
                }
            }
        }

        internal static void Clear()
        {
            Running.Clear();
        }

        /// <summary>Resumes the coroutines whose wait is over: the normal pass after Update, or the end-of-frame pass.</summary>
        internal static void Step(bool endOfFrame)
        {
            foreach (var co in Running.ToArray())
            {
                if (co.Done || co.EndOfFrame != endOfFrame)
                {
                    continue;
                }
                if (!endOfFrame)
                {
                    if (Time.frameCount < co.ReadyFrame || Time.TimeD < co.Until - 1e-6)
                    {
                        continue;
                    }
                    if (co.WaitFor != null && !co.WaitFor.Done)
                    {
                        continue;
                    }
                    if (co.WaitWww != null && !co.WaitWww.isDone)
                    {
                        continue;
                    }
                }
                Advance(co);
            }
        }

        private static void Advance(Coroutine co)
        {
            co.EndOfFrame = false;
            co.WaitFor = null;
            co.WaitWww = null;
            co.Until = 0;
            co.ReadyFrame = Time.frameCount + 1;
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    return;
                }
                if (co.Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0)
                    {
                        Stop(co);
                    }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator)
                {
                    co.Stack.Push((IEnumerator)current);
                    continue;
                }
                if (current is Coroutine)
                {
                    if (((Coroutine)current).Done)
                    {
                        continue;
                    }
                    co.WaitFor = (Coroutine)current;
                }
                else if (current is WaitForSeconds)
                {
                    co.Until = Time.TimeD + ((WaitForSeconds)current).Seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    co.EndOfFrame = true;
                }
                else if (current is WWW)
                {
                    co.WaitWww = (WWW)current;
                }
                return;
            }
        }
    }
}
