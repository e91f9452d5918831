// Stand-in for UnityEngine.MonoBehaviour, its coroutines and Invoke, and the yield instructions
// (the engine is not available here). Coroutines are resumed by Engine.Step; they stop when their
// object is deactivated or destroyed (not when the behaviour is only disabled). Invokes use scaled
// game time and are dropped only when the behaviour is destroyed or CancelInvoke is called.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Runs the routine at once up to its first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (m_destroyed || (object)m_gameObject == null || m_gameObject.m_isAsset || !m_gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.Coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.Coroutines.ToArray())
                if (ReferenceEquals(co.m_owner, this) && ReferenceEquals(co.m_routine, routine)) co.Stop();
        }

        // As the engine, a null handle throws.
        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (ReferenceEquals(routine.m_owner, this)) routine.Stop();
        }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        // Calls the named method (no arguments) after time seconds of game time.
        public void Invoke(string methodName, float time)
        {
            Engine.Invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, due = Time.timeAsDouble + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.Invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
        }
    }

    public class YieldInstruction
    {
    }

    // Resumes once the scaled game time has advanced by the given seconds (at least one frame).
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    // Resumes at the end of the current frame (after LateUpdate).
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A running coroutine; yielding it waits until it finishes.
    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { NextFrame, Seconds, EndOfFrame, Child, Operation }

        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal bool m_done;
        Wait m_wait;
        int m_resumeFrame;
        double m_resumeTime;
        Coroutine m_child;
        AsyncOperation m_operation;
        Coroutine m_nestedIn;   // the coroutine that yielded this one's IEnumerator
        readonly List<Coroutine> m_waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
        }

        internal bool ReadyAt(bool endOfFramePhase)
        {
            if (m_done) return false;
            switch (m_wait)
            {
                case Wait.NextFrame: return !endOfFramePhase && Time.frameCount >= m_resumeFrame;
                case Wait.Seconds: return !endOfFramePhase && Time.frameCount >= m_resumeFrame && Time.timeAsDouble >= m_resumeTime;
                case Wait.EndOfFrame: return endOfFramePhase && Time.frameCount >= m_resumeFrame;
                case Wait.Child: return !endOfFramePhase && m_child.m_done;
                default: return !endOfFramePhase && m_operation.isDone;
            }
        }

        // Runs the routine to its next yield and records what it waits for.
        internal void Advance()
        {
            while (!m_done)
            {
                bool more;
                try
                {
                    more = m_routine.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.ReportError(e, m_owner.GetType().Name + " coroutine");
                    more = false;
                }
                if (m_done) return;   // stopped from inside
                if (!more)
                {
                    Finish();
                    return;
                }
                if (!Await(m_routine.Current)) return;
            }
        }

        // Returns true when the yielded thing is already over and the routine goes on at once.
        bool Await(object current)
        {
            m_wait = Wait.NextFrame;
            m_resumeFrame = Time.frameCount + 1;
            if (current is WaitForSeconds)
            {
                m_wait = Wait.Seconds;
                m_resumeTime = Time.timeAsDouble + ((WaitForSeconds)current).m_seconds;
            }
            else if (current is WaitForEndOfFrame)
            {
                m_wait = Wait.EndOfFrame;
                m_resumeFrame = Engine.InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
            }
            else if (current is IEnumerator)
            {
                Coroutine child = new Coroutine(m_owner, (IEnumerator)current);
                child.m_nestedIn = this;
                Engine.Coroutines.Add(child);
                child.Advance();
                return WaitFor(child);
            }
            else if (current is Coroutine)
            {
                return WaitFor((Coroutine)current);
            }
            else if (current is AsyncOperation)
            {
                m_wait = Wait.Operation;
                m_operation = (AsyncOperation)current;
            }
            return false;
        }

        bool WaitFor(Coroutine child)
        {
            if (child.m_done) return true;
            m_wait = Wait.Child;
            m_child = child;
            child.m_waiters.Add(this);
            return false;
        }

        void Finish()
        {
            m_done = true;
            Engine.Coroutines.Remove(this);
            foreach (Coroutine waiter in m_waiters.ToArray())
                if (!waiter.m_done && waiter.m_wait == Wait.Child && ReferenceEquals(waiter.m_child, this)) waiter.Advance();
        }

        // Stops this coroutine and the IEnumerators nested in it (not other coroutines it waits for).
        internal void Stop()
        {
            if (m_done) return;
            m_done = true;
            Engine.Coroutines.Remove(this);
            foreach (Coroutine co in Engine.Coroutines.ToArray())
                if (ReferenceEquals(co.m_nestedIn, this)) co.Stop();
        }
    }

    // A background operation (scene loading, unloading); yielding it waits until isDone.
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_isDone;
        internal float m_progress;

        internal AsyncOperation() { }

        internal AsyncOperation(bool done)
        {
            m_isDone = done;
            m_progress = done ? 1f : 0f;
        }

        public bool isDone { get { return m_isDone; } }

        public float progress { get { return m_progress; } }

        // When false, a scene load stops at progress 0.9 until it is set to true.
        public bool allowSceneActivation { get; set; } = true;
    }
}
