/*
 * Turns the object every frame by rot degrees per second about its local axes.
 */
using UnityEngine;


public class rotate : MonoBehaviour
{
	public Vector3 rot = Vector3.zero;


	void Start ()
	{
	}


	void Update ()
	{
		transform.Rotate(rot*Time.deltaTime);
	}
}
