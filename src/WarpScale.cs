using UnityEngine;

public class WarpScale : MonoBehaviour
{
		public float speed = 1.0F;
		private Vector3 baseScale;

		// Use this for initialization
		void Start ()
		{
				// Captured once so the offsets never accumulate.
				baseScale = transform.localScale;
		}

		// Update is called once per frame
		void Update ()
		{
				// Each axis stays within 0.25 of base; x and y peak a quarter-cycle apart.
				transform.localScale = new Vector3 (
                    baseScale.x +Mathf.Sin(Time.time*4*speed)/4, baseScale.y + Mathf.Cos(Time.time*4*speed)/4,baseScale.z + Mathf.Sin(Time.time+(12*4)*speed)/4
                );
				transform.Rotate (5, 2, 0);
		}
}
