/*
 * Each frame, casts an unlimited-length ray along the referenced camera's forward axis. If the ray
 * hits an NPC-tagged object within scanDistance, it calls Highlight on that object's
 * HighlightOnMouse.
 */
using UnityEngine;

public class MouseRaycaster : MonoBehaviour {
    public float scanDistance;
    public LayerMask layerMask;
    public Transform camera;
	
	// Update is called once per frame
	void Update () {

        RaycastHit hit;
        if (Physics.Raycast(camera.position, camera.forward, out hit, Mathf.Infinity, layerMask))
        {
            // Distance is measured from this object, not the camera, to the hit object's origin
            // rather than to the hit point.
            if ((hit.transform.position - transform.position).magnitude < scanDistance && hit.transform.tag == "NPC")
            {
                HighlightOnMouse highlight = hit.transform.GetComponent<HighlightOnMouse>();
                if (highlight != null)
                    highlight.Highlight();
            }
        }
	}
}
