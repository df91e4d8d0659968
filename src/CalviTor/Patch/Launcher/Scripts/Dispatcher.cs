/*
 * Queues actions from any thread and runs them on Unity's main thread in Update, in the order they
 * were added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalviTor.Patch.Launcher.Scripts
{
    public sealed class Dispatcher : MonoBehaviour
    {
        private readonly Queue<Action> _actions = new Queue<Action>();

        public void Invoke(Action action)
        {
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }

        private void Update()
        {
            // Actions run while the lock is held, so Invoke calls from other threads wait until
            // the queue is drained. An action that calls Invoke on this thread re-enters the lock,
            // and the loop then runs the new action in the same frame.
            lock (_actions)
            {
                while (_actions.Count > 0) _actions.Dequeue()();
            }
        }
    }
}
