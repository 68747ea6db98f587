// The host's scenes, built in code as the scene files would hold them: the objects, their settings
// and the references and listeners that the editor wires.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Layer numbers; the components get them as bit masks, so layer 8 becomes 1 &lt;&lt; 8 = 256
    /// and layer 9 becomes 512.
    /// </summary>
    private const int InteractableLayer = 8;
    private const int SnapLayer = 9;

    public static void Splash()
    {
        new GameObject("SplashScreen", typeof(SplashScreen));
        MakeMusic();
    }

    // Parts sit on the interactable layer before a camera 6 units away; the floor is below the couch
    public static void Level(LevelEnum level)
    {
        // The couch is on layer 0, outside the interactable mask, and is kinematic so gravity
        // leaves it in place. A unit box scaled 4 by 1 by 1 at the origin spans y -0.5 to 0.5, so
        // parts placed at y 0.75 with height 0.5 rest on its top.
        Rigidbody couch = Box("Couch", Vector3.zero, new Vector3(4f, 1f, 1f), 0).gameObject.AddComponent<Rigidbody>();
        couch.isKinematic = true;
        // The floor's top is at -1.75 + 0.25 = -1.5, so a part at y -1.25 with height 0.5 rests
        // exactly on it.
        BoxCollider floor = Box("Floor", new Vector3(0f, -1.75f, 0f), new Vector3(20f, 0.5f, 20f), 0);
        floor.isTrigger = true;
        floor.tag = "Floor";

        // The MainCamera tag lets Camera.main find this camera, which Program's mouse command
        // relies on. It sits 6 units from the couch, the same as the orbit distance.
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0f, 0f, -6f);
        MouseOrbit orbit = camera.AddComponent<MouseOrbit>();
        orbit.target = couch.transform;
        orbit.distance = 6f;
        orbit.LerpCurve = Curve();
        // TwistObject starts disabled and is handed to the inspector as its ObjectControl.
        TwistObject twist = camera.AddComponent<TwistObject>();
        twist.TwistSpeed = 100f;
        twist.camera = camera.GetComponent<Camera>();
        twist.enabled = false;
        // As a child of the camera this point follows it, 2 units along the camera's own z axis.
        Transform view = new GameObject("InspectableLocation").transform;
        view.parent = camera.transform;
        view.localPosition = new Vector3(0f, 0f, 2f);

        // These panels are only named objects with no components of their own.
        foreach (string panel in new[] { "ControlsMainView", "ControlsInspectView", "ControlsZoomedView" })
        {
            new GameObject(panel);
        }

        // The spring joint and the audio source sit on the same object as MouseDragObject, which
        // gets them as DragJoint and PopSound.
        var drag = new GameObject("DragObject", typeof(SpringJoint), typeof(AudioSource));
        MouseDragObject dragControls = drag.AddComponent<MouseDragObject>();
        dragControls.DragJoint = drag.GetComponent<SpringJoint>();
        dragControls.PopSound = drag.GetComponent<AudioSource>();
        dragControls.CameraTransform = camera.transform;
        dragControls.InteractableLayer = 1 << InteractableLayer;
        dragControls.SnapLayer = 1 << SnapLayer;
        // Each Curve call makes a new curve, so no two components share one instance.
        dragControls.LerpCurve = Curve();

        ObjectInspector inspector = new GameObject("ObjectInspector").AddComponent<ObjectInspector>();
        inspector.InspectableLocation = view;
        inspector.ObjectControl = twist;
        inspector.LerpCurve = Curve();

        InteractionSystem system = new GameObject("InteractionSystem").AddComponent<InteractionSystem>();
        system.InteractableLayer = 1 << InteractableLayer;
        system.OrbitControls = orbit;
        system.DragControls = dragControls;
        system.InspectorControls = inspector;

        // The toggle's text lives on the button's own object. Its click listener is ToggleVisible,
        // which is what "click InstructionsToggle" calls.
        ShowInstructions instructions = new GameObject("Instructions", typeof(RectTransform)).AddComponent<ShowInstructions>();
        instructions.OffScreenPosition = new Vector3(0f, -400f, 0f);
        instructions.Curve = Curve();
        Button toggle = new GameObject("InstructionsToggle", typeof(TextMeshProUGUI)).AddComponent<Button>();
        instructions.ShowHideText = toggle.GetComponent<TextMeshProUGUI>();
        toggle.onClick.AddListener(instructions.ToggleVisible);

        new GameObject("GoalTracker").AddComponent<GoalTracker>().Level = level;
        var results = new GameObject("Results", typeof(TextMeshProUGUI));
        // Results starts inactive, so GameObject.Find cannot reach it until the Done button's
        // listener turns it on.
        results.AddComponent<SatisfactionLevel>().SatisfiedStrings = new[] { "Not satisfied", "A bit satisfied", "Satisfied", "Very satisfied" };
        results.SetActive(false);
        new GameObject("Done").AddComponent<Button>().onClick.AddListener(() => results.SetActive(true));
        MakeMusic();

        switch (level)
        {
            case LevelEnum.Cusions:
                Cusions(couch);
                break;
            case LevelEnum.ThrowPillows:
                for (int i = 1; i <= 2; i++)
                {
                    // The loop places the pillows at x -1 and x 1, on the couch top.
                    Interactable pillow = Part("ThrowPillow" + i, new Vector3(i * 2f - 3f, 0.75f, 0f), new Vector3(0.8f, 0.5f, 0.8f), true);
                    pillow.GoalNeedsFixed = true;
                    pillow.gameObject.AddComponent<ThrowPillowDetector>();
                }
                break;
            case LevelEnum.Tears:
                // The tears are parented to the torn cushion, at x -0.3 and 0.3. At z -0.55 they
                // sit just past the cushion's front face at -0.5.
                Interactable torn = Cushion("TornCushion", new Vector3(0f, 0.75f, 0f));
                torn.Inspectable = true;
                for (int i = 1; i <= 2; i++)
                {
                    GameObject tear = Fixable("Tear" + i, new Vector3(i * 0.6f - 0.9f, 0.75f, -0.55f), new Vector3(0.2f, 0.2f, 0.1f), torn.transform).gameObject;
                    // Each tear's RipFixable gets its own AudioSource as popSound.
                    tear.AddComponent<RipFixable>().popSound = tear.AddComponent<AudioSource>();
                }
                // The spring is a fixable with no parent, at the couch's right end.
                Fixable("Spring", new Vector3(1.5f, 0.75f, 0f), new Vector3(0.3f, 0.5f, 0.3f)).gameObject.AddComponent<SpringFixable>();
                break;
            case LevelEnum.Cactus:
                Part("Cactus", new Vector3(-1f, 0.9f, 0f), new Vector3(0.4f, 0.8f, 0.4f), true);
                Cushion("Cushion", new Vector3(1f, 0.75f, 0f));
                break;
            case LevelEnum.Ham:
                for (int i = 1; i <= 3; i++)
                {
                    // The three cushions go to x -1.2, 0 and 1.2 and are tagged "Cusion" as
                    // spelled. The two hams lie on the floor at x -0.6 and 0.6: height 0.3 at y
                    // -1.25 puts their bottom at -1.4, 0.1 above the floor's top.
                    Cushion("Cusion" + i, new Vector3(i * 1.2f - 2.4f, 0.75f, 0f)).tag = "Cusion";
                }
                for (int i = 1; i <= 2; i++)
                {
                    Part("Ham" + i, new Vector3(i * 1.2f - 1.8f, -1.25f, 0f), new Vector3(0.6f, 0.3f, 0.6f), true).tag = "Ham";
                }
                break;
            case LevelEnum.Bomb:
                Bomb(couch);
                break;
        }
    }

    // Three seat zones and an arm zone; a seated Disconnectable cushion, a loose one that bumps, a
    // rigid inspectable pillow with a jointed tassel, and a blanket with no body in the arm zone
    private static void Cusions(Rigidbody couch)
    {
        // The zone tags Seat, Back and Arm line up with the SnapTagName values given to cushions
        // (Seat) and to the blanket (Arm). Every zone gets the couch as its JointTarget.
        SnapTriggerZone seat = Zone("SeatZone1", "Seat", new Vector3(-1.2f, 0.75f, 0f), couch);
        Zone("SeatZone2", "Seat", new Vector3(0f, 0.75f, 0f), couch);
        Zone("BackZone", "Back", new Vector3(1.2f, 0.75f, 0f), couch);
        SnapTriggerZone arm = Zone("ArmZone", "Arm", new Vector3(2.5f, 0.25f, 0f), couch);
        // This cushion is placed exactly at SeatZone1's position and given that zone as
        // SnappedZone.
        Interactable seated = Cushion("Cushion1", seat.transform.position);
        seated.SnappedZone = seat;
        seated.Disconnectable = true;
        // The loose cushion rests on the floor, with a collision sound bounded by forces of 1 and
        // 20.
        Interactable loose = Cushion("Cushion2", new Vector3(-1.5f, -1.25f, 0f));
        PlaySoundOnCollide bump = loose.gameObject.AddComponent<PlaySoundOnCollide>();
        bump.SoundToPlay = loose.gameObject.AddComponent<AudioSource>();
        bump.MinForce = 1f;
        bump.MaxForce = 20f;
        Interactable pillow = Part("Pillow", new Vector3(1.5f, -1.25f, 0f), new Vector3(0.8f, 0.5f, 0.8f), true);
        pillow.Inspectable = true;
        Interactable tassel = Part("Tassel", new Vector3(1.8f, -1.1f, -0.5f), new Vector3(0.2f, 0.2f, 0.2f), true);
        // The fixed joint ties the tassel to the pillow's body.
        tassel.gameObject.AddComponent<FixedJoint>().connectedBody = pillow.GetComponent<Rigidbody>();
        // The blanket gets no Rigidbody and is placed at the arm zone, with that zone as its
        // SnappedZone.
        Interactable blanket = Part("Blanket", arm.transform.position, new Vector3(1f, 0.5f, 1f), false);
        blanket.Inspectable = true;
        blanket.SnapTagName = "Arm";
        blanket.SnappedZone = arm;
    }

    // The bomb sits jointed on the couch with four wires in front; zooming to it shows its start button
    private static void Bomb(Rigidbody couch)
    {
        // Height 0.8 at y 0.9 puts the bomb's bottom at 0.5, on the couch top, and the fixed joint
        // holds it to the couch.
        Interactable bomb = Part("Bomb", new Vector3(0f, 0.9f, 0f), new Vector3(1.2f, 0.8f, 0.6f), true);
        bomb.InteractableType = InteractableTypeEnum.CameraZoomToAble;
        bomb.gameObject.AddComponent<FixedJoint>().connectedBody = couch;
        bomb.InspectionCameraLocation = new GameObject("BombView").transform;
        bomb.InspectionCameraLocation.parent = bomb.transform;
        // As a child 2 units behind the bomb on local z, this point is the camera's zoom spot.
        bomb.InspectionCameraLocation.localPosition = new Vector3(0f, 0f, -2f);

        Bomb timer = bomb.gameObject.AddComponent<Bomb>();
        timer.TickSound = bomb.gameObject.AddComponent<AudioSource>();
        // The tick sound is started here, while the scene is built.
        timer.TickSound.Play();
        timer.TimerText = new GameObject("Timer").AddComponent<TextMeshProUGUI>();
        timer.InstructionText = new GameObject("BombInstructions").AddComponent<TextMeshProUGUI>();
        timer.InstructionText.gameObject.SetActive(false);
        var start = new GameObject("StartButton", typeof(Image), typeof(TextMeshProUGUI));
        timer.DisarmButton = start.AddComponent<Button>();
        timer.DisarmButton.onClick.AddListener(timer.StartDisarm);
        timer.startButtonImage = start.GetComponent<Image>();
        timer.startButtonText = start.GetComponent<TextMeshProUGUI>();
        timer.startButtonText.text = "Start";
        // The start button stays inactive until the bomb's OnZoom listener shows it, and OnUnZoom
        // hides it again. So "click StartButton" only finds it while zoomed.
        start.SetActive(false);
        bomb.OnZoom.AddListener(() => start.SetActive(true));
        bomb.OnUnZoom.AddListener(() => start.SetActive(false));

        timer.Wires = new Wire[4];
        for (int i = 0; i < timer.Wires.Length; i++)
        {
            // The wires share x 0.3 and z -0.35, just in front of the bomb's face at -0.3. Their
            // heights are 1.15 - i * 0.15, giving 1.15, 1.0, 0.85 and 0.7.
            Interactable fixable = Fixable("Wire" + (i + 1), new Vector3(0.3f, 1.15f - i * 0.15f, -0.35f), new Vector3(0.4f, 0.05f, 0.05f), bomb.transform);
            Wire wire = fixable.gameObject.AddComponent<Wire>();
            wire.WireRenderer = fixable.gameObject.AddComponent<MeshRenderer>();
            wire.WireCollision = fixable.GetComponent<BoxCollider>();
            // Each wire's collider starts disabled, and fixing the wire calls its CutWire.
            wire.WireCollision.enabled = false;
            wire.BombRef = timer;
            fixable.OnFix.AddListener(wire.CutWire);
            timer.Wires[i] = wire;
        }
    }

    private static void MakeMusic()
    {
        // Plays on awake
        new GameObject("Music", typeof(AudioSource), typeof(Music)).GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// A ramp from (0, 0) to (1, 1). With the eased curve in Math.cs, 0.5 maps to 0.5 and 0.25 to
    /// 0.0625 * 2.5 = 0.15625.
    /// </summary>
    private static AnimationCurve Curve()
    {
        return new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
    }

    /// <summary>
    /// The layer is set as the object is made. The parent is set before the position, so position
    /// is a world position even for a child.
    /// </summary>
    private static BoxCollider Box(string name, Vector3 position, Vector3 size, int layer, Transform parent = null)
    {
        var box = new GameObject(name, typeof(BoxCollider)) { layer = layer };
        box.transform.parent = parent;
        box.transform.position = position;
        box.transform.localScale = size;
        return box.GetComponent<BoxCollider>();
    }

    /// <summary>
    /// Every part is on the interactable layer with an Outline that starts disabled; only rigid
    /// parts get a Rigidbody.
    /// </summary>
    private static Interactable Part(string name, Vector3 position, Vector3 size, bool rigid, Transform parent = null)
    {
        GameObject part = Box(name, position, size, InteractableLayer, parent).gameObject;
        if (rigid)
        {
            part.AddComponent<Rigidbody>();
        }
        part.AddComponent<Outline>().enabled = false;
        Interactable interactable = part.AddComponent<Interactable>();
        interactable.LerpCurve = Curve();
        return interactable;
    }

    /// <summary>
    /// A cushion is a 1 by 0.5 by 1 rigid part that snaps to Seat zones and counts toward the goal
    /// once connected.
    /// </summary>
    private static Interactable Cushion(string name, Vector3 position)
    {
        Interactable cushion = Part(name, position, new Vector3(1f, 0.5f, 1f), true);
        cushion.SnapTagName = "Seat";
        cushion.GoalNeedsConnected = true;
        return cushion;
    }

    /// <summary>
    /// A fixable has no Rigidbody and counts toward the goal once fixed.
    /// </summary>
    private static Interactable Fixable(string name, Vector3 position, Vector3 size, Transform parent = null)
    {
        Interactable fixable = Part(name, position, size, false, parent);
        fixable.InteractableType = InteractableTypeEnum.Fixable;
        fixable.GoalNeedsFixed = true;
        return fixable;
    }

    private static SnapTriggerZone Zone(string name, string tag, Vector3 position, Rigidbody couch)
    {
        // A zone is cushion-sized and on the snap layer; being a trigger, it detects parts without
        // blocking them.
        BoxCollider box = Box(name, position, new Vector3(1f, 0.5f, 1f), SnapLayer);
        box.isTrigger = true;
        box.tag = tag;
        box.gameObject.AddComponent<MeshRenderer>();
        SnapTriggerZone zone = box.gameObject.AddComponent<SnapTriggerZone>();
        zone.JointTarget = couch;
        return zone;
    }
}
