/*
 * Swings the object around the world origin about its own right axis at bulletSpeed degrees per
 * second, after zeroing the rigidbody's vertical velocity.
 */
using UnityEngine;


public class BulletMove:MonoBehaviour
{
	public float bulletSpeed = 10f;
	Rigidbody rb;
 	void Start()
	{
		rb  = GetComponent<Rigidbody>();
	rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);

	}
	void Update()
	{
		transform.RotateAround(Vector3.zero, transform.right, bulletSpeed * Time.deltaTime);
	}

}
