/*
 * Runs mouse interaction as a state machine. Each frame, Update first times left presses for
 * double-click detection, then calls the handler for the current InteractionState. A handler runs
 * one-time setup while _enteredState is true, which SetState raises on every transition, and then
 * watches for the input that leaves the state. Normal picks FocusedInteractable, which Dragging,
 * Inspecting and Zoomed pass to MouseDragObject, ObjectInspector or MouseOrbit.
 * HoveredInteractable carries the highlighted object between states.
 */
using System.Collections.Generic;
using UnityEngine;


public class InteractionSystem : MonoBehaviour
{
    public LayerMask InteractableLayer;
    public MouseOrbit OrbitControls;
    public MouseDragObject DragControls;
    public ObjectInspector InspectorControls;
    public Interactable HoveredInteractable;
    public Interactable FocusedInteractable;
    public InteractionSystemStateEnum InteractionState = InteractionSystemStateEnum.Normal;
    private bool _enteredState = true;
    public GameObject ControlsMainView;
    public GameObject ControlsInspectView;
    public GameObject ControlsZoomedView;

#region Double Clicks
    // for double click
    public float DoubleClickTime = 0.05f;
    /// <summary>
    /// Starts at 50 s, so the first click counts as a double click only if DoubleClickTime is at
    /// least 50.
    /// </summary>
    private float _timeSinceLastClick = 50f;
    private bool _doubleClickedThisUpdate = false;
#endregion

#region Snap Zones
    /// <summary>
    /// Holds the zones shown by HighlightSnapPoints during a drag. UnhighlightSnapPoints hides them
    /// and sets this back to null, so the two must be called in pairs.
    /// </summary>
    private List<SnapTriggerZone> _shownSnapZones; 
#endregion

    void Start()
    {
        // Panels not assigned in the inspector are looked up by object name. The zoomed and
        // inspect panels then start hidden, and Normal's entry block turns the main panel on.
        if (ControlsZoomedView == null)
        {
            ControlsZoomedView = GameObject.Find("ControlsZoomedView");
        }
        if (ControlsMainView == null)
        {
            ControlsMainView = GameObject.Find("ControlsMainView");
        }
        if (ControlsInspectView == null)
        {
            ControlsInspectView = GameObject.Find("ControlsInspectView");
        }
        ControlsZoomedView.SetActive(false);
        ControlsInspectView.SetActive(false);

        
    }


    // Update is called once per frame
    void Update()
    {
        // Time is added before the press is checked, so the gap includes this frame. With
        // DoubleClickTime 0.05, presses 0.03 s apart give 0.03 <= 0.05 and count as a double
        // click.
        _timeSinceLastClick += Time.deltaTime;        
        if (Input.GetMouseButtonDown(0))
        {
            if (_timeSinceLastClick <= DoubleClickTime)
            {
                print("yay");
                _doubleClickedThisUpdate = true;
            }
            else
            {
                 _doubleClickedThisUpdate = false;
            }
            _timeSinceLastClick = 0f;
        }
        // A SetState call inside a handler takes effect next frame, when the new handler runs its
        // entry block.
        switch (InteractionState)
        {
            case InteractionSystemStateEnum.Normal:
                UpdateNormal();
                break;
            case InteractionSystemStateEnum.Rotating:
                UpdateRotating();
                break;
            case InteractionSystemStateEnum.Dragging:
                UpdateDragging();
                break;
            case InteractionSystemStateEnum.Inspecting:
                UpdateInspecting();
                break;
            case InteractionSystemStateEnum.Zoomed:
                UpdateZoomed();
                break;
            case InteractionSystemStateEnum.InspectingDrag:
                UpdateInspectingDrag();
                break;
        }

        
    }

    public void UpdateNormal()
    {
        if (_enteredState)
        {
            _enteredState = false;
            ControlsMainView.SetActive(true);
            ControlsInspectView.SetActive(false);
            ControlsZoomedView.SetActive(false);
        }

        if (Input.GetMouseButtonDown(1))
        {
            SetState(InteractionSystemStateEnum.Rotating);
            return;
        }

        // Hover and UnHover fire only when the object under the cursor changes. The old object is
        // unhovered before the new one is hovered, so at most one object is highlighted.
        Interactable mousedObject = GetMousedObject();
        if (mousedObject == null)
        {
            if (HoveredInteractable != null)
            {
                HoveredInteractable.UnHover();
                HoveredInteractable = null;
            }
        }
        else
        {
            if (HoveredInteractable == null)
            {
                HoveredInteractable = mousedObject;
                HoveredInteractable.Hover();
            }
            else if (HoveredInteractable != mousedObject)
            {
                HoveredInteractable.UnHover();
                HoveredInteractable = mousedObject;
                mousedObject.Hover();
            }
        }
        // A left press acts on the hovered object by type. For Fixable objects, Fix is called on
        // the spot and the state stays Normal.
        if (HoveredInteractable != null && Input.GetMouseButtonDown(0) )
        {
            switch (HoveredInteractable.InteractableType)
            {
                case InteractableTypeEnum.Default:
                    // Inspecting needs a double click on an inspectable object that has no active
                    // joint. Any other press on an object with a rigidbody starts a drag instead.
                    if (HoveredInteractable.Inspectable && _doubleClickedThisUpdate && HoveredInteractable.ActiveJoint == null)
                    {
                        // nonrigidbody inspection zoom,  two clicks
                        FocusedInteractable = HoveredInteractable;
                        SetState(InteractionSystemStateEnum.Inspecting);
                    }
                    else if (HoveredInteractable.ObjectRigidbody != null)
                    {
                        // dragging, on click
                        FocusedInteractable = HoveredInteractable;
                        SetState(InteractionSystemStateEnum.Dragging);
                    }
                    break;
                case InteractableTypeEnum.CameraZoomToAble:
                    FocusedInteractable = HoveredInteractable;
                    SetState(InteractionSystemStateEnum.Zoomed);
                    break;
                case InteractableTypeEnum.Fixable:
                    HoveredInteractable.Fix();
                    break;
            }
        }
    }
    
    public void UpdateRotating()
    {
        if (_enteredState)
        {
            OrbitControls.Activated = true;
            _enteredState = false;
        }

        // Holding the right button keeps this state. Releasing it deactivates orbiting, and
        // MouseOrbit then unlocks the cursor.
        if (Input.GetMouseButton(1) == false)
        {
            SetState(InteractionSystemStateEnum.Normal);
            OrbitControls.Activated = false;
        }
    }

    public void UpdateDragging()
    {
        if (_enteredState)
        {
            // A jointed part is freed first only when it is marked Disconnectable; otherwise the
            // drag starts with the joint in place.
            if(FocusedInteractable.ActiveJoint != null && FocusedInteractable.Disconnectable == true)
            {
                FocusedInteractable.BreakJoint();
            }
            DragControls.StartDraggingObject(FocusedInteractable);
            FocusedInteractable.Touched = true;
            _enteredState = false;
            HighlightSnapPoints(FocusedInteractable);
        }

        // Releasing the left button ends the drag. StopDraggingObject snaps the object into any
        // snap zone under the cursor before the zones are hidden.
        if (Input.GetMouseButton(0) == false)
        {
            DragControls.StopDraggingObject();
            FocusedInteractable = null;
            UnhighlightSnapPoints();
            SetState(InteractionSystemStateEnum.Normal);
        }
    }

    public void HighlightSnapPoints(Interactable interactable)
    {
        // Every zone in the scene is hidden first. Only empty zones whose tag equals the object's
        // SnapTagName are then shown and recorded for UnhighlightSnapPoints.
        _shownSnapZones = new List<SnapTriggerZone>();
        var snaps = FindObjectsOfType<SnapTriggerZone>();
        for (int i = 0; i < snaps.Length; i++)
        {
            snaps[i].HideSnappable();
            if (snaps[i].SnappedInteractable == null && snaps[i].tag == interactable.SnapTagName)
            {
                snaps[i].ShowSnappable();
                _shownSnapZones.Add(snaps[i]);
            }
        }
    }

    public void UnhighlightSnapPoints()
    {
        for (int i = 0; i < _shownSnapZones.Count; i++)
        {
            _shownSnapZones[i].HideSnappable();
        }
        _shownSnapZones = null;
    }

    public void UpdateInspecting()
    {
        if (_enteredState)
        {
            // Activated is still true when returning from InspectingDrag, so the running
            // inspection is resumed rather than restarted.
            if (InspectorControls.Activated == false)
            {
                InspectorControls.InspectObject(FocusedInteractable);
            }
            else
            {
                InspectorControls.ResumeInspect();
            }
            ControlsMainView.SetActive(false);
            ControlsInspectView.SetActive(true);
            ControlsZoomedView.SetActive(false);
            _enteredState = false;
        }

        // sweet sweet copypasta
        Interactable mousedObject = GetMousedObject();
        if (mousedObject == null)
        {
            if (HoveredInteractable != null)
            {
                HoveredInteractable.UnHover();
                HoveredInteractable = null;
            }
        }
        else if (mousedObject.ObjectRigidbody == null || (mousedObject.ActiveJoint != null && mousedObject.ActiveJoint.connectedBody == FocusedInteractable.ObjectRigidbody))
        {
            if (HoveredInteractable != null && mousedObject != HoveredInteractable)
            {
                HoveredInteractable.UnHover();
            }            
            HoveredInteractable = mousedObject;
            HoveredInteractable.Hover();

            if (Input.GetMouseButtonDown(0))
            {
                if (HoveredInteractable.InteractableType == InteractableTypeEnum.Default)
                {
                    print(HoveredInteractable);
                    // The clicked part is freed and the inspector's object control paused.
                    // SetState keeps the part as HoveredInteractable for InspectingDrag.
                    HoveredInteractable.BreakJoint();
                    InspectorControls.PauseInspect();
                    SetState(InteractionSystemStateEnum.InspectingDrag);
                }
                else if (HoveredInteractable.InteractableType == InteractableTypeEnum.Fixable)
                {
                    HoveredInteractable.Fix();
                }
            }
        }

        // A right press ends inspection, and ObjectInspector tweens the object back to where it
        // was.
        if (Input.GetMouseButtonDown(1))
        {
            InspectorControls.StopInspectObject();
            SetState(InteractionSystemStateEnum.Normal);
        }
    }

    public void UpdateInspectingDrag()
    {
        if (_enteredState)
        {
            // The dragged part is the hovered one kept across SetState. FocusedInteractable stays
            // the inspected object.
            DragControls.StartDraggingObject(HoveredInteractable);
            _enteredState = false;
        }
        

        if (Input.GetMouseButton(0) == false)
        {
            DragControls.StopDraggingObject();
            HoveredInteractable = null;
            SetState(InteractionSystemStateEnum.Inspecting);
        }
    }

    public void UpdateZoomed()
    {
        if (_enteredState)
        {
            // The camera flies to the object's InspectionCameraLocation, and MouseOrbit saves the
            // current view so the right press below can return to it.
            OrbitControls.ZoomToLocation(FocusedInteractable.InspectionCameraLocation.position, FocusedInteractable.InspectionCameraLocation.rotation);
            FocusedInteractable.ZoomTo();
            _enteredState = false;
            ControlsMainView.SetActive(false);
            ControlsInspectView.SetActive(false);
            ControlsZoomedView.SetActive(true);
        }

        if (Input.GetMouseButtonDown(1))
        {
            FocusedInteractable.UnZoom();
            OrbitControls.ReturnToOldLocation();
            SetState(InteractionSystemStateEnum.Normal);
        }

    }

    public void SetState(InteractionSystemStateEnum newState)
    {
        // Every transition clears hover except the move into InspectingDrag, whose handler drags
        // HoveredInteractable.
        _enteredState = true;
        if (HoveredInteractable != null)
        {
            if (newState != InteractionSystemStateEnum.InspectingDrag)
            {
                HoveredInteractable.UnHover();
                HoveredInteractable = null;
            }
        }
        
        InteractionState = newState;
    }

    // Camera.main, i think all versions cam the same
    public Interactable GetMousedObject()
    {
        // Rays reach 20 units. RaycastAll gives hits in no set order, so the loop keeps the
        // nearest. The result is that collider's own Interactable, or null if it has none or
        // nothing is hit.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray, 20f, InteractableLayer.value);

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
        if(isHit)
        {
            return nearestHit.collider.gameObject.GetComponent<Interactable>();
        }
        return null;
    }

}
