// Stand-in for UnityEngine.MonoBehaviour: Invoke, InvokeRepeating, coroutines and print; the engine calls its messages by reflection (see World.cs).
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) { World.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { World.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { World.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { World.CancelInvoke(this, methodName); }
        public bool IsInvoking() { return World.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return World.IsInvoking(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.Invoke(this, methodName, value, true) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return World.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { World.StopCoroutines(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { World.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { World.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { World.StopCoroutines(this, c => true); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal int kind;
        internal Coroutine waitingFor;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
