/*
 * Moves the world past a fixed ship: velocity shifts map each frame, so the ship stays put while
 * the planets drift. Once the lights are on, LateUpdate measures every registered gravity planet,
 * takes the nearest as master and the next as secondary, and adds the master's pull minus the
 * secondary's into gravityForce, which velocity follows. Thrusters and the player's position also
 * change velocity through Push. The master attractor drives the compasses, warning text and beeps,
 * sound damping, shader effects and camera shake. Update runs the fade-in intro and the lights-on
 * sequence that TurnOnLights starts and FinishLights ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class spaceship : MonoBehaviour
{
    public GameObject asteroidGrid;
    /// <summary>
    /// Holds every active planet found at registration, including ones without gravity; only
    /// planetsActive is sorted and used each frame.
    /// </summary>
    planet[] attractorPlanets;
    public GameObject fin;
    public GameObject map;
    public mapgeneration mapGen;
    Rigidbody rb;
    public fpsplayer player;
    public Canvas canvas;
    
    [ColorUsage(true, true)]
    public Color lightsOnCol;

    [ColorUsage(true, true)]
    public Color lightsOffCol;
    
    [ColorUsage(true, true)]
    public Color thrusterOn;
    [ColorUsage(true, true)]
    public Color thrusterOff;

    public Material hallwayLightMaterial;
    public Material thrusterMaterial;

    /// <summary>
    /// Filled in Start with the shadereffector of each Player-tagged object; LateUpdate hands them
    /// the master's orbit effect or null.
    /// </summary>
    List<shadereffector> playerShaders = new List<shadereffector>();

    public bool lightsOn = false;
    public AnimationCurve lightsOnTransition;
    /// <summary>
    /// Climbs from 0 past 1 during the lights-on fade; the hallway blend reads half of it, so the
    /// hallway is only halfway along its curve when the thruster blend ends.
    /// </summary>
    float lightsOnTick = 0;
    public float lightsOnSpeed = 1f;

    public AudioSource lightSound;
    public AudioSource steamSound;
    public AudioSource turningOnLightsSound;

    public AudioSource narration;
    public AudioClip[] narrationClips;

    public bool ambientPush = true;
    [ConditionalHide("ambientPush",true)]
    public float ambientPushSensitivity = .003f;

    public AnimationCurve introCurve;
    public Image colorOverlay;
    public float introSpeed = 3;
    /// <summary>
    /// Starting below zero delays the fade: at introSpeed 3 the tick reaches 0 after about 0.17 s
    /// and 1 after 0.5 s.
    /// </summary>
    private float introTick = -0.5f;
    public bool introDone {  get { return introTick >= 1; } }

    [Space(5)]
    public Image planetSigil;
    public AnimationCurve sigilTransition;
    float planetSigilTick = 0;

    /// <summary>
    /// gravityWeight scales gravityForce into the velocity target; gravityResetRate sets how fast
    /// gravityForce decays and how fast velocity follows it.
    /// </summary>
    public float gravityWeight = 20;
    public float universalGravityReduction = 7500;
    public float gravityResetRate = 2;

    public float sigilTransitionSpeed = 1;

    public int mass = 100;

    Vector3 shipShake = Vector3.zero;

    /// <summary>
    /// Keyed by planetinfo, so Dictionary.Add throws if two gravity planets share the same
    /// planetinfo.
    /// </summary>
    Dictionary<planetinfo, planet> allPlanets = new Dictionary<planetinfo, planet>();
    List<planet> planetsActive = new List<planet>();
    
    float flickerDelay = .35f;
    public AudioSource audio_warning;

    public bool allowGravity = true;
    [HideInInspector]
    public Vector3 gravityForce = Vector3.zero;

    public GameObject orientCompass;
    public GameObject velocityArrow;
    public GameObject planetCompass;
    public GameObject planetCompass2;
    public UnityEngine.UI.Image planetIcon;
    public UnityEngine.UI.Image planetIcon2;

    public UnityEngine.UI.Text planetIndicator;
    UnityEngine.UI.Image arrow;

    /// <summary>
    /// Runs once from Start; only planets whose affectGravity is set at that moment enter
    /// planetsActive, and later changes to the flag do not add or remove any.
    /// </summary>
    protected void RegisterPlanets()
    {
        attractorPlanets = GameObject.FindObjectsOfType<planet>();
        foreach (planet planet in attractorPlanets)
        {
            if (planet.affectGravity)
            {
                allPlanets.Add(planet.planetinfo, planet);
                planetsActive.Add(planet);
            }
        }
    }
    protected string activePlanet;
    public Camera shipView;
    Vector3 shipViewBaseRot;
    void Start()
    {
        shipViewBaseRot = shipView.transform.localEulerAngles;
        rb = GetComponent<Rigidbody>();
        arrow = velocityArrow.GetComponent<UnityEngine.UI.Image>();
        gravityForce = Vector3.zero;
        planetIndicator.text = "";
        planetIndicator.enabled = false;
        planetCompass.SetActive(false);
        planetCompass2.SetActive(false);

        foreach (var item in GameObject.FindGameObjectsWithTag("Player"))
        {
            playerShaders.Add(item.GetComponent<shadereffector>());
        }

        RegisterPlanets();
        // Puts the materials in the end state that matches lightsOn, so a ship that starts lit
        // skips the fade.
        hallwayLightMaterial.SetColor("_EmissionColor", lightsOn ? lightsOnCol : lightsOffCol);
        thrusterMaterial.SetColor("_Color", lightsOn ? thrusterOn : thrusterOff);

        // An unlit ship has no gravity and no map until FinishLights turns both on.
        if (!lightsOn)
        {
            allowGravity = false;
            map.SetActive(false);
        }
    }
    protected float flicker = 0;
    protected float beep = 0;
    planet masterAttractor;
    planet secondaryAttractor;

    public bool secondOrbitNear
    {
        get
        {
            // distanceFromShip is 1000000 for a non-gravity planet, so it never counts as near.
            return secondaryAttractor != null && lightsOn && Mathf.Abs(secondaryAttractor.distanceFromShip) <= 5000;
        }
    }
    public bool orbitNear
    {
        get
        {
            return masterAttractor != null && lightsOn && Mathf.Abs(masterAttractor.distanceFromShip) <= 5000;
        }
    }
    public bool criticalNear
    {
        get
        {
            // Uses half the orbitNear radius, so any critical state is also an orbit-near state
            // and is checked first in LateUpdate.
            return lightsOn && masterAttractor != null && Mathf.Abs(masterAttractor.distanceFromShip) <= 2500;
        }
    }
    float soundDampen = 0;
    bool turningOnLights = false;
    const int arrowMaxY = 60;
    Vector3 velocity;
    /// <summary>
    /// Starts the sequence that Update advances; FinishLights runs only after lightsOnTick passes 1
    /// and the randomly chosen narration clip has stopped, and narrationClips needs at least one
    /// clip.
    /// </summary>
    public void TurnOnLights()
    {
        turningOnLights = true;
        turningOnLightsSound.Play();
        StartCoroutine(mapGen.TurnOnLights());
        narration.clip = narrationClips[Random.Range(0, narrationClips.Length)];
        narration.Play();
    }
    /// <summary>
    /// Once lightsOn is true, Update stops the fade branch and LateUpdate gets past its early
    /// return to compute gravity.
    /// </summary>
    protected void FinishLights()
    {
        lightsOn = true;
        allowGravity = true;
        lightSound.Play();
        steamSound.Play();
        map.SetActive(true);
    }
    void Update()
    {
        if (introTick < 1)
        {
            introTick += Time.deltaTime * introSpeed;
            colorOverlay.color = new Color(0, 0, 0, 1 - introCurve.Evaluate(introTick));
        }
        if (turningOnLights && !lightsOn)
        {
            if (lightsOnTick < 1)
            {
                lightsOnTick += Time.deltaTime * lightsOnSpeed;
                // Each frame blends from the current colour, so the steps compound; at
                // lightsOnTick 0.5 the hallway blends by 0.25 times the curve at 0.25, the
                // thrusters by 0.5 times the curve at 0.5.
                hallwayLightMaterial.SetColor("_EmissionColor", Color.Lerp(hallwayLightMaterial.GetColor("_EmissionColor"), lightsOnCol, lightsOnTick / 2 * lightsOnTransition.Evaluate(lightsOnTick / 2)));
                thrusterMaterial.SetColor("_Color", Color.Lerp(thrusterMaterial.GetColor("_Color"), thrusterOn, lightsOnTick * lightsOnTransition.Evaluate(lightsOnTick)));
            }
            else if(!narration.isPlaying)
            {
                FinishLights();
            }
        }

        // Shooting stays locked while the master attractor is within 220 units.
        if (InPlanet())
        {
            player.LockShooting(true);
        }
        else
        {
            player.LockShooting(false);
        }

        if (ambientPush)
        {
            Vector3 push = player.transform.localPosition;
            push.y = 0;
            
            // Push negates its argument again, so velocity grows toward the player's local XZ
            // offset; a player at x = 4 with sensitivity 0.003 adds 0.3 per second, and the map
            // slides the other way.
            Push(-push, ambientPushSensitivity);
        }
        
    }
    /// <summary>
    /// The top half works with the master and secondary picked by the previous frame's sort, since
    /// the sort happens near the end of this method.
    /// </summary>
    void LateUpdate()
    {
        if (masterAttractor != null)
        {
            Vector3 toAttractorVec = (masterAttractor.transform.position - transform.position);
            // Damping eases toward 12 times the distance; the second value is 2000/distance capped
            // at 8, so 500 units gives 4.
            soundDampen = Mathf.Lerp(soundDampen, toAttractorVec.magnitude * 12, Time.deltaTime * 6);
            player.DampenSound(soundDampen, Mathf.Clamp(1 / toAttractorVec.magnitude * 2000, 0, 8));
            player.HandleStaticNoise(masterAttractor.noiseEffect ? toAttractorVec.magnitude : 0);

            var masterEffect = masterAttractor.GetCurrentOrbitEffect(toAttractorVec.magnitude);
            foreach (shadereffector shader in playerShaders)
            {
                shader.SetCurrent(masterEffect);
                shader.UpdateEffects(toAttractorVec.magnitude, masterAttractor);
            }

            // shakePower is 1,000,000/distance², so 1000 units gives 1, 500 units gives 4, and
            // closer than about 129 units it hits the cap of 60.
            float shakePower = Mathf.Clamp(1 / (toAttractorVec.magnitude * toAttractorVec.magnitude / 1000 / 1000), 0,60);
            shipShake = Vector3.Lerp(shipShake, new Vector3(Mathf.Cos(Time.time * shakePower) * 1.5f * shakePower, Mathf.Sin(Time.time * shakePower) * 3.5f * shakePower, 0), Time.deltaTime * 4);

            Vector3 scale = Vector3.one * 1.25f;

            if (masterAttractor.celestialType == planet.CelestialType.HOLE)
            {
                scale *= 1.7f;
            }
            else if (masterAttractor.celestialType == planet.CelestialType.MOON)
            {
                scale /= 1.15f;
            }
            planetCompass.SetActive(orbitNear);
            if (planetIcon != null && planetIcon.sprite != null && masterAttractor.planetIcon != null)
            {
                planetIcon.sprite = masterAttractor.planetIcon;
                planetIcon.transform.localScale = scale;
            }
            mapGen.spawnNPC = orbitNear;
            // The critical warning toggles twice as fast, keeps the pitch at 1 and stays silent
            // once the ship is inside the planet.
            if (criticalNear)
            {
                flicker += Time.deltaTime;
                if (flicker > flickerDelay/2)
                {
                    planetIndicator.enabled = !planetIndicator.enabled;
                    audio_warning.pitch = 1;
                    if (planetIndicator.enabled && !InPlanet())
                    {
                        audio_warning.Play();
                    }
                    flicker = 0;
                }
                planetIndicator.text = "CRITICALLY NEAR "+masterAttractor.celestialType.ToString()+"\n<size='83'><color='#"+ ColorUtility.ToHtmlStringRGB(masterAttractor.planetColor)+"'>"+masterAttractor.name+"</color></size>";
            }
            else if (orbitNear)
            {
                // Pitch rises with gravity: a force of magnitude 200 sets the target pitch to 3.
                audio_warning.pitch = Mathf.Lerp(audio_warning.pitch, 1 + Mathf.Clamp(gravityForce.magnitude / 100, 0, 100), Time.deltaTime * 8);
                flicker += Time.deltaTime;
                if (flicker > flickerDelay)
                {
                    planetIndicator.enabled = !planetIndicator.enabled;
                    flicker = 0;
                    if (planetIndicator.enabled)
                    {
                        audio_warning.Play();
                    }
                }
                planetIndicator.text = "APPROACHING "+masterAttractor.celestialType.ToString()+"\n<size='83'><color='#" + ColorUtility.ToHtmlStringRGB(masterAttractor.planetColor) + "'>" + masterAttractor.name + "</color></size>";
                // This runs every frame while orbitNear and resets planetSigilTick to 0, so the
                // tick only climbs past 1.1 and clears showSigil after the ship leaves that
                // radius.
                TriggerPlanetSigil(masterAttractor);
            }
            else
            {
                planetIndicator.enabled = false;
            }
            if (lightsOn && showSigil)
            {
                planetSigilTick += Time.deltaTime * sigilTransitionSpeed;
                planetSigil.color = new Color(0, 0, 0, sigilTransition.Evaluate(planetSigilTick));
            }
            if(planetSigilTick > 1.1f)
            {
                showSigil = false;
            }
            // The bearing to the planet in the ship's XZ plane, offset by player yaw so the compass
            // turns with the view.
            var bearing = 180 + Mathf.Atan2(toAttractorVec.z, toAttractorVec.x) * Mathf.Rad2Deg + player.transform.eulerAngles.y + 90;
            planetCompass.transform.rotation = Quaternion.Lerp(planetCompass.transform.rotation, Quaternion.Euler(0, 0, bearing), Time.deltaTime * 4);

        }
        else
        {
            player.HandleStaticNoise(0);
            shipShake = Vector3.Lerp(shipShake, Vector3.zero, Time.deltaTime * 4);
            player.DampenSound(5000, 1);
            planetCompass.SetActive(false);
            foreach (shadereffector shader in playerShaders)
            {
                shader.SetCurrent(null);
            }
        }

        // The secondary drives only its own icon and compass; black holes get a larger icon here
        // (2) than as master (1.7).
        if (secondaryAttractor != null)
        {
            Vector3 toAttractorVec = (secondaryAttractor.transform.position - transform.position);

            Vector3 scale = Vector3.one* 1.25f;

            if (secondaryAttractor.celestialType == planet.CelestialType.HOLE)
            {
                scale *= 2;
            }
            else if (secondaryAttractor.celestialType == planet.CelestialType.MOON)
            {
                scale /= 1.15f;
            }

            planetCompass2.SetActive(secondOrbitNear);
            if (planetIcon2 != null && planetIcon2.sprite != null && secondaryAttractor.planetIcon != null)
            {
                planetIcon2.sprite = secondaryAttractor.planetIcon;
                planetIcon2.transform.localScale = scale;
            }
            var bearing = 180 + Mathf.Atan2(toAttractorVec.z, toAttractorVec.x) * Mathf.Rad2Deg + player.transform.eulerAngles.y + 90;
            planetCompass2.transform.rotation = Quaternion.Lerp(planetCompass2.transform.rotation, Quaternion.Euler(0, 0, bearing), Time.deltaTime * 4);

        }
        else
        {
            planetCompass2.SetActive(false);
        }
        // The shake is added to the stored base rotation rather than accumulated, so it dies out
        // when shipShake returns to zero.
        shipView.transform.localEulerAngles = shipViewBaseRot+shipShake;
        // With gravityResetRate 2, velocity closes about 20% of its gap per second while
        // gravityForce decays ten times faster; with gravity off, velocity drifts back to zero.
        velocity = Vector3.Lerp(velocity, allowGravity ? gravityForce * gravityWeight : Vector3.zero, Time.deltaTime * .1f * gravityResetRate);
        gravityForce = Vector3.Lerp(gravityForce, Vector3.zero, Time.deltaTime * gravityResetRate);
        map.transform.position -= velocity * Time.deltaTime;

        orientCompass.transform.rotation = Quaternion.Lerp(orientCompass.transform.rotation, Quaternion.Euler(0, 0, 180 + Mathf.Atan2(velocity.z, velocity.x) * Mathf.Rad2Deg + player.transform.eulerAngles.y + 90), Time.deltaTime * 8);

        // Speed is capped at 60: a speed of 30 gives alpha 0.5, a target height of 30 and a target
        // scale of 1.5.
        float power = Mathf.Clamp(velocity.magnitude, 0, arrowMaxY);
        float normalizedPower = power / arrowMaxY;
        float alpha = normalizedPower <= 0 ? 0 : normalizedPower;
        arrow.color = new Color(arrow.color.r, arrow.color.g, arrow.color.b, alpha);
        velocityArrow.transform.localPosition = new Vector3(0, Mathf.Lerp(velocityArrow.transform.localPosition.y, power, Time.deltaTime * 5), 0);
        velocityArrow.transform.localScale = Vector3.Lerp(velocityArrow.transform.localScale, Vector3.one * .05f * Mathf.Clamp(power, 0, 50), Time.deltaTime * 5);

        // Unlit ships stop before measuring planets, so both attractors stay null and no gravity
        // builds.
        if (!lightsOn)
        {
            return;
        }
        
        // Distances are written onto each planet here, which is what the near checks and InPlanet
        // read.
        for (int i = 0; i < planetsActive.Count; i++)
        {
            planetsActive[i].distanceFromShip = PlanetDist(planetsActive[i]);
        }
        // Sorting by distance picks the nearest planet as master and the next as secondary;
        // planets without gravity report 1000000 and sort after every planet with gravity.
        planetsActive = planetsActive.OrderBy(x => x.distanceFromShip).ToList();
        if (planetsActive.Count >= 1)
        {
            masterAttractor = planetsActive[0];
        }
        
        if (planetsActive.Count >= 2)
        {
            secondaryAttractor = planetsActive[1];
        }
        
        Vector3 grav = Vector3.zero;
        Vector3 grav2 = Vector3.zero;
        
        if (masterAttractor != null)
        {
            grav = PlanetForce(masterAttractor);
        }
        if (secondaryAttractor != null)
        {
            grav2 = PlanetForce(secondaryAttractor);
        }
        // The secondary's pull is subtracted, the vertical part is dropped so motion stays in the
        // plane, and the total is capped at 800.
        if (allowGravity)
        {
            grav -= grav2;
            gravityForce += grav;
            gravityForce.y = 0;
            gravityForce = Vector3.ClampMagnitude(gravityForce, 800);
        }
        // The map starts wherever it was placed, so this fires once it is more than 7200 units
        // from the world origin.
        if (this.map.transform.position.magnitude > 7200)
        {
            fin.SetActive(true);
        }
    }

    public bool showSigil = false;
    /// <summary>
    /// The tick is reset even when the planet has no sigil, and showSigil is then left as it was.
    /// </summary>
    protected void TriggerPlanetSigil(planet planet) {
        if (!lightsOn)
        {
            return;
        }
        planetSigilTick = 0f;
        Sprite sigil = planet.GetSigil();
        if (sigil == null)
        {
            return;
        }
        planetSigil.sprite = sigil;
        showSigil = true;
        
    }
    protected bool InPlanet() {
        return masterAttractor != null && Mathf.Abs(masterAttractor.distanceFromShip) < 220;
    }
    /// <summary>
    /// Gives planets without gravity a large distance so sorting pushes them behind every gravity
    /// planet.
    /// </summary>
    private float PlanetDist(planet planet)
    {
        if (planet==null || !planet.affectGravity)
        {
            return 1000000;
        }
        return Vector3.Distance(planet.transform.position, transform.position);
    }

    /// <summary>
    /// The offset vector is distance long, so the result points at the planet with a fixed length
    /// of 6.67e-11 × mass × Gravity / universalGravityReduction, whatever the distance.
    /// </summary>
    private Vector3 PlanetForce(planet planet)
    {
        if (planet == null || !planet.affectGravity)
        {
            return Vector3.zero;
        }
        float distance = PlanetDist(planet);
        // distance / distance is 1, so this leaves the plain distance and the force scales with
        // direction / distance.
        distance *= distance / distance;
        return (6.67f * Mathf.Pow(10, -11) * mass * planet.Gravity) / distance / universalGravityReduction * (planet.transform.position - transform.position);
    }
    /// <summary>
    /// Changes velocity against pos, scaled by 25, energy and frame time; thruster.Hit passes its
    /// orientation, so the ship moves away from that direction.
    /// </summary>
    public void Push(Vector3 pos,float energy)
    {
        velocity+= -pos*25*energy*Time.deltaTime;
    }
}
