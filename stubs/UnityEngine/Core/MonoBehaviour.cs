// Stand-in for Unity's MonoBehaviour: coroutines and Invoke timers driven by EngineHost's frame loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineHost.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineHost.coroutines) if (co.owner == this) co.done = true;
        }

        public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Timer(this, methodName, Time.time + time, -1f));

        /// <summary>
        /// The stub does not check repeatRate, while Unity throws for a repeat rate that is not
        /// above a small positive limit.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineHost.invokes.Add(new EngineHost.Timer(this, methodName, Time.time + time, repeatRate));

    }
}
