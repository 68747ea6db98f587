using UnityEngine;

public class SnapTriggerZone : MonoBehaviour
{
    public Interactable SnappedInteractable;
    public Rigidbody JointTarget;
    private MeshRenderer _renderer;

    // Start is called before the first frame update
    void Start()
    {
        _renderer = GetComponent<MeshRenderer>();
        _renderer.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Allows a snap only if this zone is empty, the part is not already in a zone, and the tags
    /// match.
    /// </summary>
    public bool CanSnap(Interactable toSnap)
    {
        // if we're empty and theyre not snapping to the same 
        // snapzone as someone else, then snap so;
        if (SnappedInteractable == null && toSnap.SnappedZone == null && gameObject.tag == toSnap.SnapTagName)
        {
            return true;
        }
        return false;
    }

    public void SnapObjectHere(Interactable snappedObject)
    {
        // Places the part at the zone's exact pose. It does not set the part's SnappedZone.
        snappedObject.transform.position = transform.position;
        snappedObject.transform.rotation = transform.rotation;
        SnappedInteractable = snappedObject;
    }

    public void UnSnap()
    {
        SnappedInteractable = null;
    }

    public void ShowSnappable()
    {
        _renderer.enabled = true;
    }

    public void HideSnappable()
    {
        _renderer.enabled = false;
    }
}
