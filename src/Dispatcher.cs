using System;
using System.Collections.Generic;
using ObviNo.EventManager;

/// <summary> Class allows events to be dispatched without arguments. </summary>
public static class Dispatcher
{
    private static Dictionary<string, Delegate> eventTable = DispatcherInternal.eventTable;

    /// <summary> Adds a non-parameter listener to the collection. </summary>
    public static void AddListener(string eventType, Callback handler)
    {
        DispatcherInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback)eventTable[eventType] + handler;
    }

    /// <summary> Removes a non-parameter listener to the collection. </summary>
    public static void RemoveListener(string eventType, Callback handler)
    {
        DispatcherInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback)eventTable[eventType] - handler;
        DispatcherInternal.OnListenerRemoved(eventType);
    }

    /// <summary> A BroadCast without parameters, using current default mode. </summary>
    public static void Broadcast(string eventType)
    {
        Broadcast(eventType, DispatcherInternal.kDefaultMode);
    }

    /// <summary> Broadcast (self-explanatory) </summary>
    public static void Broadcast(string eventType, DispatchMode mode)
    {
        DispatcherInternal.OnBroadcasting(eventType, mode);

        Delegate del;
        if (eventTable.TryGetValue(eventType, out del))
        {
            Callback callback = del as Callback;
            if(callback != null)
            {
                callback();
            }
            else
            {
                throw DispatcherInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

public static class Dispatcher<T>
{
    /// <summary> Dictionary to keep track of registered listeners. </summary>
    private static Dictionary<string, Delegate> eventTable = DispatcherInternal.eventTable;

    /// <summary> Adds a single-parameter listener to the collection. </summary>
    public static void AddListener(string eventType, Callback<T> handler)
    {
        DispatcherInternal.OnListenerAdding(eventType, handler);

        eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
    }

    /// <summary> Removes a single-parameter listener to the collection. </summary>
    public static void RemoveListener(string eventType, Callback<T> handler)
    {
        DispatcherInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
        DispatcherInternal.OnListenerRemoved(eventType);
    }

    /// <summary> A BroadCast with one parameter, using current default mode. </summary>
    public static void Broadcast(string eventType, T arg1)
    {
        Broadcast(eventType, arg1, DispatcherInternal.kDefaultMode);
    }

    /// <summary> Single-parameter Broadcast (self-explanatory) </summary>
    public static void Broadcast(string eventType, T arg1, DispatchMode mode)
    {
        DispatcherInternal.OnBroadcasting(eventType, mode);

        Delegate del;
        if (eventTable.TryGetValue(eventType, out del))
        {
            Callback<T> callback = del as Callback<T>;
            if (callback != null)
            {
                callback(arg1);
            }
            else
            {
                throw DispatcherInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

public static class Dispatcher<T, U>
{
    private static Dictionary<string, Delegate> eventTable = DispatcherInternal.eventTable;

    /// <summary> Adds a two-parameter listener to the collection. </summary>
    public static void AddListener(string eventType, Callback<T, U> handler)
    {
        DispatcherInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
    }

    /// <summary> Removes a two-parameter listener to the collection. </summary>
    public static void RemoveListener(string eventType, Callback<T, U> handler)
    {
        DispatcherInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
        DispatcherInternal.OnListenerRemoved(eventType);
    }

    /// <summary>A BroadCast with two parameters, using current default mode.</summary>
    public static void Broadcast(string eventType, T arg1, U arg2)
    {
        Broadcast(eventType, arg1, arg2, DispatcherInternal.kDefaultMode);
    }

    /// <summary> Broadcast (self-explanatory) </summary>
    public static void Broadcast(string eventType, T arg1, U arg2, DispatchMode mode)
    {
        DispatcherInternal.OnBroadcasting(eventType, mode);

        Delegate del;
        if (eventTable.TryGetValue(eventType, out del))
        {
            Callback<T, U> callback = del as Callback<T, U>;
            if (callback != null)
            {
                callback(arg1, arg2);
            }
            else
            {
                throw DispatcherInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

public static class Dispatcher<T, U, V>
{
    private static Dictionary<string, Delegate> eventTable = DispatcherInternal.eventTable;

    /// <summary> Adds a three-parameter listener to the collection. </summary>
    public static void AddListener(string eventType, Callback<T, U, V> handler)
    {
        DispatcherInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
    }

    /// <summary> Removes a three-parameter listener to the collection. </summary>
    public static void RemoveListener(string eventType, Callback<T, U, V> handler)
    {
        DispatcherInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;
        DispatcherInternal.OnListenerRemoved(eventType);
    }

    /// <summary>A BroadCast with three parameters, using current default mode.</summary>
    public static void Broadcast(string eventType, T arg1, U arg2, V arg3)
    {
        Broadcast(eventType, arg1, arg2, arg3, DispatcherInternal.kDefaultMode);
    }

    /// <summary> Broadcast (self-explanatory) </summary>
    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, DispatchMode mode)
    {
        DispatcherInternal.OnBroadcasting(eventType, mode);

        Delegate del;
        if (eventTable.TryGetValue(eventType, out del))
        {
            Callback<T, U, V> callback = del as Callback<T, U, V>;
            if (callback != null)
            {
                callback(arg1, arg2, arg3);
            }
            else
            {
                throw DispatcherInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}

public static class Dispatcher<T, U, V, W>
{
    private static Dictionary<string, Delegate> eventTable = DispatcherInternal.eventTable;

    /// <summary> Adds a four-parameter listener to the collection. </summary>
    public static void AddListener(string eventType, Callback<T, U, V, W> handler)
    {
        DispatcherInternal.OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V, W>)eventTable[eventType] + handler;
    }

    /// <summary> Removes a four-parameter listener to the collection. </summary>
    public static void RemoveListener(string eventType, Callback<T, U, V, W> handler)
    {
        DispatcherInternal.OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V, W>)eventTable[eventType] - handler;
        DispatcherInternal.OnListenerRemoved(eventType);
    }

    /// <summary>A BroadCast with four parameters, using current default mode.</summary>
    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, W arg4)
    {
        Broadcast(eventType, arg1, arg2, arg3, arg4, DispatcherInternal.kDefaultMode);
    }

    /// <summary> Broadcast (self-explanatory) </summary>
    public static void Broadcast(string eventType, T arg1, U arg2, V arg3, W arg4, DispatchMode mode)
    {
        DispatcherInternal.OnBroadcasting(eventType, mode);

        Delegate del;
        if (eventTable.TryGetValue(eventType, out del))
        {
            Callback<T, U, V, W> callback = del as Callback<T, U, V, W>;
            if (callback != null)
            {
                callback(arg1, arg2, arg3, arg4);
            }
            else
            {
                throw DispatcherInternal.CreateBroadcastSignatureException(eventType);
            }
        }
    }
}
