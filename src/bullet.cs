using UnityEngine;

public class bullet : MonoBehaviour
{
    public float energy = 25;
    // The player who fired it; NPC bullets have none.
    [HideInInspector] public fpsplayer host;
    // Seconds a bullet that hits nothing flies before it is removed.
    public float lifetime = 3;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }

    void OnCollisionEnter(Collision col)
    {
        npc n = col.gameObject.GetComponent<npc>();
        if (n != null && host != null && !n.IsDead)
        {
            n.Hit(energy, host, col.GetContact(0).point);
            host.TriggerHitMarker(n.IsDead);
        }

        thruster t = col.gameObject.GetComponent<thruster>();
        if (t != null)
            t.Hit(energy);

        Destroy(gameObject);
    }
}
