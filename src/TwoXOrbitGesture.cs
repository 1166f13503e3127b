/*
 * Orbits this object, or its parent, around a target using touch or mouse input. Start picks the
 * object to move, seeds the yaw and places it at once. Each LateUpdate then calls updateOrbit,
 * which reads drag and pinch or scroll input, updates the distance and yaw, derives the pitch from
 * the distance, and sets the rotation and position.
 */
using UnityEngine;
using calvonor;
using Assets.Helpers;

[AddComponentMenu("Camera-Control/TwoX Orbit")]
public class TwoXOrbitGesture : MonoBehaviour {
    public Transform target;
    private Transform objToRotate;
    public float offset = 0;

    public bool orbitParent = false;

    public Vector2 screenSize;

    private Rigidbody _rigidbody;
    public float distance = 5.0f;
    public float orbitSpeed = 1.0f;
    public float pinchSpeed = 3;

    public float yMinLimit = 20f;
    public float yMaxLimit = 60f;

    public float distanceMin = .5f;
    public float distanceMax = 15f;

    /// <summary>
    /// Yaw in degrees, built up from changes in the pointer angle; y holds the pitch.
    /// </summary>
    private float x = 0.0f;

    private float y = 60f;

    /// <summary>
    /// True while a two-finger pinch is in progress; while it is set, dragging does not rotate.
    /// </summary>
    bool bPinch = false;

    private float prevDistance = 0;
    /// <summary>
    /// The distance and finger spread recorded when a pinch starts serve as the baseline for the
    /// pinch zoom.
    /// </summary>
    private float prevPinchDist = 0;

    void Start() {
        if (orbitParent)
        {
            objToRotate = transform.parent;
        }
        else
        {
            objToRotate = transform;
        }
            

        _rigidbody = objToRotate.gameObject.GetComponent<Rigidbody>();

        if (_rigidbody != null)
        {
            // Stops physics from turning the object while this script sets its rotation.
            _rigidbody.freezeRotation = true;
        }

        SingletonMono<OpsManager>.instance.SetCameraPosition();

        x = transform.rotation.eulerAngles.y;
        y = transform.rotation.eulerAngles.x;

        updateOrbit(true);   // update the position of the camera from the get-go without interpolation
    }

    private float prevAngle;
    private void LateUpdate() {
        
        // On desktop the orbit updates every frame; on mobile it updates only while a finger is
        // down.
        bool touchAvailable = (Application.isMobilePlatform && Input.touchCount > 0) || !Application.isMobilePlatform;
        if (target && touchAvailable) {
            updateOrbit(false);
        }
        else {
            bPinch = false;
        }
    }

    public static float ClampAngle(float angle, float min, float max) {
        // Wraps the angle by at most one turn before clamping it to the range.
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }

	private float distanceToAngle() {
		// The pitch grows with the zoom: a distance of 5 with a distanceMax of 15 gives 30
		// degrees, which is later clamped to yMinLimit..yMaxLimit.
		float relativeDistance = distance / distanceMax;
		float angle = relativeDistance * 90;
		return angle;
	}

    private void updateOrbit(bool firstLaunch) {
        bool startRotating = false;
        Vector3 inputPosition = Vector3.forward;

        // INPUT DETECTOR
        if (Application.isMobilePlatform) {
            startRotating = SingletonMono<TouchManager>.instance.isDrag;
            if (startRotating) {
                Touch touch = Input.GetTouch(0);
                inputPosition = touch.position;
            }
        }
        else {
            startRotating = SingletonMono<TouchManager>.instance.isPress;
            if (startRotating) {
                inputPosition = Input.mousePosition;
            }
        }


        if (Application.isMobilePlatform) {
            if (Input.touchCount >= 2) { // Pinch to zoom    
                Touch t1 = Input.GetTouch(0);
                Vector2 t1pos = t1.position;
                Vector2 t2pos = Input.GetTouch(1).position;
                float currentDistance = Mathf.Abs(Vector2.Distance(t1pos, t2pos));
                if (!bPinch) {
                    prevDistance = distance;
                    prevPinchDist = currentDistance;
                }

                //ARREGLO ANDROID
                float resize = screenSize.x / Screen.width;
                // Pinching the fingers together gives a positive sum and moves the object away.
                // For example, a spread going from 400 to 300 px with pinchSpeed 3 and resize 1
                // adds 300, and the result is then clamped.
                float sum = (prevPinchDist - currentDistance) * pinchSpeed * resize;

                distance = Mathf.Clamp(prevDistance + sum, distanceMin, distanceMax);

                // At a limit the baseline is reset, so reversing the pinch takes effect at once
                // instead of first undoing the overshoot.
                if (distance <= distanceMin || distance >= distanceMax) {
                    prevDistance = distance;
                    prevPinchDist = currentDistance;
                }

                bPinch = true;
            }
            else {
                // Reset our bool the next frame (so that subsequent touchCount > 0 after a pinch don't allow rotation)
                bPinch = false;
            }
        }
        else {
            distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 50, distanceMin, distanceMax);
        }


        if ((startRotating && bPinch == false) || firstLaunch) {           
            Vector3 pos = Camera.main.WorldToScreenPoint(target.position);
            // Measures the angle of the pointer around the target's screen position and shifts it
            // by 180 into the range 0..360.
            float touchAngle = Mathf.Atan2(inputPosition.y - pos.y, inputPosition.x - pos.x) * 180 / Mathf.PI + 180;
            if (firstLaunch) touchAngle = 0;

            // The value 361 lies outside that range and marks that there is no previous angle, so
            // the first sample of a drag adds no yaw.
            if (prevAngle == 361) prevAngle = touchAngle; 

            if (touchAngle != prevAngle) {
                float angle = touchAngle - prevAngle;
                
                // Takes the shorter way across the wrap: going from 350 to 10, the raw -340
                // becomes +20.
                if (angle > 180) {
                    angle -= 360;
                }
                else if (angle < -180) {
                    angle += 360;
                }

                prevAngle = touchAngle;
                x += angle * orbitSpeed;
            }
        }
        else {
            prevAngle = 361;
        }
        
        y = ClampAngle(distanceToAngle(), yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);
        Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
        // Places the object distance units back from the target along the orbit rotation.
        Vector3 position = rotation * negDistance + target.position;

        // The offset tilts only the rotation; the position stays on the orbit.
        objToRotate.rotation = rotation * Quaternion.Euler(-offset, 0, 0);
        objToRotate.position = position;
    }
}
