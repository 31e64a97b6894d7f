/*
 * Orbits this camera around a target from a yaw angle x, a pitch angle y and a distance,
 * rebuilding rotation and position each LateUpdate from those three values. Start records the
 * starting camera height and measures or keeps the distance, then init reads the current angles.
 * Mouse movement drives yaw and pitch, and the scroll wheel drives distance. Descend switches
 * pitch to a timed glide, after which mouse pitch input stays off until init runs again.
 */
using UnityEngine;

[System.Serializable]
public class Cameraorbit : MonoBehaviour
{
    public float distanceMax = 15f;
    public float distanceMin = 3f;
    public float distance;
    private bool descending;
    private float endAngle;
    private int i1;
    private bool ini;
    public static bool mouseWheel = true;
    public bool dragControl;
    private float startAngle;
    private float startTime;
    public Transform target;
    public float sensitivityX = 10f;
    public float sensitivityY = 10f;
    public float viewerYmin = 0.8f;
    public int yMaxLimit = 80;
    private float x = 0f;
    private float y = 0f;
    private float yStart;

    /// <summary>
    /// Wraps the angle once into -180..180 before clamping, so 350 becomes -10 rather than clamping
    /// at the top limit.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -180f)
        {
            angle += 360f;
        }
        if (angle > 180f)
        {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);
    }

    public void Descend()
    {
        // Pitch at which the camera's height equals its starting height yStart, since camera
        // height is target.y plus distance times sin(pitch); closer than that height, straight down.
        this.endAngle = (Mathf.Asin(Mathf.Clamp((this.yStart - this.target.position.y) / this.distance, -1f, 1f)) * 180f) / 3.141593f;
        this.descending = true;
        Debug.Log("descend");
        this.startTime = Time.time;
        this.startAngle = this.y;
    }

    public void init()
    {
        this.ini = true;
        // Overwrites distance with the measured one; Start restores its own value afterwards.
        this.distance = Vector3.Distance(this.target.transform.position, this.transform.position);
        Vector3 eulerAngles = this.transform.eulerAngles;
        this.x = eulerAngles.y;
        // Euler x comes back in 0..360, so a slight upward tilt reads as about 350; ClampAngle
        // wraps it later.
        this.y = eulerAngles.x;
        this.descending = false;
        if (this.rigidbody != null)
        {
            this.rigidbody.freezeRotation = true;
        }
    }

    public void LateUpdate()
    {
        if (target != null)
        {
            if (!this.descending)
            {
                // Without dragControl every mouse move orbits; with it, only while the right
                // button is held and the left is not.
                if ((!this.dragControl || (this.dragControl && (Input.GetMouseButton(1) && !Input.GetMouseButton(0)))))
                {
                    // Yaw change is multiplied by distance, so the same mouse move turns faster
                    // when the camera is further out.
                    this.x += (Input.GetAxis("Mouse X") * this.sensitivityX) * this.distance;
                    this.y -= Input.GetAxis("Mouse Y") * this.sensitivityY;
                }
                // Lowest pitch at which the camera's height still reaches viewerYmin: with target
                // height 2, viewerYmin 0.8 and distance 2.4, the ratio is 0.5 and the limit is -30
                // degrees, giving camera height 2 - 2.4*0.5 = 0.8.
                float minPitch = -180f / 3.141593f * Mathf.Asin((this.target.position.y - this.viewerYmin) / this.distance);
                this.y = ClampAngle(this.y, minPitch, this.yMaxLimit);
            }
            else
            {
                // SmoothStep clamps its time to 0..1, so the glide to endAngle lasts one second
                // and then holds there.
                this.y = Mathf.SmoothStep(this.startAngle, this.endAngle, Time.time - this.startTime);
                Debug.Log("descending");
            }
            Quaternion rotation = Quaternion.Euler(this.y, this.x, 0f);
            if (Cameraorbit.mouseWheel)
            {
                // Zoom step grows with distance: at distance 10 a scroll of 0.1 moves 0.1*5.1 =
                // 0.51.
                this.distance = Mathf.Clamp(this.distance - (Input.GetAxis("Mouse ScrollWheel") * (0.1f + (this.distance / 2f))), this.distanceMin, this.distanceMax);
            }
            Vector3 position = (rotation * new Vector3(0f, 0f, -this.distance)) + this.target.position;
            this.transform.rotation = rotation;
            this.transform.position = position;
        }
    }

    public void Main()
    {
    }

    public void Start()
    {
        if (this.distance == 0f)
        {
            // A zero distance set in the inspector means use the current separation from the
            // target.
            this.distance = Vector3.Distance(this.target.transform.position, this.transform.position);
        }
        float distance = this.distance;
        this.yStart = this.transform.position.y;
        this.init();
        // Puts back the distance chosen above, which init overwrote with the measured value.
        this.distance = distance;
    }

    public void Update()
    {
    }
}
