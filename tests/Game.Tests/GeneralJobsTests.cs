/*
 * These tests drive the input, movement, spawning and AI scripts through EngineHost's simulated
 * engine: set the mouse, touch, key, axis or accelerometer state, call Step or RunSeconds, then
 * assert on what the scripts did. The processor stubs First, Second and Tilt append to the shared
 * static Seen list, and Ear components record the messages sent to their object, so most checks
 * compare ordered string logs. The constructor resets the engine, empties Seen and adds a scene
 * camera before every test. Helpers set private fields by reflection, build layered collider boxes
 * and play one mouse frame at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Input, movement, spawning and AI state jobs of the general-purpose scripts.
public class GeneralJobsTests
{
    /// <summary>
    /// Static because TouchController builds First and Second itself from a Type, so no list can be
    /// passed to them; the constructor clears it before each test.
    /// </summary>
    internal static readonly List<string> Seen = new List<string>();

    public GeneralJobsTests()
    {
        // Wipes engine state such as registered processors and log lines left by an earlier test,
        // so each test sees only what it sets up.
        EngineHost.Reset();
        Seen.Clear();
        new GameObject("Camera").AddComponent<Camera>();
    }

    // Records the messages the scripts send to an object.
    public class Ear : MonoBehaviour
    {
        /// <summary>
        /// Message names in arrival order; only the name is kept for touch messages, not the
        /// position.
        /// </summary>
        public List<string> got = new List<string>();
        void OnTouchEnter(Vector2 p) => got.Add("Enter");
        void OnTouchMoved(Vector2 p) => got.Add("Moved");
        void OnTap(Vector2 p) => got.Add("Tap");
        void OnTouchExit(Vector2 p) => got.Add("Exit");
        /// <summary>
        /// The vector is printed with float ToString, so a slider delta of (2, 0) reads "Scroll
        /// 2,0" in the assertions.
        /// </summary>
        void Scroll(Vector2 v) => got.Add("Scroll " + v.x + "," + v.y);
        void Release(Vector2 v) => got.Add("Release " + v.x + "," + v.y);
        void NewWave() => got.Add("NewWave");
        void Teleporting(bool on) => got.Add("Teleporting " + on);
        void AttackDone() => got.Add("AttackDone");
    }

    /// <summary>
    /// High-priority stub that logs the finger id, phase and the x of the delta the controller
    /// hands it; while block is set it stops the current touch from reaching later processors.
    /// </summary>
    public class First : TouchProcessor
    {
        /// <summary>
        /// Static because the controller owns the instance; the touch test sets it only around the
        /// release frame.
        /// </summary>
        public static bool block;
        public override bool ProcessTouch(int id, Vector2 p, Vector2 d, TouchPhase ph)
        {
            Seen.Add("first " + id + " " + ph + " " + d.x);
            if (block)
                TouchController.Block();
            return false;
        }
    }

    public class Second : TouchProcessor
    {
        public override bool ProcessTouch(int id, Vector2 p, Vector2 d, TouchPhase ph)
        {
            Seen.Add("second " + id + " " + ph);
            return false;
        }
    }

    /// <summary>
    /// Stub for the accelerometer interface (spelled as declared); the name prefix shows which
    /// registered processor got a reading.
    /// </summary>
    public class Tilt : IAccelerometerProcesor
    {
        public string name;
        public void Accelerate(Vector3 a) => Seen.Add(name + " " + a.x + "," + a.y + "," + a.z);
    }

    /// <summary>
    /// Empty state behaviours; AI finds them through the type names listed in behaviourNames.
    /// </summary>
    public class Patrol : StateRef { }
    public class Chase : StateRef { }

    /// <summary>
    /// Searches public and non-public instance fields so tests can fill serialized private fields;
    /// a wrong field name makes GetField return null and SetValue then throws
    /// NullReferenceException.
    /// </summary>
    internal static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
    }

    /// <summary>
    /// UnityEngine's Vector3 == is approximate, so float drift from frame stepping does not fail
    /// the check.
    /// </summary>
    internal static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, expected + " != " + actual);

    internal static T Make<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    /// <summary>
    /// The box is 10 wide around x, so boxes at 0 and 20 cover -5..5 and 15..25 and never overlap.
    /// </summary>
    private static Ear Box(string name, float x, int layer)
    {
        Ear ear = Make<Ear>(name);
        ear.gameObject.layer = layer;
        ear.transform.position = new Vector3(x, 0, 0);
        ear.gameObject.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        return ear;
    }

    // One frame with the left mouse button in the given state at (x, y).
    private static void Mouse(float x, float y, bool down)
    {
        // Position and button are set before Step so the scripts see both on that same frame.
        EngineHost.MousePosition = new Vector3(x, y, 0);
        EngineHost.MouseButtons[0] = down;
        EngineHost.Step();
    }

    [Fact]
    public void TouchControllerHandsTouchesToProcessorsInPriorityOrderUntilBlocked()
    {
        // Second gets the default priority, First gets priority 1; the log shows First running
        // first.
        TouchController.AddTouchProcessor(typeof(Second));
        TouchController.AddTouchProcessor(1, typeof(First));
        // Registering First twice still gives one "first" line per frame, so a duplicate type is
        // ignored.
        TouchController.AddTouchProcessor(1, typeof(First));
        // A type that is not a TouchProcessor is refused with a log line instead of being added.
        TouchController.AddTouchProcessor(typeof(string));
        Assert.Contains(EngineHost.Log, l => l.Contains("String is not a Subclass of TouchProcessor"));

        // The mouse reports finger id -1; the delta on Began is taken against the last mouse
        // position, here the origin, so d.x is 10, and the next frame gives 14 - 10 = 4.
        Mouse(10, 10, true);
        Mouse(14, 10, true);
        // Blocking during the release frame means Second never logs "Ended".
        First.block = true;
        Mouse(14, 10, false);
        First.block = false;
        Assert.Equal(new[] { "first -1 Began 10", "second -1 Began", "first -1 Moved 4", "second -1 Moved", "first -1 Ended 0" }, Seen);

        Seen.Clear();
        TouchController.RemoveTouchProcessor(typeof(Second));
        // On Android the controller reads EngineHost.Touches instead of the mouse.
        EngineHost.Platform = RuntimePlatform.Android;
        EngineHost.Touches.Add(new Touch { fingerId = 3, position = new Vector2(5, 5), phase = TouchPhase.Began });
        EngineHost.Step();
        // deltaPosition is never set on these touches, yet First logs 3 (8 - 5), so the controller
        // works out the delta from successive positions; Began gives 0.
        EngineHost.Touches[0] = new Touch { fingerId = 3, position = new Vector2(8, 5), phase = TouchPhase.Moved };
        EngineHost.Step();
        Assert.Equal(new[] { "first 3 Began 0", "first 3 Moved 3" }, Seen);
    }

    [Fact]
    public void ButtonTouchProcessorSendsTouchMessagesToButtonLayerColliders()
    {
        // Both A and B sit on the Button layer, 20 apart.
        Ear a = Box("A", 0, LayerMask.NameToLayer("Button"));
        Ear b = Box("B", 20, LayerMask.NameToLayer("Button"));
        // Plain overlaps B's x range but is on layer 0; it must hear nothing, showing only
        // Button-layer colliders are hit.
        Ear plain = Box("Plain", 20, 0);
        plain.transform.position = new Vector3(20, 0, -5);
        TouchController.AddTouchProcessor(typeof(ButtonTouchProcessor));

        // Trace: down on A gives Enter, the move to 2 gives Moved, the move to 20 still gives A a
        // Moved and B nothing, and the release over B gives A Exit and B Tap; the touch stays
        // bound to the button it began on and the tap goes to the collider under the release
        // point.
        Mouse(0, 0, true);
        Mouse(2, 0, true);
        Mouse(20, 0, true);
        Mouse(20, 0, false);
        Assert.Equal(new[] { "Enter", "Moved", "Moved", "Exit" }, a.got);
        Assert.Equal(new[] { "Tap" }, b.got);
        Assert.Empty(plain.got);
    }

    [Fact]
    public void ButtonTouchProcessorReleasesTheButtonOfACanceledTouch()
    {
        Ear a = Box("A", 0, LayerMask.NameToLayer("Button"));
        Ear b = Box("B", 20, LayerMask.NameToLayer("Button"));
        TouchController.AddTouchProcessor(typeof(ButtonTouchProcessor));
        EngineHost.Platform = RuntimePlatform.Android;
        // Each touch lasts one frame because the list is cleared after every Step; the same finger
        // id 3 is reused throughout.
        foreach (var (x, phase) in new[] { (0f, TouchPhase.Began), (0f, TouchPhase.Canceled), (20f, TouchPhase.Began) })
        {
            EngineHost.Touches.Add(new Touch { fingerId = 3, position = new Vector2(x, 0), phase = phase });
            EngineHost.Step();
            EngineHost.Touches.Clear();
        }
        // Cancel sends Exit to A with no Tap, and the reused finger then starts cleanly on B with
        // Enter.
        Assert.Equal(new[] { "Enter", "Exit" }, a.got);
        Assert.Equal(new[] { "Enter" }, b.got);
    }

    [Fact]
    public void SliderProcessorTurnsDragsOnSliderLayerIntoScrollAndRelease()
    {
        Ear slider = Box("Slider", 0, LayerMask.NameToLayer("Slider"));
        TouchController.AddTouchProcessor(typeof(SliderProcessor));

        // Began sends nothing; the move to 2 scrolls by 2; the move to 30 leaves the slider's box
        // and sends no Scroll, and the release then reports the 28 units that no Scroll carried.
        // The second drag scrolls (1, 1) on its move and so releases with 0,0.
        Mouse(0, 0, true);
        Mouse(2, 0, true);
        Mouse(30, 0, true);
        Mouse(30, 0, false);
        Mouse(0, 0, true);
        Mouse(1, 1, true);
        Mouse(1, 1, false);
        Assert.Equal(new[] { "Scroll 2,0", "Release 28,0", "Scroll 1,1", "Release 0,0" }, slider.got);
    }

    [Fact]
    public void AccelerometerControllerFeedsTiltToItsProcessorsUntilBlocked()
    {
        // one is added twice and still reports once per frame, so duplicates are ignored.
        Tilt one = new Tilt { name = "one" }, two = new Tilt { name = "two" };
        AccelerometerController.AddAccelerometerProcessor(one);
        AccelerometerController.AddAccelerometerProcessor(two);
        AccelerometerController.AddAccelerometerProcessor(one);
        // Off-device the axes stand in for tilt: Horizontal 0.5 and Vertical -1 come out doubled
        // as (1, -2, 0).
        EngineHost.Axes["Horizontal"] = 0.5f;
        EngineHost.Axes["Vertical"] = -1f;
        EngineHost.Step();
        // The blocked frame produces no line at all.
        AccelerometerController.Block();
        EngineHost.Step();
        AccelerometerController.UnBlock();
        AccelerometerController.RemoveAccelerometerProcessor(two);
        EngineHost.Platform = RuntimePlatform.Android;
        // Device reading (0.25, 0.5, 1) arrives as (-0.5, 0.25, 1): x takes minus y, y takes x, z
        // passes through.
        EngineHost.Acceleration = new Vector3(0.25f, 0.5f, 1f);
        EngineHost.Step();
        Assert.Equal(new[] { "one 1,-2,0", "two 1,-2,0", "one -0.5,0.25,1" }, Seen);
    }

    [Fact]
    public void VirtualJoystickGivesADirectionFromPointerEvents()
    {
        VirtualJoystick stick = Make<Image>("Stick").gameObject.AddComponent<VirtualJoystick>();
        // A corner pivot puts the rect's local origin at its lower left, which the expected
        // directions assume.
        stick.GetComponent<Image>().rectTransform.pivot = Vector2.zero;
        Image knob = Make<Image>("Knob");
        knob.transform.SetParent(stick.transform);
        // One frame so the joystick's start-up runs after the knob has been parented to it.
        EngineHost.Step();

        // The pointer's screen y feeds inputDir.z; the knob is moved along the same direction,
        // here to x 100/3.
        stick.OnPointerDown(new PointerEventData { position = new Vector2(100, 50) });
        Assert.Equal(new Vector3(1, 0, 0), stick.inputDir);
        Assert.Equal(new Vector2(100f / 3, 0), knob.rectTransform.anchoredPosition);
        // A far diagonal drag is clamped to unit length, 0.7071 on x and z.
        stick.OnDrag(new PointerEventData { position = new Vector2(250, 250) });
        Assert.Equal(new Vector3(0.70710677f, 0, 0.70710677f), stick.inputDir);
        stick.OnPointerUp(new PointerEventData());
        Assert.Equal(Vector3.zero, stick.inputDir);
        Assert.Equal(Vector2.zero, knob.rectTransform.anchoredPosition);
    }

    private static PlayerMovement Player(float speed)
    {
        // The CharacterController goes on before PlayerMovement so it is already there whenever
        // that script initialises.
        GameObject go = new GameObject("Player") { tag = "Player" };
        go.AddComponent<CharacterController>();
        PlayerMovement movement = go.AddComponent<PlayerMovement>();
        Set(movement, "speed", speed);
        return movement;
    }

    [Fact]
    public void PlayerMovementMovesFacingTheMoveOrWalksToAPoint()
    {
        PlayerMovement player = Player(3);
        EngineHost.Step();
        // One frame at speed 3 moves 0.1, so a frame lasts 1/30 s; the player also turns to face
        // +x.
        player.Move(new Vector3(1, 0, 0));
        Near(new Vector3(0.1f, 0, 0), player.transform.position);
        Near(Vector3.right, player.transform.rotation * Vector3.forward);

        // The target's y of 7 is dropped: after 0.5 s the player is at z 3 * 0.5 = 1.5 with y
        // still 0.
        player.MoveTo(new Vector3(0.1f, 7, 3));
        EngineHost.RunSeconds(0.5f);
        Near(new Vector3(0.1f, 0, 1.5f), player.transform.position);
        EngineHost.RunSeconds(2);
        // The walk stops within 0.5 of the target rather than exactly on it.
        Assert.True(Vector3.Distance(player.transform.position, new Vector3(0.1f, 0, 3)) <= 0.5f);

        // A move during a walk ends the walk.
        player.MoveTo(new Vector3(0.1f, 0, -3));
        player.Move(new Vector3(1, 0, 0));
        Vector3 after = player.transform.position;
        EngineHost.RunSeconds(1);
        Near(after, player.transform.position);
    }

    [Fact]
    public void PlayerInputDrivesMovementFromJoystickKeysTouchAndMouseUntilTeleporting()
    {
        PlayerMovement player = Player(3);
        PlayerInput input = player.gameObject.AddComponent<PlayerInput>();
        VirtualJoystick stick = Make<VirtualJoystick>();
        Set(input, "joystick", stick);
        GameObject ground = new GameObject("Ground");
        ground.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
        EngineHost.Step();

        // A joystick direction moves the player one frame's step, 0.1 along z.
        stick.inputDir = new Vector3(0, 0, 1);
        EngineHost.Step();
        stick.inputDir = Vector3.zero;
        Near(new Vector3(0, 0, 0.1f), player.transform.position);
        // D with Horizontal 1 moves 0.1 along x on top of the earlier z step.
        EngineHost.Keys.Add(KeyCode.D);
        EngineHost.Axes["Horizontal"] = 1;
        EngineHost.Step();
        EngineHost.Keys.Clear();
        Near(new Vector3(0.1f, 0, 0.1f), player.transform.position);

        // The ground box is 1 deep around z 0, so its near face is at z -0.5; the touch at screen
        // (6, 9) hits it there and the walk keeps y at 0, giving (6, 0, -0.5).
        EngineHost.Touches.Add(new Touch { position = new Vector2(6, 9), phase = TouchPhase.Began });
        EngineHost.Step();
        EngineHost.Touches.Clear();
        EngineHost.RunSeconds(3);
        Assert.True(Vector3.Distance(player.transform.position, new Vector3(6, 0, -0.5f)) <= 0.5f);
        // A mouse press and release does the same as a touch, walking to x -6.
        Mouse(-6, 0, true);
        Mouse(-6, 0, false);
        EngineHost.RunSeconds(5);
        Assert.True(Vector3.Distance(player.transform.position, new Vector3(-6, 0, -0.5f)) <= 0.5f);

        Vector3 before = player.transform.position;
        // Teleporting false switches input off, so keys and joystick no longer move the player.
        player.BroadcastMessage("Teleporting", false);
        EngineHost.Keys.Add(KeyCode.D);
        stick.inputDir = new Vector3(0, 0, 1);
        EngineHost.Step();
        Near(before, player.transform.position);
    }

    [Fact]
    public void WalkingIntoATeleportTriggerMovesThePlayerOntoTheNextGroundTile()
    {
        // The prefab tile has one trigger child 2 ahead on z; its 0.5-deep box spans z 1.75..2.25.
        EngineHost.RegisterPrefab("Ground", () =>
        {
            GameObject tile = new GameObject("Ground");
            GameObject north = new GameObject("North");
            north.transform.SetParent(tile.transform);
            north.transform.localPosition = new Vector3(0, 0, 2);
            north.AddComponent<TeleportTrigger>();
            BoxCollider box = north.AddComponent<BoxCollider>();
            box.size = new Vector3(4, 1, 0.5f);
            box.isTrigger = true;
            return tile;
        });
        GameObject prefab = Resources.Load<GameObject>("Ground");
        GameObject first = Object.Instantiate(prefab);
        PlayerMovement player = Player(30);
        Ear ear = player.gameObject.AddComponent<Ear>();
        Set(player.gameObject.AddComponent<PlayerTeleport>(), "ground", prefab);
        EngineHost.Step();

        // At speed 30 each frame moves 1 unit, so two moves put the player at z 2, inside the
        // trigger.
        player.Move(new Vector3(0, 0, 1));
        player.Move(new Vector3(0, 0, 1));
        EngineHost.RunSeconds(1);
        // Unity's overloaded == reports a destroyed object as null, so the old tile is gone.
        Assert.True(first == null);
        TeleportTrigger[] triggers = Object.FindObjectsOfType<TeleportTrigger>();
        Assert.Single(triggers);
        Assert.Equal(triggers[0].transform.parent, player.transform.parent);
        Assert.Equal(Vector3.zero, player.transform.parent.position);
        Near(new Vector3(0, 0, -1.35f), player.transform.position);
        // Input is turned off while the tile is swapped and back on afterwards.
        Assert.Equal(new[] { "Teleporting False", "Teleporting True" }, ear.got);
    }

    [Fact]
    public void FollowerFollowsOutsideItsDeadZones()
    {
        Transform target = new GameObject("Target").transform;
        FollowerBehaviour camera = Make<FollowerBehaviour>();
        camera.transform.position = new Vector3(0, 5, -10);
        camera.follow = target;
        camera.xDeadRadius = 2;
        camera.yDeadRadius = 1;
        // The first frame records the camera's offset from the target, (0, 5, -10).
        EngineHost.Step();

        // Inside both dead radii (1.5 < 2, 0.5 < 1) x and y stay, while z always follows: 4 - 10 =
        // -6.
        target.position = new Vector3(1.5f, 0.5f, 4);
        EngineHost.Step();
        Near(new Vector3(0, 5, -6), camera.transform.position);
        // Outside them the camera trails by the radius: x 5 - 2 = 3, y 5 + (3 - 1) = 7.
        target.position = new Vector3(5, 3, 4);
        EngineHost.Step();
        Near(new Vector3(3, 7, -6), camera.transform.position);
        // Coming back, the tracked point moves to within the radius of the target: x -1 + 2 = 1, y
        // -1 + 1 = 0 plus offset 5 gives 5, z 0 - 10 = -10.
        target.position = new Vector3(-1, -1, 0);
        EngineHost.Step();
        Near(new Vector3(1, 5, -10), camera.transform.position);
    }

    private static SpawnerBehaviour Spawner(float[] times, float[] rates, int prefabs)
    {
        EngineHost.RegisterPrefab("Enemy", () => new GameObject("Enemy"));
        SpawnerBehaviour spawner = Make<SpawnerBehaviour>();
        spawner.transform.position = new Vector3(5, 1, 0);
        spawner.spawnTimes = times;
        spawner.spawnRates = rates;
        // Every prefab slot holds the same Enemy transform.
        spawner.prefabs = Enumerable.Repeat(Resources.Load<GameObject>("Enemy").transform, prefabs).ToArray();
        return spawner;
    }

    [Fact]
    public void SpawnerSpawnsPrefabsInItsWindowFacingTheTargetAndFasterInAHorde()
    {
        // One window from 0 to 2 s with one spawn every 0.25 s gives three children after the
        // first second.
        SpawnerBehaviour spawner = Spawner(new float[] { 0, 2 }, new[] { 0.25f }, 1);
        spawner.spawnRadius = new Vector3(2, 0, 1);
        spawner.pointToFollow = new GameObject("Target");
        EngineHost.RunSeconds(1);
        Assert.Equal(3, spawner.transform.childCount);
        foreach (Transform enemy in spawner.transform)
        {
            Vector3 p = enemy.position;
            // spawnRadius (2, 0, 1) around (5, 1, 0) limits x to 3..7, z to -1..1 and keeps y at
            // 1.
            Assert.True(p.x >= 3 && p.x <= 7 && p.y == 1 && p.z >= -1 && p.z <= 1);
            // The target sits at the origin, so each spawn faces along minus its own normalised
            // position.
            Near(-p.normalized, enemy.rotation * Vector3.forward);
        }
        // The boost adds six spawns within 0.4 s; after two more seconds the count is 12.
        spawner.BoostSpawn(spawner.prefabs[0], 0.45f, 0.05f);
        EngineHost.RunSeconds(0.4f);
        Assert.Equal(9, spawner.transform.childCount);
        EngineHost.RunSeconds(2);
        Assert.Equal(12, spawner.transform.childCount);
    }

    [Fact]
    public void AWaveWithoutAPrefabAnnouncesANewWaveOnce()
    {
        // Named GameController because that object is the one that receives NewWave.
        Ear controller = Make<Ear>("GameController");
        SpawnerBehaviour spawner = Spawner(new float[] { 0, 1, 0.5f, 1 }, new[] { 0.25f, 0 }, 2);
        // The second wave has no prefab, which makes it announce a new wave instead of spawning.
        spawner.prefabs[1] = null;
        spawner.newWaveText = new GameObject("NewWaveText");
        Animation banner = spawner.newWaveText.AddComponent<Animation>();
        banner.AddClip(new AnimationClip { length = 3 }, "Show");
        EngineHost.RunSeconds(1.5f);
        Assert.Equal(new[] { "NewWave" }, controller.got);
        Assert.True(banner.IsPlaying("Show"));
        // All three children come from the first wave.
        Assert.Equal(3, spawner.transform.childCount);
    }

    [Fact]
    public void AIStateMachineEnablesOneStateChangesAndRevertsIt()
    {
        AI ai = Make<AI>();
        // stateNames and behaviourNames pair up by index, so "patrol" maps to the Patrol
        // component.
        ai.stateNames = new List<string> { "patrol", "chase" };
        ai.behaviourNames = new List<string> { "Patrol", "Chase" };
        ai.initialState = "patrol";
        Patrol patrol = ai.gameObject.AddComponent<Patrol>();
        Chase chase = ai.gameObject.AddComponent<Chase>();
        // broken has two lists of different length; the AI logs a wrong map.
        AI broken = Make<AI>();
        broken.stateNames = new List<string> { "patrol" };
        broken.behaviourNames = new List<string>();
        EngineHost.Step();
        // Only the initial state's behaviour is enabled, and it is given the AI as Owner.
        Assert.True(patrol.enabled && !chase.enabled && patrol.Owner == ai);
        Assert.Contains(EngineHost.Log, l => l.Contains("The behaviour map is wrong"));

        ai.ChangeState("chase");
        Assert.True(!patrol.enabled && chase.enabled && chase.Owner == ai);
        // Revert goes back to the previous state, and a second revert swaps again, so one level of
        // history is kept.
        ai.RevertState();
        Assert.True(patrol.enabled && !chase.enabled);
        ai.RevertState();
        Assert.True(!patrol.enabled && chase.enabled);
    }
}
