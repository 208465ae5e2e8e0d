/*
 * Swaps a renderer's materials to the highlight set when Highlight is called, and back to the base
 * set with onDeselect when a timer passes interval seconds.
 */
using UnityEngine.Events;
using UnityEngine;

public class HighlightOnMouse : MonoBehaviour {

    public Renderer meshRender;
    public Material[] baseMaterial, highlightMaterial;

    public UnityEvent onHighlight, onDeselect;
    public float interval;

    // Use this for initialization
    void Start ()
    {
        meshRender.sharedMaterials = baseMaterial;
	}


    public void Highlight() {
        meshRender.sharedMaterials = highlightMaterial;
        onHighlight.Invoke ();
    }

    public void RemoveHighlight() {
        meshRender.sharedMaterials = baseMaterial;
        onDeselect.Invoke ();
    }

    private float highlightDelay;
	// Update is called once per frame
	void Update ()
    {
        // The timer is not reset by Highlight, so RemoveHighlight fires every interval seconds
        // even while something keeps highlighting the object.
        highlightDelay += Time.deltaTime;
        if (highlightDelay > interval) {
            RemoveHighlight ();
            highlightDelay = 0;
        }
	}
}
