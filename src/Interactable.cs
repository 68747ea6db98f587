/*
 * Holds the per-object state that player interaction and goal scoring read: hover highlight,
 * snap-zone attachment through a fixed joint, fix and touch flags, and zoom events. An object can
 * attach to a zone straight away through SnapObjectToSnapZone. It can also glide toward a zone
 * through StartHoverSnap, which freezes physics while LerpToPoint runs; EndHoverSnap then restores
 * physics. SnappedZone and ActiveJoint are the shared snap state, and BreakJoint and UnSnapObject
 * clear both and notify the zone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{
    // Interactable variables
    public bool Inspectable = false;
    public bool Hovered = false;

    // Type of interactable
    public InteractableTypeEnum InteractableType;

    // Physical interactable specific variables
    public Rigidbody ObjectRigidbody;
    public Collider ObjectCollider;

    public bool Disconnectable = false;
    /// <summary>
    /// GoalTracker's cushion rating counts objects with GoalNeedsConnected that currently hold
    /// ActiveJoint.
    /// </summary>
    public bool GoalNeedsConnected = false;
    public bool GoalNeedsDisconnected = false;
    

    // Inspection variables
    public Transform InspectionCameraLocation;

    // Visual variables
    public Outline OutlineControl;

    // SnapObject variables
    public string SnapTagName;
    public SnapTriggerZone SnappedZone;
    public Joint ActiveJoint; // The joint object that has been applied to snap the object to its snap zone

    // Crack level goal variables
    public bool GoalNeedsFixed = false;
    /// <summary>
    /// GoalNeedsFixed and Fixed are counted by GoalTracker's throw and tears ratings.
    /// </summary>
    public bool Fixed = false;

    // Cactus Level
    public UnityEvent OnFix;
    /// <summary>
    /// Read by GoalTracker's cactus rating, where true rates 0.
    /// </summary>
    public bool Touched = false;

    //Zoom Events
    public UnityEvent OnZoom;
    public UnityEvent OnUnZoom;


    /// <summary>
    /// Handle of the running LerpToPoint. Non-null means a glide is in progress and blocks starting
    /// another.
    /// </summary>
    private Coroutine _lerpCoroutine;

    public AnimationCurve LerpCurve;

    /// <summary>
    /// Guarantees the three events exist, so Fix, ZoomTo and UnZoom can invoke them without null
    /// checks.
    /// </summary>
    void Awake()
    {
        if (OnFix == null)
        {
            OnFix = new UnityEvent();
        }
        if (OnZoom == null)
        {
            OnZoom = new UnityEvent();
        }
        if (OnUnZoom == null)
        {
            OnUnZoom = new UnityEvent();
        }
            
    }
    // Start is called before the first frame update
    public void Start()
    {
        if (OutlineControl == null)
        {
            OutlineControl = GetComponent<Outline>();
        }

        // These lookups replace any inspector-assigned collider, rigidbody or joint with the
        // components on this object. A joint already present keeps the object counted as
        // connected.
        ObjectCollider = GetComponent<Collider>();
        ObjectRigidbody = GetComponent<Rigidbody>();
        ActiveJoint = GetComponent<Joint>();

        // An object assigned to a zone in the editor is attached when the scene starts.
        if (SnappedZone != null)
        {
            SnapObjectToSnapZone(SnappedZone);
        }

    }

    public void Hover()
    {
        Hovered = true;

        if (OutlineControl != null)
        {
            OutlineControl.enabled = true;
            // The outline is on, with an orange-yellow tint, only while hovered.
            OutlineControl.OutlineColor = new Color(1f, 187f / 255f, 0f);
        }
    }

    public void UnHover()
    {
        Hovered = false;

        if (OutlineControl != null)
        {
            OutlineControl.enabled = false;
        }
    }

    public void SnapObjectToSnapZone(SnapTriggerZone zone)
    {
        // Moves and joins the object only when it has a rigidbody and no joint yet, so repeat
        // calls do not stack joints. The zone is recorded and notified either way.
        if (ObjectRigidbody != null && ActiveJoint == null)
        {
            transform.position = zone.transform.position;
            transform.rotation = zone.transform.rotation;
            ActiveJoint = gameObject.AddComponent<FixedJoint>();
            ActiveJoint.connectedBody = zone.JointTarget;
        }

        SnappedZone = zone;

        SnappedZone.SnapObjectHere(this);
    }

    public void UnSnapObject()
    {
        if (SnappedZone != null)
        {
            SnappedZone.UnSnap();
            // Cleared before BreakJoint, so BreakJoint does not call the zone's UnSnap a second
            // time.
            SnappedZone = null;

            if (ActiveJoint != null)
            {
                BreakJoint();
            }   
        }
    }

    public void StartHoverSnap(SnapTriggerZone zone)
    {
        // A kinematic body and disabled collider keep physics from fighting the scripted motion
        // during the glide.
        ObjectRigidbody.isKinematic = true;
        ObjectCollider.enabled = false;

        // A second call while a glide runs is ignored rather than restarting it.
        if (_lerpCoroutine == null)
        {
            _lerpCoroutine = StartCoroutine(LerpToPoint(this.transform, zone.transform.position, zone.transform.rotation, 0.1f));
        }
    }

    public void EndHoverSnap()
    {
        if (_lerpCoroutine != null)
        {
            StopCoroutine(_lerpCoroutine);
            _lerpCoroutine = null;
        }

        ObjectRigidbody.isKinematic = false;
        ObjectCollider.enabled = true;
    }

    public void BreakJoint()
    {
        if (ActiveJoint != null)
        {
            Destroy(ActiveJoint);
            ActiveJoint = null;
        }

        if (SnappedZone != null)
        {
            SnappedZone.UnSnap();
            SnappedZone = null;
        }
    }

    public void Fix()
    {
        OnFix.Invoke();
    }

    public void ZoomTo()
    {
        OnZoom.Invoke();
    }

    public void UnZoom()
    {
        OnUnZoom.Invoke();
    }

    
    public IEnumerator LerpToPoint(Transform objectToMove, Vector3 targetLoc, Quaternion targetRot, float time)
    {
        Vector3 startPos = objectToMove.position;
        Quaternion startRot = objectToMove.rotation;

        float t = 0;

        while (t < time)
        {
            t += Time.deltaTime;

            // t / time can exceed 1 on the last frame, so the curve is sampled slightly past its
            // end. For example, time 0.1 with a 0.03 s frame reaches t 0.12.
            float curveT = LerpCurve.Evaluate(t / time);

            objectToMove.position = Vector3.Lerp(startPos, targetLoc, curveT);
            objectToMove.rotation = Quaternion.Slerp(startRot, targetRot, curveT);
            yield return null;
        }
        
        //to keep jerkiness to a min, set to target after while loop breaks
        objectToMove.position = Vector3.Lerp(startPos, targetLoc, 1.0f);
        objectToMove.rotation = Quaternion.Slerp(startRot, targetRot, 1.0f);
        // Cleared before EndHoverSnap so that it does not try to stop this coroutine, and physics
        // is restored once the glide finishes.
        _lerpCoroutine = null;
        EndHoverSnap();
    }



}
