/*
 * Grows a black hole's visual over time and pulls nearby tagged objects into it. Start disables
 * scanning and planet gravity and moves the map to the spaceship's position. Update waits waitTime
 * seconds, then advances tick at speed and eases the shader's _a and _RingRadius upward in stages.
 * Past tick 25, gravity and scanning are switched back on. Trigger callbacks drag Bolt and NPCShip
 * objects inward and track entering ships. Collisions destroy those objects and enlarge the ring
 * through Inflate.
 */
using System.Collections.Generic;
using UnityEngine;

public class Blackhole : MonoBehaviour
{
    /// <summary>
    /// Pairs a captured ship's rigidbody with a countdown that starts at 7.5 seconds; once it runs
    /// out, Update sets isKinematic false on every later frame.
    /// </summary>
    private class CapturedObject {
        public Rigidbody Rigidbody;
        public float timer;
        public CapturedObject(Rigidbody rb)
        {
            this.Rigidbody = rb;
            timer = 7.5f;
        }
    }

    public planetinfo info;
    public MeshRenderer mesh;
    public float speed = 2, waitTime = 3; 
    /// <summary>
    /// Starts at 4 and rises by one per second after tick passes 75, stopping once it reaches 15.
    /// </summary>
    float massDouble = 4;
    public planet planet;
    public GameObject singularity, map;
    Material material;
    public GameObject player;

    /// <summary>
    /// Keyed by GameObject, so a ship that fires OnTriggerEnter more than once is still tracked
    /// only once.
    /// </summary>
    Dictionary<GameObject, CapturedObject> capturedRigidbodies = new Dictionary<GameObject, CapturedObject>();
    
    public GameObject spaceship;
    float tick, waitTick, bulletAccretion;

    Vector3 shipPosition;

    void Start()
    {
        info.scannable = false;
        // Without a mesh, material stays null and Update returns at once every frame, so the
        // effect never starts, although scanning is already off.
        if(mesh == null)
        {
            return;
        }
        material = mesh.sharedMaterial;
        material.SetFloat("_a", 0.04f);
        material.SetFloat("_RingRadius", 1);

        planet.affectGravity = false;
        shipPosition = spaceship.transform.position;

        spaceship.transform.position = map.transform.position = shipPosition;
    }
    void Update()
    {
        if (material == null) {
            return;
        }

        waitTick += Time.deltaTime;

        if (waitTick < waitTime) {
            return;
        }
        // Placing the singularity at -diff puts it one local unit on the side facing away from the
        // spaceship.
        Vector3 diff = (spaceship.transform.position - transform.position).normalized;
        singularity.transform.localPosition = -diff;
        // With speed 2, tick reaches 25 after 12.5 seconds past the wait and 75 after 37.5
        // seconds.
        tick += Time.deltaTime * speed;
        if (tick > 25)
        {
            planet.affectGravity = true;
            info.scannable = true;
        }
        if(tick > 5 && tick <= 75)
        {
            // A small per-frame lerp factor eases _a toward 0.5 and the radius toward 2, so they
            // approach those values without snapping to them.
            material.SetFloat("_a", Mathf.Lerp(material.GetFloat("_a"), 0.5f, Time.deltaTime *0.245f * speed));
            material.SetFloat("_RingRadius", Mathf.Lerp(material.GetFloat("_RingRadius"), 2, Time.deltaTime *0.145f * speed));
        }
        else if(tick > 75) {
            if(massDouble < 15)
                massDouble += Time.deltaTime;

                material.SetFloat("_a", Mathf.Lerp(material.GetFloat("_a"), 5f, Time.deltaTime * 0.002f * speed));
                // Target radius = _a / 2 * massDouble + bulletAccretion; for example, _a 0.5,
                // massDouble 15 and accretion 10 give 0.25 * 15 + 10 = 13.75.
                material.SetFloat("_RingRadius", Mathf.Lerp(material.GetFloat("_RingRadius"), material.GetFloat("_a") / 2 * massDouble + bulletAccretion, Time.deltaTime * 0.035f * speed ));
        }
      
        // CapturedObject is a class, so timers can be changed in place without modifying the
        // dictionary during the loop.
        foreach(var captured in capturedRigidbodies)
        {
            if (captured.Value.timer > 0)
                captured.Value.timer -= Time.deltaTime;
            else
            {
                captured.Value.Rigidbody.isKinematic = false;
            }
        }
    }
    public void Inflate(float amount)
    {
        // A bolt with energy 50 adds 5, and an inflating ship's 100 adds 10.
        bulletAccretion += amount/10;
    }
    void OnTriggerStay(Collider col)
    {
        if(col.gameObject.tag == "Bolt")
        {
            // Bolts are pulled through physics force, while NPC ships below are moved directly at
            // 2500 units per second toward the centre.
            Vector3 pull = (transform.position - col.transform.position).normalized * 1500;
            col.attachedRigidbody.AddForce(pull);
        }
        else if (col.gameObject.tag == "NPCShip")
        {
            Vector3 pull = (transform.position - col.transform.position).normalized * 2500;
            col.transform.position += pull * Time.deltaTime;   
        }
    }
    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "NPCShip")
        {
            // The guard is needed because Add would throw on a duplicate key.
            if(!capturedRigidbodies.ContainsKey(col.gameObject))
                capturedRigidbodies.Add(col.gameObject, new CapturedObject(col.attachedRigidbody));
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "NPCShip")
        {
            if (capturedRigidbodies.ContainsKey(col.gameObject))
                capturedRigidbodies.Remove(col.gameObject);
        }
    }
    void OnCollisionEnter(Collision col)
    {
        if(col.gameObject.tag == "Bolt")
        {
            Inflate(col.gameObject.GetComponent<bullet>().energy);
            Destroy(col.gameObject);
        }
    }
    void OnCollisionStay(Collision col)
    {
        if(col.gameObject.tag == "NPCShip")
        {
            if (col.gameObject.GetComponent<npcspacecraft>().inflateBlackHole)
            {
                Inflate(100);
            }
            if (capturedRigidbodies.ContainsKey(col.gameObject))
                capturedRigidbodies.Remove(col.gameObject);
            // The ship is removed from tracking before Destroy, so Update no longer reaches its
            // rigidbody.
            Destroy(col.gameObject);
        }
    }
}
