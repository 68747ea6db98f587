/*
 * Drags an Interactable with a spring joint that follows the cursor. StartDraggingObject builds a
 * plane facing the camera through the object, sets DragJoint's object at the cursor's point on it,
 * and connects the object's rigidbody with gravity and rotation off and extra drag. While
 * dragging, Update moves this component's object along that plane and tracks a free, matching snap
 * zone in HoveredSnap. StopDraggingObject snaps into that zone if there is one, then restores the
 * rigidbody.
 */
using System.Collections;
using UnityEngine;

public class MouseDragObject : MonoBehaviour
{
    public Transform CurrentDraggedTransform;
    public Interactable CurrentDraggedInteractable;
    public Transform CameraTransform;
    public Plane currentClickPlane;
    public SpringJoint DragJoint;
    public LayerMask InteractableLayer;
    public LayerMask SnapLayer;
    public float DragDrag = 10f;
    private float _storedDrag;
    private bool currentlyDragging = false;
    public bool IsSnapping = false;
    public AnimationCurve LerpCurve;
    public float ZoomTime = 0.1f;
    public SnapTriggerZone HoveredSnap;
    public AudioSource PopSound;

    private Coroutine _zoomCoroutine;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public GameObject GetMousedObject(int mask)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Trigger colliders count as hits here too, and the loop keeps the nearest hit's object.
        RaycastHit[] hits = Physics.RaycastAll(ray, 20f, mask, QueryTriggerInteraction.Collide);

        bool isHit = false;
        float closestDist = Mathf.Infinity;
        RaycastHit nearestHit = new RaycastHit();
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].distance < closestDist)
            {
                nearestHit = hits[i];
                closestDist = nearestHit.distance;
                isHit = true;
            }
        }
        if (isHit)
        {
            return nearestHit.collider.gameObject;
        }
        return null;
    }

    // grab onto what we grabbed
    public Rigidbody GetRigidbodyIfExist(GameObject target)
    {
        // Looks on the object itself first and then up its parents; returns null when neither has
        // a Rigidbody.
        Rigidbody targetRB = target.GetComponent<Rigidbody>();
        if (targetRB != null)
        {
            return targetRB;
        }
        targetRB = target.GetComponentInParent<Rigidbody>();
        if (targetRB != null)
        {
            return targetRB;
        }
        return null;
    }

    // Update is called once per frame
    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (currentlyDragging)
        {
            float castDistance = 0f;
            if (currentClickPlane.Raycast(ray, out castDistance))
            {
                Vector3 newpos = ray.GetPoint(castDistance);
                transform.position = newpos;
            }

            // The zone under the cursor is rechecked each frame. HoveredSnap is cleared when there
            // is no zone or CanSnap rejects the object, so only the zone under the cursor at
            // release counts. Anything hit on SnapLayer must carry a SnapTriggerZone.
            GameObject snap = GetMousedObject(SnapLayer.value);
            if (snap != null)
            {
                SnapTriggerZone snapTrigger = snap.GetComponent<SnapTriggerZone>();
                if (snapTrigger.CanSnap(CurrentDraggedInteractable))
                {
                    CurrentDraggedInteractable.StartHoverSnap(snapTrigger);
                    HoveredSnap = snapTrigger;
                }
                else
                {
                    CurrentDraggedInteractable.EndHoverSnap();
                    HoveredSnap = null;
                }
            }
            else
            {
                CurrentDraggedInteractable.EndHoverSnap();
                HoveredSnap = null;
            }

            
        }
    }

    public void StartDraggingObject(Interactable targetObject)
    {
        CurrentDraggedInteractable = targetObject;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        CurrentDraggedTransform = targetObject.transform;
        Vector3 norm = -CameraTransform.forward;
        // The normal points back at the camera, so mouse motion slides the drag point across the
        // view at the object's starting depth.
        currentClickPlane = new Plane(norm, CurrentDraggedTransform.position);
        currentlyDragging = true;

        float castDistance = 0f;
        currentClickPlane.Raycast(ray, out castDistance);
        Vector3 newpos = ray.GetPoint(castDistance);
        DragJoint.transform.position = newpos;
        DragJoint.connectedBody = targetObject.ObjectRigidbody;
        targetObject.ObjectRigidbody.freezeRotation = true;
        targetObject.ObjectRigidbody.useGravity = false;
        // The object's own drag is saved before DragDrag (10 by default) replaces it, and
        // StopDraggingObject writes it back.
        _storedDrag = targetObject.ObjectRigidbody.drag;
        targetObject.ObjectRigidbody.drag = DragDrag;
    }

    public void StopDraggingObject()
    {
        // The rigidbody is reset through DragJoint.connectedBody, so StartDraggingObject must have
        // run first.
        if (HoveredSnap != null)
        {
            CurrentDraggedInteractable.SnapObjectToSnapZone(HoveredSnap);
            PopSound.Play();
        }
        currentlyDragging = false;
        CurrentDraggedTransform = null;
        DragJoint.connectedBody.freezeRotation = false;
        DragJoint.connectedBody.useGravity = true;
        DragJoint.connectedBody.drag = _storedDrag;
        DragJoint.connectedBody = null;
    }

    public IEnumerator LerpToPoint(Transform objectToMove, Vector3 targetLoc, Quaternion targetRot, float time)
    {
        Vector3 startPos = objectToMove.position;
        Quaternion startRot = objectToMove.rotation;
        float t = 0f;
        while (t < time)
        {
            t += Time.deltaTime;
            float curveT = LerpCurve.Evaluate(t / time);
            objectToMove.position = Vector3.Lerp(startPos, targetLoc, curveT);
            objectToMove.rotation = Quaternion.Slerp(startRot, targetRot, curveT);
            yield return null;
        }
        // t can pass time on the last frame. With time 0.1 and 0.04 s frames, t goes 0.04, 0.08,
        // 0.12 and the curve is read at 1.2. These lines then land exactly on the target, and a
        // time of 0 jumps there at once.
        objectToMove.position = Vector3.Lerp(startPos, targetLoc, 1f);
        objectToMove.rotation = Quaternion.Slerp(startRot, targetRot, 1f);
        _zoomCoroutine = null;
    }

}
