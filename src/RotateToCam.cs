using UnityEngine;

public class RotateToCam : MonoBehaviour
{
    public Vector3 offset;

    // Update is called once per frame
    void Update()
    {
        if (Camera.main == null)
            return;

        transform.LookAt(Camera.main.transform);
        // The offset is applied in local space after facing the camera, for meshes whose front is
        // not +Z.
        transform.Rotate(offset);
    }
}
