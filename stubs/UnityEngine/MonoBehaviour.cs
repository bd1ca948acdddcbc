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
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo method = Runtime.FindMethod(GetType(), methodName, value != null);
            IEnumerator routine = method == null ? null
                : Runtime.Call(this, method, method.GetParameters().Length == 1 ? new object[] { value } : null) as IEnumerator;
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

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(c => ReferenceEquals(c.owner, this) && c.routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(c => ReferenceEquals(c, routine));
        }

        public void StopAllCoroutines()
        {
            Coroutines.Stop(c => ReferenceEquals(c.owner, this));
        }

        public void Invoke(string methodName, float time)
        {
            Coroutines.Invoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Coroutines.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Coroutines.CancelInvoke(this, methodName);
        }

        public bool IsInvoking()
        {
            return Coroutines.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return Coroutines.IsInvoking(this, methodName);
        }
    }
}
