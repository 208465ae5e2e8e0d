using UnityEngine;

public class AtmosphereSettings : ScriptableObject
{
    // The atmosphere's height above the surface, as a fraction of the body's radius.
    public float atmosphereScale = 0.5f;

    public void SetProperties(Material material, float bodyRadius)
    {
        material.SetFloat("planetRadius", bodyRadius);
        material.SetFloat("atmosphereRadius", bodyRadius * (1 + atmosphereScale));
    }
}
