/*
 * Drives a first-person player: each frame Update reads keyboard and mouse to move a
 * CharacterController, applies jumping and a gravity whose sign flipGravity can invert, animates
 * the camera for aim, bob, recoil and shake, and fades the subtitle, hitmarkers and action text.
 * Weapons live in one list with a name-to-unlocked dictionary beside it, and Start must fill that
 * dictionary before UnlockWeapon or WeaponChange run, because both index it by weapon name. Number
 * keys, the scroll wheel and EquipWeapon all go through WeaponChange, which activates one weapon
 * object and hides the rest. LateUpdate fires the current weapon using the running flag Update has
 * just set, and the public methods let callers report hits, kills, recoil and messages.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using System;

public class fpsplayer : MonoBehaviour
{
	public Camera currentCam { get; private set; }

	public float walkingSpeed = 7.5f;
	public float runningSpeed = 11.5f;
	public float jumpSpeed = 8.0f;
	public float lookSpeed = 2f;
	public float lookXLimit = 45.0f;
	/// <summary>
	/// Subtracted from moveDirection on each airborne frame and scaled by flipGravity, so it acts
	/// as a downward acceleration of 20 units per second squared, or upward when gravity is
	/// flipped.
	/// </summary>
	Vector3 gravity = new Vector3(0f, 20f, 0f);


	/// <summary>
	/// When false, Update zeroes walk input and blocks jumping, but gravity, aiming and weapon
	/// switching still run.
	/// </summary>
	[HideInInspector] public bool canMove = true;

	[Header("Weapons")]
	public int unlockedWeapons = 6;
	public Dictionary<string, bool> weaponUnlocked = new Dictionary<string, bool>();
	public List<weapon> weapons = new List<weapon>();
	float subtitleDelay = 1.5f;
	/// <summary>
	/// Starts true so that aimSound plays only on a change into aiming.
	/// </summary>
	bool lastAim = true;
	public spaceship shipSrc;
	public Transform recoilBone;
 	public Transform ship;
	Vector3 moveDirection = Vector3.zero;
	Vector3 modifiedAngle = Vector3.zero;
	Vector3 recoilAngle = Vector3.zero;
	Vector3 flinchAngle = Vector3.zero;
	public reticle reticle;

	public Image hitmarkerBase;
	public Image hitmarkerRotate;

	public AudioSource audio_hitmark;
	public AudioSource audio_kill;
	public SplashText terminatedText;

	public bool Aiming { get{ return aiming; }}
	protected screenshake screenshake = new screenshake(1f, 0f, 1f, 3);

	public GameObject pauseMenu;
	public SkinnedMeshRenderer playerBody;
	protected Dictionary<KeyCode, int> numberKeys = new Dictionary<KeyCode, int>();

	public Text actionText;
	int actionTextFontSize;
	float actionDelay = 0f;
	float eraseTextAfter = 0f;
	bool textErased = false;

	public MouseLook CameraLook;
	public MouseLook BodyLook;

	private planetscanner scannerWeapon;
	MouseRaycaster aim;
	float defaultScanningDistance;

	public AmbientNoise ambientNoise;
	/// <summary>
	/// 1 for normal gravity and -1 for inverted; it multiplies the jump impulse and gravity and
	/// selects the ground test in CheckGrounded.
	/// </summary>
	private float flipGravity = 1f;

	private bool paused = false;

	public AudioSource aimSound;
	public AudioSource switchWeaponSound;

	public AudioLowPassFilter lowpass;
  	public GameObject gravityPoint;
	float baseFOV;
	float baseGunCamFOV;
	float baseLookDistance;

	/// <summary>
	/// Also turns off both MouseLook components; while disabled, Update forces shootLocked back to
	/// true each frame and returns before any movement or camera work.
	/// </summary>
	public void Disable(bool disable = true)
	{
		LockShooting(disable);
		disabledPlayer = disable;
		CameraLook.enabled = BodyLook.enabled = !disable;
	}
	public void LockShooting(bool locked)
	{
		shootLocked = locked;
	}
	public void DampenSound(float cutoff, float resonance)
	{
		lowpass.cutoffFrequency = cutoff;
		lowpass.lowpassResonanceQ = resonance;
	}
	/// <summary>
	/// Gives a newly unlocked weapon the next equip slot, then re-sorts the whole list by equipSlot
	/// and reorders the transforms to match, so list indices used by number keys and scrolling can
	/// shift after an unlock. The name must be a key added in Start, or the dictionary lookup
	/// throws.
	/// </summary>
	protected void UnlockWeapon(weapon weapon)
	{
		if (weaponUnlocked[weapon.name]) return;
		weaponUnlocked[weapon.name] = true;
		weaponCount++;
		foreach(weapon w2 in weapons)
		{
			if (w2.name == weapon.name)
			{
				w2.equipSlot = weaponCount;
				break;
			}
		}
		weapons = weapons.OrderBy(x => x.equipSlot).ToList();
		foreach(weapon w2 in weapons)
		{
			w2.transform.SetSiblingIndex(w2.equipSlot);
		}
	}
	public void EquipWeapon(weapon weapon)
	{
		UnlockWeapon(weapon);
		weaponUnlocked[weapon.name] = true;
		weapon.text.gameObject.SetActive(true);
		switchWeaponSound.Play();
		// Searches by name because the re-sort may have moved the weapon; subtract is false, so j
		// is used directly as the index.
		for(int j = 0; j<weapons.Count; j++)
		{
			if (weapon.name == weapons[j].name && weaponUnlocked[weapons[j].name])
			{
				WeaponChange(j, false);
				break;
			}
		}
	}
	/// <summary>
	/// Stronger intensity gives smaller targets: 400 gives a noise ratio of 0.5 and a gain of 0.05,
	/// while anything at or below 200 clamps them to 1 and 0.1. Zero would divide by zero, so it
	/// gets fixed small targets. Both values ease toward their targets at a rate of 4 per second.
	/// </summary>
	public void HandleStaticNoise(float intensity) {
		float intDamp = Mathf.Clamp(1/intensity * 200, 0, 1);
		float gainDamp = Mathf.Clamp(1/intensity * 20, 0, 0.1f);
		if (intensity == 0) {
			intDamp = 0.02f;
			gainDamp = 0.01f;
		}
		ambientNoise.noiseRatio = Mathf.Lerp(ambientNoise.noiseRatio, intDamp, Time.deltaTime * 4);
		ambientNoise.gain 	= Mathf.Lerp(ambientNoise.gain, 	  gainDamp, Time.deltaTime * 4);
	}
	void OnTriggerEnter(Collider col)
	{
		// A bullet kicks the camera with a shake and sets both recoil and flinch, which Update
		// then eases back to zero.
		if (col.tag == "Bullet") {
			ScreenShake(3f, 1f);
			SetRecoil(new Vector3(0.2f, 0f, -2f), new Vector3(0.2f, 0f, -2f));
		}
	}
	public void ScreenShake(float magnitude, float speed)
	{
		this.screenshake.Shake(magnitude, speed, 0);
	}
	public void SetRecoil(Vector3 recoil, Vector3 flinch) {
		this.recoilAngle = recoil;
		this.flinchAngle = flinch;
	}
	/// <summary>
	/// Enlarges the text by 12 points, sets actionDelay to 1 so the text starts fading on the next
	/// frame, and schedules the text to be cleared 2 seconds later.
	/// </summary>
	public void PressActionText()
	{
		actionText.fontSize = actionTextFontSize+12;
		actionDelay = 1f;
		textErased = false;
		eraseTextAfter = 2f;
	}
	/// <summary>
	/// Ignored until the ship's intro is done. The text stays at full opacity while actionDelay is
	/// at least 1, so the default 4 seconds shows it for about 3 before fading; the erase timer is
	/// not reset.
	/// </summary>
	public void SetActionText(string txt, float duration=4f)
	{
        if (!shipSrc.introDone) return;
		actionText.text = txt;
		actionDelay = duration;
	}
	void Start()
	{
		aim = GetComponent<MouseRaycaster>();
		defaultScanningDistance = aim.scanDistance;
		baseLookDistance = playerCam.farClipPlane;
		baseFOV = playerCam.fieldOfView;
		rb = GetComponent<Rigidbody>();
		baseRecoilAngle = recoilBone.transform.localEulerAngles;
		animator = GetComponent<Animator>();
		characterController = GetComponent<CharacterController>();
		camBaseRotation = playerCam.transform.localEulerAngles;
		camBasePosition = playerCam.transform.localPosition;
		actionTextFontSize = actionText.fontSize;
		pauseMenu.SetActive(false);

		foreach(weapon weapon in weapons)
		{
			// Every weapon starts locked; Dictionary.Add throws on a repeated name, so weapon
			// names must be unique.
			weaponUnlocked.Add(weapon.name, false);

		}

        for (int i = 0; i < unlockedWeapons; i++)
        {
			if (i >= weapons.Count) break;
            UnlockWeapon(weapons[i]);

		}

		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		
		hitmarkerBase.color = hitmarkerRotate.color = new Color(1f,0f,0f, 0f);
		int iter = 0;
		// The top-row digit keys Alpha0 to Alpha9 are mapped to 0 to 9.
		// WeaponChange subtracts one, so key 1 picks index 0 and key 0 gives -1.
		for(int x = (int)KeyCode.Alpha0; x <= (int)KeyCode.Alpha9; x++)
		{
			numberKeys.Add((KeyCode)x, iter);
			iter++;
		}
		// Passes subtract as true, so weaponIndex is read like a key number: with the default 0 it
		// acts like key 0, moves weaponIndex to the last slot and leaves the player unarmed.
		WeaponChange(weaponIndex, true);
		// Runs after the first WeaponChange so any weapon description it showed starts hidden.
		subtitle.color = new Color(subtitle.color.r, subtitle.color.g, subtitle.color.b, 0);
	}
	/// <summary>
	/// With subtract true, value is a 1-based key number, so key 3 selects index 2. Targets past
	/// the last index return unchanged while -1 wraps to the last weapon, so scrolling down from
	/// the first weapon wraps but scrolling up from the last stops. Reselecting the weapon already
	/// held also returns early.
	/// </summary>
	protected void WeaponChange(int value, bool subtract=true)
	{
		int to = value;
		if (subtract)
		{
			to--;
		}
		if (to > weapons.Count-1)
		{
			return;
		}
		if (weaponIndex == to && currentWeapon != null) {
			return;
		}
		weaponIndex = to;
		if (weaponIndex < 0)
		{
			weaponIndex = weapons.Count-1;
		}else
		if (weaponIndex > weapons.Count-1)
		{
			weaponIndex = 0;
		}
		for(int i = 0; i<weapons.Count; i++)
		{
			// Key 0 hides every weapon and leaves the player unarmed. A locked weapon at
			// the chosen index is also hidden and leaves the player unarmed, but weaponIndex
			// still moves to it.
			if (i == weaponIndex && (value > 0 || !subtract) && weaponUnlocked[weapons[i].name])
			{
				// Stops the outgoing weapon's firing before the swap so it does not keep firing
				// while hidden.
				if (currentWeapon != null) {
					currentWeapon.DontFire();
				}
				currentWeapon = weapons[i];
				// Float Random.Range gives a pitch between 0.8 and 1.3.
				switchWeaponSound.pitch = 1 + UnityEngine.Random.Range(-0.2f, 0.30f);
				switchWeaponSound.Play();
				weapons[i].Equip();
				weapons[i].ShootLock();
				baseGunCamFOV = currentWeapon.zoomFOV;

				// Only descriptions longer than two characters raise a subtitle.
				if (weapons[i].gunDesc.Length > 2)
				{
					TriggerSubtitle(weapons[i].gunDesc);
				}

				weapons[i].gameObject.SetActive(true);
			}else{
				weapons[i].gameObject.SetActive(false);
			}
		}
		if ((value == 0 && subtract) || !weaponUnlocked[weapons[weaponIndex].name]) {
			currentWeapon = null;
		}
		// Cached once, from the first equipped weapon that carries a planetscanner, and kept
		// across later switches.
		if (scannerWeapon == null && currentWeapon != null) {
			planetscanner scanner = currentWeapon.GetComponent<planetscanner>();
			if (scanner != null) {
				scannerWeapon = scanner;
			}
		}
	}
	public void TriggerSubtitle(string text)
	{
		subtitleTick = 0f;
		subtitle.text = text;
		subtitle.color = Color.white;
	}
	void Update()
	{

		// Escape toggles the pause menu; F5 reloads scene 0 and F6 quits only while paused, and
		// the rest of Update still runs.
		if (Input.GetKeyDown(KeyCode.Escape)) { 
			paused = !paused;
			pauseMenu.SetActive(paused);
		}
		if (paused)
		{
			if (Input.GetKey(KeyCode.F5))
			{
				SceneManager.LoadScene(0);
			}
			if (Input.GetKey(KeyCode.F6))
			{
				Application.Quit();
			}
		}

		if (disabledPlayer)
		{
			shootLocked = true;
			return;
		}
		// Recoil bone, recoil and flinch ease toward rest at a rate of 2 per second, undoing what
		// SetRecoil and LateUpdate apply.
		recoilBone.localRotation = Quaternion.Lerp(recoilBone.localRotation, Quaternion.identity, Time.deltaTime * 2);
		recoilAngle = Vector3.Lerp(recoilAngle, Vector3.zero, Time.deltaTime * 2);
		flinchAngle = Vector3.Lerp(flinchAngle, Vector3.zero, Time.deltaTime * 2);


		tick += Time.deltaTime;
		subtitleTick += Time.deltaTime;

		if (subtitleTick > subtitleDelay)
		{
			subtitle.color = Color.Lerp(subtitle.color, new Color(subtitle.color.r, subtitle.color.g, subtitle.color.b, 0), Time.deltaTime * 3);
		}
		Vector3 forward = transform.TransformDirection(Vector3.forward);
		Vector3 right = transform.TransformDirection(Vector3.right);


		bool isRunning = Input.GetKey(KeyCode.LeftShift);
		float curSpeedX = canMove ? (isRunning ? runningSpeed : walkingSpeed) * Input.GetAxis("Vertical") : 0;
		float curSpeedY = canMove ? (isRunning ? runningSpeed : walkingSpeed) * Input.GetAxis("Horizontal") : 0;
		// Keeps last frame's vertical speed, because the next line rebuilds moveDirection from
		// horizontal input only.
		float movementDirectionY = moveDirection.y;
		moveDirection = (forward * curSpeedX) + (right * curSpeedY);
		// Counts as running only with Shift held and some movement input; running blocks aiming
		// and firing.
		this.isRunning = isRunning && (curSpeedX != 0 || curSpeedY != 0);

		foreach (KeyValuePair<KeyCode, int> key in numberKeys)
		{
			if (Input.GetKeyDown(key.Key))
			{
				WeaponChange(key.Value);
			}
		}
		if (Input.mouseScrollDelta.y != 0)
		{
			// Normalizing turns any scroll amount into a step of one weapon per frame.
			int scrollDelta = (int)(Input.mouseScrollDelta.normalized.y);
			WeaponChange(weaponIndex + scrollDelta, false);
		}

		if (scannerWeapon != null)
		{
			scannerWeapon.scan = Aiming;
		}
		{
			weapon cur = weapons[weaponIndex];

			// weaponIndex can point at a locked weapon, so the body mesh shows only when a weapon
			// is held and the indexed one is unlocked.
			playerBody.enabled = (currentWeapon != null) && weaponUnlocked.ContainsKey(cur.name) && weaponUnlocked[cur.name] == true;

			this.aiming = Input.GetMouseButton(1) && !this.isRunning;
			if (aiming != lastAim)
			{
				if (aiming)
				{
					aimSound.Play();
				}
				lastAim = aiming;
			}
			animator.SetBool("sprinting", this.isRunning);
			animator.SetBool("aiming", this.aiming);
			animator.SetFloat("MoveX", curSpeedY);
			animator.SetFloat("MoveZ", curSpeedX);
			animator.SetBool("moving", (curSpeedX != 0) || (curSpeedY != 0));
			if (currentWeapon != null) {
				reticle.HideReticle(false);
				playerCam.fieldOfView = Mathf.Lerp(playerCam.fieldOfView, aiming ? currentWeapon.zoomFOV : baseFOV, Time.deltaTime * 6);
				Vector3 aimAngle = aiming ? currentWeapon.aimAngle : Vector3.zero;
				modifiedAngle = Vector3.Lerp(modifiedAngle, aimAngle, Time.deltaTime*3);
				// Head bob from forward/back input only: the sine runs at 1 + 3 × curSpeedX
				// clamped to between 1 and runningSpeed/1.5 (7.67 at the default 11.5), with
				// amplitude 0.05 running and 0.015 walking.
				Vector3 runAnimate = new Vector3(0,  curSpeedX != 0 ? Mathf.Sin((tick + tick*3*Mathf.Clamp(curSpeedX, 1, runningSpeed/1.5f))) * (this.isRunning ? 0.05f : 0.015f) : 0, 0);
				Vector3 camPos = camBasePosition;
				if (currentWeapon.aimPos != null && aiming)
				{
					playerCam.farClipPlane = baseLookDistance + currentWeapon.farDistanceOnAim;
					camPos = currentWeapon.aimPos.localPosition;
				}else{
					playerCam.farClipPlane = baseLookDistance;
				}
				playerCam.transform.localPosition = Vector3.Lerp(playerCam.transform.localPosition, camPos + runAnimate, Time.deltaTime * 4);
				// Rotation is set outright each frame and the shake offset is added afterwards, so
				// shake never accumulates.
				playerCam.transform.localEulerAngles = camBaseRotation + modifiedAngle + recoilAngle;
			} else {
				reticle.HideReticle(true);
				playerCam.transform.localEulerAngles = camBaseRotation;
			}
			// Both hitmarkers fade to transparent red, and the rotating one spins 800 degrees per
			// second.
			hitmarkerBase.color = Color.Lerp(hitmarkerBase.color, new Color(1f, 0f, 0f, 0f), Time.deltaTime * 4);
			hitmarkerRotate.color = Color.Lerp(hitmarkerRotate.color, new Color(1f, 0f, 0f, 0f), Time.deltaTime * 3);
			hitmarkerRotate.transform.Rotate(0,0, 800 * Time.deltaTime);

			if (Input.GetButton("Jump") && canMove && CheckGrounded())
			{
				moveDirection.y = jumpSpeed * flipGravity;
			}
			else
			{
				// Without a jump the previous vertical speed is kept so gravity keeps building it
				// up while airborne.
				moveDirection.y = movementDirectionY;
			}
			if (!CheckGrounded())
			{
				// Gravity applies only off the ground, so standing does not build up downward
				// speed.
				moveDirection -= gravity * flipGravity * Time.deltaTime;
			}
			characterController.Move(moveDirection * Time.deltaTime);

			Vector3 shakerot = screenshake.UpdateScreenshake();
			playerCam.transform.localEulerAngles += shakerot;

			// Alpha heads toward opaque while actionDelay is at least 1 and toward transparent
			// once it drops below.
			actionText.material.color = Color.Lerp(actionText.material.color, new Color(actionText.material.color.r, actionText.material.color.g, actionText.material.color.b, actionDelay < 1f ? 0 : 1), Time.deltaTime * 5);
			if (actionDelay > 0) actionDelay -= Time.deltaTime;
			// The text is cleared once when eraseTextAfter runs out; textErased then stops it
			// clearing messages later set by SetActionText.
			if (eraseTextAfter > 0)
			{
				eraseTextAfter -= Time.deltaTime;
			}else 
			if (!textErased)
			{
				actionText.text = "";
				textErased = true;
			}
			// The int cast truncates, so at typical frame times the enlarged size drops about one
			// point per frame until it reaches the base size.
			actionText.fontSize = (int)Mathf.Lerp(actionText.fontSize, actionTextFontSize, Time.deltaTime * 0.2f);
		}
	}
	public void TriggerDeathSound() {
		audio_kill.Play();

        if (terminatedText != null) {
            terminatedText.Trigger();
        }
	}
	/// <summary>
	/// Restores full hitmarker colour for Update to fade; only non-lethal hits play the hit sound,
	/// since kills use TriggerDeathSound.
	/// </summary>
	public void TriggerHitMarker(bool death) {
		hitmarkerBase.color = new Color(1f,0f,0f, 1f);
		hitmarkerRotate.color = new Color(0.7f,0f,0.4f, 0.9f);
		audio_hitmark.pitch = UnityEngine.Random.Range(0.95f, 1.15f);
		if (!death)
			audio_hitmark.Play();
	}
	/// <summary>
	/// Normal gravity trusts the controller's flag; inverted gravity casts a ray upward up to 1000
	/// units and counts as grounded when the hit point is within 0.25 units vertically.
	/// </summary>
	bool CheckGrounded() {
		if (flipGravity > 0)
		{
			return characterController.isGrounded;
		}else{
			RaycastHit hit;
			if (Physics.Raycast(transform.position, Vector3.down * flipGravity, out hit, 1000)) {
				if (hit.collider != null && Mathf.Abs(hit.point.y-transform.position.y) < 0.25f)
				{
					return true;
				}
			}
		}
		return false;
	}
	void LateUpdate()
	{
		var joystickRightTrigger = Input.GetAxis("Fire1");
		// Any positive Fire1 value fires if a weapon is held, the player is not running and
		// shooting is unlocked; otherwise the held weapon is told to stop.
		if (joystickRightTrigger > 0f && currentWeapon != null && !isRunning && !shootLocked)
		{
			currentWeapon.Fire();
			// Snaps the recoil bone to its base plus flinch on every firing frame; Update eases it
			// back toward identity.
			recoilBone.transform.localRotation = Quaternion.Euler(baseRecoilAngle + flinchAngle);
		} else if (currentWeapon != null) {
			currentWeapon.DontFire();
		}
	}

	weapon currentWeapon;
	bool shooting;
	public int weaponIndex = 0;
	Vector3 camBaseRotation;
	Vector3 camBasePosition;
	float subtitleTick = 0f;
	bool isRunning;
	[Space(5f)]
	public Camera playerCam;
	public Text subtitle;
	bool aiming;
	CharacterController characterController;
	float rotationX = 0;
	Animator animator;
	Vector3 baseRecoilAngle;
	float tick = 0;
	[HideInInspector] public Rigidbody rb;
	bool shootLocked = false;
	bool disabledPlayer = false;
	/// <summary>
	/// Number of weapons unlocked so far, also used as the equip slot for the next unlock.
	/// </summary>
	int weaponCount;
}
