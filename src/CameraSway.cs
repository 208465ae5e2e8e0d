/*
 * Adds a periodic sway to the attached camera's local rotation each frame. The x and z axes use
 * sine and the y axis uses cosine, each with its own speed and range, around the angles captured
 * at start.
 */
using UnityEngine;

public class CameraSway : MonoBehaviour
{
    public Vector3 swayRange = Vector3.one;
    public Vector3 swaySpeed = Vector3.one;
    private Camera cam;
    private Vector3 baseRot;

    private float tick;
    // Use this for initialization
    void Start()
    {
        cam = GetComponent<Camera>();
        // The sway is added to this fixed base, so offsets never build up from frame to frame.
        baseRot = cam.transform.localEulerAngles;
    }

    // Update is called once per frame
    void Update()
    {
        if (cam != null)
        {
            tick += Time.deltaTime;
            cam.transform.localEulerAngles = baseRot + new Vector3(
                Mathf.Sin(tick * swaySpeed.x) * swayRange.x,
                Mathf.Cos(tick * swaySpeed.y) * swayRange.y,
                Mathf.Sin(tick * swaySpeed.z) * swayRange.z
                );
        }
    }


    public void Disable()
    {
        Destroy(this);
    }
}
