/*
 * Orbits the camera around target while Activated, and flies it to and back from set viewpoints.
 * LateUpdate turns mouse motion into yaw x and clamped pitch y, places the camera distance units
 * behind target and locks the cursor. When not active, it unlocks the cursor. ZoomToLocation saves
 * the current view before tweening away, and ReturnToOldLocation tweens back to it. Both keep
 * their tween in _zoomCoroutine.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public class MouseOrbit : MonoBehaviour
{

    public Transform target;
    public float distance = 5.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;
    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    public float distanceMin = .5f;
    public float distanceMax = 15f;
    public bool Activated = false;

    public AnimationCurve LerpCurve;
    public float ZoomTime = 0.25f;

    private float x = 0.0f;
    private float y = 0.0f;

    private Rigidbody rigidbody;
    private Vector3 _savedLocation;
    private Quaternion _savedOrientation;
    private Coroutine _zoomCoroutine;
    // Use this for initialization
    void Start()
    {
        // The starting angles come from the current rotation, so the first orbit frame continues
        // from it.
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        rigidbody = GetComponent<Rigidbody>();

        // Make the rigid body not change rotation
        if (rigidbody != null)
        {
            rigidbody.freezeRotation = true;
        }
    }

    void LateUpdate()
    {
        if (target && Activated)
        {
            x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.02f;
            y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
            Cursor.lockState = CursorLockMode.Locked;

            // Pitch stays within yMinLimit to yMaxLimit, -20 to 80 by default; yaw has no limit.
            y = ClampAngle(y, yMinLimit, yMaxLimit);

            Quaternion rotation = Quaternion.Euler(y, x, 0);

            RaycastHit hit;
            if (Physics.Linecast(target.position, transform.position, out hit))
            {
            }
            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            // Rotating (0, 0, -distance) puts the camera on target's view axis, so it always faces
            // target. With no rotation, distance 5 and target at the origin, it sits at (0, 0, -5)
            // looking along +z.
            Vector3 position = rotation * negDistance + target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
        else
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps once by 360 and then clamps: 370 becomes 10, which lies inside -20 to 80 and is
        // kept.
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

    public void ZoomToLocation(Vector3 targetLoc, Quaternion targetRot)
    {
        // A return still running is finished at once, so the view saved below is the old one.
        if (_zoomCoroutine != null)
        {
            StopCoroutine(_zoomCoroutine);
            StartCoroutine(ZoomFromToCameraSpot(_savedLocation, _savedOrientation, 0f));
        }
        _savedLocation = transform.position;
        _savedOrientation = transform.rotation;
        _zoomCoroutine = StartCoroutine(ZoomFromToCameraSpot(targetLoc, targetRot, ZoomTime));
    }

    public void ReturnToOldLocation()
    {
        if (_zoomCoroutine != null)
        {
            StopCoroutine(_zoomCoroutine);
        }
        // The return starts from wherever the camera is, so a zoom-in cut short still ends at the
        // saved view.
        _zoomCoroutine = StartCoroutine(ZoomFromToCameraSpot(_savedLocation, _savedOrientation, ZoomTime));
    }

    public IEnumerator ZoomFromToCameraSpot(Vector3 targetLoc, Quaternion targetRot, float time)
    {
        Vector3 startPos = transform.position;
        Quaternion startRot = transform.rotation;
        float t = 0f;
        while (t < time)
        {
            t += Time.deltaTime;
            float curveT = LerpCurve.Evaluate(t / time);
            transform.position = Vector3.Lerp(startPos, targetLoc, curveT);
            transform.rotation = Quaternion.Slerp(startRot, targetRot, curveT);
            yield return null;
        }
        transform.position = Vector3.Lerp(startPos, targetLoc, 1f);
        transform.rotation = Quaternion.Slerp(startRot, targetRot, 1f);
        _zoomCoroutine = null;
    }
}
