using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each task of the game, played through the example's scenes on typed input
public class GameTests
{
    /// <summary>
    /// Two clicks in a row with no wait between them, then half a second of waiting.
    /// </summary>
    private const string DoubleClick = "down 0,up 0,down 0,up 0,wait 0.5";

    [Fact]
    public void SplashClickLoadsLevelKeepsOneMusicAndEscapeQuits()
    {
        // The click must load build index 1 and remove SplashScreen, while the Music taken before
        // the click stays the only one and keeps playing.
        Program.Start(LevelEnum.Cusions);
        Music music = Get<Music>("Music");
        Type("down 0,up 0");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(GameObject.Find("SplashScreen"));
        Assert.Same(music, Assert.Single(Object.FindObjectsOfType<Music>()));
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
        Type("key Escape");
        Assert.True(Host.HasQuit);
    }

    [Fact]
    public void HoverOutlinesThePartUnderTheCursor()
    {
        Level(LevelEnum.Cusions, "mouse Cushion2");
        Interactable cushion = Get<Interactable>("Cushion2");
        Assert.True(cushion.Hovered && cushion.OutlineControl.enabled);
        Type("mouse 5 5");
        Assert.False(cushion.Hovered || cushion.OutlineControl.enabled);
    }

    [Fact]
    public void RightDragOrbitsTheCameraWithPitchClamped()
    {
        // The cursor starts mid-screen at 400 300, the right button is held, and the cursor moves
        // 100 pixels right; the checks expect a locked cursor, a yaw of 144 degrees and the camera
        // still 6 units from the origin.
        Level(LevelEnum.Cusions, "mouse 400 300,down 1,mouse 500 300");
        Transform camera = Camera.main.transform;
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(144f, camera.eulerAngles.y, 1);
        Assert.Equal(6f, camera.position.magnitude, 2);
        // Moving from y 300 to -100 is 400 pixels in one step, far more than the pitch allows, so
        // the x angle must stop at 80 degrees.
        Type("mouse 500 -100");
        Assert.Equal(80f, camera.eulerAngles.x, 1);
        Type("up 1");
        Assert.Equal(InteractionSystemStateEnum.Normal, Get<InteractionSystem>("InteractionSystem").InteractionState);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void LeftDragPullsASeatedCushionFreeAndRestoresItsBody()
    {
        // The left button is held for 0.1 seconds, then the cursor pulls toward 400 100 for
        // another 0.1; the cushion must have left both its joint and SeatZone1.
        Level(LevelEnum.Cusions, "mouse Cushion1,down 0,wait 0.1,mouse 400 100,wait 0.1");
        Interactable cushion = Get<Interactable>("Cushion1");
        Rigidbody body = cushion.ObjectRigidbody;
        Near(new Vector3(0f, -2.31f, 0f), cushion.transform.position);
        Assert.True(cushion.ActiveJoint == null && cushion.Touched);
        Assert.Null(Get<SnapTriggerZone>("SeatZone1").SnappedInteractable);
        Assert.True(body.freezeRotation && !body.useGravity && body.drag == 10f);
        // Releasing must undo all three drag settings on the body.
        Type("up 0");
        Assert.True(!body.freezeRotation && body.useGravity && body.drag == 0f);
    }

    [Fact]
    public void DraggedCushionSnapsIntoAFreeMatchingZone()
    {
        Level(LevelEnum.Cusions, "mouse Cushion2,down 0,wait 0.1");
        // Only SeatZone2, the free zone that matches the dragged cushion, shows its renderer; the
        // taken SeatZone1 and BackZone stay hidden.
        Assert.True(Get<MeshRenderer>("SeatZone2").enabled);
        Assert.False(Get<MeshRenderer>("SeatZone1").enabled || Get<MeshRenderer>("BackZone").enabled);
        Type("mouse SeatZone2,wait 0.2,up 0,wait 0.2");
        Interactable cushion = Get<Interactable>("Cushion2");
        SnapTriggerZone zone = Get<SnapTriggerZone>("SeatZone2");
        Near(zone.transform.position, cushion.transform.position);
        Assert.Same(zone.JointTarget, Assert.IsType<FixedJoint>(cushion.ActiveJoint).connectedBody);
        Assert.Same(cushion, zone.SnappedInteractable);
        Assert.True(Get<AudioSource>("DragObject").isPlaying);
        Assert.False(Get<MeshRenderer>("SeatZone2").enabled);
    }

    [Fact]
    public void TakenZoneAndOtherTagRefuseTheSnap()
    {
        // SeatZone1 already holds Cushion1, so hovering the dragged Cushion2 over it must leave
        // the body non-kinematic; BackZone is tried next and must refuse it as well.
        Level(LevelEnum.Cusions, "mouse Cushion2,down 0,wait 0.1,mouse SeatZone1,wait 0.2");
        Interactable cushion = Get<Interactable>("Cushion2");
        Assert.False(cushion.ObjectRigidbody.isKinematic);
        Type("mouse BackZone,wait 0.2,up 0,wait 0.1");
        Assert.True(cushion.ActiveJoint == null && cushion.SnappedZone == null);
        Assert.Same(Get<Interactable>("Cushion1"), Get<SnapTriggerZone>("SeatZone1").SnappedInteractable);
        Assert.Null(Get<SnapTriggerZone>("BackZone").SnappedInteractable);
        Assert.False(Get<AudioSource>("DragObject").isPlaying);
    }

    [Fact]
    public void DoubleClickInspectsTwistsAndRightClickPutsBack()
    {
        Level(LevelEnum.Cusions, "mouse Pillow");
        Transform pillow = Get<Transform>("Pillow");
        Vector3 home = pillow.position;
        // After the double click the pillow must sit on InspectableLocation, with the inspect
        // controls shown.
        Type(DoubleClick);
        Near(Get<Transform>("InspectableLocation").position, pillow.position);
        Assert.True(Get<Transform>("ControlsInspectView").gameObject.activeSelf);
        // A left drag from 700 550 to 750 550 is 50 pixels to the right, which must leave the
        // pillow at a yaw of 351.3 degrees.
        Type("mouse 700 550,down 0,mouse 750 550,up 0");
        Assert.Equal(351.3f, pillow.eulerAngles.y, 1);
        // A right click plus half a second of travel must bring the pillow home with its body no
        // longer kinematic.
        Type("down 1,up 1,wait 0.5");
        Near(home, pillow.position);
        Assert.False(pillow.GetComponent<Rigidbody>().isKinematic);
        Assert.True(Get<Transform>("ControlsMainView").gameObject.activeSelf);
        // Another part taken while the pillow is still on its way back
        Type("mouse Pillow," + DoubleClick + ",down 1,up 1,mouse Blanket," + DoubleClick);
        Near(home, pillow.position);
        Assert.False(pillow.GetComponent<Rigidbody>().isKinematic);
        Near(Get<Transform>("InspectableLocation").position, Get<Transform>("Blanket").position);
    }

    [Fact]
    public void InspectedPartFromAZoneStaysInViewThenSnapsBack()
    {
        // While the blanket is inspected, ArmZone must be empty; putting the blanket back must
        // snap it into that zone again, linked both ways.
        Level(LevelEnum.Cusions, "mouse Blanket," + DoubleClick);
        Interactable blanket = Get<Interactable>("Blanket");
        SnapTriggerZone zone = Get<SnapTriggerZone>("ArmZone");
        Near(Get<Transform>("InspectableLocation").position, blanket.transform.position);
        Assert.Null(zone.SnappedInteractable);
        Type("down 1,up 1,wait 0.5");
        Near(zone.transform.position, blanket.transform.position);
        Assert.Same(blanket, zone.SnappedInteractable);
        Assert.Same(zone, blanket.SnappedZone);
    }

    [Fact]
    public void WhileInspectingASubPartIsDraggedFreeAndATearIsFixed()
    {
        // In the inspect view the Tassel is dragged away from the Pillow; during the drag the
        // camera's TwistObject is off, and on release it comes back while the state stays
        // Inspecting.
        Level(LevelEnum.Cusions, "mouse Pillow," + DoubleClick + ",mouse Tassel,down 0,wait 0.1,mouse 600 100,wait 0.1");
        Interactable tassel = Get<Interactable>("Tassel");
        TwistObject twist = Get<TwistObject>("Main Camera");
        Assert.Null(tassel.ActiveJoint);
        Assert.False(twist.enabled);
        Assert.True(Vector3.Distance(tassel.transform.position, Get<Transform>("Pillow").position) > 0.5f);
        Type("up 0,wait 0.1");
        Assert.Equal(InteractionSystemStateEnum.Inspecting, Get<InteractionSystem>("InteractionSystem").InteractionState);
        Assert.True(twist.enabled);

        // The second half starts the Tears level inside the same test; clicking Tear2 during
        // inspection must fix it without leaving the inspect state.
        Level(LevelEnum.Tears, "mouse TornCushion," + DoubleClick + ",mouse Tear2,down 0,up 0");
        Assert.True(Get<Interactable>("Tear2").Fixed);
        Assert.Equal(InteractionSystemStateEnum.Inspecting, Get<InteractionSystem>("InteractionSystem").InteractionState);
    }

    [Fact]
    public void ClickZoomsToTheBombAndRightClickReturns()
    {
        // One click on the bomb and half a second must bring the camera to BombView and make
        // StartButton findable, which GameObject.Find only does for active objects.
        Level(LevelEnum.Bomb, "mouse Bomb,down 0,up 0,wait 0.5");
        Transform camera = Camera.main.transform;
        Near(Get<Transform>("BombView").position, camera.position);
        Assert.NotNull(GameObject.Find("StartButton"));
        Assert.True(Get<Transform>("ControlsZoomedView").gameObject.activeSelf);
        Type("down 1,up 1,wait 0.5");
        // Back at the start position (0, 0, -6), StartButton is inactive again, so Find gives
        // null.
        Near(new Vector3(0f, 0f, -6f), camera.position);
        Assert.Null(GameObject.Find("StartButton"));
        // Zoomed again while the camera is still on its way back
        Type("mouse Bomb,down 0,up 0,wait 0.5,down 1,up 1,wait 0.05,mouse Bomb,down 0,up 0,wait 0.5,down 1,up 1,wait 0.5");
        Near(new Vector3(0f, 0f, -6f), camera.position);
    }

    [Fact]
    public void ClickedTearComesOffOnce()
    {
        // Two clicks are sent, yet the tear must carry exactly one Rigidbody, so the second click
        // adds none.
        Level(LevelEnum.Tears, "mouse Tear1,down 0,up 0,down 0,up 0");
        Interactable tear = Get<Interactable>("Tear1");
        Assert.True(tear.Fixed);
        Assert.Null(tear.transform.parent);
        Assert.Single(tear.gameObject.GetComponents<Rigidbody>());
        Assert.True(tear.GetComponent<AudioSource>().isPlaying);
    }

    [Theory]
    [InlineData("wait 1.1", true, 0f)]
    [InlineData("wait 0.3,up 0", false, 0.5f)]
    public void HeldSpringIsFixedAndEarlyReleaseRestoresIt(string hold, bool isFixed, float height)
    {
        // The first 0.5 seconds of holding squash the spring to a y scale of 0.25. Waiting 1.1
        // more (1.6 held) must fix it at scale 0; releasing after 0.3 more (0.8 held) must leave
        // it unfixed and back at 0.5.
        Level(LevelEnum.Tears, "mouse Spring,down 0,wait 0.5");
        Transform spring = Get<Transform>("Spring");
        Assert.Equal(0.25f, spring.localScale.y, 1);
        Type(hold);
        Assert.Equal(isFixed, spring.GetComponent<Interactable>().Fixed);
        Assert.Equal(height, spring.localScale.y, 2);
    }

    [Fact]
    public void PillowOnTheFloorIsFixedUntilItLeaves()
    {
        // Dragging the pillow to screen point 313 170 must fix it, and moving it on to 313 365
        // must undo that.
        Level(LevelEnum.ThrowPillows, "mouse ThrowPillow1,down 0,wait 0.1,mouse 313 170,wait 0.1");
        Interactable pillow = Get<Interactable>("ThrowPillow1");
        Assert.True(pillow.Fixed);
        Type("mouse 313 365,wait 0.1");
        Assert.False(pillow.Fixed);
    }

    [Theory]
    [InlineData(10, true)]
    [InlineData(1, false)]
    [InlineData(90, false)]
    public void BumpPlaysOnlyBetweenMinAndMaxForce(int pixelsPerFrame, bool plays)
    {
        Level(LevelEnum.Cusions, "mouse Cushion2,down 0,wait 0.1");
        // The cursor falls from y 192 in steps of pixelsPerFrame: 10 gives six moves to 202
        // through 252, 1 gives 58 moves to 193 through 250, and 90 gives one move to 282.
        for (int y = 192; y < 250; y += pixelsPerFrame)
        {
            Type("mouse 270 " + (y + pixelsPerFrame));
        }
        // Only the middle speed may play the bump sound: the hit must be above the minimum force
        // and below the maximum.
        Assert.Equal(plays, Get<PlaySoundOnCollide>("Cushion2").SoundToPlay.isPlaying);
    }

    [Fact]
    public void DoneOpensTheRatingOfTheLevel()
    {
        // Pressing Done in the Cactus level must write the rating into Results.
        Level(LevelEnum.Cactus, "click Done");
        Assert.Equal("Very satisfied", Get<TextMeshProUGUI>("Results").text);
    }

    [Fact]
    public void BombIsArmedAndDisarmedByTheRightCut()
    {
        Level(LevelEnum.Bomb);
        Bomb bomb = Get<Bomb>("Bomb");
        Assert.Equal("09:59", bomb.TimerText.text);
        // Assert.Single over indices 0 to 3 checks that exactly one wire starts green and returns
        // that wire's index; every other wire must be red.
        int green = Assert.Single(Enumerable.Range(0, 4), i => bomb.Wires[i].WireRenderer.material.color.Equals(Color.green));
        Assert.All(bomb.Wires.Where((w, i) => i != green), w => Assert.Equal(Color.red, w.WireRenderer.material.color));
        // Zooming in shows StartButton, and clicking it arms the bomb: the instructions appear,
        // the button becomes a green Disarm, and every wire becomes cuttable.
        Type("mouse Bomb,down 0,up 0,wait 0.5,click StartButton");
        Assert.Contains("cut the wire directly below the green wire", bomb.InstructionText.text);
        Assert.True(bomb.InstructionText.gameObject.activeSelf);
        Assert.Equal("Disarm", bomb.startButtonText.text);
        Assert.Equal(Color.green, bomb.startButtonImage.color);
        Assert.All(bomb.Wires, w => Assert.True(w.WireCollision.enabled));
        Type("wait 1");
        Assert.Equal("00:19", bomb.TimerText.text);
        // Wire names count from 1, so Wire(green + 2) is the wire at index green + 1, the one
        // below the green wire; for example, green 1 gives Wire3 and Wires[2].
        Type("down 1,up 1,wait 0.5,mouse Wire" + (green + 2) + ",down 0,up 0,mouse Bomb,down 0,up 0,wait 0.5,click StartButton");
        Assert.False(bomb.Wires[green + 1].gameObject.activeSelf);
        Assert.Equal("You did it!", bomb.InstructionText.text);
        Assert.True(bomb.Disarmed);
        Assert.False(bomb.TickSound.isPlaying);
    }

    [Theory]
    [InlineData("wrong cut")]
    [InlineData("timeout")]
    [InlineData("inspector")]
    public void BombExplodesOnAWrongCutATimeoutOrByHand(string how)
    {
        Level(LevelEnum.Bomb, "mouse Bomb,down 0,up 0,wait 0.5");
        Bomb bomb = Get<Bomb>("Bomb");
        int green = bomb.Wires.ToList().FindIndex(w => w.WireRenderer.material.color.Equals(Color.green));
        // Here Wire(green + 1) is the green wire itself, at index green, so cutting it is the
        // wrong cut.
        string cutGreen = "click StartButton,down 1,up 1,wait 0.5,mouse Wire" + (green + 1) + ",down 0,up 0,mouse Bomb,down 0,up 0,wait 0.5,click StartButton";
        // The timeout case waits 21 seconds after arming, past the 00:19 shown one second in; the
        // third case types an inspector line naming Explode.
        Type(how == "wrong cut" ? cutGreen : how == "timeout" ? "click StartButton,wait 21" : "inspector Explode");
        Assert.Equal("NOOOOOO", bomb.InstructionText.text);
        Assert.False(bomb.Disarmed);
        // In every case all FixedJoints must be gone; 1.5 seconds later the bomb must be above y 1
        // with the timer text unchanged.
        Assert.Empty(Object.FindObjectsOfType<FixedJoint>());
        string shown = bomb.TimerText.text;
        Type("wait 1.5");
        Assert.True(bomb.transform.position.y > 1f);
        Assert.Equal(shown, bomb.TimerText.text);
    }

    [Fact]
    public void ToggleSlidesTheInstructionsAlongTheCurve()
    {
        Level(LevelEnum.Cusions);
        RectTransform panel = Get<RectTransform>("Instructions");
        TextMeshProUGUI label = Get<TextMeshProUGUI>("InstructionsToggle");
        Assert.Equal("^^ Click to Hide ^^", label.text);
        // At 0.2 seconds into the slide the panel is between its ends; by 0.6 it sits at -400 and
        // the label reads Show; a second toggle brings it back to 0.
        Type("click InstructionsToggle,wait 0.2");
        Assert.InRange(panel.anchoredPosition.y, -399f, -1f);
        Type("wait 0.4");
        Assert.Equal(-400f, panel.anchoredPosition.y);
        Assert.Equal("   Click to Show   ", label.text);
        Type("click InstructionsToggle,wait 0.6");
        Assert.Equal(0f, panel.anchoredPosition.y);
        Assert.Equal("^^ Click to Hide ^^", label.text);
    }

    [Fact]
    public void TweenMovesAlongTheCurveAndEndsOnTheTarget()
    {
        // The panel is built by hand on a fresh host, without Program.Start, so only the tween
        // helper drives it.
        Host.Reset();
        var panel = new GameObject("Panel", typeof(RectTransform));
        RectTransform rect = panel.GetComponent<RectTransform>();
        var curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        panel.AddComponent<RectTransformTweenHelper>().StartCoroutine(RectTransformTweenHelper.TweenToTarget(rect, new Vector3(100f, 50f, 0f), 0.5f, curve));
        // Fifteen steps at Time.deltaTime of 1/60 s make 0.25 s, half of the 0.5 s tween; the
        // straight curve from (0,0) to (1,1) maps that to half the way, 50 of 100.
        for (int i = 0; i < 15; i++)
        {
            Host.Step();
        }
        Assert.Equal(50f, rect.anchoredPosition.x, 1);
        // Twenty more steps reach 35 frames, about 0.58 s, past the end of the tween, so the
        // position must equal the target exactly.
        for (int i = 0; i < 20; i++)
        {
            Host.Step();
        }
        Assert.Equal(100f, rect.anchoredPosition.x);
        Assert.Equal(50f, rect.anchoredPosition.y);
    }

    // Starts at the splash, clicks into the level, then types the lines
    private static void Level(LevelEnum level, string lines = "")
    {
        Program.Start(level);
        Type("down 0,up 0," + lines);
    }

    private static void Type(string lines)
    {
        // Each comma-separated item is one input line for Program.Command, such as down 0, wait
        // 0.5 or mouse Cushion2, run in order.
        foreach (string line in lines.Split(','))
        {
            Program.Command(line);
        }
    }

    private static T Get<T>(string name)
    {
        // First throws when no object has the name; a found object without a T gives default.
        return Host.AllObjects.First(o => o.name == name).GetComponent<T>();
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // Positions count as equal within 0.02 units, and a failure message shows both positions.
        Assert.True(Vector3.Distance(expected, actual) < 0.02f, $"expected {expected}, was {actual}");
    }
}
