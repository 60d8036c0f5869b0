// Stand-in for Unity's MonoBehaviour: coroutines, Invoke and the messages the player loop sends.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal long awakeOrder;

        internal override void ResetState()
        {
            awoken = false;
            started = false;
        }

        public bool useGUILayout { get; set; }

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

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = PlayerLoop.CallMethod(this, methodName, value) as IEnumerator;
            return routine == null ? null : StartCoroutine(routine);
        }

        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutine(this, routine); }
        public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutine(this, methodName); }
        public void StopAllCoroutines() { PlayerLoop.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal string methodName;
        internal bool finished;
        internal object waitingOn;
        internal float resumeTime;
        internal bool realtime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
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

    public sealed class WaitForFixedUpdate : YieldInstruction { }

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
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly System.Func<bool> predicate;
        public WaitUntil(System.Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly System.Func<bool> predicate;
        public WaitWhile(System.Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public bool allowSceneActivation = true;
        public int priority;
        public event System.Action<AsyncOperation> completed;

        public bool isDone { get { return done; } }

        public float progress { get { return done ? 1f : 0f; } }

        protected internal void Complete()
        {
            if (done) return;
            done = true;
            completed?.Invoke(this);
        }

        protected internal virtual bool KeepWaiting { get { return !done; } }
    }
}
