/*
 * Scales a first-person controller's gravity and ground-stick force by height. It also changes the
 * camera's sky colour and far clip plane depending on whether the player is inside a Planet-tagged
 * trigger.
 */
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine;

public class Orbit : MonoBehaviour
{
    FirstPersonController controller;

    float grav;

    const float VENUS_GRAV = 1f;

    bool onPlanet;
    Venus currentPlanet;

    Camera cam;

    void Awake()
    {
        controller = GetComponent<FirstPersonController>();
        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        // Clamp between surface gravity and being equal to zero
        grav = controller.m_GravityMultiplier / Mathf.Clamp(transform.position.y, 1, transform.position.y);
        // At height 500 both values become 0.5; at height 0 they drop to zero, so the pull fades
        // toward the origin.
        controller.m_StickToGroundForce = transform.position.y / 1000;
        controller.m_GravityMultiplier = transform.position.y / 1000;

        // Between heights 15 and 30, vertical motion loses 1% each frame, so the damping depends
        // on frame rate.
        if (transform.position.y < 30 && transform.position.y > 15)
        {
            controller.m_MoveDir.y *= 0.99f;
        }

        if (onPlanet)
        {
            cam.backgroundColor = currentPlanet.skyColor;
            cam.farClipPlane = 100;
        }
        else
        {
            // The planet is cleared once the player leaves, so a later stay must set it again.
            currentPlanet = null;
            cam.backgroundColor = Color.black;
            cam.farClipPlane = 500;
        }
    }

    /// <summary>
    /// This runs on every physics step inside the trigger, so onPlanet becomes true again even
    /// after another trigger's exit cleared it.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if (col.tag == "Planet")
        {
            onPlanet = true;
            currentPlanet = col.gameObject.GetComponent<Venus>();
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Planet")
        {
            onPlanet = false;
        }
    }
}
