/*
 * Turns the focused object with mouse drags while the left button is held. Update applies relative
 * rotations each frame: a yaw around world up, and a tilt around a horizontal axis at right angles
 * to the line from the object to this transform. OldRotate works differently. It keeps accumulated
 * twist totals in fields and sets an absolute rotation built from them and the camera's rotation.
 * It picks the tilt axis from which 90-degree sector the camera's yaw falls in.
 */
using UnityEngine;

public class TwistObject : MonoBehaviour
{
    public GameObject focused;
    private float verticalTwist;
    private float horizontalTwist;

    public float TwistSpeed;
    private Transform previousTransform;
    public Camera camera;
    public float rotationLock = 10f;
    // Start is called before the first frame update

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // Transform.Rotate takes degrees, so the Deg2Rad factor scales speed down. With
            // TwistSpeed 100 and a mouse delta of 1, the turn is about 1.75 degrees.
            float horizontal = Input.GetAxis("Mouse X") * TwistSpeed * Mathf.Deg2Rad;
            float vertical = Input.GetAxis("Mouse Y") * TwistSpeed * Mathf.Deg2Rad;
            // This transform's position is flattened to the focused object's height, so the axis
            // below ignores any height difference between them.
            Vector3 fwd = transform.position;
            fwd.y = focused.transform.position.y;
            Vector3 horizontalAxis = (fwd - focused.transform.position).normalized;
            // The cross product with up gives a horizontal axis across the view, so vertical drags
            // tilt the object toward or away from this transform.
            Vector3 verticalAxis = Vector3.Cross(horizontalAxis, Vector3.up);


            // Both turns use world space, so they stay tied to the view rather than the object's
            // own already-rotated axes.
            focused.transform.Rotate(Vector3.up, -horizontal, Space.World);
            focused.transform.Rotate(verticalAxis, vertical, Space.World);
        }

    }

    private void OldRotate()
    {
        // The yaw is wrapped into 0 to 360 before the sector tests below.
        float angle = camera.transform.localEulerAngles.y;
        if(angle < 0)
        {
            angle += 360;
        }
        else if(angle > 360)
        {
            angle -= 360;
        }
        Debug.Log(angle);
        // The sectors are centred on 0, 90, 180 and 270 degrees. At exactly 45, 135, 225 or 315 no
        // branch matches, and nothing rotates.
        if(angle > 315 || angle < 45) 
        {
            float absMouseHorizontal = Input.GetAxisRaw("Mouse X");
            float absMouseVertical = Input.GetAxisRaw("Mouse Y");
            // The twist totals build up across calls in the fields, so the rotation reflects the
            // whole drag, not just this frame.
            horizontalTwist -= Input.GetAxisRaw("Mouse X");
            verticalTwist += Input.GetAxisRaw("Mouse Y");
            // Horizontal wins when this frame's X input outweighs Y, or once accumulated
            // horizontal twist passes rotationLock. With the default of 10, a total of -11 keeps
            // it horizontal even on mostly vertical drags. Either way the result is absolute: an
            // Euler offset composed with the camera's current rotation.
            if(Mathf.Abs(absMouseHorizontal) > Mathf.Abs(absMouseVertical) || Mathf.Abs(horizontalTwist) > rotationLock) {
                // horizontal
                focused.transform.rotation = Quaternion.Euler(0, horizontalTwist * TwistSpeed, 0) *
                camera.transform.rotation;
            } else {
                    // vertical
                focused.transform.rotation = Quaternion.Euler(verticalTwist * TwistSpeed, 0, 0) *
                camera.transform.rotation;
            }
        }
        else if(angle > 45 && angle < 135)
        {
            float absMouseHorizontal = Input.GetAxisRaw("Mouse X");
            float absMouseVertical = Input.GetAxisRaw("Mouse Y");
            horizontalTwist -= Input.GetAxisRaw("Mouse X");
            verticalTwist += Input.GetAxisRaw("Mouse Y");
            Debug.Log(horizontalTwist);

            // In the side sectors, vertical twist turns around Z instead of X.
            if(Mathf.Abs(absMouseHorizontal) > Mathf.Abs(absMouseVertical) || Mathf.Abs(horizontalTwist) > rotationLock) {
                // horizontal
                focused.transform.rotation = Quaternion.Euler(0, horizontalTwist * TwistSpeed, 0) *
                camera.transform.rotation;
            } else {
                    // vertical
                focused.transform.rotation = Quaternion.Euler(0, 0, verticalTwist * TwistSpeed) *
                camera.transform.rotation;
            }
        }
        else if(angle > 135 && angle < 225)
        {
            float absMouseHorizontal = Input.GetAxisRaw("Mouse X");
            float absMouseVertical = Input.GetAxisRaw("Mouse Y");
            // Facing the back sector, Mouse X is added rather than subtracted, so the turn
            // direction stays consistent with the camera's reversed view.
            horizontalTwist += Input.GetAxisRaw("Mouse X");
            verticalTwist += Input.GetAxisRaw("Mouse Y");

            if(Mathf.Abs(absMouseHorizontal) > Mathf.Abs(absMouseVertical) || Mathf.Abs(horizontalTwist) > rotationLock) {
                // horizontal
                focused.transform.rotation = Quaternion.Euler(0, horizontalTwist * TwistSpeed, 0) *
                camera.transform.rotation;
            } else {
                    // vertical
                focused.transform.rotation = Quaternion.Euler(verticalTwist * TwistSpeed, 0, 0) *
                camera.transform.rotation;
            }
        }
        else if (angle > 225 && angle < 315)
        {
            float absMouseHorizontal = Input.GetAxisRaw("Mouse X");
            float absMouseVertical = Input.GetAxisRaw("Mouse Y");
            horizontalTwist -= Input.GetAxisRaw("Mouse X");
            verticalTwist += Input.GetAxisRaw("Mouse Y");

            if(Mathf.Abs(absMouseHorizontal) > Mathf.Abs(absMouseVertical) || Mathf.Abs(horizontalTwist) > rotationLock) {
                // horizontal
                focused.transform.rotation = Quaternion.Euler(0, horizontalTwist * TwistSpeed, 0) *
                camera.transform.rotation;
            } else {
                    // vertical
                focused.transform.rotation = Quaternion.Euler(0, 0, verticalTwist * TwistSpeed) *
                camera.transform.rotation;
            }
        }
    }    
}
