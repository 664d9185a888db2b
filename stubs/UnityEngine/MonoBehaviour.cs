// Stand-in for Unity's MonoBehaviour (UnityEngine): script base; the engine calls its private lifecycle
// methods by name (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause) and runs its coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        internal override void EngineAwake()
        {
            if (awoken) return;
            awoken = true;
            EngineHost.Call(this, "Awake");
        }

        internal override void EngineEnable(bool on) { EngineHost.Call(this, on ? "OnEnable" : "OnDisable"); }

        internal override void EngineDestroy() { if (awoken) EngineHost.Call(this, "OnDestroy"); }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            IEnumerator routine = EngineHost.Routine(this, methodName, value);
            return routine == null ? null : EngineHost.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, methodName); }


        public static void print(object message) { Debug.Log(message); }
    }
}
