/*
 * Rotates the object from raw mouse motion scaled by speed, with pitch from Mouse Y and yaw from
 * Mouse X. With no key set, it always rotates and may lock the cursor. Otherwise it rotates only
 * while key is held, skipping the press frame.
 */
using System;
using UnityEngine;


[ AddComponentMenu("Camera-Control/MouseLook Omni 2") ]
[ Serializable ]
public class MouseLookOmni2 : MonoBehaviour
	{
	public float speed = 10.0f;
	public bool lockMouse = true;
	public KeyCode key;
	public void Start()
    {
        if(lockMouse && key == 0)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
			// Android devices get a quarter of the speed.
			speed *= Application.platform == RuntimePlatform.Android ? 0.25f : 1;
	}
	public void Update()
		{
		if (Input.GetKeyDown(key)) {
			return;
		}
			if ( key == 0 ||  Input.GetKey( key ) )
				{
					if (Input.GetKeyDown(key))
					{
						return;
					}
				transform.Rotate( -Input.GetAxisRaw( "Mouse Y" ) * speed, Input.GetAxisRaw( "Mouse X" ) * speed, 0 );
				}
			}
		}
