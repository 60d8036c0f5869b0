// Stand-in for Unity's MonoBehaviour: coroutines, Invoke and the messages the player loop sends.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal override void ResetState()
        {
            awoken = false;
            started = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new System.NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutine(this, routine); }
        public void StopAllCoroutines() { PlayerLoop.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal bool finished;
        internal object waitingOn;
        internal float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        /// <summary>
        /// The deadline is fixed at construction here, so setting waitTime later has no effect;
        /// Unity starts the wait when the instruction is first polled and uses the current
        /// waitTime.
        /// </summary>
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;

        public bool isDone { get { return done; } }

        /// <summary>
        /// Jumps straight from 0 to 1 here; Unity reports intermediate progress while an operation
        /// runs.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }

        protected internal void Complete()
        {
            if (done) return;
            done = true;
        }

        protected internal virtual bool KeepWaiting { get { return !done; } }
    }
}
