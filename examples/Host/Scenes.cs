/*
 * The scenes, built in code as a Unity scene would hold them: GameObjects, their components and
 * the fields set on them. Each public field is a part that the tests reach.
 */
using System.Threading;
using CalviTor.Patch.Core.Client.Progresses;
using CalviTor.Patch.Core.Versioning;
using CalviTor.Patch.Utilities;
using CalviTor.Patch.Utilities.Serializing;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The candy sorter behind ServoArmServer. Servos: 0 the chute, 1 the sorting arm. Sensors: the
/// colour sensor's R, G and B, then the order's position switch. Pins: 2 the candy generator, 3 the
/// solenoid pusher, 4 the order checker.
/// </summary>
public class SorterScene
{
    /// <summary>
    /// The public fields hold the parts that the tests read or drive. All other wiring exists only
    /// in the components' own fields.
    /// </summary>
    public ServoArmServer server;
    public ColorSensor colorSensor;
    public QualityChecker qualityChecker;
    public ErrorChecker normalBin;
    public ErrorChecker errorBin;
    public GravityFlipper gravityFlipper;

    public SorterScene()
    {
        // The candy template comes from FrameLoop.Prefab, so it stays out of the scene and its
        // Candy behaviour never gets Start or Update. Instantiate makes a new object from it, with
        // a shallow copy of each component's fields, and that object does join the loop.
        var candy = FrameLoop.Prefab("Candy");
        candy.AddComponent<Candy>();
        candy.AddComponent<SpriteRenderer>();
        candy.AddComponent<Rigidbody2D>();
        candy.AddComponent<Collider2D>();

        var generator = new GameObject("Candy generator").AddComponent<CandyGenerator>();
        generator.pin = 2;
        generator.candyPrefab = candy;
        // There are five colours, the same count as the five candy checkers built below with
        // candyIndex 0 to 4.
        generator.potentialColors = new Color32[]
        {
            new Color32(255, 0, 0, 255), new Color32(0, 255, 0, 255), new Color32(0, 0, 255, 255),
            new Color32(255, 255, 0, 255), new Color32(255, 128, 0, 255),
        };
        // errorColor differs from all five entries above.
        generator.errorColor = new Color32(128, 0, 128, 255);

        var pusher = new GameObject("Solenoid").AddComponent<SolenoidPusher>();
        pusher.pin = 3;
        pusher.childPusher = new GameObject("Pusher").transform;

        var order = new GameObject("Order");
        var orderChecker = order.AddComponent<OrderChecker>();
        // The position switch shares the Order object with the OrderChecker. GetComponent returns
        // the first match, so this is the Sensor that GetComponent<Sensor> finds on that object.
        // The same instance is also the server's fourth sensor.
        var positionSwitch = order.AddComponent<Sensor>();
        orderChecker.pin = 4;
        orderChecker.orderMagnitude = 3;
        orderChecker.screenLeft = new Vector3(-10, 0, 0);
        orderChecker.screenRight = new Vector3(10, 0, 0);
        orderChecker.colorCheckers = new CandyChecker[5];
        for (int i = 0; i < 5; i++)
        {
            var checker = new GameObject("Candy checker " + i).AddComponent<CandyChecker>();
            checker.cGen = generator;
            checker.candyIndex = i;
            orderChecker.colorCheckers[i] = checker;
        }

        var colorSensorObject = new GameObject("Color sensor");
        colorSensor = colorSensorObject.AddComponent<ColorSensor>();
        // Three Sensors sit on one object, in R, G, B order. GetComponent<Sensor> on that object
        // would give only the first, so this array is how the colour sensor reaches all three. The
        // server lists these same instances first in its sensors.
        colorSensor.rgbSensors = new[] { colorSensorObject.AddComponent<Sensor>(), colorSensorObject.AddComponent<Sensor>(), colorSensorObject.AddComponent<Sensor>() };

        qualityChecker = new GameObject("Quality checker").AddComponent<QualityChecker>();
        qualityChecker.qcLight = new GameObject("Quality light").AddComponent<SpriteRenderer>();
        qualityChecker.okLight = new Color32(0, 255, 0, 255);
        qualityChecker.errorLight = new Color32(255, 0, 0, 255);

        normalBin = new GameObject("Normal bin").AddComponent<ErrorChecker>();
        errorBin = new GameObject("Error bin").AddComponent<ErrorChecker>();
        // Only the error bin sets isErrorDisposal; the normal bin keeps the field's default.
        errorBin.isErrorDisposal = true;
        gravityFlipper = new GameObject("Gravity flipper").AddComponent<GravityFlipper>();

        // Every field is set in this constructor, before Main calls FrameLoop.Run. Start only runs
        // from the loop's first frame, so each behaviour finds its wiring complete in Start.
        // Behaviours update in the order their GameObjects were made, so the server's Update comes
        // after the generator's, pusher's and checkers', and before the two servos' Updates.
        server = new GameObject("Server").AddComponent<ServoArmServer>();
        server.servos = new[] { new GameObject("Chute servo").AddComponent<ServoMover>(), new GameObject("Arm servo").AddComponent<ServoMover>() };
        server.sensors = new[] { colorSensor.rgbSensors[0], colorSensor.rgbSensors[1], colorSensor.rgbSensors[2], positionSwitch };
        // The device order follows the pins in the summary: index 0 is pin 2, index 1 is pin 3 and
        // index 2 is pin 4.
        server.outputDevices = new OutputDevice[] { generator, pusher, orderChecker };
        server.orderChecker = orderChecker;
    }
}

/// <summary> Two servos in degrees: one set from its slider, one whose text tracks it. </summary>
public class ArmScene
{
    public SliderArmAndTextUpdater input;
    public SliderArmAndTextUpdater tracker;

    public ArmScene()
    {
        // The input servo's slider starts at 135 and the tracker's at 45. The tests expect the
        // servos to settle at 45 and -45, each 90 below its slider value.
        input = Updater("Servo 0", 135, false);
        tracker = Updater("Servo 1", 45, true);
        // One PositionFeedback watches both servos, through the same ServoMover instances that the
        // updaters hold.
        new GameObject("Feedback").AddComponent<PositionFeedback>().armObjects = new[] { input.myServo, tracker.myServo };
    }

    static SliderArmAndTextUpdater Updater(string name, float sliderValue, bool isPositionTracker)
    {
        var servo = new GameObject(name).AddComponent<ServoMover>();
        servo.maxAngle = 1;
        servo.moveSpeed = 90;
        var updater = new GameObject(name + " slider").AddComponent<SliderArmAndTextUpdater>();
        updater.myServo = servo;
        updater.isPositionTracker = isPositionTracker;
        // The Slider and Text sit on the updater's own object, so GetComponent on that object
        // would also find them.
        updater.mainSlider = updater.gameObject.AddComponent<Slider>();
        updater.mainSlider.value = sliderValue;
        updater.targetText = updater.gameObject.AddComponent<Text>();
        updater.targetText.text = name + ": ";
        return updater;
    }
}

/// <summary> TCPTestServer with a ball that follows the joystick and a shoe that G0 moves. </summary>
public class SoccerScene
{
    public TCPTestServer server;

    public SoccerScene()
    {
        server = new GameObject("Server").AddComponent<TCPTestServer>();
        var ball = new GameObject("Ball");
        server.soccerBall = ball.AddComponent<PositionTracker>();
        ball.AddComponent<JoystickFollower>();
        var shoe = new GameObject("Shoe");
        server.soccerShoe = shoe.AddComponent<PositionTracker>();
        // Only the shoe is marked moveableObj and given a Rigidbody. In this host, MovePosition
        // sets the transform's position at once, with no physics.
        server.soccerShoe.moveableObj = true;
        server.soccerShoe.mb = shoe.AddComponent<Rigidbody>();
    }
}

/// <summary>
/// The patch utilities: actions queued on the launcher's Dispatcher from another thread run on the
/// next frame, and the last one quits.
/// </summary>
public class PatchScene
{
    public class Release
    {
        public IVersion Version;
    }

    public PatchScene()
    {
        var dispatcher = new GameObject("Launcher").AddComponent<CalviTor.Patch.Launcher.Scripts.Dispatcher>();
        // The thread only queues actions. It starts while the scene is being built, before Main
        // enters FrameLoop.Run.
        new Thread(() =>
        {
            dispatcher.Invoke(() =>
            {
                var serializer = new NewtonsoftSerializer();
                // This Version's ToString gives "1.2.3", so the second log line shows that text if
                // the round trip keeps the version.
                string json = serializer.Serialize(new Release { Version = new Version("1.2.3") });
                Debug.Log(json);
                Debug.Log("Read back version " + serializer.Deserialize<Release>(json).Version);
            });
            dispatcher.Invoke(() =>
            {
                var reporter = new ProgressReporter();
                reporter.ProgressChanged.AddListener(progress => Debug.Log("Progress reported"));
                // UpdateProgress has no members and the listener ignores its argument, so the
                // logged line carries no progress data.
                reporter.Report(new UpdateProgress());
            });
            dispatcher.Invoke(() => Debug.Log("Launched with -mode=test: " + ArgumentChecker.IsLaunchedWithCorrectParameter("-mode", "test")));
            // This is queued last, after the three actions above. Once Quit is set, Run ends after
            // that frame, and every behaviour gets OnApplicationQuit and then OnDestroy.
            dispatcher.Invoke(FrameLoop.Quit);
        }).Start();
    }
}
