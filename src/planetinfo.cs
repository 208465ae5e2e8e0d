/*
 * Copies the linked planet's object name and celestial type as text at start. Without a planet,
 * the name becomes "PERSON" and the type stays unset.
 */
using UnityEngine;

public class planetinfo : MonoBehaviour
{

    public planet planet;
    [HideInInspector]
    public string name, type;
    public string[] properties;
    public bool scannable = true;
    // Use this for initialization
    void Start()
    {
        if (this.planet != null)
        {
            name = this.planet.gameObject.name;
            type = this.planet.celestialType.ToString();
        }
        else
            name = "PERSON";

    }
}
