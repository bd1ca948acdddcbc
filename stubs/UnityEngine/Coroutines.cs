// Stand-in for UnityEngine (engine core): yield instructions, coroutines and Invoke, stepped by the host's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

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

        public void Reset()
        {
        }
    }

    /// <summary>
    /// Yielding an AsyncOperation here falls through to the one-frame wait in SetWait, and the
    /// class has no isDone, progress or completed members; in Unity, a yielded AsyncOperation holds
    /// the coroutine until the operation is done.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Nested, Custom }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Wait wait;
        internal int waitFrame;
        internal double resumeAt;
        internal Coroutine waitingOn;
        internal CustomYieldInstruction custom;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        private sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public int frame;
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        internal static void Clear()
        {
            foreach (Coroutine c in running)
            {
                c.done = true;
            }
            running.Clear();
            invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner ? owner.name : "") + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.methodName = methodName;
            running.Add(c);
            Step(c);
            return c;
        }

        // Runs the body up to its next yield and records what it waits for.
        private static void Step(Coroutine c)
        {
            while (!c.done)
            {
                bool moved;
                try
                {
                    moved = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    Finish(c);
                    return;
                }
                if (SetWait(c, c.routine.Current))
                {
                    return;
                }
            }
        }

        private static bool SetWait(Coroutine c, object current)
        {
            c.waitFrame = Time.frameCount;
            c.waitingOn = null;
            c.custom = null;
            c.wait = Coroutine.Wait.Frame;
            if (current is WaitForSeconds)
            {
                c.wait = Coroutine.Wait.Seconds;
                c.resumeAt = Runtime.time + ((WaitForSeconds)current).seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                c.wait = Coroutine.Wait.EndOfFrame;
                c.waitFrame = Runtime.inFrame && !Runtime.endOfFrame ? Time.frameCount : Time.frameCount + 1;
            }
            else if (current is CustomYieldInstruction)
            {
                c.wait = Coroutine.Wait.Custom;
                c.custom = (CustomYieldInstruction)current;
            }
            else if (current is Coroutine || current is IEnumerator)
            {
                Coroutine inner = current as Coroutine ?? Start(c.owner, (IEnumerator)current, null);
                if (inner == null || inner.done)
                {
                    return false;
                }
                c.wait = Coroutine.Wait.Nested;
                c.waitingOn = inner;
            }
            return true;
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
            foreach (Coroutine waiter in running.ToArray())
            {
                if (!waiter.done && waiter.waitingOn == c)
                {
                    Step(waiter);
                }
            }
        }

        internal static void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (match(c))
                {
                    c.done = true;
                    running.Remove(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            Stop(c => ReferenceEquals(c.owner, owner));
        }

        // Frame phase: after Update, resumes what waits for a frame, for time, or for a custom instruction.
        internal static void StepFrame()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done || Time.frameCount <= c.waitFrame)
                {
                    continue;
                }
                bool ready = false;
                switch (c.wait)
                {
                    case Coroutine.Wait.Frame:
                        ready = true;
                        break;
                    case Coroutine.Wait.Seconds:
                        ready = Runtime.time + 1e-6 >= c.resumeAt;
                        break;
                    case Coroutine.Wait.Custom:
                        ready = !KeepWaiting(c);
                        break;
                }
                if (ready)
                {
                    Step(c);
                }
            }
        }

        private static bool KeepWaiting(Coroutine c)
        {
            try
            {
                return c.custom.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        internal static void StepEndOfFrame()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && c.wait == Coroutine.Wait.EndOfFrame && c.waitFrame <= Time.frameCount)
                {
                    Step(c);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
        {
            PendingInvoke invoke = new PendingInvoke();
            invoke.owner = owner;
            invoke.methodName = methodName;
            invoke.due = Runtime.time + delay;
            invoke.frame = Time.frameCount;
            invokes.Add(invoke);
        }

        // Invokes follow scaled time; they die with their object.
        internal static void StepInvokes()
        {
            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (!invokes.Contains(invoke))
                {
                    continue;
                }
                if (!invoke.owner)
                {
                    invokes.Remove(invoke);
                    continue;
                }
                if (Time.frameCount <= invoke.frame || Runtime.time + 1e-6 < invoke.due)
                {
                    continue;
                }
                invokes.Remove(invoke);
                MethodInfo method = Runtime.FindMethod(invoke.owner.GetType(), invoke.methodName, false);
                if (method == null || method.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + invoke.owner.GetType().Name + "." + invoke.methodName + " couldn't be called.");
                    continue;
                }
                Runtime.Call(invoke.owner, method, null);
            }
        }
    }
}
