/*
 * Runs a weapon dispenser from Update: a player inside the trigger presses E, the wall first
 * closes, the machine wobbles for rafflingDelay seconds, then spawns a random weapon prefab at
 * gunPos and raises its wall to show it. Once the wall is high enough, E hands the weapon to the
 * player, destroys the displayed copy and lets the wall close. The trigger callbacks track which
 * player is nearby, and pressDelay stops one key release from both picking up and starting a new
 * raffle.
 */
using UnityEngine;

public class weaponvendor : MonoBehaviour
{
    private fpsplayer player;
    public GameObject[] weapons;

    weapon currentGun;
    bool inVicinity = false;
    /// <summary>
    /// gunPickedUp starts true, meaning no weapon is waiting, and closed starts true, meaning the
    /// wall is down.
    /// </summary>
    bool gunPickedUp = true;
    bool closed = true;

    public GameObject rotor;
    public GameObject wall;
    public GameObject gunPos;
    public Light light;
    public ParticleSystem particles;
    public TextMesh machineText;
    
    public AudioSource srcClick;
    public AudioSource srcChurn;
    public AudioSource srcSteam;

    float pressDelay = 0;

    /// <summary>
    /// Doubles as the target alpha: TriggerText sets it to 3 so the text fades in, and it counts
    /// down to just below zero so the text fades out.
    /// </summary>
    float machineTextDelay = -1;

    float rotateSpeed = 0;
    float rotateSpeedTarget = 0;
    bool isRaffling = false;
    bool gunSpawned = false;
    float rafflingDelay = 3;
    float rafflingTime = 0;
    Vector3 animationVector = Vector3.one;
    void Update()
    {
        if (pressDelay > 0)
        {
            pressDelay -= Time.deltaTime;
        }
        machineText.transform.localPosition = Vector3.Lerp(machineText.transform.localPosition, new Vector3(0, 2.5f, 0), Time.deltaTime * 3);
        machineText.color = Color.Lerp(machineText.color, new Color(machineText.color.r, machineText.color.g, machineText.color.b, machineTextDelay), Time.deltaTime * 4);
        if (machineTextDelay > 0)
        {
            machineTextDelay -= Time.deltaTime;
        }

        // The rotor spins at 1 near a player, at 4 while raffling and stops when nobody is near or
        // a spawned weapon waits.
        if (inVicinity && player!=null)
        {
            if (isRaffling)
            {
                rotateSpeedTarget = 4;
            }
            else
            {
                rotateSpeedTarget = 1;
            }
        }
        else
        {
            rotateSpeedTarget = 0;
        }
        if (gunSpawned && !gunPickedUp)
        {
            rotateSpeedTarget = 0;
        }
        rotateSpeed = Mathf.Lerp(rotateSpeed, rotateSpeedTarget, Time.deltaTime * 2f);
        light.intensity = Mathf.Lerp(light.intensity, ((inVicinity && player != null) || isRaffling || !gunPickedUp) ? .55f : 0, Time.deltaTime * 3);

        // While raffling the scale follows the wobble vector; after pickup rafflingTime is 0 and
        // the vector is one, so the scale settles at normal size.
        transform.localScale = Vector3.Lerp(transform.localScale, rafflingTime <= rafflingDelay ? animationVector : Vector3.one, Time.deltaTime * 1);

        // A raffle starts with closed false, so the else branch first lowers the wall; the wobble
        // and timer run only after it is back at 2.1 or below.
        if (isRaffling && closed)
        {
            rafflingTime += Time.deltaTime;
            animationVector = new Vector3(1 + Mathf.Sin(rafflingTime * 15) / 6, 1 + Mathf.Cos(rafflingTime * 12) / 6, 1);
            if (rafflingTime > rafflingDelay)
            {

                // gunSpawned keeps the spawn to one per raffle while the wall keeps rising over
                // later frames.
                if (!gunSpawned)
                {
                    SpawnGun();
                    gunSpawned = true;
                    gunPickedUp = false;
                }
                srcChurn.pitch = Util.Map(wall.transform.localPosition.y, 2f, 5.5f, 0.2f, 1);
                // The wall eases toward 5.5 from 2, so passing 5 and ending the raffle takes about
                // 4.9 seconds.
                wall.transform.localPosition = new Vector3(wall.transform.localPosition.x, Mathf.Lerp(wall.transform.localPosition.y, 5.5f, Time.deltaTime * .4f), wall.transform.localPosition.z);
                if (wall.transform.localPosition.y > 5f)
                {
                    if (isRaffling)
                    {
                        srcClick.pitch = 1.25f;
                        srcClick.Play();
                    }
                    isRaffling = false;
                    srcChurn.Stop();
                }
            }
        }
        else if(gunPickedUp)
        {
            if (wall.transform.localPosition.y <= 2.1f)
            {
                closed = true;
            }
            wall.transform.localPosition = new Vector3(wall.transform.localPosition.x, Mathf.Lerp(wall.transform.localPosition.y, 2, Time.deltaTime * 2), wall.transform.localPosition.z);
        }
        // The pickup prompt appears above 4.5, before the raffle ends at 5, so a weapon can be
        // taken while the wall is still rising.
        if (wall.transform.localPosition.y > 4.5f && !gunPickedUp && currentGun != null && player != null)
        {
            srcChurn.Stop();
            player.SetActionText("<size='145'><color='#FF0000'>E</color></size> to pickup " + currentGun.gunTitle, 4);
            if (Input.GetKeyUp(KeyCode.E) && pressDelay <= 0)
            {
                PickupGun();
            }
        }
        // A new raffle is offered only when no weapon is waiting and none is in progress.
        if (inVicinity && player != null && !isRaffling && gunPickedUp)
        {
            player.SetActionText("<size='145'><color='#FF0000'>E</color></size> for Weapon Dispenser", 4);
            if (Input.GetKeyUp(KeyCode.E) && pressDelay <= 0)
            {
                closed = false;
                rafflingTime = 0;
                player.PressActionText();
                srcClick.pitch = 1;
                srcClick.Play();
                srcChurn.Play();
                srcChurn.pitch = 1;
                isRaffling = true;
            }
        }
        rotor.transform.Rotate(-rotateSpeed, 0, 0);
    }

    /// <summary>
    /// EquipWeapon receives the displayed weapon component before its GameObject is destroyed, and
    /// pressDelay blocks the same release from starting another raffle.
    /// </summary>
    private void PickupGun()
    {
        if (player==null)
        {
            return;
        }
        player.EquipWeapon(currentGun);

        gunPickedUp = true;
        pressDelay = 1;
        gunSpawned = false;
        rafflingTime = 0;
        animationVector = Vector3.one;
        isRaffling = false;
        player.SetActionText("", 4);
        srcClick.Play();
        srcSteam.Play();

        Destroy(currentGun.gameObject);
        currentGun = null;
    }

    /// <summary>
    /// weapons needs at least one prefab; the copy keeps the prefab's name without the clone
    /// suffix, is parented to gunPos, and has its weapon component disabled and text hidden so it
    /// only sits on display.
    /// </summary>
    private void SpawnGun()
    {

        GameObject prefab = weapons[Random.Range(0, weapons.Length)];

        GameObject gun = Instantiate(prefab);
        gun.name = prefab.name;

        gun.transform.SetParent(this.gunPos.transform);
        this.currentGun = gun.GetComponent<weapon>();
        this.currentGun.text.gameObject.SetActive(false);
        this.currentGun.enabled = false;

        gun.transform.localPosition = this.currentGun.vendorOffset;
        gun.transform.localEulerAngles = this.currentGun.vendorRotation;
    }

    protected void TriggerText() {
        machineText.transform.localPosition = new Vector3(0,0.5f,0);
        machineTextDelay = 3f;
        particles.Play();
        srcSteam.Play();
    }

    
    /// <summary>
    /// Only the first player to enter is stored, and the greeting text plays only when no player
    /// was stored.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            inVicinity = true;
            if (player==null)
            {
                player = col.GetComponent<fpsplayer>();
                TriggerText();
            }
        }
    }
    /// <summary>
    /// The stored player is cleared only when the same player leaves.
    /// </summary>
    private void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player")
        {
            inVicinity = false;
            if (player==col.GetComponent<fpsplayer>())
            {
                player = null;
            }
        }
    }
}
