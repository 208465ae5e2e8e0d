using UnityEngine;

public class weapon : MonoBehaviour {
	// setup
	public fpsplayer player;
	public Transform host;

	[Header("Aiming / Camera")]
	public Transform aimPos;
	private Vector3 gunCamBasePos;
	public Vector3 vendorOffset;
	public Vector3 vendorRotation;
	public Vector3 aimAngle = new Vector3(0,0,15);
	public bool reticleAimAssists = true;
	public float zoomFOV = 70f;
	public float farDistanceOnAim = 2000f;

	public int equipSlot = 100;
	// sound
	AudioSource audio_shoot;


	[Header("Shooting")]
    
	//shooting type
	public ShotType shotType;
	public enum ShotType{
		AUTO,
		SINGLESHOT,
		BURST,
		NONE
	}

    public bool shootOnlyOnAim = false;
    public float rateOfFire = 14f;
    
	//particles
    public GameObject[] fireParticle;
    public GameObject chargeParticle;
    
    //text stuff
    public TextMesh text;
	//bullets
	public GameObject bulletPrefab;
	public Transform bulletFirePos;
	public Transform bulletAimFirePos;
	//effects
	public float knockback = 1f;
    public Vector3 knockbackAxis = new Vector3(0,0,1);
	public float bulletForce = 3000f;
    //bool currently shooting
    bool canShoot = true;
    
    //delay fire
    public float fireDelay = 0;
    float fireTick = 0;
    bool shootAfterDelay = false;
    
    //info
    public string gunTitle = "";
    public string gunDesc = "";
    
    float tick = 0f;
    float recoilTick = 0f;
    public Vector3 direction = new Vector3(0,0,0);
    Vector3 rot = new Vector3(0,0,0);
    float baseZ = 0f;
    Vector3 naturalRot = Vector3.zero;
    

	void Awake(){
		naturalRot = transform.localEulerAngles;
		
		//text
        text.text = gunTitle;
        // The label is set here as well as in Start, so it is already correct before the first
        // Equip.
        text.transform.eulerAngles = rot = direction;
        baseZ = text.transform.localPosition.z;
	}
    void Start()
    {
        //sounds
        audio_shoot = GetComponent<AudioSource>();
        
        //text
        text.text = gunTitle;
        text.transform.eulerAngles = rot = direction;
        baseZ = text.transform.localPosition.z;

		//aiming
		if(aimPos != null && !init){
			// The init flag records the aim position's base only once, so a later Start cannot
			// overwrite it with a moved position.
			gunCamBasePos = aimPos.transform.localPosition;
			init = true;
		}
    }
    

	bool init = false;

	// opposite
	Vector3 GetOppositeDirectionVector(Vector3 val){
		// For each component, 0 becomes 1 and any nonzero value becomes 0. For example, (0,0,1)
		// gives (1,1,0). Used as a mask for every axis except the knockback axis.
		Vector3 values = val;
		if (val.x == 0) {
			values.x = 1;
		}
		else if (Mathf.Abs(val.x) > 0) {
			values.x = 0;
		}
		if (val.y == 0) {
			values.y = 1;
		}
		else if (Mathf.Abs(val.y) > 0) {
			values.y = 0;
		}
		if (val.z == 0) {
			values.z = 1;
		}
		else if (Mathf.Abs(val.z) > 0) {
			values.z = 0;
		}
		return values;
	}
    

	// npc
    public void npcShoot(){
		//no bullets, stop shooting
		if(shotType == ShotType.NONE){
			return;
		}
        //sound!
		audio_shoot.Play();
		//particle
		Transform pos = bulletFirePos;
		foreach(GameObject par in fireParticle){
            //make particle
    		GameObject particle = GameObject.Instantiate(par);
    		particle.transform.SetParent(pos,false);
    		particle.transform.localPosition = par.transform.localPosition;
            particle.transform.localEulerAngles = par.transform.eulerAngles;
		}
		//bullet
		//make bullet
		Rigidbody rb = GameObject.Instantiate(bulletPrefab,pos.position, pos.transform.rotation).GetComponent<Rigidbody>();
		//make bullet child of the host's parent
		rb.transform.SetParent(host.parent,true);
		//add force to it
		rb.AddForce(host.forward*bulletForce);
        // Adds a knockback-scaled wobble of ±1 degree to an angle near 180 degrees. For example,
        // with knockback 1 the angle ranges from 178 to 180 degrees.
        float knockModification = 180f-knockback+(Mathf.Sin(Time.time*100f*knockback));
        Vector3 knockbackDir = naturalRot;
        // Keeps the rest angles only on the axes that knockbackAxis is zero on. The kick about
        // knockbackAxis then replaces the rest rotation on that axis.
        knockbackDir.Scale(GetOppositeDirectionVector(knockbackAxis));
        transform.localEulerAngles = knockbackDir;
        transform.localRotation *= Quaternion.AngleAxis(knockModification,knockbackAxis);
        
        // Clears all firing flags, so an NPC shot also cancels any pending delayed shot.
        shootAfterDelay = shooting = canShoot = false;
    }


	// player

    //shoot
    protected void ManualShoot(){
		//no bullets, stop shooting
		if(shotType == ShotType.NONE){return;}
		
        player.SetRecoil(new Vector3(-knockback/2f*Random.Range(0f,1f),-knockback/4f*Random.Range(0f,1f),-knockback/4f*Random.Range(0f,1f)),
                         new Vector3(-knockback,0,0)*recoilTick);
        //sound!
		audio_shoot.Play();
        

        //prepare position for particles and bullets
        Transform pos = bulletFirePos;
        //if they're aming and their aimFirePos is on, fire at aimFirePos instead
        if(player.Aiming && bulletAimFirePos != null){
            pos = bulletAimFirePos;
        }
        
        //particle
		foreach(GameObject par in fireParticle){
            //make particle
    		GameObject particle = GameObject.Instantiate(par);
    		particle.transform.SetParent(pos,false);
    		particle.transform.localPosition = par.transform.localPosition;
            particle.transform.localEulerAngles = par.transform.eulerAngles;
		}
        //bullet
		//make bullet
		Rigidbody rb = GameObject.Instantiate(bulletPrefab, pos.position+(player.Aiming?transform.right*1.5f:Vector3.zero), pos.transform.rotation).GetComponent<Rigidbody>();
		//make bullet child of the player's parent
		rb.transform.SetParent(player.transform.parent,true);
		//add force to it
		rb.AddForce(player.playerCam.transform.forward*bulletForce);
		rb.GetComponent<bullet>().host = player;
        
        //physically move gun
		float knockModification = 180f-knockback+(Mathf.Sin(Time.time*100f*knockback));
		Vector3 knockbackDir = naturalRot;
		knockbackDir.Scale(GetOppositeDirectionVector(knockbackAxis));
		transform.localEulerAngles = knockbackDir;
		transform.localRotation *= Quaternion.AngleAxis(knockModification,knockbackAxis);
		
		
		shootAfterDelay = shooting = canShoot = false;
        
    }

    public void Shoot(){
        //quit quickly if not shooting
        if(!shooting || shotType == ShotType.NONE)
            return;
        //don't let single shot happen too quickly
        if(shotType == ShotType.SINGLESHOT && !canShoot)
            return;
        
        //prepare position for particles and bullets
        Transform pos = bulletFirePos;
        //if they're aming and their aimFirePos is on, fire at aimFirePos instead
        if(player.Aiming && bulletAimFirePos != null){
            pos = bulletAimFirePos;
        }
        
        // A charged single shot only arms the timer and spawns the charge effect here, once a
        // pull. Update fires it through ManualShoot once fireTick runs out.
        if(fireDelay>0 && shotType == ShotType.SINGLESHOT){
            shootAfterDelay=true;
            canShoot = false;
            fireTick = fireDelay;
            GameObject particle = GameObject.Instantiate(chargeParticle);
    		particle.transform.SetParent(bulletFirePos,false);
    		particle.transform.localPosition = chargeParticle.transform.localPosition;
            particle.transform.localEulerAngles = chargeParticle.transform.eulerAngles;
            return;
        }
        
        //no, now we do shoot
        canShoot = false;
		// The first vector is a random kick of up to half the knockback on X and a quarter on Y
		// and Z. The second grows with recoilTick, so sustained fire pushes harder.
		player.SetRecoil(new Vector3(-knockback/2f*Random.Range(0f,1f),-knockback/4f*Random.Range(0f,1f),-knockback/4f*Random.Range(0f,1f)),
                         new Vector3(-knockback,0,0)*recoilTick);
        //particle
		foreach(GameObject par in fireParticle){
            //make particle
    		GameObject particle = GameObject.Instantiate(par);
    		// Parents the particles to the player in world space and simulates them in
    		// player.ship's space, so muzzle effects follow a moving vessel instead of trailing
    		// behind.
    		particle.transform.SetParent(player.transform,true);
    		particle.transform.position = pos.position;
            particle.transform.rotation = Quaternion.identity;
            //if it's in move
            foreach (var item in particle.GetComponentsInChildren<ParticleSystem>())
            {
                ParticleSystem.MainModule settings = item.main;
                settings.customSimulationSpace = player.ship;
            }
		}
        //bullet
		if(bulletPrefab != null){
			//make bullet
			Rigidbody rb = GameObject.Instantiate(bulletPrefab,pos.position, Quaternion.LookRotation(player.playerCam.transform.forward, Vector3.up)*Quaternion.Euler(90,0,0)).GetComponent<Rigidbody>();
			//make bullet child of the player's parent
			rb.transform.SetParent(player.transform.parent,true);
			//add force to it
			rb.AddForce(player.playerCam.transform.forward*bulletForce);
			rb.GetComponent<bullet>().host = player;
		}
		//sound!
		if(audio_shoot != null){
			audio_shoot.Play();
		}
		float knockModification = 180f-knockback+(Mathf.Sin(Time.time*100f*knockback));
		// Adds the camera's local angles to the rest pose before masking out the knockback axis,
		// so the kick follows the current view pitch.
		transform.localEulerAngles = Vector3.Scale(naturalRot+player.playerCam.transform.localEulerAngles,GetOppositeDirectionVector(knockbackAxis));
		transform.localRotation *= Quaternion.AngleAxis(knockModification,knockbackAxis);
		
        // Unlike ManualShoot, this leaves shooting set, so the repeating Shoot call keeps going
        // for automatic fire.
        shootAfterDelay = false;
    }
    
    public void ShootLock(){
        canShoot = false;
    }

    public bool isShooting(){
        return shooting;
    }

    bool shooting = false;
    

    public void Fire(){
        // Ignores repeated Fire calls so InvokeRepeating is never stacked.
        if(shooting) return;

        //can't shoot unless aiming
        if(shootOnlyOnAim && !player.Aiming)
            return;
        shooting = true;
        
        //fire automatically
        InvokeRepeating("Shoot",0f,1f/rateOfFire);
    }
    public void DontFire(){
        // DontFire is the only place besides Update's delayed shot that re-enables a single shot.
        // Releasing the trigger is therefore what allows the next shot.
        canShoot = true;//if single shooting, reset canShoot to true
        CancelInvoke("Shoot");
        shooting = false;
    }
	
	public void Equip(){
		
		player.reticle.TriggerAimAssists(reticleAimAssists);

        //set text default size to 0
        text.transform.localPosition = new Vector3(text.transform.localPosition.x,text.transform.localPosition.y,baseZ);
        
        // Starts the label at zero scale so Update can pop it in after the equip delay.
        text.transform.localScale = Vector3.zero;  
        text.transform.eulerAngles = rot = direction;
        tick = 0;
        text.color = new Color(text.color.r,text.color.g,text.color.b,0.75f);
	}

    void Update(){
        //update fire delay
        if(fireTick>0){
            fireTick -= Time.deltaTime;
        } else {
            // Runs only after fireTick has dropped to 0 or below. ManualShoot then clears
            // shootAfterDelay, so the charged shot fires once.
            if(shootAfterDelay){
                canShoot = true;
                ManualShoot();
            }
        }
        
        // Eases the gun back to its rest rotation after each kick, at 7 times the frame time per
        // frame.
        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(naturalRot), Time.deltaTime*7f);
        
        text.transform.localPosition = Vector3.Lerp(text.transform.localPosition, new Vector3(text.transform.localPosition.x,text.transform.localPosition.y,baseZ-7f), Time.deltaTime*1f);
        
        //make the gun knockback over time, this is recoil value
        if(shooting){
            // Climbs toward 1 while the trigger is held and snaps back to 0 on release, so recoil
            // resets between bursts.
            recoilTick = Mathf.Lerp(recoilTick,1f,2f*Time.deltaTime);
        } else {
            recoilTick = 0;
        }
        tick += Time.deltaTime;
        // The label stays hidden for 0.15s after Equip. It then grows and straightens, and after
        // 0.8s it fades toward a slightly negative alpha so it reaches fully transparent.
        if(tick>0.15f){
            text.transform.localScale = Vector3.Lerp(text.transform.localScale, Vector3.one, Time.deltaTime*4f);
            rot = Vector3.Lerp(rot,Vector3.zero,Time.deltaTime*3f);
            text.transform.localRotation = Quaternion.Euler(rot);
            if(tick>0.8f){
                text.color = Color.Lerp(text.color, new Color(text.color.r,text.color.g,text.color.b,-0.1f), Time.deltaTime*2f);
            }
        }
    }
}
