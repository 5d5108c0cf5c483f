/*
 * Lets any thread hand work to the main thread. Callers queue entries under a lock, and Update
 * empties the whole queue each frame, starting each entry as a coroutine on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mafia.Library.Common
{
    [DisallowMultipleComponent]
    public class ThreadHelper : MonoBehaviour
    {
        private volatile Queue<Action> _executionQueue = new Queue<Action>();

        private void Update()
        {
            if (_executionQueue.Count <= 0) return;
            lock (_executionQueue)
            {
                while (_executionQueue.Count > 0)
                {
                    var action = _executionQueue.Dequeue();
                    // C# locks are reentrant, so an action that queues more work on the main
                    // thread adds it to this same pass of the loop.
                    action.Invoke();
                }
            }
        }

        public void Enqueue(IEnumerator action)
        {
            lock (_executionQueue)
            {
                _executionQueue.Enqueue(() => { StartCoroutine(action); });
            }
        }

        public void Enqueue(Action action)
        {
            Enqueue(ActionWrapper(action));
        }

        /// <summary>
        /// Because StartCoroutine runs a coroutine up to its first yield at once, the wrapped
        /// action runs inside the Update pass.
        /// </summary>
        private IEnumerator ActionWrapper(Action action)
        {
            action.Invoke();
            yield return null;
        }
    }
}
