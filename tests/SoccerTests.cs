/*
 * Sends text commands to the soccer scene's server and decodes its four-byte replies as floats.
 * Shoe positions show the scene's offset: a target of X3.5 Y10 ends at x 5, z 11.5, and one of (8,
 * 2) ends at (9.5, 3.5), which is 1.5 added on each axis.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class SoccerTests : SceneTest
{
    readonly SoccerScene scene = new SoccerScene();

    float Ask(string command)
    {
        var reply = Ask(Encoding.ASCII.GetBytes(command), 4);
        // The reply bytes are reversed before decoding, so the server's byte order is the opposite
        // of the host's.
        return BitConverter.ToSingle(reply.Reverse().ToArray(), 0);
    }

    [Fact]
    public void G0SetsTheShoesFastTargetAndIgnoresOneWithoutBothCoordinates()
    {
        var culture = CultureInfo.DefaultThreadCurrentCulture;
        // German formatting uses a comma as the decimal separator; "X3.5" must still parse as 3.5.
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
        try
        {
            // A G0 with no Y must be ignored; the pause keeps it apart from the next command.
            Connect().Write(Encoding.ASCII.GetBytes("G0 X3"), 0, 5);
            Thread.Sleep(100);
            stream.Write(Encoding.ASCII.GetBytes("G0 X3.5 Y10"), 0, 11);
            var shoe = scene.server.soccerShoe;
            RunUntil(() => shoe.x == 5f && shoe.z == 11.5f);
        }
        finally
        {
            CultureInfo.DefaultThreadCurrentCulture = culture;
        }
    }

    [Fact]
    public void AClientThatResetsTheConnectionLeavesTheServerServing()
    {
        Connect().Close();
        var client = new TcpClient("127.0.0.1", 8052);
        Thread.Sleep(100);
        // Closing with a zero linger time resets the connection instead of closing it gracefully.
        client.Client.Close(0);
        Connect();
        Assert.Equal(0.5f, Ask("M100"));
    }

    [Fact]
    public void CoordinatedTargetMovesBothAxesTogether()
    {
        var shoe = scene.server.soccerShoe;
        Connect();
        shoe.SetNewCoordinatedTarget(8, 2);
        Seconds(0.5f);
        // Equal fractions of each axis's end position show that both axes advance in proportion.
        Assert.Equal(shoe.x / 9.5f, shoe.z / 3.5f, 3);
        RunUntil(() => shoe.x == 9.5f && shoe.z == 3.5f);
    }

    [Fact]
    public void M100AndM101AnswerTheJoystickDrivenBallOnTheField()
    {
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 1);
        try
        {
            Connect();
            FrameLoop.Run(2);
            Assert.Equal(0.5f, Ask("M100"));
            Assert.Equal(1f, Ask("M101"));
        }
        finally
        {
            Input.SetAxis("Horizontal", 0);
        }
    }
}
