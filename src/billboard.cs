using UnityEngine;

public class billboard : MonoBehaviour
{

    public Vector3 freeRotation = Vector3.one;
    Vector3 eangles = Vector3.zero;//euler angles of object

    /// <summary>
    /// This is static, so every billboard shares one camera. The first Start that finds it sets it
    /// for all of them.
    /// </summary>
    public static Transform CameraTransform;//camera to rotate towards

    // Use this for initialization
    void Start()
    {
        if (CameraTransform == null)//if camera has not been set set the camera to the main camera
        {
            CameraTransform = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Transform>();
        }
    }

    void LateUpdate()
    {
        transform.LookAt(CameraTransform);
        // LookAt aims local +Z at the camera, and the half turn points local -Z at it instead.
        transform.Rotate(0, 180, 0);//rotate 180 for correct facing
        eangles = transform.eulerAngles;//get euler angles of object
        // The components act as per-axis masks: freeRotation (0, 1, 0) keeps only yaw, so the
        // object stays upright.
        eangles.x *= freeRotation.x;//multiply x rotation by free rotation x
        eangles.y *= freeRotation.y;//multiply y rotation by free rotation y
        eangles.z *= freeRotation.z;//multiply z rotation by free rotation z
        transform.eulerAngles = eangles;//set the euler angles of the object to be the euler angles defined
    }
}
