/*
 * Lifts an Interactable out of the scene for close inspection and puts it back. InspectObject
 * saves the object's pose and takes it out of any snap zone. It then freezes its physics, hands it
 * to the TwistObject control, and tweens it to InspectableLocation with its rotation kept.
 * StopInspectObject tweens it back, restores physics at the end and, through OnTweenFinish,
 * re-snaps it to the saved zone. PauseInspect and ResumeInspect only toggle the TwistObject
 * control.
 */
using System.Collections;
using UnityEngine;

public class ObjectInspector : MonoBehaviour
{
    public bool Activated = false;
    private Vector3 _savedLocation;
    private Quaternion _savedOrientation;
    private SnapTriggerZone _savedSnapZone;
    public float ZoomTime = 0.25f;
    private Coroutine _zoomCoroutine;
    public AnimationCurve LerpCurve;

    private Interactable _objectToInspect;

    public Transform InspectableLocation;
    public TwistObject ObjectControl;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void InspectObject(Interactable inspectable)
    {
        // A return still running is finished at once, so the previous part is put back before
        // the next one is taken.
        if (_zoomCoroutine != null)
        {
            StopCoroutine(_zoomCoroutine);
            StartCoroutine(BringObjectToView(_savedLocation, _savedOrientation, 0f, true));
        }
        // Set only after the instant return above, so that return's OnTweenFinish still sees
        // Activated false and re-snaps the previous object.
        Activated = true;
        _savedLocation = inspectable.transform.position;
        _savedOrientation = inspectable.transform.rotation;
        // Only a snapped object records a zone here, and OnTweenFinish clears it after
        // re-snapping.
        if (inspectable.SnappedZone != null)
        {
            _savedSnapZone = inspectable.SnappedZone;
            inspectable.UnSnapObject();
        }
        _objectToInspect = inspectable;
        // Physics is frozen only for objects with a rigidbody, so the tween alone moves them.
        // ObjectCollider must be set for such objects.
        if (_objectToInspect.ObjectRigidbody != null)
        {
            _objectToInspect.ObjectRigidbody.isKinematic = true;
            _objectToInspect.ObjectCollider.enabled = false;
        }
        ObjectControl.focused = _objectToInspect.gameObject;
        ObjectControl.enabled = true;
        _zoomCoroutine = StartCoroutine(BringObjectToView(InspectableLocation.position, _objectToInspect.transform.rotation, ZoomTime));
    }

    public void PauseInspect()
    {
        ObjectControl.enabled = false;
    }

    public void ResumeInspect()
    {
        ObjectControl.enabled = true;
    }

    public void StopInspectObject()
    {
        Activated = false;
        if (_zoomCoroutine != null)
        {
            StopCoroutine(_zoomCoroutine);
        }
        // enableRBAtEnd is true on this return, so physics comes back only once the object is at
        // its saved pose.
        _zoomCoroutine = StartCoroutine(BringObjectToView(_savedLocation, _savedOrientation, ZoomTime, true));
        
        ObjectControl.focused = null;
        ObjectControl.enabled = false;
    }

    /// <summary>
    /// Runs after every tween, but re-snaps only on the return, once StopInspectObject has
    /// cleared Activated.
    /// </summary>
    public void OnTweenFinish()
    {
        if (_savedSnapZone != null && !Activated)
        {
            _objectToInspect.SnapObjectToSnapZone(_savedSnapZone);
            _savedSnapZone = null;
        }
    }

    private IEnumerator BringObjectToView(Vector3 targetLoc, Quaternion targetRot, float time, bool enableRBAtEnd = false)
    {
        Vector3 startPos = _objectToInspect.transform.position;
        Quaternion startRot = _objectToInspect.transform.rotation;
        float t = 0f;
        
        while (t < time)
        {
            t += Time.deltaTime;
            float curveT = LerpCurve.Evaluate(t / time);
            _objectToInspect.transform.position = Vector3.Lerp(startPos, targetLoc, curveT);
            _objectToInspect.transform.rotation = Quaternion.Slerp(startRot, targetRot, curveT);
            yield return null;
        }
        _objectToInspect.transform.position = Vector3.Lerp(startPos, targetLoc, 1f);
        _objectToInspect.transform.rotation = Quaternion.Slerp(startRot, targetRot, 1f);
        if (enableRBAtEnd && _objectToInspect.ObjectRigidbody != null)
        {
            _objectToInspect.ObjectCollider.enabled = true;
            _objectToInspect.ObjectRigidbody.isKinematic = false;  
        }
        _zoomCoroutine = null;
        OnTweenFinish();
    }
}
