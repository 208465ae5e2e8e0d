/*
 * Each frame sets a renderer's enabled state by distance to the ship: flipOnOrOff inside renderDst
 * and its opposite beyond it.
 */
using UnityEngine;

public class star : MonoBehaviour
{

    public Transform ship;
    public float renderDst = 400;
    public bool flipOnOrOff;
    public MeshRenderer toggleRenderOnDist;
    // Update is called once per frame
    void Update()
    {

        if (Vector3.Distance(transform.position, ship.position) < renderDst)
            toggleRenderOnDist.enabled = flipOnOrOff;
        else
            toggleRenderOnDist.enabled = !flipOnOrOff;
    }
}
