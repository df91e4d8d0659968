/*
 * Drives ArmScene through timed frames and checks where the servos settle, along with the labels
 * and boxes they produce.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ArmTests : SceneTest
{
    readonly ArmScene scene = new ArmScene();

    [Fact]
    public void InputSliderSendsItsValueLess90AndLabelsVolts()
    {
        Seconds(3);
        Assert.Equal(45f, scene.input.myServo.currentPosition);
        Assert.Equal("Servo 0: 3.75 Volts", scene.input.targetText.text);

        scene.input.invertVoltageRange = true;
        scene.input.mainSlider.value = 36;
        scene.input.UpdateSliderText();
        Seconds(3);
        Assert.Equal(54f, scene.input.myServo.currentPosition);
        Assert.Equal("Servo 0: 1 Volts", scene.input.targetText.text);
    }

    [Fact]
    public void TrackerShowsItsServosPositionEachFrame()
    {
        Seconds(0.2f);
        var servo = scene.tracker.myServo;
        float position = servo.currentPosition;
        Assert.InRange(position, -45f, 0f);
        // After one more frame, the label must equal the position that was read before that frame.
        FrameLoop.Run(1);
        Assert.Equal("Servo 1: " + position, scene.tracker.targetText.text);
        Seconds(3);
        Assert.Equal("Servo 1: -45", scene.tracker.targetText.text);
    }

    [Fact]
    public void PositionFeedbackShowsABoxPerServo()
    {
        var output = new StringWriter();
        var console = Console.Out;
        // In this host, GUI.Box writes to Console.Out, so the output is captured here. Console.Out
        // is restored in finally, even if the run throws.
        Console.SetOut(output);
        try
        {
            Seconds(3);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Servo 0 angle = 135", output.ToString());
        Assert.Contains("Servo 1 angle = 45", output.ToString());
    }
}
