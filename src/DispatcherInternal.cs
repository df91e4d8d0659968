using System;
using System.Collections.Generic;

namespace ObviNo.EventManager
{
    public delegate void Callback();
    public delegate void Callback<T>(T arg1);
    public delegate void Callback<T, U>(T arg1, U arg2);
    public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
    public delegate void Callback<T, U, V, W>(T arg1, U arg2, V arg3, W arg4);

    /// <summary> Whether a broadcast needs at least one listener. </summary>
    public enum DispatchMode
    {
        DontRequireListener,
        RequireListener,
    }

    /// <summary> The event table and the checks that all the Dispatcher classes share. </summary>
    public static class DispatcherInternal
    {
        public const DispatchMode kDefaultMode = DispatchMode.DontRequireListener;

        /// <summary> The listeners of each event type, one delegate per type. </summary>
        public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

        /// <summary> Makes the entry for a new event type; refuses a listener of another signature. </summary>
        public static void OnListenerAdding(string eventType, Delegate listenerBeingAdded)
        {
            if (!eventTable.ContainsKey(eventType))
            {
                eventTable.Add(eventType, null);
            }

            Delegate d = eventTable[eventType];
            if (d != null && d.GetType() != listenerBeingAdded.GetType())
            {
                throw new ArgumentException(string.Format("Event {0} has listeners of signature {1}; a listener of signature {2} cannot be added.", eventType, d.GetType().Name, listenerBeingAdded.GetType().Name));
            }
        }

        /// <summary> Refuses a removal from an event type that has no entry, or of another signature. </summary>
        public static void OnListenerRemoving(string eventType, Delegate listenerBeingRemoved)
        {
            Delegate d;
            if (!eventTable.TryGetValue(eventType, out d))
            {
                throw new ArgumentException(string.Format("Event {0} has no listeners to remove.", eventType));
            }
            if (d.GetType() != listenerBeingRemoved.GetType())
            {
                throw new ArgumentException(string.Format("Event {0} has listeners of signature {1}; a listener of signature {2} cannot be removed.", eventType, d.GetType().Name, listenerBeingRemoved.GetType().Name));
            }
        }

        /// <summary> Drops the entry once its last listener is gone. </summary>
        public static void OnListenerRemoved(string eventType)
        {
            if (eventTable[eventType] == null)
            {
                eventTable.Remove(eventType);
            }
        }

        /// <summary> Throws for an event that nobody listens to, in the mode that requires a listener. </summary>
        public static void OnBroadcasting(string eventType, DispatchMode mode)
        {
            if (mode == DispatchMode.RequireListener && !eventTable.ContainsKey(eventType))
            {
                throw new InvalidOperationException(string.Format("Event {0} was broadcast, but nobody listens to it.", eventType));
            }
        }

        /// <summary> The exception for a broadcast whose arguments differ from the listeners' signature. </summary>
        public static Exception CreateBroadcastSignatureException(string eventType)
        {
            return new ArgumentException(string.Format("Event {0} was broadcast with arguments that differ from its listeners' signature.", eventType));
        }
    }
}
