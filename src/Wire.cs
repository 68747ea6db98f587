/*
 * A wire that takes a colour and a correctness flag from Initialize. When cut, it reports to its
 * Bomb as correct or incorrect, then hides itself.
 */
using UnityEngine;

public class Wire : MonoBehaviour
{
    public MeshRenderer WireRenderer;
    public Collider WireCollision;
    public bool CorrectWire = false;
    public Bomb BombRef;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Initialize(Color col, bool correct)
    {
        // Reading material gives this renderer its own material instance, so other wires keep
        // their colours.
        WireRenderer.material.color = col;
        CorrectWire = correct;
    }

    public void ActivateWire(bool val = true) 
    {
        // This enables or disables the collider; with no argument it enables.
        WireCollision.enabled = val;
    }

    public void CutWire()
    {
        if(CorrectWire)
        {
            BombRef.CutCorrect();
        }
        else
        {
            BombRef.CutIncorrect();
        }
        // The wire is deactivated only after the bomb has been told, so it vanishes from the scene
        // once the cut is reported.
        gameObject.SetActive(false);
    }
}
