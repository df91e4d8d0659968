/*
 * Tests a static dispatcher keyed by event name, with variants that take zero to four typed
 * arguments. The tests check that a listener is refused when its delegate type differs from the
 * one already stored for a name, whether it is being added, removed or broadcast to. The tests
 * also check that RequireListener mode throws when no listener hears a broadcast. The dispatcher
 * is static, so each test removes every listener it adds, and later tests start without them. The
 * heard field is where listeners record what they received.
 */
using System;
using ObviNo.EventManager;
using Xunit;

public class DispatcherTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this starts empty in every test.
    /// </summary>
    string heard = "";

    [Fact]
    public void ListenersOfZeroToFourArgumentsHearBroadcastsUntilRemoved()
    {
        Callback none = () => heard += "-";
        Callback<int> one = a => heard += a;
        // Compound assignment adds the ints first: with (1, 1) this appends "2", not "11", so the
        // expected text is "-1234".
        Callback<int, int> two = (a, b) => heard += a + b;
        Callback<int, int, int> three = (a, b, c) => heard += a + b + c;
        Callback<int, int, int, int> four = (a, b, c, d) => heard += a + b + c + d;
        Dispatcher.AddListener("None", none);
        Dispatcher<int>.AddListener("One", one);
        Dispatcher<int, int>.AddListener("Two", two);
        Dispatcher<int, int, int>.AddListener("Three", three);
        Dispatcher<int, int, int, int>.AddListener("Four", four);

        BroadcastAll();
        Assert.Equal("-1234", heard);

        Dispatcher.RemoveListener("None", none);
        Dispatcher<int>.RemoveListener("One", one);
        Dispatcher<int, int>.RemoveListener("Two", two);
        Dispatcher<int, int, int>.RemoveListener("Three", three);
        Dispatcher<int, int, int, int>.RemoveListener("Four", four);
        BroadcastAll();
        // The second round of broadcasts finds no listeners, raises nothing and appends nothing.
        Assert.Equal("-1234", heard);
    }

    static void BroadcastAll()
    {
        Dispatcher.Broadcast("None");
        Dispatcher<int>.Broadcast("One", 1);
        Dispatcher<int, int>.Broadcast("Two", 1, 1);
        Dispatcher<int, int, int>.Broadcast("Three", 1, 1, 1);
        Dispatcher<int, int, int, int>.Broadcast("Four", 1, 1, 1, 1);
    }

    [Fact]
    public void ListenerOfAnotherSignatureIsRefused()
    {
        Callback<int> listener = a => { };
        Dispatcher<int>.AddListener("Refused", listener);
        // The name already holds a Callback<int>, so a Callback<string> is refused, and the
        // message names both the event and the stored delegate type.
        var refusal = Assert.Throws<ArgumentException>(() => Dispatcher<string>.AddListener("Refused", s => { }));
        Assert.Contains("Refused", refusal.Message);
        Assert.Contains("Callback`1", refusal.Message);
        // The dispatcher is static: without this the int listener would outlive the test.
        Dispatcher<int>.RemoveListener("Refused", listener);
    }

    [Fact]
    public void RemovalFromAnUnknownEventOrOfAnotherSignatureIsRefused()
    {
        Callback listener = () => { };
        // Removing from a name that was never registered throws, rather than being ignored.
        Assert.Throws<ArgumentException>(() => Dispatcher.RemoveListener("Unknown", listener));
        Dispatcher.AddListener("Known", listener);
        // The name exists, but the stored delegate type is the zero-argument one, so the removal
        // is refused.
        Assert.Throws<ArgumentException>(() => Dispatcher<int>.RemoveListener("Known", a => { }));
        Dispatcher.RemoveListener("Known", listener);
    }

    [Fact]
    public void BroadcastOfAnotherSignatureIsRefused()
    {
        Callback<int> listener = a => { };
        Dispatcher<int>.AddListener("Typed", listener);
        Assert.Throws<ArgumentException>(() => Dispatcher<string>.Broadcast("Typed", "x"));
        // Zero arguments are checked against the stored type as well.
        Assert.Throws<ArgumentException>(() => Dispatcher.Broadcast("Typed"));
        Dispatcher<int>.RemoveListener("Typed", listener);
    }

    [Fact]
    public void OnlyTheRequiringModeRefusesABroadcastThatNobodyHears()
    {
        // The default mode lets a broadcast with no listener pass silently.
        Dispatcher.Broadcast("Unheard");
        Assert.Throws<InvalidOperationException>(() => Dispatcher.Broadcast("Unheard", DispatchMode.RequireListener));

        Callback listener = () => heard += "-";
        Dispatcher.AddListener("Unheard", listener);
        Dispatcher.Broadcast("Unheard", DispatchMode.RequireListener);
        Dispatcher.RemoveListener("Unheard", listener);
        // Once its last listener is gone, the name counts as unheard again.
        Assert.Throws<InvalidOperationException>(() => Dispatcher.Broadcast("Unheard", DispatchMode.RequireListener));
        // A single "-" shows that the one allowed broadcast reached the listener exactly once.
        Assert.Equal("-", heard);
    }
}
