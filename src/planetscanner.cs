/*
 * While scan is set, each frame casts an unbounded ray along the player camera's forward and, if
 * it hits a scannable planetinfo, shows its name, type and each property as subtitle lines.
 */
using UnityEngine;

public class planetscanner : MonoBehaviour
{
    // Set by fpsplayer to whether the player is aiming.
    [HideInInspector] public bool scan;
    public LayerMask layerMask = Physics.DefaultRaycastLayers;

    weapon gun;

    void Awake()
    {
        gun = GetComponent<weapon>();
    }

    void Update()
    {
        if (!scan || gun == null || gun.player == null)
            return;

        Transform cam = gun.player.playerCam.transform;
        RaycastHit hit;
        if (!Physics.Raycast(cam.position, cam.forward, out hit, Mathf.Infinity, layerMask))
            return;

        planetinfo info = hit.collider.GetComponent<planetinfo>();
        if (info == null || !info.scannable)
            return;

        // The name and type come first, then one line per property; a null list leaves just the
        // two lines.
        string text = info.name + "\n" + info.type;
        if (info.properties != null)
        {
            foreach (string property in info.properties)
                text += "\n" + property;
        }
        gun.player.TriggerSubtitle(text);
    }
}
