/*
 * Runs an enemy character that hands TargetPos to its AStarUnit, turns its torso to the target and
 * shoots at random while the player is inside its trigger. A marker grows in on Mark and shrinks
 * away on Unmark, tinted by a gradient of remaining health. Hit lowers health and spawns a bleed
 * effect; at zero, Die swaps the object for a ragdoll and tells the shooting player to play its
 * kill sound.
 */
using UnityEngine;

public class npc : MonoBehaviour
{
	public GameObject marker;
	MeshRenderer markerRenderer;
	public HighlightOnMouse highlighter;
	public float maxHealth = 100;
	public Gradient HealthColors;
	public GameObject ragdollPrefab;
	public GameObject bleedParticle;
	public bool Aiming { get{ return aiming; }}
	public bool IsDead { get { return isDead; } }
	public weapon currentWeapon;
	Vector3 markerBasePos;
	Vector3 markerBaseScale;
	public Transform torsoBone;
	protected bool marked;
	private Animator animator;
	bool isRunning;
	bool aiming;
	public mapgeneration mapgen;

	public Transform TargetPos;
	public Transform planetGoal;
	Vector3 moveTo;

	Rigidbody rb;

	void Start()
	{
		health = maxHealth;
		animator = GetComponent<Animator>();
		rb = GetComponent<Rigidbody>();
		markerBasePos = marker.transform.localPosition;
		markerBaseScale = marker.transform.localScale;
		pathfinding = GetComponent<AStarUnit>();
		pathfinding.SetTarget(TargetPos.transform);
		markerRenderer = marker.GetComponent<MeshRenderer>();
	}
	protected float health;
	protected AStarUnit pathfinding;
	bool findPath;
	bool isDead;
	float shootDelay;
	public bool CanSeeTarget;
	void Update()
	{

		// Set by Die, so Update and LateUpdate stop for the rest of the frame before the object is
		// destroyed.
		if (isDead) return;

		if (shootDelay > 0) {
			shootDelay -= Time.deltaTime;
		}

		// An unmarked marker sinks one unit and scales to zero, sliding back when marked.
		Vector3 markerPos = marked ? markerBasePos : (markerBasePos - Vector3.up);
		Vector3 markerScale = marked ? markerBaseScale : Vector3.zero;
		marker.transform.localPosition = Vector3.Lerp(marker.transform.localPosition,  markerPos, Time.deltaTime * 6);
		marker.transform.localScale = Vector3.Lerp(marker.transform.localScale,  markerScale, Time.deltaTime * 3);

		animator.SetBool("sprinting", isRunning);
		animator.SetBool("aiming", aiming);
		animator.SetFloat("MoveZ", pathfinding.curSpeed);
		animator.SetBool("moving", (pathfinding.isFollowing) && (pathfinding.curSpeed > 1.2f));
		if (markerRenderer != null) {
			// The health fraction picks the colour: 25 of 100 health samples the gradient at 0.25.
			markerRenderer.material.SetColor("_TintColor", Color.Lerp(markerRenderer.material.GetColor("_TintColor"), HealthColors.Evaluate(health/maxHealth), Time.deltaTime * 4));
		}
	}
	void LateUpdate()
	{
		if (isDead) return;
		if (TargetPos != null) {
			torsoBone.LookAt(TargetPos);
		}
		// Integer Random.Range excludes its upper bound, so 4 of 10 values pass and about 40% of
		// frames fire once shootDelay has run out; after a shot, a 4 in 14 chance adds a pause of
		// up to 1 second.
		if (CanSeeTarget && UnityEngine.Random.Range(0, 10) <= 3 && shootDelay <= 0) {
			currentWeapon.npcShoot();
			if (UnityEngine.Random.Range(0, 14) <= 3) {
				shootDelay = UnityEngine.Random.Range(0f, 1f);
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player") {
			CanSeeTarget = true;
		}
	}
	void OnTriggerExit(Collider col)
	{
		if (col.tag == "Player") {
			CanSeeTarget = false;
		}
	}
	public void Mark() {
		if (isDead) return;
		marked = true;
	}
	public void Unmark() {
		marked = false;
	}
	public void Hit(float energy, fpsplayer host, Vector3 point)
	{
		if (isDead) return;
		// Parented to the NPC's parent so the effect survives when this object is destroyed.
		GameObject bleed = Instantiate(bleedParticle);
		bleed.transform.SetParent(transform.parent);
		bleed.transform.position = point;
		health-=energy;
		if (health <= 0)
		{
			health = 0;
			Die(host);
		}
	}
	public void Die(fpsplayer host)
	{
		Unmark();
		isDead = true;
		host.TriggerDeathSound();
		// The ragdoll copies the local transform under the same parent so it lands where the NPC
		// stood; isDead is already set, so later hits and marks are ignored.
		GameObject ragdoll = Instantiate(ragdollPrefab);
		ragdoll.transform.SetParent(this.transform.parent);
		ragdoll.transform.localPosition = transform.localPosition;
		ragdoll.transform.localRotation = transform.localRotation;
		ragdoll.transform.localScale = transform.localScale;
		Destroy(gameObject);
	}
}
