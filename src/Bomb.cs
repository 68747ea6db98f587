using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

/// <summary>
/// Counts down from _minutes:_seconds and colours the wires for one scenario. The first StartDisarm
/// call begins the disarm phase; the second decides between disarmed and exploding.
/// </summary>
public class Bomb : MonoBehaviour
{
    public int _seconds = 0;
    public int _minutes = 10;
    public bool Disarmed = false;
    public bool Disarming = false;

    public TextMeshProUGUI TimerText;
    public Button DisarmButton;
    public TextMeshProUGUI InstructionText;

    public AudioSource TickSound;

    public Wire[] Wires;

    public string[] ScenarioInstructionStrings;

    public int randomWire;

    public int CorrectWireCutCount = 1;
    public int NumCorrectWiresCut = 0;

    public float ExplosionForce = 500f;

    public TextMeshProUGUI startButtonText;
    public Image startButtonImage;

    // Start is called before the first frame update
    void Start()
    {
        // The countdown starts at 10:00. StartDisarm later cuts it to 0:20 while this same
        // coroutine keeps running, because TickDown reads the fields on every tick.
        StartCoroutine(TickDown());
        InitializeScenario();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InitializeScenario()
    {
        // either: 
        // - all red wires, cut wire 1, 2, 3, or 4
        // - some red wires, some blue wires, cut green wire
        // - some red wires, no blue wires, cut red wire above/below green wire

        int i = 2;

        // The max is exclusive, so this is 0 to Wires.Length-1. It is kept as a field because
        // StartDisarm shows it to the player as a wire number.
        randomWire = Random.Range(0, Wires.Length);

        print(i);

        if (i is 0)
        {
            // scenario 1: all red wires, cut fixed wire (randomized)
            for (int x = 0; x < Wires.Length; x++)
            {
                if (x == randomWire)
                {
                    Wires[x].Initialize(Color.red, true);
                }
                else
                {
                    Wires[x].Initialize(Color.red, false);
                }
            }
        }
        else if (i is 1)
        {
            // scenario 2: some red wires, some blue wires, cut green wire

            bool blueChosen = false;

            int r = Random.Range(0, Wires.Length);
            for (int x = 0; x < Wires.Length; x++)
            {
                if (x == r) // choose wire colored green to cut
                {
                    Wires[x].Initialize(Color.green, true);
                }
                else if (Random.Range(0, 2) == 0) // choose wire colored red
                {
                    Wires[x].Initialize(Color.red, false);
                }
                else
                { // choose wire colored blue
                    Wires[x].Initialize(Color.blue, false);
                    blueChosen = true;
                }
            }

            // If every non-green wire came out red, one other wire is forced blue so the "some
            // wires are blue" rule applies. This needs at least two wires; with one, no other
            // index exists and the loop below never ends.
            if (!blueChosen) // if none of the wires are blue -> scenario 3 can make more sense
            {
                int q = r;
                while (q == r)
                {
                    q = Random.Range(0, Wires.Length);
                }

                Wires[q].Initialize(Color.blue, false);
            }
        }
        else if (i is 2)
        {
            // scenario 3, some red wires, cusing red wire above/below green wire

            int r = Random.Range(0, Wires.Length - 1);

            // r stops one short of the last index, so r+1 is always a valid wire: green sits at r
            // and the wire just after it must be cut. With 4 wires, r is 0–2 and the cut wire is
            // 1–3.
            for (int x = 0; x < Wires.Length; x++)
            {
                bool CutWire = false;

                // Only the wire at r+1 is marked to cut, giving exactly one correct wire to match
                // CorrectWireCutCount = 1.
                if (x == r + 1)
                {
                    CutWire = true;
                }

                if (x == r) // place green wire
                {
                    Wires[x].Initialize(Color.green, false);
                }
                else // place red wire that may or may not need to be cut
                {
                    Wires[x].Initialize(Color.red, CutWire);
                }
            }
        }
    }

    public void StartDisarm()
    {
        if (!Disarming) // Debounce trigger with bool
        {
            // preemptive set text of instructions
            InstructionText.text = "Click Start to start \n\n";
            // +1 turns the 0-based index into the wire number the player sees: index 2 shows as
            // "wire number 3".
            InstructionText.text += "If all wires are red, cut wire number " + (randomWire + 1) + "\n\n";
            InstructionText.text += "If some wires are blue, cut the green wire \n\n";
            InstructionText.text += "Otherwise, cut the wire directly below the green wire \n\n";
            InstructionText.text += "Click Disarm when done";

            // change color of button to indicate it should be start button
            startButtonImage.color = Color.green;
            startButtonText.text = "Disarm";


            // must be first so trigger colliders can activate for cut wires
            for (int i = 0; i < Wires.Length; i++)
            {
                Wires[i].ActivateWire(true);
            }

            // This leaves 20 seconds to cut. TickDown picks up the new values on its next tick.
            _seconds = 20;
            _minutes = 00;

            InstructionText.gameObject.SetActive(true);

            Disarming = true;
        }
        else if (Disarming)
        {
            Disarming = false;
            for (int i = 0; i < Wires.Length; i++)
            {
                Wires[i].ActivateWire(false);
            }

            // Only the number of correct cuts decides. Cutting no correct wire also ends in an
            // explosion.
            if (CorrectWireCutCount == NumCorrectWiresCut)
            {
                InstructionText.text = "You did it!";

                Disarmed = true;

                TickSound.Stop();
            }
            else
            {
                BombExplode();
            }
        }
    }

    public IEnumerator TickDown()
    {
        // The loop stops at 0:00. Setting Disarmed also breaks out, and then no explosion follows;
        // an explosion before then stops it.
        while ((_minutes > 0) || (_minutes == 0 && _seconds > 0))
        {
            if (Disarmed)
            {
                break;
            }

            _seconds--;

            // Borrow a minute when the seconds underflow, so 1:00 becomes 0:59.
            if (_seconds < 0)
            {
                _minutes--;
                _seconds = 59;
            }

            TimerText.text = "0" + _minutes + ":" + _seconds.ToString("00");
            yield return new WaitForSeconds(1);
        }

        if (!Disarmed)
        {
            BombExplode();
        }
    }

    /// <summary>
    /// Adds an inspector button to set off the explosion by hand.
    /// </summary>
    [Button("Explode")]
    public void BombExplode()
    {
        InstructionText.text = "NOOOOOO";

        // The countdown ends with the explosion, so it cannot go off again at 0:00.
        StopAllCoroutines();
        Disarming = false;

        for (int i = 0; i < Wires.Length; i++)
        {
            Wires[i].ActivateWire(false);
        }

        // explode
        FixedJoint[] jnts = FindObjectsOfType<FixedJoint>();
        // Every FixedJoint in the scene is destroyed, so all snapped objects come loose, not only
        // the bomb.
        for (int i = 0; i < jnts.Length; i++)
        {
            Destroy(jnts[i]);
            
        }
        // Every rigidbody within 10 units of the world origin is pushed away from it.
        Rigidbody[] objects = FindObjectsOfType<Rigidbody>();
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].AddExplosionForce(ExplosionForce, Vector3.zero, 10);
        }
    }

    public void CutCorrect()
    {
        print("yeah!");
        // This count is compared with CorrectWireCutCount when Disarm is pressed.
        NumCorrectWiresCut++;
    }

    public void CutIncorrect()
    {
        print("AHHHH");
    }
}
