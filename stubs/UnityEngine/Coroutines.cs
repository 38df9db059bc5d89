// Stand-in for the Unity engine's coroutines and yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame,
// WaitUntil/WaitWhile, AsyncOperation): the frame loop in Engine resumes them as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Gets no case of its own when yielded, so this stub resumes it on the next frame like any
    /// unknown object, unlike Unity, which resumes it after the next fixed update.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> completedHandlers;
        private bool completedFired;

        public virtual bool isDone { get; internal set; }
        /// <summary>
        /// Only 0 or 1 in this stub, unlike Unity, which reports values in between while the
        /// operation runs.
        /// </summary>
        public virtual float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add { if (completedFired) value(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }

        // Called by the frame loop once isDone turns true.
        internal void FireCompleted()
        {
            if (completedFired) return;
            completedFired = true;
            completedHandlers?.Invoke(this);
        }
    }

    // Operations in flight whose completed event fires on the main thread once they are done.
    internal static class AsyncOperations
    {
        private static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        internal static void Track(AsyncOperation op) { lock (pending) pending.Add(op); }

        internal static void Clear() { lock (pending) pending.Clear(); }

        internal static void Poll()
        {
            AsyncOperation[] done;
            lock (pending) { done = pending.FindAll(o => o.isDone).ToArray(); pending.RemoveAll(o => o.isDone); }
            foreach (AsyncOperation op in done) op.FireCompleted();
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, NextFrame, Seconds, EndOfFrame, Custom, Routine, Operation }

        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        internal Wait wait;
        internal float resumeTime;
        internal int waitFrame;
        internal IEnumerator custom;
        internal Coroutine routine;
        internal AsyncOperation operation;

        public bool IsDone { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            Root = root;
            string typeName = root.GetType().Name;
            int open = typeName.IndexOf('<'), close = typeName.IndexOf('>');
            MethodName = open >= 0 && close > open ? typeName.Substring(open + 1, close - open - 1) : typeName;
            stack.Push(root);
        }

        internal void Stop()
        {
            IsDone = true;
            stack.Clear();
        }

        // Whether the condition it waits on holds now, in the given phase of the frame.
        internal bool Ready(bool endOfFramePhase)
        {
            switch (wait)
            {
                case Wait.NextFrame: return !endOfFramePhase && Time.frameCount > waitFrame;
                case Wait.Seconds: return !endOfFramePhase && Time.time >= resumeTime;
                case Wait.EndOfFrame: return endOfFramePhase;
                case Wait.Custom: return !endOfFramePhase && !custom.MoveNext();
                case Wait.Routine: return !endOfFramePhase && (routine == null || routine.IsDone);
                case Wait.Operation: return !endOfFramePhase && operation.isDone;
                default: return !endOfFramePhase;
            }
        }

        // Runs the routine until its next yield; nested enumerators run in place.
        internal void Advance()
        {
            while (!IsDone && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    break;
                }
                if (IsDone) break;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                switch (current)
                {
                    case null:
                        wait = Wait.NextFrame; waitFrame = Time.frameCount; return;
                    case WaitForSeconds s:
                        wait = Wait.Seconds; resumeTime = Time.time + s.seconds; return;
                    case WaitForEndOfFrame _:
                        wait = Wait.EndOfFrame; return;
                    case Coroutine c:
                        wait = Wait.Routine; routine = c; return;
                    case AsyncOperation op:
                        wait = Wait.Operation; operation = op; return;
                    case CustomYieldInstruction y:
                        if (!y.keepWaiting) { wait = Wait.NextFrame; waitFrame = Time.frameCount; return; }
                        wait = Wait.Custom; custom = y; return;
                    case IEnumerator nested:
                        stack.Push(nested); continue;
                    default:
                        wait = Wait.NextFrame; waitFrame = Time.frameCount; return;
                }
            }
            if (stack.Count == 0) IsDone = true;
        }
    }
}
