/*
 * Switches between two renderer sets depending on whether the observer object is inside this
 * object's trigger. Entering shows the near renderers and hides the far ones, and leaving does the
 * reverse. Start picks the initial set from startFar.
 */
using UnityEngine;

public class RenderOnRange : MonoBehaviour {
    public GameObject observer;
    public bool startFar = true;

    public Renderer[] farRenderer;
    public Renderer[] nearRenderer;
    // Use this for initialization
    void Start ()
    {
        if (startFar)
            TriggerFar();
        else
            TriggerNear();

	}

    public void TriggerFar()
    {
        foreach (Renderer r in nearRenderer)
            r.enabled = false;

        foreach (Renderer r in farRenderer)
            r.enabled = true;
    }
        
    public void TriggerNear()
    {
        foreach (Renderer r in nearRenderer)
            r.enabled = true;
        
        foreach (Renderer r in farRenderer)
            r.enabled = false;
    }

    void OnTriggerEnter(Collider col)
    {
        // Only the exact observer GameObject matches, so a collider on one of its children would
        // not.
        if (col.gameObject == observer)
        {
            TriggerNear();
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject == observer)
        {
            TriggerFar();
        }
    }
}
