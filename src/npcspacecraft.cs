/*
 * Flies a ship forward at moveSpeed while planets whose trigger it is inside pull it off course.
 * Each frame gravityForce decays toward zero, velocity slowly chases it, and then each attractor
 * planet with affectGravity adds PlanetForce, which takes effect on the next frame. Trigger enter
 * and exit keep attractorPlanets matched to the planets the ship is inside.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class npcspacecraft : MonoBehaviour
{
	public TrailRenderer[] trails;
	Rigidbody rb;
	Vector3 velocity;
	public float moveSpeed = 2;
	public int mass = 100;
	public bool inflateBlackHole = true;
	[HideInInspector] public Vector3 gravityForce = Vector3.zero;
	[HideInInspector] public List<planet> attractorPlanets = new List<planet>();
	private planet activePlanet;
	void Start()
	{
		rb = GetComponent<Rigidbody>();
		gravityForce = Vector3.zero;
	}
	void Update()
	{
		// Already scaled by deltaTime, so forward speed is moveSpeed per second.
		Vector3 moveForce = transform.forward * moveSpeed * Time.deltaTime;
		gravityForce = Vector3.Lerp(gravityForce, Vector3.zero, Time.deltaTime);
		// The 0.1 rate makes a planet's pull build up into velocity slowly.
		velocity = Vector3.Lerp(velocity, gravityForce, Time.deltaTime * 0.1f);
		transform.position += moveForce + (velocity) * Time.deltaTime;
		
		foreach(TrailRenderer trail in trails)
		{
			// Width is speed over 20 clamped to at least 1: a combined magnitude of 40 gives 2.
			trail.widthMultiplier = Mathf.Clamp(((moveForce+velocity).magnitude/20), 1, 1000);
		}
		foreach(planet pl in attractorPlanets) {
			if (pl != null && pl.affectGravity)
			{
				gravityForce += PlanetForce(pl);
			}
		}
		// Turns at most 20 degrees per second toward the combined motion.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(moveForce + velocity, Vector3.up), Time.deltaTime * 20);
	}
	public Vector3 PlanetForce(planet planet)
	{
		if (!planet.affectGravity) return Vector3.zero;
		float distance = Vector3.Distance(planet.transform.position, transform.position);
		distance *= distance / distance;
		// The offset is divided by its own length, so the pull points at the planet with size
		// 6.67e-11 × mass × Gravity / 1000; mass 100 gives 6.67e-12 × Gravity.
		return (6.67f * Mathf.Pow(10, -11)) * mass * planet.Gravity / distance * (planet.transform.position - transform.position) / 1000f;
	}
	void OnTriggerEnter(Collider col)
	{
		// Non-planet colliders give a null component; only Planet-tagged ones are added, Contains
		// prevents duplicates, and Update skips null entries.
		if (activePlanet != col.GetComponent<planet>())
		{
			activePlanet = col.GetComponent<planet>();
		}
		if (col.tag == "Planet") {
			if (!attractorPlanets.Contains(activePlanet))
			attractorPlanets.Add(activePlanet); 
		}
	}
	void OnTriggerExit(Collider col)
	{
		if (activePlanet != col.GetComponent<planet>())
		{
			activePlanet = col.GetComponent<planet>();
		}
		if (col.tag == "Planet") {
			if (attractorPlanets.Contains(activePlanet))
			attractorPlanets.Remove(activePlanet); 
		}
	}
}
