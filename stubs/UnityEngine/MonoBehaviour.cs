// Stand-in for UnityEngine.MonoBehaviour and the yield instructions: coroutines, Invoke, print.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy || gameObject.isAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(co);
            Engine.Resume(co);
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null, false); }
        public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine(methodName, value, true); }
        Coroutine StartCoroutine(string methodName, object value, bool hasArg)
        {
            System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName, value, hasArg);
            IEnumerator e = m == null ? null : Engine.Call(this, m, value) as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            Coroutine co = StartCoroutine(e);
            if (co != null) co.method = methodName;
            return co;
        }
        public void StopCoroutine(string methodName) { Engine.StopRoutines(this, co => co.method == methodName); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopRoutines(this, co => co.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopRoutines(this, co => co == routine); }
        public void StopAllCoroutines() { Engine.StopRoutines(this, co => true); }

        public void Invoke(string methodName, float time) { AddInvoke(methodName, time, 0f, false); }
        /// <summary>
        /// A repeat rate of zero or less is accepted here, while Unity throws for it.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { AddInvoke(methodName, time, repeatRate, true); }
        void AddInvoke(string methodName, float time, float repeatRate, bool repeating)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, at = Time.Now + time, repeat = repeatRate, repeating = repeating });
        }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this)); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => ReferenceEquals(i.target, this) && i.method == methodName); }
        public bool IsInvoking() { return Engine.invokes.Exists(i => ReferenceEquals(i.target, this)); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => ReferenceEquals(i.target, this) && i.method == methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal Engine.Wait wait;
        internal int stamp;
        internal double until;
        internal object target;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal int index;
        internal bool additive;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
