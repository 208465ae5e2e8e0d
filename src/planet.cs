/*
 * A celestial body that can spin on rotateDir, orbit another planet, and turn its ambient light
 * toward its own rotation. It also indexes its orbit effects by activation range so callers can
 * look one up for a given distance. A red gizmo shows the raw gravity value as a radius.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class planet : MonoBehaviour
{

    [Serializable]
    public enum CelestialType { PLANET, MOON, HOLE, STAR }

    public spaceship ship;

    public planetinfo planetinfo;
    [System.Serializable]
    public class OrbitEffect
    {
        public MonoBehaviour[] script;
        [Range(0, 10000)]
        public float onRange;
        public string name = "Effect";
    }
    [Space(10)]
    public Sprite[] sigils;
    public Sprite planetIcon;
    public Color planetColor, overlayColor;
    public Light ambientLight;
    public CelestialType celestialType;
    [HideInInspector]
    public float distanceFromShip;

    public float gravity = 2f;
    [Space(10)]
    public bool rotate = false;
    public float rotateSpeed = 1f;
    public Vector3 rotateDir;
    /// <summary>
    /// The raw value is scaled up: the default gravity 2 gives 6E8.
    /// </summary>
    public float Gravity { get => gravity * 3E8f; }


    [Space(5)]
    public planet OrbitAround;
    public float OrbitSpeed;
    private float playerDist;

    [Space(10)]
    public OrbitEffect[] orbitEffects;
    /// <summary>
    /// This is filled in Start, so any lookup before Start returns null.
    /// </summary>
    protected Dictionary<float, OrbitEffect> effectByDistance = new Dictionary<float, OrbitEffect>();
    public bool noiseEffect = true;
    public bool overlayEffect = true;
    public bool affectGravity = true;

    /// <summary>
    /// Returns the last entry in enumeration order whose range exceeds dist, not necessarily the
    /// one with the smallest range. For example, with ranges 500 and 2000, dist 1000 matches only
    /// 2000, dist 300 matches both, and dist 3000 returns null.
    /// </summary>
    public OrbitEffect GetCurrentOrbitEffect(float dist)
    {
        OrbitEffect current = null;
        foreach (KeyValuePair<float, OrbitEffect> ef in effectByDistance)
        {
            if (ef.Key > dist)
                current = ef.Value;
        }
        return current;
    }
    // Use this for initialization
    void Start()
    {
        // onRange is the key, so of two effects with the same range the later one is kept.
        foreach (OrbitEffect ef in orbitEffects)
            effectByDistance[ef.onRange] = ef;
    }

    void OnDrawGizmos()
    {
        if (affectGravity)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, gravity);
        }
    }

    void Update()
    {
        if (rotate)
            transform.Rotate(rotateDir, rotateSpeed * Time.deltaTime);

        if (OrbitAround)
            transform.RotateAround(OrbitAround.transform.position, new Vector3(0, 1, .5f), OrbitSpeed * Time.deltaTime);

        if (ambientLight != null)
            ambientLight.transform.rotation = Quaternion.Lerp(ambientLight.transform.rotation, transform.rotation, Time.deltaTime * 2);
    }

    public Sprite GetSigil()
    {
        if (sigils == null || sigils.Length == 0)
            return null;

        // The integer Range excludes its maximum, so any element can be returned.
        return sigils[UnityEngine.Random.Range(0, sigils.Length)];
    }
}
