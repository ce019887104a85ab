// Stand-in for UnityEngine's Behaviour, MonoBehaviour and yield instructions (Unity is not on this machine): enabling, Invoke, coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled {
            get => on;
            set {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb && go != null && go.active) {
                    if (value) Engine.Activate(mb);
                    else Engine.Deactivate(mb, false);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { mb = this, method = methodName, at = Time.now + time, repeat = repeatRate });

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
        // Unity: by name stops only the coroutines started by name, and none are.
        public void StopCoroutine(string methodName) { }
        public void StopAllCoroutines() {
            foreach (Coroutine c in Engine.routines.ToArray())
                if (c.owner == this) Engine.Finish(c);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int ready;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
