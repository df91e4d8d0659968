using System;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary> Runs a scene's frames at a fixed step and talks to its server on 127.0.0.1:8052. </summary>
public abstract class SceneTest : IDisposable
{
    protected NetworkStream stream;

    protected SceneTest()
    {
        FrameLoop.fixedStep = 0.1f;
    }

    protected static void Seconds(float seconds)
    {
        FrameLoop.Run((int)Math.Ceiling(seconds / FrameLoop.fixedStep));
    }

    /// <summary>
    /// Runs frames until the condition holds, for at most a minute of scene time, giving the
    /// server's thread a millisecond a frame to take in what the client sent.
    /// </summary>
    protected static void RunUntil(Func<bool> condition)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < 600, "the scene never got there");
            Thread.Sleep(1);
            FrameLoop.Run(1);
        }
    }

    /// <summary> Starts the scene, then connects a new client once the server listens. </summary>
    protected NetworkStream Connect()
    {
        FrameLoop.Run(2);
        for (int attempt = 0; ; attempt++)
        {
            try
            {
                var client = new TcpClient("127.0.0.1", 8052);
                stream = client.GetStream();
                stream.ReadTimeout = 5000;
                return stream;
            }
            catch (SocketException) when (attempt < 100)
            {
                Thread.Sleep(50);
            }
        }
    }

    protected byte[] Ask(byte[] command, int replyLength)
    {
        stream.Write(command, 0, command.Length);
        var reply = new byte[replyLength];
        for (int read = 0; read < replyLength; )
        {
            int length = stream.Read(reply, read, replyLength - read);
            Assert.NotEqual(0, length);
            read += length;
        }
        return reply;
    }

    /// <summary>
    /// Quits while the client is still connected: Mono can crash when it aborts a listener thread
    /// that a closing client has just sent back to AcceptTcpClient.
    /// </summary>
    public virtual void Dispose()
    {
        FrameLoop.Quit();
        FrameLoop.Run();
        stream?.Close();
    }
}
