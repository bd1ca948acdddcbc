// Stand-in for UnityEngine (engine core): MonoBehaviour, with coroutines and Invoke by method name.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            System.Reflection.MethodInfo method = Runtime.FindMethod(GetType(), methodName, false);
            IEnumerator routine = method == null ? null
                : Runtime.Call(this, method, method.GetParameters().Length == 1 ? new object[] { null } : null) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.Stop(c => ReferenceEquals(c.owner, this) && c.methodName == methodName);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Coroutines.Invoke(this, methodName, time);
        }
    }
}
