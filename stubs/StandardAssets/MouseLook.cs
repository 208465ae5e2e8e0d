// Small working replacement of Standard Assets' MouseLook behaviour: one axis a component. MouseX turns its
// object about its up axis by the Mouse X axis; MouseY pitches it by the Mouse Y axis, within minimumY..maximumY.
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    public enum RotationAxes { MouseX, MouseY }
    public RotationAxes axes = RotationAxes.MouseX;
    public float sensitivity = 10;
    public float minimumY = -60, maximumY = 60;
    float rotationY;

    void Update()
    {
        if (axes == RotationAxes.MouseX)
        {
            transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivity, 0);
            return;
        }
        rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivity, minimumY, maximumY);
        transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
    }
}
