/*
 * Drives the sorter scene through the byte commands its TCP server accepts, and calls trigger
 * handlers on its parts directly by message. Every request ends with kReadSensors, so the
 * four-byte reply shows the server has handled the bytes before it. Quality errors are counted
 * through a static dispatcher listener that the constructor adds and Dispose removes before the
 * base disposal. Candies are found by scanning the dispatcher's listeners for kOnMachineInit,
 * because each candy registers one there.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using ObviNo.EventManager;
using UnityEngine;
using Xunit;

public class SorterTests : SceneTest
{
    readonly SorterScene scene = new SorterScene();
    /// <summary>
    /// Counts kOnQualityError broadcasts during a single test.
    /// </summary>
    int qualityErrors;

    public SorterTests()
    {
        Dispatcher.AddListener(QualityChecker.kOnQualityError, CountQualityError);
    }

    public override void Dispose()
    {
        // The dispatcher is static; without this a disposed test would keep counting errors.
        Dispatcher.RemoveListener(QualityChecker.kOnQualityError, CountQualityError);
        base.Dispose();
    }

    void CountQualityError()
    {
        qualityErrors++;
    }

    /// <summary>
    /// These casts depend on the scene's device order: the generator is at 0 and the pusher at 1.
    /// </summary>
    CandyGenerator Generator { get { return (CandyGenerator)scene.server.outputDevices[0]; } }
    SolenoidPusher Pusher { get { return (SolenoidPusher)scene.server.outputDevices[1]; } }
    OrderChecker Order { get { return scene.server.orderChecker; } }

    byte[] Sensors(params byte[] before)
    {
        // The command bytes and the read go out in one write, and the 4-byte answer arrives only
        // after they are handled.
        return Ask(before.Concat(new[] { ServoArmServer.kReadSensors }).ToArray(), 4);
    }

    /// <summary> Inits the machine and waits until the new order is in. </summary>
    void Init()
    {
        Sensors(ServoArmServer.kInitMachine, 0);
        FrameLoop.Run(1);
        // Sensor byte 3 reads 255 once an order is in, and 0 while a filled order is being
        // replaced.
        RunUntil(() => Sensors()[3] == 255);
    }

    void Pin(byte pin, byte value)
    {
        Sensors(ServoArmServer.kWriteDigitalPin, pin, value);
        // Two frames give the pin change time to reach the devices.
        FrameLoop.Run(2);
    }

    /// <summary> A rising edge on the generator's pin; the candy is found as the listener its Start added. </summary>
    Candy Dispense()
    {
        // Driving the pin low first gives a rising edge even if it was already high.
        Pin(2, 0);
        Pin(2, 255);
        return Candies().Last();
    }

    static Candy[] Candies()
    {
        // Unity's bool conversion drops candies that are destroyed but still in the invocation
        // list.
        return DispatcherInternal.eventTable[ServoArmServer.kOnMachineInit].GetInvocationList()
            .Select(d => d.Target).OfType<Candy>().Where(c => c).ToArray();
    }

    static void Enter(Component trigger, Candy candy, string message = "OnTriggerEnter2D")
    {
        // SendMessage calls the named handler on the trigger's GameObject, without any physics
        // contact.
        trigger.gameObject.SendMessage(message, candy.GetComponent<Collider2D>());
        FrameLoop.Run(1);
    }

    [Fact]
    public void ServesOneClientAtATimeAndDropsAnIdleOrFailingOne()
    {
        // With a 300 ms timeout, an idle client is dropped quickly.
        scene.server.serverTimeoutMs = 300;
        var first = Connect();
        var second = new TcpClient("127.0.0.1", 8052).GetStream();
        Assert.Equal(4, Sensors().Length);
        // After its reply the first client sits idle past the timeout, and a read of 0 shows the
        // server closed it.
        Assert.Equal(0, first.Read(new byte[1], 0, 1));

        stream = second;
        Assert.Equal(4, Sensors().Length);
        stream.Write(new byte[] { ServoArmServer.kWriteServos, 9, 0 }, 0, 3);
        // Servo index 9 is out of range, and the server drops this client as well.
        Assert.Equal(0, stream.Read(new byte[1], 0, 1));

        Connect();
        Assert.Equal(4, Sensors().Length);
    }

    [Fact]
    public void InitKillsCandiesClearsErrorsAndResetsServosAndDevices()
    {
        Connect();
        Init();
        var candy = Dispense();
        var firstOrder = Order.currentOrder;
        Dispatcher.Broadcast(QualityChecker.kOnQualityError);
        // Moves servo 0 to its far end and raises pin 3, so the pusher moves before Init resets
        // it.
        Sensors(ServoArmServer.kWriteServos, 0, 255, ServoArmServer.kWriteDigitalPin, 3, 255);
        Seconds(2);

        Sensors(ServoArmServer.kInitMachine, 0);
        FrameLoop.Run(2);
        // A destroyed Unity object compares as false.
        Assert.False(candy);
        Assert.Equal((Color)scene.qualityChecker.okLight, scene.qualityChecker.qcLight.color);
        // Init puts every servo back at the midpoint, 0.5.
        Assert.All(scene.server.servos, servo => Assert.Equal(0.5f, servo.currentPosition));
        Assert.Equal(0f, Pusher.currentPosition);
        Assert.NotSame(firstOrder, Order.currentOrder);
        RunUntil(() => Sensors()[3] == 255);
    }

    [Fact]
    public void ReadSensorsAnswersColorSensorThenPositionSwitch()
    {
        Connect();
        Assert.Equal(new byte[4], Sensors());
        Init();
        var candy = Dispense();
        Enter(scene.colorSensor, candy);
        // The reply is the candy's red, green and blue as bytes, followed by 255.
        Assert.Equal(candy.rgbValues.Select(v => (byte)v).Concat(new byte[] { 255 }), Sensors());
    }

    [Fact]
    public void WriteServoTurnsTowardItsValueAtMoveSpeed()
    {
        Connect();
        var servo = scene.server.servos[1];
        Sensors(ServoArmServer.kWriteServos, 1, 255);
        Seconds(0.5f);
        // After 0.5 s the position has moved up from 0.5 by half of moveSpeed, so moveSpeed is a
        // change in position per second.
        Assert.Equal(0.5f + 0.5f * servo.moveSpeed, servo.currentPosition, 3);
        Seconds(2);
        Assert.Equal(1f, servo.currentPosition);
        Assert.Equal(servo.maxAngle, servo.transform.localEulerAngles.z);

        // Only the servo index is sent; the pause lets the server read it alone before the value
        // byte 0 completes the command.
        stream.Write(new[] { ServoArmServer.kWriteServos, (byte)1 }, 0, 2);
        Thread.Sleep(100);
        Sensors(0);
        Seconds(4);
        Assert.Equal(0f, servo.currentPosition);
    }

    [Fact]
    public void WritePinReachesEveryDeviceOnThatPin()
    {
        Connect();
        Init();
        int candies = Candies().Length;
        Pin(2, 255);
        // 200 is still high, so no second edge occurs: the count grows by one only.
        Pin(2, 200);
        Assert.Equal(candies + 1, Candies().Length);
        // Pin 2 does not move the pusher, which is driven by pin 3 below.
        Assert.Equal(0f, Pusher.currentPosition);

        Pin(3, 255);
        Seconds(4);
        Assert.Equal(Pusher.maxPosition, Pusher.childPusher.localPosition.y, 5);

        var filledOrder = Order.currentOrder;
        Pin(4, 255);
        // Pin 4 ends the order, and byte 3 drops to 0 until a new order is in.
        Assert.Equal(0, Sensors()[3]);
        RunUntil(() => Order.currentOrder != filledOrder);
    }

    [Fact]
    public void ReadOrderAnswersOneBytePerEntry()
    {
        Connect();
        Init();
        // kReadOrder answers with five bytes and no sensor read.
        var order = Ask(new[] { ServoArmServer.kReadOrder }, 5);
        Assert.Equal(Order.currentOrder.Select(n => (byte)n), order);
        Assert.All(order, n => Assert.InRange(n, 1, Order.orderMagnitude));
    }

    [Fact]
    public void GeneratorDispensesAPotentialColourOrTheErrorColourAtErrorRate()
    {
        Connect();
        Generator.errorRate = 0;
        var candy = Dispense();
        Assert.False(candy.isError);
        Assert.Contains(Generator.potentialColors, c => new[] { (int)c.r, c.g, c.b }.SequenceEqual(candy.rgbValues));
        // The renderer shows each colour channel as the byte value divided by 255.
        Assert.Equal(candy.rgbValues[0] / 255f, candy.GetComponent<SpriteRenderer>().color.r);

        Generator.errorRate = 1;
        candy = Dispense();
        Assert.True(candy.isError);
        // With an error rate of 1, every candy takes the error colour.
        Assert.Equal(new int[] { Generator.errorColor.r, Generator.errorColor.g, Generator.errorColor.b }, candy.rgbValues);
    }

    [Fact]
    public void ColorSensorShowsTheCandyUntilItLeavesOrDies()
    {
        Connect();
        var candy = Dispense();
        Enter(scene.colorSensor, candy);
        Assert.Equal(candy.rgbValues, scene.colorSensor.rgbSensors.Select(s => s.value));
        Enter(scene.colorSensor, Dispense(), "OnTriggerExit2D");
        // Another candy leaving does not clear the reading of the candy still inside.
        Assert.Equal(candy.rgbValues, scene.colorSensor.rgbSensors.Select(s => s.value));
        Enter(scene.colorSensor, candy, "OnTriggerExit2D");
        Assert.All(scene.colorSensor.rgbSensors, s => Assert.Equal(0, s.value));

        Enter(scene.colorSensor, candy);
        Sensors(ServoArmServer.kInitMachine, 0);
        FrameLoop.Run(2);
        // Init clears the sensor even while a candy is inside, since it kills the candies.
        Assert.All(scene.colorSensor.rgbSensors, s => Assert.Equal(0, s.value));
    }

    [Fact]
    public void CandyCheckerCountsItsColourFlagsAWrongOneAndDestroysThem()
    {
        Connect();
        Generator.errorRate = 0;
        var candy = Dispense();
        int index = Array.FindIndex(Generator.potentialColors, c => c.r == candy.rgbValues[0] && c.g == candy.rgbValues[1] && c.b == candy.rgbValues[2]);
        var checker = Order.colorCheckers[index];
        checker.gameObject.SendMessage("OnTriggerEnter2D", candy.GetComponent<Collider2D>());
        // The checker counts the candy and destroys it when the candy leaves, not when it enters.
        Enter(checker, candy, "OnTriggerExit2D");
        Assert.Equal(1, checker.correctCount);
        Assert.False(candy);

        var other = Order.colorCheckers[(index + 1) % 5];
        Generator.errorRate = 1;
        Enter(other, Dispense());
        // A candy in the error colour entering this checker shows up as a count of 100.
        Assert.Equal(100, other.correctCount);
    }

    [Fact]
    public void CompletedOrderIsComparedWithTheCounts()
    {
        Connect();
        Init();
        for (int i = 0; i < 5; i++)
            Order.colorCheckers[i].correctCount = Order.currentOrder[i];
        var filledOrder = Order.currentOrder;
        Pin(4, 255);
        RunUntil(() => Sensors()[3] == 255);
        Assert.Equal(0, qualityErrors);
        Assert.NotSame(filledOrder, Order.currentOrder);
        // Completing an order resets every checker's count to 0.
        Assert.All(Order.colorCheckers, c => Assert.Equal(0, c.correctCount));

        Pin(4, 0);
        // The counts are now 0, but order entries are at least 1, so all five mismatch and give
        // five errors.
        Pin(4, 255);
        RunUntil(() => Sensors()[3] == 255);
        Assert.Equal(5, qualityErrors);
    }

    [Fact]
    public void QualityLightBlinksAfterAnErrorAndIsSteadyAfterInit()
    {
        Connect();
        var light = scene.qualityChecker.qcLight;
        Dispatcher.Broadcast(QualityChecker.kOnQualityError);
        var reds = Enumerable.Range(0, 20).Select(frame => { FrameLoop.Run(1); return light.color.r; }).ToList();
        // A swing of more than 0.5 in red over 20 frames shows that the light blinks rather than
        // changing once.
        Assert.True(reds.Max() - reds.Min() > 0.5f);

        Sensors(ServoArmServer.kInitMachine, 0);
        FrameLoop.Run(2);
        Assert.Equal((Color)scene.qualityChecker.okLight, light.color);
    }

    [Fact]
    public void DisposalBinsFlagOnlyAMisplacedCandy()
    {
        Connect();
        Generator.errorRate = 0;
        var good = Dispense();
        Enter(scene.normalBin, good);
        Assert.False(good);
        Enter(scene.errorBin, Dispense());
        // Only the good candy that reached the error bin raised an error; the normal bin took its
        // good candy without one.
        Assert.Equal(1, qualityErrors);

        Generator.errorRate = 1;
        Enter(scene.errorBin, Dispense());
        Enter(scene.normalBin, Dispense());
        // The error candy in the error bin was accepted; the one in the normal bin added the
        // second error.
        Assert.Equal(2, qualityErrors);
    }

    [Fact]
    public void GravityFlipperTurnsACandysGravity()
    {
        Connect();
        var candy = Dispense();
        Enter(scene.gravityFlipper, candy);
        Assert.Equal(-1f, candy.GetComponent<Rigidbody2D>().gravityScale);
    }
}
