using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class SoccerTests : SceneTest
{
    readonly SoccerScene scene = new SoccerScene();

    float Ask(string command)
    {
        var reply = Ask(Encoding.ASCII.GetBytes(command), 4);
        return BitConverter.ToSingle(reply.Reverse().ToArray(), 0);
    }

    [Fact]
    public void G0SetsTheShoesFastTarget()
    {
        Connect().Write(Encoding.ASCII.GetBytes("G0 X3 Y10"), 0, 9);
        var shoe = scene.server.soccerShoe;
        RunUntil(() => shoe.x == 4.5f && shoe.z == 11.5f);
    }

    [Fact]
    public void CoordinatedTargetMovesBothAxesTogether()
    {
        var shoe = scene.server.soccerShoe;
        Connect();
        shoe.SetNewCoordinatedTarget(8, 2);
        Seconds(0.5f);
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
