// Stand-in for Unity's coroutines: YieldInstruction, Coroutine, WaitForSeconds/EndOfFrame/FixedUpdate, CustomYieldInstruction, and their scheduler.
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
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Yielded as a nested enumerator: the coroutine waits while keepWaiting is true, checked each frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal Coroutines.WaitKind m_Wait;
        internal double m_ResumeTime;
        internal int m_YieldFrame;
        internal long m_YieldPhase;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    internal static class Coroutines
    {
        internal enum WaitKind
        {
            Frame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine,
        }

        private static readonly List<Coroutine> s_All = new List<Coroutine>();
        // Counts resume phases, so an end-of-frame or fixed-update wait never resumes in the phase it was yielded in.
        private static long s_Phase;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_All.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co.m_Done)
            {
                return;
            }
            co.m_Done = true;
            s_All.Remove(co);
            foreach (Coroutine waiter in co.m_Waiters)
            {
                waiter.m_Wait = WaitKind.Frame;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_All.ToArray())
            {
                if (ReferenceEquals(co.m_Owner, owner))
                {
                    Stop(co);
                }
            }
        }

        internal static void StopAll(Behaviour owner)
        {
            if (owner is MonoBehaviour mb)
            {
                StopAll(mb);
            }
        }

        internal static void Resume(WaitKind kind)
        {
            s_Phase++;
            int frame = Time.frameCount;
            foreach (Coroutine co in s_All.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                bool ready;
                switch (co.m_Wait)
                {
                    case WaitKind.Frame:
                        ready = kind == WaitKind.Frame && frame > co.m_YieldFrame;
                        break;
                    case WaitKind.Seconds:
                        ready = kind == WaitKind.Frame && frame > co.m_YieldFrame && Time.s_Time + 1e-5 >= co.m_ResumeTime;
                        break;
                    case WaitKind.EndOfFrame:
                    case WaitKind.FixedUpdate:
                        ready = kind == co.m_Wait && s_Phase > co.m_YieldPhase;
                        break;
                    default:
                        ready = false;
                        break;
                }
                if (ready)
                {
                    Step(co);
                }
            }
        }

        // Runs the coroutine up to its next wait.
        private static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                co.m_YieldFrame = Time.frameCount;
                co.m_YieldPhase = s_Phase;
                if (yielded is WaitForSeconds seconds)
                {
                    co.m_Wait = WaitKind.Seconds;
                    co.m_ResumeTime = Time.s_Time + seconds.m_Seconds;
                    return;
                }
                if (yielded is WaitForEndOfFrame)
                {
                    co.m_Wait = WaitKind.EndOfFrame;
                    return;
                }
                if (yielded is WaitForFixedUpdate)
                {
                    co.m_Wait = WaitKind.FixedUpdate;
                    return;
                }
                if (yielded is Coroutine inner)
                {
                    if (inner.m_Done)
                    {
                        continue;
                    }
                    co.m_Wait = WaitKind.Coroutine;
                    inner.m_Waiters.Add(co);
                    return;
                }
                if (yielded is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                // null and anything else: the next frame.
                co.m_Wait = WaitKind.Frame;
                // Any object reaching this point resumes after one frame, where Unity waits on a
                // yielded AsyncOperation until it completes.
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_All.Remove(co);
            foreach (Coroutine waiter in co.m_Waiters.ToArray())
            {
                if (!waiter.m_Done && waiter.m_Wait == WaitKind.Coroutine)
                {
                    Step(waiter);
                }
            }
        }
    }
}
