using UnityEngine;

[ExecuteInEditMode]
public class ring : MonoBehaviour
{

    public Vector3 direction;
    public float speed;

    // Update is called once per frame
    void Update()
    {
        // speed is degrees per frame, not per second. With ExecuteInEditMode the ring spins in the
        // editor too.
        transform.Rotate(direction.normalized * speed);
    }
}
